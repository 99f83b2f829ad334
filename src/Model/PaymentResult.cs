namespace BelraDex.Desktop.POS.Model
{
    public class PaymentResult
    {
        public int OrderId { get; set; }
        public int StatusCode { get; set; }
        public string? ResponseCode { get; set; }
        public string? ResponseText { get; set; }
        public string? Error { get; set; }
    }
}
