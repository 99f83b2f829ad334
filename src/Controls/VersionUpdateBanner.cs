/*
 * Shows a hidden, top-docked notice panel when a newer version is reported. ShowUpdateAvailable
 * picks the background colour and message from a VersionCheckResult and stores that result. The
 * download link later reads the stored URL and opens it through the shell. The close button and
 * HideBanner hide the panel and drop the stored result, so a click after hiding opens nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelraDex.Desktop.POS.Model;

namespace BelraDex.Desktop.POS.Controls
{
    /// <summary>
    /// Notification banner that appears at the top of the main form when a new version is available.
    /// </summary>
    public class VersionUpdateBanner : Panel
    {
        private Label _messageLabel;
        private LinkLabel _actionLink;
        private Button _closeButton;
        /// <summary>
        /// Set only by ShowUpdateAvailable and cleared by HideBanner; ActionLink_Click reads its
        /// download URL.
        /// </summary>
        private VersionCheckResult _versionCheckResult;

        public VersionUpdateBanner()
        {
            InitializeComponents();
            // The banner starts hidden; only ShowUpdateAvailable makes it visible.
            Visible = false;
            Dock = DockStyle.Top;
            Height = 40;
            BackColor = Color.FromArgb(255, 244, 204); // Light yellow background
            Padding = new Padding(10, 8, 10, 8);
        }

        private void InitializeComponents()
        {
            // Message label
            _messageLabel = new Label
            {
                AutoSize = false,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 9F, FontStyle.Regular),
                ForeColor = Color.FromArgb(102, 60, 0) // Dark orange text
            };

            // Action link
            _actionLink = new LinkLabel
            {
                AutoSize = true,
                Dock = DockStyle.Right,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 9F, FontStyle.Regular),
                LinkColor = Color.FromArgb(0, 102, 204),
                Text = "Download Now"
            };
            _actionLink.Click += ActionLink_Click;

            // Close button
            _closeButton = new Button
            {
                Text = "✕",
                Width = 24,
                Height = 24,
                FlatStyle = FlatStyle.Flat,
                Dock = DockStyle.Right,
                Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                ForeColor = Color.FromArgb(102, 60, 0),
                Cursor = Cursors.Hand
            };
            _closeButton.FlatAppearance.BorderSize = 0;
            _closeButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 230, 180);
            _closeButton.Click += CloseButton_Click;

            // WinForms docks the last added control first, so the close button takes the right
            // edge, the link sits to its left and the label fills the space that remains.
            Controls.Add(_messageLabel);
            Controls.Add(_actionLink);
            Controls.Add(_closeButton);
        }

        /// <summary>
        /// Shows the banner with update information.
        /// </summary>
        public void ShowUpdateAvailable(VersionCheckResult versionCheckResult)
        {
            // A null result or missing version info returns without storing anything, so an
            // already shown banner keeps its old message and URL.
            if (versionCheckResult?.LatestVersionInfo == null)
                return;

            _versionCheckResult = versionCheckResult;

            var latestVersion = versionCheckResult.LatestVersionInfo.LatestVersion;
            var currentVersion = versionCheckResult.CurrentVersion;

            // Determine urgency level
            if (versionCheckResult.LatestVersionInfo.IsCritical)
            {
                // Checked before IsMinimumVersionMet, so a critical release shows this red message
                // even when the minimum version is also unmet.
                BackColor = Color.FromArgb(255, 200, 200); // Light red for critical
                _messageLabel.Text = $"⚠ Critical Update Available: Version {latestVersion} is now available (you have {currentVersion}). Please update immediately.";
            }
            else if (!versionCheckResult.IsMinimumVersionMet)
            {
                BackColor = Color.FromArgb(255, 220, 180); // Orange for minimum version not met
                _messageLabel.Text = $"⚠ Update Required: Version {latestVersion} is now available (you have {currentVersion}). Your version is no longer supported.";
            }
            else
            {
                // Resets to the constructor's colour, since an earlier call may have left the
                // banner red or orange.
                BackColor = Color.FromArgb(255, 244, 204); // Light yellow for optional update
                _messageLabel.Text = $"ℹ New Version Available: Version {latestVersion} is now available (you have {currentVersion}).";
            }

            Visible = true;
            // Raises the banner above sibling controls in its parent so it is not drawn underneath
            // them.
            BringToFront();
        }

        /// <summary>
        /// Hides the banner.
        /// </summary>
        public void HideBanner()
        {
            Visible = false;
            _versionCheckResult = null;
        }

        private void ActionLink_Click(object sender, EventArgs e)
        {
            if (_versionCheckResult?.LatestVersionInfo != null)
            {
                // UseShellExecute lets the shell open the URL with its default handler; any
                // exception from starting it is shown in a message box instead of escaping the
                // click handler.
                try
                {
                    // Open the download URL in the default browser
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_versionCheckResult.LatestVersionInfo.DownloadUrl) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Failed to open download link: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Hiding here also clears the stored result, just as a programmatic HideBanner call
            // does.
            HideBanner();
        }
    }
}
