// Local stand-in for the payment terminal's MEConnection SDK: the message types the program reads
// and writes, nothing more. The real SDK talks to a card terminal over a serial port.
namespace MEConnection.Models
{
    public class Connection
    {
        public string? terminal_id { get; set; }
        public string? terminal_serial_number { get; set; }
        public string? connection_id { get; set; }
        public string? pos_id { get; set; }
    }

    public class SignOnRequest
    {
        public string? pos_id { get; set; }
    }

    public class SignOnResponse
    {
        public Connection? connection { get; set; }
    }

    public class OriginalRequestIds
    {
        public string? pos_transaction_id { get; set; }
        public string? payment_gateway_transaction_id { get; set; }
    }

    public class TransactionUpdateRequest
    {
        public Connection? connection { get; set; }
        public string? transaction_type { get; set; }
        public OriginalRequestIds? original_request_ids { get; set; }
    }

    public class TerminalTransactionInfo
    {
        public string? transaction_type { get; set; }
        public string? balance_due { get; set; }
        public string? entry_mode { get; set; }
        public string? status { get; set; }
        public string? error_type { get; set; }
        public string? tax_amount { get; set; }
        public string? tip_amount { get; set; }
        public string? total_amount_authorized { get; set; }
        public string? transaction_amount_requested { get; set; }
        public string? transaction_datetime { get; set; }
        public string? transaction_sequence_number { get; set; }
        public string? tsi { get; set; }
        public string? tvr { get; set; }
        public string? tran_fee_amount { get; set; }
    }

    public class CardInfo
    {
        public string? card_application_id { get; set; }
        public string? card_brand { get; set; }
        public string? card_last_4 { get; set; }
        public string? card_type { get; set; }
        public string? card_application_label { get; set; }
        public string? commercial_card_indicator { get; set; }
    }

    public class PaymentGatewayInfo
    {
        public string? transaction_id { get; set; }
        public string? transaction_response_code { get; set; }
        public string? transaction_response_text { get; set; }
        public string? authorization_code { get; set; }
        public string? avs_result { get; set; }
        public string? cvv2_result { get; set; }
        public string? merchant_profile_id { get; set; }
        public string? merchant_profile_id_receipt { get; set; }
        public string? payment_account_reference { get; set; }
    }

    public class TransactionResponse
    {
        public TerminalTransactionInfo? terminal_transaction_info { get; set; }
        public CardInfo? card_info { get; set; }
        public PaymentGatewayInfo? payment_gateway_info { get; set; }
    }

    public class BatchCloseRequest
    {
        public Connection? connection { get; set; }
    }

    public class BatchCloseResponse
    {
        public string? transaction_response_code { get; set; }
        public string? transaction_response_text { get; set; }
    }
}
