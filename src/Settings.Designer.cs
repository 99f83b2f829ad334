namespace BelraDex.Desktop.POS
{
    partial class Settings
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
            lblMainMenu = new System.Windows.Forms.Label();
            lblState = new System.Windows.Forms.Label();
            btnSaveSettings = new System.Windows.Forms.Button();
            lblJurisdictionName = new System.Windows.Forms.Label();
            cbTransaction = new System.Windows.Forms.ComboBox();
            lblTransaction = new System.Windows.Forms.Label();
            cbState = new System.Windows.Forms.ComboBox();
            cbJurisdictionName = new System.Windows.Forms.ComboBox();
            lblMessage = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // lblMainMenu
            // 
            lblMainMenu.AutoSize = true;
            lblMainMenu.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            lblMainMenu.Location = new System.Drawing.Point(186, 13);
            lblMainMenu.Name = "lblMainMenu";
            lblMainMenu.Size = new System.Drawing.Size(84, 25);
            lblMainMenu.TabIndex = 9;
            lblMainMenu.Text = "Settings";
            // 
            // lblState
            // 
            lblState.AutoSize = true;
            lblState.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblState.Location = new System.Drawing.Point(27, 62);
            lblState.Name = "lblState";
            lblState.Size = new System.Drawing.Size(43, 19);
            lblState.TabIndex = 10;
            lblState.Text = "State:";
            // 
            // btnSaveSettings
            // 
            btnSaveSettings.Location = new System.Drawing.Point(27, 173);
            btnSaveSettings.Name = "btnSaveSettings";
            btnSaveSettings.Size = new System.Drawing.Size(120, 23);
            btnSaveSettings.TabIndex = 16;
            btnSaveSettings.Text = "Save Settings";
            btnSaveSettings.UseVisualStyleBackColor = true;
            btnSaveSettings.Click += btnSaveSettings_Click;
            // 
            // lblJurisdictionName
            // 
            lblJurisdictionName.AutoSize = true;
            lblJurisdictionName.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblJurisdictionName.Location = new System.Drawing.Point(27, 96);
            lblJurisdictionName.Name = "lblJurisdictionName";
            lblJurisdictionName.Size = new System.Drawing.Size(120, 19);
            lblJurisdictionName.TabIndex = 12;
            lblJurisdictionName.Text = "Jurisdiction Name:";
            // 
            // cbTransaction
            // 
            cbTransaction.FormattingEnabled = true;
            cbTransaction.Location = new System.Drawing.Point(153, 128);
            cbTransaction.Name = "cbTransaction";
            cbTransaction.Size = new System.Drawing.Size(223, 23);
            cbTransaction.TabIndex = 14;
            // 
            // lblTransaction
            // 
            lblTransaction.AutoSize = true;
            lblTransaction.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblTransaction.Location = new System.Drawing.Point(27, 132);
            lblTransaction.Name = "lblTransaction";
            lblTransaction.Size = new System.Drawing.Size(81, 19);
            lblTransaction.TabIndex = 15;
            lblTransaction.Text = "Transaction:";
            // 
            // cbState
            // 
            cbState.FormattingEnabled = true;
            cbState.Location = new System.Drawing.Point(153, 58);
            cbState.Name = "cbState";
            cbState.Size = new System.Drawing.Size(223, 23);
            cbState.TabIndex = 11;
            cbState.SelectedValueChanged += cbState_SelectedValueChanged;
            // 
            // cbJurisdictionName
            // 
            cbJurisdictionName.FormattingEnabled = true;
            cbJurisdictionName.Location = new System.Drawing.Point(153, 92);
            cbJurisdictionName.Name = "cbJurisdictionName";
            cbJurisdictionName.Size = new System.Drawing.Size(223, 23);
            cbJurisdictionName.TabIndex = 13;
            cbJurisdictionName.SelectedValueChanged += cbJurisdictionName_SelectedValueChanged;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            lblMessage.ForeColor = System.Drawing.Color.OrangeRed;
            lblMessage.Location = new System.Drawing.Point(176, 175);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(107, 19);
            lblMessage.TabIndex = 17;
            lblMessage.Text = "Settings Saved";
            // 
            // Settings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(lblMessage);
            Controls.Add(lblMainMenu);
            Controls.Add(lblState);
            Controls.Add(btnSaveSettings);
            Controls.Add(lblJurisdictionName);
            Controls.Add(cbTransaction);
            Controls.Add(lblTransaction);
            Controls.Add(cbState);
            Controls.Add(cbJurisdictionName);
            Name = "SettingsControl";
            Size = new System.Drawing.Size(729, 421);
            Load += PaymentSettings_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label lblMainMenu;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Button btnSaveSettings;
        private System.Windows.Forms.Label lblJurisdictionName;
        private System.Windows.Forms.ComboBox cbTransaction;
        private System.Windows.Forms.Label lblTransaction;
        private System.Windows.Forms.ComboBox cbState;
        private System.Windows.Forms.ComboBox cbJurisdictionName;
        private System.Windows.Forms.Label lblMessage;
    }
}
