// Local stand-in for the payment terminal's MEConnection SDK. The real helper talks to a card
// terminal over a serial port; this one plays a single terminal in memory, answering from what
// it is sent: sign-on issues connections, and only a connection it issued is answered.
using MEConnection.Models;

namespace MEConnection
{
    public class SerialPortHelper
    {
        private const string TerminalId = "T1000";
        private const string TerminalSerialNumber = "SN-1000-0001";

        private readonly HashSet<string> _connectionIds = new();
        private int _sequence;
        private int _openTransactions;

        public static SerialPortHelper Instance { get; } = new();

        private SerialPortHelper()
        {
        }

        public Task<SignOnResponse> SignOn(SignOnRequest request)
        {
            lock (_connectionIds)
            {
                var connectionId = Guid.NewGuid().ToString("N");
                _connectionIds.Add(connectionId);
                return Task.FromResult(new SignOnResponse
                {
                    connection = new Connection
                    {
                        terminal_id = TerminalId,
                        terminal_serial_number = TerminalSerialNumber,
                        connection_id = connectionId,
                        pos_id = request.pos_id
                    }
                });
            }
        }

        public Task<TransactionResponse?> TransactionUpdate(TransactionUpdateRequest request)
        {
            lock (_connectionIds)
            {
                if (!IsIssued(request.connection))
                {
                    return Task.FromResult<TransactionResponse?>(null);
                }

                _openTransactions++;
                return Task.FromResult<TransactionResponse?>(new TransactionResponse
                {
                    terminal_transaction_info = new TerminalTransactionInfo
                    {
                        transaction_type = request.transaction_type,
                        status = "APPROVED",
                        transaction_datetime = DateTime.Now.ToString("s"),
                        transaction_sequence_number = (++_sequence).ToString()
                    },
                    payment_gateway_info = new PaymentGatewayInfo
                    {
                        transaction_id = request.original_request_ids?.payment_gateway_transaction_id,
                        transaction_response_code = "A",
                        transaction_response_text = request.transaction_type + " APPROVED"
                    }
                });
            }
        }

        public Task<BatchCloseResponse?> BatchClose(BatchCloseRequest request)
        {
            lock (_connectionIds)
            {
                if (!IsIssued(request.connection))
                {
                    return Task.FromResult<BatchCloseResponse?>(null);
                }

                var closed = _openTransactions;
                _openTransactions = 0;
                return Task.FromResult<BatchCloseResponse?>(new BatchCloseResponse
                {
                    transaction_response_code = "A",
                    transaction_response_text = $"Batch closed: {closed} transaction(s)"
                });
            }
        }

        private bool IsIssued(Connection? connection) =>
            connection?.connection_id != null && _connectionIds.Contains(connection.connection_id);
    }
}
