namespace BelraDex.Desktop.POS
{
    partial class RunBatch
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
            this.btnBatch = new System.Windows.Forms.Button();
            this.rtbCloseBatchReturn = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // btnBatch
            // 
            this.btnBatch.Location = new System.Drawing.Point(27, 25);
            this.btnBatch.Name = "btnBatch";
            this.btnBatch.Size = new System.Drawing.Size(75, 23);
            this.btnBatch.TabIndex = 0;
            this.btnBatch.Text = "Run Batch";
            this.btnBatch.UseVisualStyleBackColor = true;
            this.btnBatch.Click += new System.EventHandler(this.btnBatch_Click);
            // 
            // rtbCloseBatchReturn
            // 
            this.rtbCloseBatchReturn.BackColor = System.Drawing.Color.White;
            this.rtbCloseBatchReturn.Location = new System.Drawing.Point(27, 54);
            this.rtbCloseBatchReturn.Name = "rtbCloseBatchReturn";
            this.rtbCloseBatchReturn.Size = new System.Drawing.Size(1061, 103);
            this.rtbCloseBatchReturn.TabIndex = 1;
            this.rtbCloseBatchReturn.Text = "";
            // 
            // RunBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rtbCloseBatchReturn);
            this.Controls.Add(this.btnBatch);
            this.Name = "RunBatch";
            this.Size = new System.Drawing.Size(1140, 330);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnBatch;
        private System.Windows.Forms.RichTextBox rtbCloseBatchReturn;
    }
}
