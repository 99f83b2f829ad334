using BelraDex.Desktop.POS.Model.MerchantE;

namespace BelraDex.Desktop.POS.Model
{
    /// <summary>
    /// One payment as sent to the API and kept in the day's Orders file.
    /// </summary>
    public class ProcessPosPaymentModel
    {
        public string? OrderId { get; set; }
        public int TransactionTypeId { get; set; }
        public string? PosTransactionId { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? PhoneNumber { get; set; }
        public decimal PaymentAmount { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal TotalAmount { get; set; }
        public int? PaymentStatus { get; set; }
        public DateTime PaymentDate { get; set; }
        public string? IpAddress { get; set; }
        public string? SaleType { get; set; }
        public string? ResponseMessage { get; set; }
        public List<PaymentFormField>? PaymentFormFields { get; set; }
        public TerminalTransactionInfoModel? TerminalTransactionInfo { get; set; }
        public CardInfoModel? CardInfo { get; set; }
        public PaymentGatewayInfoModel? PaymentGatewayInfo { get; set; }
    }
}
