// Local stand-in for the payment terminal's MEConnection SDK: the request builders the program
// calls.
using MEConnection.Models;

namespace MEConnection
{
    public class SignOnRequestBuilder
    {
        public class Builder
        {
            private readonly SignOnRequest _request = new();

            public static Builder Create() => new();

            public Builder PosId(string posId)
            {
                _request.pos_id = posId;
                return this;
            }

            public SignOnRequest Build() => _request;
        }
    }

    public class ConnectionInfoBuilder
    {
        public class Builder
        {
            private readonly Connection _connection = new();

            public static Builder Create() => new();

            public Builder TerminalId(string terminalId)
            {
                _connection.terminal_id = terminalId;
                return this;
            }

            public Builder TerminalSerialNumber(string terminalSerialNumber)
            {
                _connection.terminal_serial_number = terminalSerialNumber;
                return this;
            }

            public Builder ConnectionId(string connectionId)
            {
                _connection.connection_id = connectionId;
                return this;
            }

            public Builder PosId(string posId)
            {
                _connection.pos_id = posId;
                return this;
            }

            public Connection Build() => _connection;
        }
    }
}
