namespace BelraDex.Desktop.POS
{
    partial class PaymentConfirmation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaymentConfirmation));
            lblPaymentConfirmation = new Label();
            lblOrderIdLabel = new Label();
            lblConvenienceFee = new Label();
            lblConvenienceFeeLabel = new Label();
            lblAgencyTotal = new Label();
            lblAgencyTotalLabel = new Label();
            lblTransactionId = new Label();
            lblTransactionIdLabel = new Label();
            lblTransactionTime = new Label();
            lblTransactionTimeLabel = new Label();
            lblCreditCardType = new Label();
            lblCreditCardTypeLabel = new Label();
            lblCreditCardNumber = new Label();
            lblCreditCardNumberLabel = new Label();
            lblPhoneNumber = new Label();
            lblPhoneNumberLabel = new Label();
            lblEmailAddress = new Label();
            lblEmailAddressLabel = new Label();
            lblCustomerName = new Label();
            lblCustomerNameLabel = new Label();
            lblTotalAmountChargedToCard = new Label();
            lblTotalAmountChargedToCardLabel = new Label();
            btnPrint = new Button();
            rtbFooterInfo = new RichTextBox();
            btnVoid = new Button();
            lblPaymentStatus = new Label();
            lblPaymentStatusLabel = new Label();
            lblMessage = new Label();
            linklblOrderId = new LinkLabel();
            lblNotEnteredNotice = new Label();
            SuspendLayout();
            // 
            // lblPaymentConfirmation
            // 
            lblPaymentConfirmation.AutoSize = true;
            lblPaymentConfirmation.Font = new Font("Segoe UI", 14F, FontStyle.Bold | FontStyle.Underline);
            lblPaymentConfirmation.Location = new Point(199, 5);
            lblPaymentConfirmation.Name = "lblPaymentConfirmation";
            lblPaymentConfirmation.Size = new Size(214, 25);
            lblPaymentConfirmation.TabIndex = 0;
            lblPaymentConfirmation.Text = "Payment Confirmation";
            // 
            // lblOrderIdLabel
            // 
            lblOrderIdLabel.AutoSize = true;
            lblOrderIdLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblOrderIdLabel.Location = new Point(12, 47);
            lblOrderIdLabel.Name = "lblOrderIdLabel";
            lblOrderIdLabel.Size = new Size(57, 15);
            lblOrderIdLabel.TabIndex = 1;
            lblOrderIdLabel.Text = "Order Id:";
            // 
            // lblConvenienceFee
            // 
            lblConvenienceFee.AutoSize = true;
            lblConvenienceFee.Location = new Point(593, 77);
            lblConvenienceFee.Name = "lblConvenienceFee";
            lblConvenienceFee.Size = new Size(105, 15);
            lblConvenienceFee.TabIndex = 4;
            lblConvenienceFee.Text = "(Convenience Fee)";
            // 
            // lblConvenienceFeeLabel
            // 
            lblConvenienceFeeLabel.AutoSize = true;
            lblConvenienceFeeLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblConvenienceFeeLabel.Location = new Point(409, 77);
            lblConvenienceFeeLabel.Name = "lblConvenienceFeeLabel";
            lblConvenienceFeeLabel.Size = new Size(105, 15);
            lblConvenienceFeeLabel.TabIndex = 3;
            lblConvenienceFeeLabel.Text = "Convenience Fee:";
            // 
            // lblAgencyTotal
            // 
            lblAgencyTotal.AutoSize = true;
            lblAgencyTotal.Location = new Point(593, 47);
            lblAgencyTotal.Name = "lblAgencyTotal";
            lblAgencyTotal.Size = new Size(84, 15);
            lblAgencyTotal.TabIndex = 6;
            lblAgencyTotal.Text = "(Agency Total)";
            // 
            // lblAgencyTotalLabel
            // 
            lblAgencyTotalLabel.AutoSize = true;
            lblAgencyTotalLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblAgencyTotalLabel.Location = new Point(409, 47);
            lblAgencyTotalLabel.Name = "lblAgencyTotalLabel";
            lblAgencyTotalLabel.Size = new Size(81, 15);
            lblAgencyTotalLabel.TabIndex = 5;
            lblAgencyTotalLabel.Text = "Agency Total:";
            // 
            // lblTransactionId
            // 
            lblTransactionId.AutoSize = true;
            lblTransactionId.Location = new Point(139, 107);
            lblTransactionId.Name = "lblTransactionId";
            lblTransactionId.Size = new Size(89, 15);
            lblTransactionId.TabIndex = 8;
            lblTransactionId.Text = "(Transaction Id)";
            // 
            // lblTransactionIdLabel
            // 
            lblTransactionIdLabel.AutoSize = true;
            lblTransactionIdLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblTransactionIdLabel.Location = new Point(12, 107);
            lblTransactionIdLabel.Name = "lblTransactionIdLabel";
            lblTransactionIdLabel.Size = new Size(87, 15);
            lblTransactionIdLabel.TabIndex = 7;
            lblTransactionIdLabel.Text = "Transaction Id:";
            // 
            // lblTransactionTime
            // 
            lblTransactionTime.AutoSize = true;
            lblTransactionTime.Location = new Point(139, 77);
            lblTransactionTime.Name = "lblTransactionTime";
            lblTransactionTime.Size = new Size(106, 15);
            lblTransactionTime.TabIndex = 10;
            lblTransactionTime.Text = "(Transaction Time)";
            // 
            // lblTransactionTimeLabel
            // 
            lblTransactionTimeLabel.AutoSize = true;
            lblTransactionTimeLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblTransactionTimeLabel.Location = new Point(12, 77);
            lblTransactionTimeLabel.Name = "lblTransactionTimeLabel";
            lblTransactionTimeLabel.Size = new Size(104, 15);
            lblTransactionTimeLabel.TabIndex = 9;
            lblTransactionTimeLabel.Text = "Transaction Time:";
            // 
            // lblCreditCardType
            // 
            lblCreditCardType.AutoSize = true;
            lblCreditCardType.Location = new Point(139, 257);
            lblCreditCardType.Name = "lblCreditCardType";
            lblCreditCardType.Size = new Size(103, 15);
            lblCreditCardType.TabIndex = 12;
            lblCreditCardType.Text = "(Credit Card Type)";
            // 
            // lblCreditCardTypeLabel
            // 
            lblCreditCardTypeLabel.AutoSize = true;
            lblCreditCardTypeLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblCreditCardTypeLabel.Location = new Point(12, 257);
            lblCreditCardTypeLabel.Name = "lblCreditCardTypeLabel";
            lblCreditCardTypeLabel.Size = new Size(64, 15);
            lblCreditCardTypeLabel.TabIndex = 11;
            lblCreditCardTypeLabel.Text = "Card Type:";
            // 
            // lblCreditCardNumber
            // 
            lblCreditCardNumber.AutoSize = true;
            lblCreditCardNumber.Location = new Point(139, 227);
            lblCreditCardNumber.Name = "lblCreditCardNumber";
            lblCreditCardNumber.Size = new Size(122, 15);
            lblCreditCardNumber.TabIndex = 14;
            lblCreditCardNumber.Text = "(Credit Card Number)";
            // 
            // lblCreditCardNumberLabel
            // 
            lblCreditCardNumberLabel.AutoSize = true;
            lblCreditCardNumberLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblCreditCardNumberLabel.Location = new Point(12, 227);
            lblCreditCardNumberLabel.Name = "lblCreditCardNumberLabel";
            lblCreditCardNumberLabel.Size = new Size(121, 15);
            lblCreditCardNumberLabel.TabIndex = 13;
            lblCreditCardNumberLabel.Text = "Credit Card Number:";
            // 
            // lblPhoneNumber
            // 
            lblPhoneNumber.AutoSize = true;
            lblPhoneNumber.Location = new Point(139, 167);
            lblPhoneNumber.Name = "lblPhoneNumber";
            lblPhoneNumber.Size = new Size(96, 15);
            lblPhoneNumber.TabIndex = 16;
            lblPhoneNumber.Text = "(Phone Number)";
            // 
            // lblPhoneNumberLabel
            // 
            lblPhoneNumberLabel.AutoSize = true;
            lblPhoneNumberLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblPhoneNumberLabel.Location = new Point(12, 167);
            lblPhoneNumberLabel.Name = "lblPhoneNumberLabel";
            lblPhoneNumberLabel.Size = new Size(94, 15);
            lblPhoneNumberLabel.TabIndex = 15;
            lblPhoneNumberLabel.Text = "Phone Number:";
            // 
            // lblEmailAddress
            // 
            lblEmailAddress.AutoSize = true;
            lblEmailAddress.Location = new Point(139, 197);
            lblEmailAddress.Name = "lblEmailAddress";
            lblEmailAddress.Size = new Size(89, 15);
            lblEmailAddress.TabIndex = 20;
            lblEmailAddress.Text = "(Email Address)";
            // 
            // lblEmailAddressLabel
            // 
            lblEmailAddressLabel.AutoSize = true;
            lblEmailAddressLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblEmailAddressLabel.Location = new Point(12, 197);
            lblEmailAddressLabel.Name = "lblEmailAddressLabel";
            lblEmailAddressLabel.Size = new Size(86, 15);
            lblEmailAddressLabel.TabIndex = 19;
            lblEmailAddressLabel.Text = "Email Address:";
            // 
            // lblCustomerName
            // 
            lblCustomerName.AutoSize = true;
            lblCustomerName.Location = new Point(139, 137);
            lblCustomerName.Name = "lblCustomerName";
            lblCustomerName.Size = new Size(102, 15);
            lblCustomerName.TabIndex = 22;
            lblCustomerName.Text = "(Customer Name)";
            // 
            // lblCustomerNameLabel
            // 
            lblCustomerNameLabel.AutoSize = true;
            lblCustomerNameLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblCustomerNameLabel.Location = new Point(12, 137);
            lblCustomerNameLabel.Name = "lblCustomerNameLabel";
            lblCustomerNameLabel.Size = new Size(100, 15);
            lblCustomerNameLabel.TabIndex = 21;
            lblCustomerNameLabel.Text = "Customer Name:";
            // 
            // lblTotalAmountChargedToCard
            // 
            lblTotalAmountChargedToCard.AutoSize = true;
            lblTotalAmountChargedToCard.Location = new Point(593, 107);
            lblTotalAmountChargedToCard.Name = "lblTotalAmountChargedToCard";
            lblTotalAmountChargedToCard.Size = new Size(180, 15);
            lblTotalAmountChargedToCard.TabIndex = 26;
            lblTotalAmountChargedToCard.Text = "(Total Amount Charged To Card)";
            // 
            // lblTotalAmountChargedToCardLabel
            // 
            lblTotalAmountChargedToCardLabel.AutoSize = true;
            lblTotalAmountChargedToCardLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblTotalAmountChargedToCardLabel.Location = new Point(409, 107);
            lblTotalAmountChargedToCardLabel.Name = "lblTotalAmountChargedToCardLabel";
            lblTotalAmountChargedToCardLabel.Size = new Size(178, 15);
            lblTotalAmountChargedToCardLabel.TabIndex = 25;
            lblTotalAmountChargedToCardLabel.Text = "Total Amount Charged To Card:";
            // 
            // btnPrint
            // 
            btnPrint.Location = new Point(12, 293);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(75, 23);
            btnPrint.TabIndex = 27;
            btnPrint.Text = "Print";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += btnPrint_Click;
            // 
            // rtbFooterInfo
            // 
            rtbFooterInfo.BackColor = Color.FromArgb(128, 255, 255);
            rtbFooterInfo.Location = new Point(409, 179);
            rtbFooterInfo.Name = "rtbFooterInfo";
            rtbFooterInfo.ReadOnly = true;
            rtbFooterInfo.ScrollBars = RichTextBoxScrollBars.None;
            rtbFooterInfo.Size = new Size(552, 93);
            rtbFooterInfo.TabIndex = 28;
            rtbFooterInfo.Text = resources.GetString("rtbFooterInfo.Text");
            // 
            // btnVoid
            // 
            btnVoid.Location = new Point(109, 293);
            btnVoid.Name = "btnVoid";
            btnVoid.Size = new Size(136, 23);
            btnVoid.TabIndex = 29;
            btnVoid.Text = "Void Transaction";
            btnVoid.UseVisualStyleBackColor = true;
            btnVoid.Click += btnVoid_Click;
            // 
            // lblPaymentStatus
            // 
            lblPaymentStatus.AutoSize = true;
            lblPaymentStatus.Location = new Point(593, 137);
            lblPaymentStatus.Name = "lblPaymentStatus";
            lblPaymentStatus.Size = new Size(97, 15);
            lblPaymentStatus.TabIndex = 31;
            lblPaymentStatus.Text = "(Payment Status)";
            // 
            // lblPaymentStatusLabel
            // 
            lblPaymentStatusLabel.AutoSize = true;
            lblPaymentStatusLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblPaymentStatusLabel.Location = new Point(409, 137);
            lblPaymentStatusLabel.Name = "lblPaymentStatusLabel";
            lblPaymentStatusLabel.Size = new Size(97, 15);
            lblPaymentStatusLabel.TabIndex = 30;
            lblPaymentStatusLabel.Text = "Payment Status:";
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblMessage.ForeColor = Color.OrangeRed;
            lblMessage.Location = new Point(266, 297);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(113, 19);
            lblMessage.TabIndex = 117;
            lblMessage.Text = "Notify Message";
            // 
            // linklblOrderId
            // 
            linklblOrderId.AutoSize = true;
            linklblOrderId.Location = new Point(139, 47);
            linklblOrderId.Name = "linklblOrderId";
            linklblOrderId.Size = new Size(58, 15);
            linklblOrderId.TabIndex = 118;
            linklblOrderId.TabStop = true;
            linklblOrderId.Text = "(Order Id)";
            linklblOrderId.LinkClicked += linklblOrderId_LinkClicked;
            // 
            // lblNotEnteredNotice
            // 
            lblNotEnteredNotice.AutoSize = true;
            lblNotEnteredNotice.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblNotEnteredNotice.ForeColor = Color.OrangeRed;
            lblNotEnteredNotice.Location = new Point(457, 11);
            lblNotEnteredNotice.Name = "lblNotEnteredNotice";
            lblNotEnteredNotice.Size = new Size(364, 19);
            lblNotEnteredNotice.TabIndex = 119;
            lblNotEnteredNotice.Text = "This Payment Has Not Been Entered Into BelraDex Yet!";
            // 
            // PaymentConfirmation
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblNotEnteredNotice);
            Controls.Add(linklblOrderId);
            Controls.Add(lblMessage);
            Controls.Add(lblPaymentStatus);
            Controls.Add(lblPaymentStatusLabel);
            Controls.Add(btnVoid);
            Controls.Add(rtbFooterInfo);
            Controls.Add(btnPrint);
            Controls.Add(lblTotalAmountChargedToCard);
            Controls.Add(lblTotalAmountChargedToCardLabel);
            Controls.Add(lblCustomerName);
            Controls.Add(lblCustomerNameLabel);
            Controls.Add(lblEmailAddress);
            Controls.Add(lblEmailAddressLabel);
            Controls.Add(lblPhoneNumber);
            Controls.Add(lblPhoneNumberLabel);
            Controls.Add(lblCreditCardNumber);
            Controls.Add(lblCreditCardNumberLabel);
            Controls.Add(lblCreditCardType);
            Controls.Add(lblCreditCardTypeLabel);
            Controls.Add(lblTransactionTime);
            Controls.Add(lblTransactionTimeLabel);
            Controls.Add(lblTransactionId);
            Controls.Add(lblTransactionIdLabel);
            Controls.Add(lblAgencyTotal);
            Controls.Add(lblAgencyTotalLabel);
            Controls.Add(lblConvenienceFee);
            Controls.Add(lblConvenienceFeeLabel);
            Controls.Add(lblOrderIdLabel);
            Controls.Add(lblPaymentConfirmation);
            Name = "PaymentConfirmation";
            Size = new Size(1140, 330);
            ResumeLayout(false);
            PerformLayout();
        }

        private Label lblPaymentConfirmation;
        private Label lblOrderIdLabel;
        private Label lblConvenienceFee;
        private Label lblConvenienceFeeLabel;
        private Label lblAgencyTotal;
        private Label lblAgencyTotalLabel;
        private Label lblTransactionId;
        private Label lblTransactionIdLabel;
        private Label lblTransactionTime;
        private Label lblTransactionTimeLabel;
        private Label lblCreditCardType;
        private Label lblCreditCardTypeLabel;
        private Label lblCreditCardNumber;
        private Label lblCreditCardNumberLabel;
        private Label lblPhoneNumber;
        private Label lblPhoneNumberLabel;
        private Label lblEmailAddress;
        private Label lblEmailAddressLabel;
        private Label lblCustomerName;
        private Label lblCustomerNameLabel;
        private Label lblTotalAmountChargedToCard;
        private Label lblTotalAmountChargedToCardLabel;
        private Button btnPrint;
        private RichTextBox rtbFooterInfo;
        private Button btnVoid;
        private Label lblPaymentStatus;
        private Label lblPaymentStatusLabel;
        private Label lblMessage;
        private LinkLabel linklblOrderId;
        private Label lblNotEnteredNotice;
    }
}
