namespace BelraDex.Desktop.POS.Model
{
    public class AgencyManagementProfile
    {
        public int TransactionTypeId { get; set; }
        public string? TransactionTypeName { get; set; }
    }
}
