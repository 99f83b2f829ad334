namespace BelraDex.Desktop.POS
{
    /// <summary>
    /// The start-up configuration that .NET 6+ generates; net48 needs it written out.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
