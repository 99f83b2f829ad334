/*
 * Shows one card payment in a WinForms control and acts on it: the user can copy the order id,
 * print a receipt, void the sale, or finish an order that was never submitted. Nothing is shown
 * until SetPaymentInfo runs. It fills the labels and keeps the model in currentPaymentInfo, which
 * the print handler and the button handler both read. btnVoid_Click takes one of two paths
 * depending on whether the order id contains "Temp". In the first it submits the order to the
 * management service. In the second it voids the sale on the card terminal, then with the service,
 * then saves the result to the local order file through AppServices. Both paths redraw the control
 * by calling SetPaymentInfo again.
 */
using MEConnection.Models;
using BelraDex.Desktop.POS.Enums;
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Services;
using Serilog;
using System.Drawing.Printing;

namespace BelraDex.Desktop.POS
{
    public partial class PaymentConfirmation : UserControl
    {
        /// <summary>
        /// Built when the field is initialized, from Program.AppConfig. The same instance completes
        /// temp orders and voids sales.
        /// </summary>
        private ManagementService managementService = new ManagementService(Program.AppConfig);
        private AppServices _appServices;
        /// <summary>
        /// The terminal helper comes from a shared instance; void requests to the terminal go
        /// through it.
        /// </summary>
        private MEConnection.SerialPortHelper _serialPortHelper;
        private PrintDocument printDocument;
        private PrintPreviewDialog printPreviewDialog;
        /// <summary>
        /// Set by SetPaymentInfo and changed in place by the temp-order path of btnVoid_Click. It
        /// stays null until SetPaymentInfo receives a non-null model. While it is null, printing
        /// draws only an error line.
        /// </summary>
        private ProcessPosPaymentModel currentPaymentInfo;
        private readonly ILogger _logger = Program.AppLogger.ForContext<PaymentConfirmation>();

        public PaymentConfirmation()
        {
            InitializeComponent();
            InitializePrintComponents();

            _appServices = new AppServices();
            _serialPortHelper = MEConnection.SerialPortHelper.Instance;
            lblMessage.Visible = false;
        }

        /// <summary>
        /// paymentInfo must not be null, because the log line reads it before SetPaymentInfo's own
        /// null check. The call chains to this(), so the controls and print objects exist before
        /// the labels are filled.
        /// </summary>
        public PaymentConfirmation(ProcessPosPaymentModel paymentInfo) : this()
        {
            _logger.Information($"Loading Payment Confirmation. OrderId: {paymentInfo.OrderId}");
            SetPaymentInfo(paymentInfo);
        }

        /// <summary>
        /// The preview dialog renders pages by raising PrintPage on the document. The receipt is
        /// therefore drawn from whatever currentPaymentInfo holds when the preview opens, not when
        /// this method runs.
        /// </summary>
        private void InitializePrintComponents()
        {
            _logger.Information("Initializing Print Components");

            // Initialize PrintDocument
            printDocument = new PrintDocument();
            printDocument.PrintPage += PrintDocument_PrintPage;

            // Initialize PrintPreviewDialog
            printPreviewDialog = new PrintPreviewDialog
            {
                Document = printDocument,
                Width = 800,
                Height = 600
            };
        }

        /// <summary>
        /// A null model is logged and ignored, so the previous display and currentPaymentInfo stay
        /// as they were. This method disables buttons but never re-enables them, so callers that
        /// redisplay after a change must restore button state themselves.
        /// </summary>
        public void SetPaymentInfo(ProcessPosPaymentModel paymentInfo)
        {
            if (paymentInfo == null)
            {
                _logger.Error("SetPaymentInfo called with null paymentInfo");
                return;
            }
            // Hidden first so that redisplaying a completed order clears a notice left over from
            // its temp state.
            lblNotEnteredNotice.Visible = false;

            currentPaymentInfo = paymentInfo;

            // When OrderId is null the link shows "N/A". The void path then rejects that text,
            // because it must parse as an int.
            linklblOrderId.Text = paymentInfo.OrderId?.ToString() ?? "N/A";
            lblCustomerName.Text = $"{paymentInfo.FirstName} {paymentInfo.LastName}";
            lblEmailAddress.Text = paymentInfo.Email ?? "N/A";
            lblPhoneNumber.Text = paymentInfo.PhoneNumber ?? "N/A";
            lblTransactionId.Text = paymentInfo.PaymentGatewayInfo?.TransactionId ?? "N/A";
            // PaymentDate is converted to local time and shown in the "g" pattern of the current
            // culture, which is short date plus short time.
            lblTransactionTime.Text = paymentInfo.PaymentDate.ToLocalTime().ToString("g");
            lblAgencyTotal.Text = paymentInfo.PaymentAmount.ToString("C");
            lblConvenienceFee.Text = paymentInfo.ServiceFee.ToString("C");
            // The number is masked as twelve X characters followed by the last four digits. If the
            // card info or its last four is null, the suffix is "0000".
            lblCreditCardNumber.Text = $"XXXXXXXXXXXX{paymentInfo.CardInfo?.CardLast4 ?? "0000"}";
            lblCreditCardType.Text = paymentInfo.CardInfo?.CardType ?? "Unknown";
            lblTotalAmountChargedToCard.Text = paymentInfo.TotalAmount.ToString("C");
            // The nullable int is cast to TransStatus and shown by name. A value with no named
            // member shows as its number, and null shows as empty text.
            lblPaymentStatus.Text = paymentInfo.PaymentStatus.HasValue ? ((TransStatus)paymentInfo.PaymentStatus).ToString() : "";

            if (paymentInfo.PaymentStatus == (int)TransStatus.Voided)
            {
                btnVoid.Enabled = false;
            }

            // Handle temp orders
            if (!string.IsNullOrEmpty(paymentInfo.OrderId) && paymentInfo.OrderId.Contains("Temp"))
            {
                lblNotEnteredNotice.Visible = true;
                btnPrint.Enabled = false;
                btnVoid.Text = "Finish Order";
            }
        }

        /// <summary>
        /// Copies the link text as shown, which may be "N/A". Clipboard.SetText throws on an empty
        /// string, which is why the empty case only shows a message.
        /// </summary>
        private void linklblOrderId_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!string.IsNullOrEmpty(linklblOrderId.Text))
            {
                Clipboard.SetText(linklblOrderId.Text);
                lblMessage.Text = "Order ID copied to clipboard";
                lblMessage.Visible = true;
            }
            else
            {
                lblMessage.Text = "No Order ID available to copy";
                lblMessage.Visible = true;
            }

        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            _logger.Information($"Button Click For Payment");

            // Only the print document's name is set to this path under the application folder;
            // nothing is written to that path here.
            string documentName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders", $"Order_{linklblOrderId.Text}.txt");

            if (printDocument != null)
            {
                printDocument.DocumentName = documentName;
            }

            // Blocks until the preview closes. The preview raises PrintPage to draw, and it can
            // print from there.
            printPreviewDialog?.ShowDialog();
        }

        /// <summary>
        /// Never sets HasMorePages, so the receipt is one page however many form fields the order
        /// has.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            _logger.Information("Printing Payment Confirmation");

            if (currentPaymentInfo == null)
            {
                _logger.Error("Cannot print - currentPaymentInfo is null");
                e?.Graphics?.DrawString("Error: Payment information not available", new Font("Arial", 12), Brushes.Red, new PointF(50, 200));
                return;
            }

            // Load logo image
            Image logoImage = null;
            try
            {
                // The relative path resolves against the current working directory, not the
                // BaseDirectory used in btnPrint_Click. A load failure is logged and the receipt
                // is printed without a logo.
                logoImage = Image.FromFile("BelraDex-Logo.png");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Logo image not found or failed to load.");
            }

            if (logoImage != null)
            {
                e?.Graphics?.DrawImage(logoImage, new Point(50, 50));
            }

            Font headerFont = new Font("Arial", 14, FontStyle.Bold);
            Font regularFont = new Font("Arial", 12);
            Font smallFont = new Font("Arial", 10);
            Brush brush = Brushes.Black;
            Pen pen = new Pen(Color.Black, 1);

            int yPos = 200;

            // Header Information
            e?.Graphics?.DrawString($"Order ID: {currentPaymentInfo.OrderId ?? "N/A"}", headerFont, brush, new PointF(50, yPos));
            yPos += 30;

            // Unlike the on-screen time, which uses PaymentDate, this reads the terminal's
            // TransactionDate in "G" format. It prints "N/A" when the terminal info is missing.
            e?.Graphics?.DrawString($"Transaction Time: {currentPaymentInfo.TerminalTransactionInfo?.TransactionDate?.ToString("G") ?? "N/A"}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            // From here on e.Graphics is used without the null-conditional operator.
            e.Graphics.DrawString($"Customer Name: {currentPaymentInfo.FirstName} {currentPaymentInfo.LastName}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            e.Graphics.DrawString($"Phone Number: {currentPaymentInfo.PhoneNumber ?? "N/A"}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            e.Graphics.DrawString($"Email: {currentPaymentInfo.Email ?? "N/A"}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            e.Graphics.DrawString($"Transaction ID: {currentPaymentInfo.PaymentGatewayInfo?.TransactionId ?? "N/A"}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            // A missing status prints as "N/A" here but shows as empty text on screen.
            e.Graphics.DrawString($"Payment Status: {(currentPaymentInfo.PaymentStatus.HasValue ? ((TransStatus)currentPaymentInfo.PaymentStatus).ToString() : "N/A")}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            e.Graphics.DrawString($"Payment Amount: {currentPaymentInfo.PaymentAmount.ToString("C")}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            e.Graphics.DrawString($"Convenience Fee: {currentPaymentInfo.ServiceFee.ToString("C")}", regularFont, brush, new PointF(50, yPos));
            yPos += 30;

            e.Graphics.DrawString($"Total Amount Charged: {currentPaymentInfo.TotalAmount.ToString("C")}", regularFont, brush, new PointF(50, yPos));

            // Payment Form Fields
            if (currentPaymentInfo.PaymentFormFields != null && currentPaymentInfo.PaymentFormFields.Any())
            {
                yPos += 40;
                e.Graphics.DrawString("User Variables:", headerFont, brush, new PointF(50, yPos));
                yPos += 30;

                foreach (var field in currentPaymentInfo.PaymentFormFields)
                {
                    // A field with an empty name or value is skipped and takes no vertical space.
                    if (!string.IsNullOrEmpty(field.EntityDisplayName) && !string.IsNullOrEmpty(field.Value))
                    {
                        e.Graphics.DrawString($"{field.EntityDisplayName}: {field.Value}", regularFont, brush, new PointF(50, yPos));
                        yPos += 25;
                    }
                }
            }

            yPos += 60;
            e.Graphics.DrawString("Signature: ", smallFont, brush, new PointF(50, yPos));

            // Draw signature line
            e.Graphics.DrawLine(pen, 120, yPos + 20, 475, yPos + 20);

            // Fonts, pen and logo are created on every page draw, so they are released here.
            // Brushes.Black is a shared system brush and is not disposed.
            pen.Dispose();
            headerFont.Dispose();
            regularFont.Dispose();
            smallFont.Dispose();
            logoImage?.Dispose();
        }

        /// <summary>
        /// The handler is async void, and the button is disabled before the first await, so a
        /// second click cannot start another run. Each path re-enables the button only where a
        /// retry makes sense.
        /// </summary>
        private async void btnVoid_Click(object sender, EventArgs e)
        {
            btnVoid.Enabled = false;
            lblMessage.Text = "Processing...";
            lblMessage.Visible = true;
            if (!string.IsNullOrEmpty(currentPaymentInfo?.OrderId) && currentPaymentInfo.OrderId.Contains("Temp"))
            {
                _logger.Information("Processing incomplete order to completion. OrderId: {OrderId}", currentPaymentInfo.OrderId);

                lblMessage.Text = "Completing payment...";
                lblMessage.Visible = true;
                try
                {
                    string tempOrderId = currentPaymentInfo.OrderId;
                    // The temp id is cleared so that the service receives the order without an id.
                    // It is kept in a local so it can be restored after an error response and
                    // passed to the file update after success.
                    currentPaymentInfo.OrderId = null;

                    var paymentResult = await managementService.ProcessPaymentPOSAsync(currentPaymentInfo);
                    // Any ResponseCode containing "ERROR", in any letter case, counts as failure.
                    // The temp id is restored, so the order stays in its temp state and can be
                    // retried.
                    if (paymentResult.ResponseCode.ToUpper().Contains("ERROR"))
                    {
                        _logger.Error("Error completing order. ResponseMessage: {ResponseText}", paymentResult.ResponseText);
                        lblMessage.Text = $"There was an issue completing the order.  Error: {paymentResult.ResponseText}";
                        lblMessage.Visible = true;
                        currentPaymentInfo.OrderId = tempOrderId;
                        btnVoid.Enabled = true;
                    }
                    else
                    {
                        _logger.Information("Order completed successfully. New OrderId: {OrderId}", paymentResult.OrderId);

                        // Update current payment info
                        currentPaymentInfo.OrderId = paymentResult.OrderId.ToString();
                        // The status is set to Authorized here rather than read from paymentResult.
                        currentPaymentInfo.PaymentStatus = (int)TransStatus.Authorized;

                        // Update the file with the completed order
                        _appServices.UpdatePaymentInfoInFile(currentPaymentInfo, tempOrderId);
                        // SetPaymentInfo does not reset the button caption or re-enable printing,
                        // so the next lines restore them.
                        SetPaymentInfo(currentPaymentInfo);

                        lblMessage.Text = "Payment completed successfully";
                        lblMessage.Visible = true;

                        btnVoid.Text = "Void Transaction";
                        btnPrint.Enabled = true;
                        btnVoid.Enabled = true;
                    }
                }
                catch (Exception ex)
                {
                    // After an exception both buttons stay disabled, so the order cannot be
                    // retried from this control.
                    _logger.Error(ex, "Error completing payment for temp order");
                    lblMessage.Text = $"Error completing payment. Error Message: {ex.Message}";
                    lblMessage.Visible = true;
                    btnVoid.Enabled = false;
                    btnPrint.Enabled = false;
                }

                if (string.IsNullOrEmpty(lblMessage.Text))
                {
                    lblMessage.Text = "Order Cannot Be Completed";
                    lblMessage.Visible = true;
                    btnVoid.Enabled = false;
                    btnPrint.Enabled = false;
                }
                // Returning here keeps temp orders out of the void path below.
                return;
            }

            try
            {
                lblMessage.Text = "Processing VOID transaction...";

                // Get all orders from file
                var orders = _appServices.GetPaymentInfoFromFile();


                // Validate OrderId format before parsing
                if (string.IsNullOrEmpty(linklblOrderId.Text) || !int.TryParse(linklblOrderId.Text, out int orderId))
                {
                    _logger.Error("Invalid OrderId format for void processing: {OrderId}", linklblOrderId.Text ?? "null");
                    btnVoid.Enabled = true;
                    lblMessage.Text = "Invalid order ID format for void processing";
                    lblMessage.Visible = true;
                    return;
                }

                // Find the order that matches the current PaymentConfirmation
                ProcessPosPaymentModel order = orders.FirstOrDefault(x => x.OrderId == orderId.ToString());
                if (order == null)
                {
                    _logger.Error("Order not found for OrderId: {OrderId}", orderId);
                    btnVoid.Enabled = true;
                    lblMessage.Text = "Order not found";
                    lblMessage.Visible = true;
                    return;
                }

                //Ensure terminal connection before proceeding with void transaction
                _logger.Information("Ensuring terminal connection before void processing");
                lblMessage.Text = "Connecting to terminal...";

                // A new terminal connection is requested for every void. A null result stops the
                // void before anything is sent or saved.
                var connection = await Program.EstablishTerminalConnectionAsync(firstConnection: false);
                if (connection == null)
                {
                    _logger.Error("Failed to establish terminal connection for void processing");
                    lblMessage.Text = "Terminal connection failed";
                    lblMessage.Visible = true;
                    btnVoid.Enabled = true;
                    return;
                }

                lblMessage.Text = "Processing VOID transaction...";
                // Prepare the void transaction request
                var originalIds = new MEConnection.Models.OriginalRequestIds
                {
                    pos_transaction_id = order.PosTransactionId,
                    payment_gateway_transaction_id = order.PaymentGatewayInfo?.TransactionId
                };

                var updateRequest = new MEConnection.Models.TransactionUpdateRequest
                {
                    connection = connection,
                    transaction_type = "VOID",
                    original_request_ids = originalIds
                };

                _logger.Information("Sending VOID transaction request to terminal");

                // Send void transaction to terminal
                var terminalResponse = await _serialPortHelper.TransactionUpdate(updateRequest);

                if (terminalResponse != null)
                {
                    _logger.Information("VOID transaction request sent successfully");

                    // Check if terminal response indicates success
                    if (terminalResponse?.terminal_transaction_info != null &&
                        terminalResponse.terminal_transaction_info.status != null &&
                        terminalResponse.terminal_transaction_info.status == "APPROVED" &&
                        terminalResponse.terminal_transaction_info.transaction_type == "VOID")
                    {
                        _logger.Information("Transaction VOID successful from terminal");

                        // Update order info
                        order.PaymentStatus = (int)TransStatus.Voided;
                        order.PaymentDate = DateTime.UtcNow;
                        order.ServiceFee = 0;
                        order.PaymentAmount = 0;
                        order.IpAddress = _appServices.GetLocalIPAddress();
                        order.SaleType = "VOID";

                        // Convert terminal response to our model
                        (Model.MerchantE.TerminalTransactionInfoModel terminalTransactionInfoModel,
                         Model.MerchantE.CardInfoModel cardInfoModel,
                         Model.MerchantE.PaymentGatewayInfoModel paymentGatewayInfoModel)
                            = _appServices.ConvertTerminalResponseToClasses(terminalResponse);

                        order.TerminalTransactionInfo = terminalTransactionInfoModel;
                        order.CardInfo = cardInfoModel;
                        order.PaymentGatewayInfo = paymentGatewayInfoModel;

                        var paymentResult = await managementService.VoidTransactionAsync(order);

                        // The service counts as successful only when StatusCode equals the numeric
                        // value of TransStatus.Voided.
                        if (paymentResult != null && paymentResult.StatusCode == (int)TransStatus.Voided)
                        {
                            _logger.Information("Transaction VOID successful in BelraDex");

                            // Update order with response
                            order.ResponseMessage = paymentResult.ResponseText;
                            // The status comes from the service, which at this point equals
                            // TransStatus.Voided.
                            order.PaymentStatus = paymentResult.StatusCode;
                            order.PaymentDate = DateTime.UtcNow;
                            order.ServiceFee = 0;
                            order.PaymentAmount = 0;

                            // Save the updated order
                            _logger.Information("Saving VOID transaction to file");
                            _appServices.SavePaymentInfoToFile(order);

                            lblMessage.Text = "Transaction VOID successful";
                            lblMessage.Visible = true;
                            // The redisplay shows the Voided status, which disables the void
                            // button.
                            SetPaymentInfo(order);
                        }
                        else
                        {
                            // BelraDex void failed - but terminal was successful
                            var status = paymentResult != null ? (TransStatus)paymentResult.StatusCode : TransStatus.Declined;
                            _logger.Error($"Transaction VOID failed from BelraDex. Status: {status}");
                            _logger.Error($"Response Code: {paymentResult?.ResponseCode}");
                            _logger.Error($"Response: {paymentResult?.ResponseText}");
                            _logger.Error($"Error: {paymentResult?.Error}");

                            // The terminal already approved the void, so the order is saved as voided
                            // and the screen shows it, which keeps the button disabled.
                            order.ResponseMessage = paymentResult?.ResponseText ?? "Unknown error occurred";
                            _appServices.SavePaymentInfoToFile(order);

                            lblMessage.Text = "Transaction VOID failed";
                            lblMessage.Visible = true;
                            SetPaymentInfo(order);
                        }
                    }
                    else
                    {
                        _logger.Information("Transaction VOID failed from terminal. Terminal Transaction was null.");

                        _logger.Error($"Terminal Transaction Status: {terminalResponse?.terminal_transaction_info?.status}");
                        _logger.Error($"Error Type: {terminalResponse?.terminal_transaction_info?.error_type}");

                        // The terminal refused the void. The record is saved with this message
                        // while keeping the status it had in the file, and the button is
                        // re-enabled for a retry.
                        order.ResponseMessage = "Transaction VOID failed from terminal. Terminal Transaction was null.";
                        _appServices.SavePaymentInfoToFile(order);

                        lblMessage.Text = "Transaction VOID failed";
                        lblMessage.Visible = true;
                        btnVoid.Enabled = true;
                    }
                }
                else
                {
                    // No terminal response came back. The order is not saved; instead the code
                    // reconnects and asks the user to try the void again.
                    _logger.Error("VOID transaction failed from terminal. Terminal response was null.");

                    // Attempt to create a new terminal connection using Program.cs logic
                    _logger.Information("Attempting to create new terminal connection for void transaction");
                    lblMessage.Text = "Connecting to terminal...";

                    var newConnection = await Program.EstablishTerminalConnectionAsync(firstConnection: false);
                    if (newConnection != null)
                    {
                        _logger.Information("New connection successful, please try the void again");
                        lblMessage.Text = "Connected to terminal now, please try again";
                        lblMessage.Visible = true;
                    }
                    else
                    {
                        _logger.Error("Connection failed for void transaction");
                        lblMessage.Text = "Failed to connect to terminal";
                        lblMessage.Visible = true;
                    }

                    // The button is re-enabled whether or not the reconnect succeeded, so the user
                    // can start the void again.
                    btnVoid.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // A failed file read or write, or a terminal error, ends the void here; the
                // button is re-enabled as on the other failure paths.
                _logger.Error(ex, "Error processing VOID transaction");
                lblMessage.Text = $"Error processing VOID transaction. Error Message: {ex.Message}";
                lblMessage.Visible = true;
                btnVoid.Enabled = true;
            }
        }
    }
}
