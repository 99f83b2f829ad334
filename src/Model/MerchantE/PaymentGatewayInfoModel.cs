namespace BelraDex.Desktop.POS.Model.MerchantE
{
    public class PaymentGatewayInfoModel
    {
        public string? TransactionId { get; set; }
        public string? TransactionResponseCode { get; set; }
        public string? TransactionResponseText { get; set; }
        public string? AuthorizationCode { get; set; }
        public string? AvsResult { get; set; }
        public string? Cvv2Result { get; set; }
        public string? MerchantProfileId { get; set; }
        public string? MerchantProfileIdReceipt { get; set; }
        public string? PaymentAccountReference { get; set; }
    }
}
