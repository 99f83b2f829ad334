namespace BelraDex.Desktop.POS.Model.MerchantE
{
    public class TerminalTransactionInfoModel
    {
        public string? TransactionType { get; set; }
        public string? BalanceDue { get; set; }
        public string? EntryMode { get; set; }
        public string? Status { get; set; }
        public string? ErrorType { get; set; }
        public string? TaxAmount { get; set; }
        public string? TipAmount { get; set; }
        public string? TotalAmountAuthorized { get; set; }
        public string? TransactionAmountRequested { get; set; }
        public DateTime? TransactionDate { get; set; }
        public string? TransactionSequenceNumber { get; set; }
        public string? Tsi { get; set; }
        public string? Tvr { get; set; }
        public string? TranFeeAmount { get; set; }
    }
}
