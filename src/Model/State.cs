namespace BelraDex.Desktop.POS.Model
{
    public class State
    {
        public int Id { get; set; }
        public string? Name { get; set; }
    }
}
