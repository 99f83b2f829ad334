using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Services;
using Serilog;

namespace BelraDex.Desktop.POS
{
    /// <summary>
    /// The main window: a menu, the version banner and one content area showing one view at a time.
    /// </summary>
    public partial class Main : Form
    {
        private readonly ILogger _logger = Program.AppLogger.ForContext<Main>();

        public Main()
        {
            InitializeComponent();
            ShowView(new Settings());
        }

        private async void Main_Shown(object sender, EventArgs e)
        {
            _logger.Information("Main window shown");
            Program.SetAgencyManagementProfile();
            await Program.EstablishTerminalConnectionAsync(firstConnection: true, parentForm: this);

            if (Program.VersionCheckService != null)
            {
                var versionCheckResult = await Program.VersionCheckService.CheckForUpdatesAsync();
                if (versionCheckResult?.IsUpdateAvailable == true)
                {
                    versionUpdateBanner.ShowUpdateAvailable(versionCheckResult);
                    // The fill area docks last, so the banner does not cover the view.
                    pnlContent.BringToFront();
                }
            }
        }

        private void ShowView(Control view)
        {
            foreach (Control oldView in pnlContent.Controls.Cast<Control>().ToList())
            {
                oldView.Dispose();
            }
            view.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(view);
        }

        private void menuSettings_Click(object sender, EventArgs e)
        {
            ShowView(new Settings());
        }

        private void menuRunBatch_Click(object sender, EventArgs e)
        {
            ShowView(new RunBatch());
        }

        private void menuOrders_Click(object sender, EventArgs e)
        {
            var lstOrders = new ListBox { Name = "lstOrders", FormattingEnabled = true };
            lstOrders.Format += (s, args) =>
            {
                var order = (ProcessPosPaymentModel)args.ListItem;
                args.Value = $"{order.OrderId}   {order.FirstName} {order.LastName}   {order.TotalAmount:C}";
            };
            lstOrders.Items.AddRange(new AppServices().GetPaymentInfoFromFile().ToArray());
            lstOrders.SelectedIndexChanged += (s, args) =>
            {
                if (lstOrders.SelectedItem is ProcessPosPaymentModel order)
                {
                    ShowView(new PaymentConfirmation(order));
                }
            };
            ShowView(lstOrders);
        }

        private async void menuUploadLogs_Click(object sender, EventArgs e)
        {
            bool uploaded = await Program.UploadLogsNowAsync();
            MessageBox.Show(uploaded ? "Logs uploaded" : "Log upload failed", "Upload Logs",
                MessageBoxButtons.OK, uploaded ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }
    }
}
