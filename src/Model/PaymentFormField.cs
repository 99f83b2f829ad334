namespace BelraDex.Desktop.POS.Model
{
    public class PaymentFormField
    {
        public string? EntityDisplayName { get; set; }
        public string? Value { get; set; }
    }
}
