namespace BelraDex.Desktop.POS.Model.MerchantE
{
    public class CardInfoModel
    {
        public string? CardApplicationId { get; set; }
        public string? CardBrand { get; set; }
        public string? CardLast4 { get; set; }
        public string? CardType { get; set; }
        public string? CardApplicationLabel { get; set; }
        public string? CommercialCardIndicator { get; set; }
    }
}
