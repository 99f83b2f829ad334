using System.Diagnostics;
using System.Reflection;
using BelraDex.Desktop.POS.Model;
using Newtonsoft.Json;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelraDex.Desktop.POS.Tests
{
    /// <summary>
    /// Starts the program once through Program.Main, on a UI thread of its own, against the
    /// stand-ins that test.sh starts, and drives its main window.
    /// </summary>
    internal static class Harness
    {
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        public static readonly string VersionFile = Path.Combine(Root, "stubs", ".run", "version.json");
        public static string StartTitle = "";
        private static Main? _window;

        public static Main Window
        {
            get { lock (VersionFile) return _window ??= Start(); }
        }

        private static Main Start()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            WriteAppSettings(Environment.CurrentDirectory);
            File.WriteAllText("userSettings.json", JsonConvert.SerializeObject(new UserSettings
            {
                StateId = "1", JurisdictionId = "10", TransactionTypeId = "100", TransactionTypeName = "Maricopa Court Fines"
            }));
            WriteVersionFile("2.1.0", "2.0.0", false);

            var thread = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null))
            {
                IsBackground = true
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            var window = WaitFor(() => Application.OpenForms.OfType<Main>().FirstOrDefault());
            Until(() => (StartTitle = (string)window.Invoke((Func<string>)(() => window.Text))).Contains("Connected"));
            return window;
        }

        public static void WriteAppSettings(string folder, string key = "") =>
            Bash((key == "" ? "" : $"export BELRADEX_SECRETS_KEY={key}; ") + $"source stubs/stand-ins.sh && write_appsettings '{folder}'");

        public static void WriteVersionFile(string latest, string minimum, bool critical) =>
            File.WriteAllText(VersionFile, JsonConvert.SerializeObject(new VersionInfo
            {
                LatestVersion = latest, MinimumVersion = minimum, IsCritical = critical, DownloadUrl = "http://127.0.0.1:5080/download/BelraDexSetup.exe"
            }));

        public static void Bash(string script)
        {
            using var process = Process.Start(new ProcessStartInfo("bash", $"-c \"{script}\"") { WorkingDirectory = Root, UseShellExecute = false })!;
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        public static T Ui<T>(Func<T> func) => (T)Window.Invoke(func);

        public static T Find<T>(string name) where T : Control => (T)Window.Controls.Find(name, true).Single();

        public static string Text(string name) => Ui(() => Find<Control>(name).Text);

        public static void Menu(string name, string viewControl)
        {
            Window.BeginInvoke((Action)(() => Window.MainMenuStrip.Items[name].PerformClick()));
            Until(() => Ui(() => Window.Controls.Find(viewControl, true).Length == 1));
        }

        public static void Press(string button) => Window.BeginInvoke((Action)(() => Find<Button>(button).PerformClick()));

        /// <summary>
        /// Waits for a modal form of the given type, closes it and returns it.
        /// </summary>
        public static Form CloseModal(string typeName)
        {
            var form = WaitFor(() => Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName)));
            form.Invoke((Action)form.Close);
            return form;
        }

        public static string CloseMessageBox()
        {
            var box = CloseModal("MessageBoxForm");
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(box);
        }

        public static string ReadShared(string path)
        {
            using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            return reader.ReadToEnd();
        }

        public static T WaitFor<T>(Func<T?> probe) where T : class
        {
            T? value = null;
            Until(() => (value = probe()) != null);
            return value!;
        }

        public static void Until(Func<bool> condition, int seconds = 90)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                try
                {
                    if (condition()) return;
                }
                catch (Exception) when (DateTime.Now < end)
                {
                }
                if (DateTime.Now > end) throw new TimeoutException("Condition not met in " + seconds + " s");
                Thread.Sleep(100);
            }
        }

        private static string FindRoot(string folder) =>
            File.Exists(Path.Combine(folder, "BelraDex.sln")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd('/'))!);
    }
}
