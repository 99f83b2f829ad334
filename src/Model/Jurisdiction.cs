namespace BelraDex.Desktop.POS.Model
{
    public class Jurisdiction
    {
        public int Id { get; set; }
        public string? Name { get; set; }
    }
}
