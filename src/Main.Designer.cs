namespace BelraDex.Desktop.POS
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            menuStrip = new System.Windows.Forms.MenuStrip();
            menuSettings = new System.Windows.Forms.ToolStripMenuItem();
            menuRunBatch = new System.Windows.Forms.ToolStripMenuItem();
            menuOrders = new System.Windows.Forms.ToolStripMenuItem();
            menuUploadLogs = new System.Windows.Forms.ToolStripMenuItem();
            versionUpdateBanner = new Controls.VersionUpdateBanner();
            pnlContent = new System.Windows.Forms.Panel();
            menuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip
            // 
            menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { menuSettings, menuRunBatch, menuOrders, menuUploadLogs });
            menuStrip.Location = new System.Drawing.Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(1000, 24);
            menuStrip.TabIndex = 0;
            // 
            // menuSettings
            // 
            menuSettings.Name = "menuSettings";
            menuSettings.Text = "Settings";
            menuSettings.Click += menuSettings_Click;
            // 
            // menuRunBatch
            // 
            menuRunBatch.Name = "menuRunBatch";
            menuRunBatch.Text = "Run Batch";
            menuRunBatch.Click += menuRunBatch_Click;
            // 
            // menuOrders
            // 
            menuOrders.Name = "menuOrders";
            menuOrders.Text = "Today's Orders";
            menuOrders.Click += menuOrders_Click;
            // 
            // menuUploadLogs
            // 
            menuUploadLogs.Name = "menuUploadLogs";
            menuUploadLogs.Text = "Upload Logs";
            menuUploadLogs.Click += menuUploadLogs_Click;
            // 
            // versionUpdateBanner
            // 
            versionUpdateBanner.Name = "versionUpdateBanner";
            // 
            // pnlContent
            // 
            pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlContent.Name = "pnlContent";
            pnlContent.TabIndex = 1;
            // 
            // Main
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1000, 500);
            Font = new System.Drawing.Font("Segoe UI", 9.75F);
            Controls.Add(pnlContent);
            Controls.Add(versionUpdateBanner);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            Name = "Main";
            Text = "BelraDex";
            Shown += Main_Shown;
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuSettings;
        private System.Windows.Forms.ToolStripMenuItem menuRunBatch;
        private System.Windows.Forms.ToolStripMenuItem menuOrders;
        private System.Windows.Forms.ToolStripMenuItem menuUploadLogs;
        private Controls.VersionUpdateBanner versionUpdateBanner;
        private System.Windows.Forms.Panel pnlContent;
    }
}
