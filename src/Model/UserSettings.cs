namespace BelraDex.Desktop.POS.Model
{
    /// <summary>
    /// Settings of this till, kept in userSettings.json and saved from the Settings view.
    /// </summary>
    public class UserSettings
    {
        public string? PosId { get; set; }
        public string? TerminalId { get; set; }
        public string? TerminalSerialNumber { get; set; }
        public string? ConnectionId { get; set; }
        public string? StateId { get; set; }
        public string? JurisdictionId { get; set; }
        public string? TransactionTypeId { get; set; }
        public string? TransactionTypeName { get; set; }
    }
}
