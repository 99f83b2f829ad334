/*
 * Closes the payment terminal's batch on a button click and shows the outcome in a rich text box.
 * The click handler first gets a connection from Program.EstablishTerminalConnectionAsync, wraps
 * it in a BatchCloseRequest and passes it to the SerialPortHelper's BatchClose. A response is
 * written out as a bold-labelled response code and response text. With no response, the handler
 * connects again but does not repeat the close, so the user is asked to press the button again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MEConnection;
using MEConnection.Models;
using Serilog;

namespace BelraDex.Desktop.POS
{
    public partial class RunBatch : UserControl
    {
        private readonly ILogger _logger = Program.AppLogger.ForContext<RunBatch>();
        /// <summary>
        /// Set once in the constructor from SerialPortHelper.Instance and used only for the batch
        /// close call.
        /// </summary>
        private SerialPortHelper _serialPortHelper;

        public RunBatch()
        {
            InitializeComponent();
            _serialPortHelper = SerialPortHelper.Instance;
        }

        /// <summary>
        /// Declared async void because it is a WinForms event handler. After each await, execution
        /// returns to the UI thread, so the control updates that follow need no Invoke.
        /// </summary>
        private async void btnBatch_Click(object sender, EventArgs e)
        {
            _logger.Information("Running Batch Close");
            
            // Disable button and clear output
            btnBatch.Enabled = false;
            rtbCloseBatchReturn.Clear();
            rtbCloseBatchReturn.AppendText("Connecting to terminal...\r\n");
            
            // Establish fresh connection
            _logger.Information("Ensuring terminal connection before batch close");
            // A null result means no connection could be made.
            var freshConnection = await Program.EstablishTerminalConnectionAsync();
            
            if (freshConnection == null)
            {
                _logger.Error("Failed to establish terminal connection for batch close");
                rtbCloseBatchReturn.Clear();
                // Setting SelectionFont before AppendText makes only the appended label bold.
                // Resetting it to the control's own Font keeps the text that follows regular.
                rtbCloseBatchReturn.SelectionFont = new Font(rtbCloseBatchReturn.Font, FontStyle.Bold);
                rtbCloseBatchReturn.AppendText("Error: ");
                rtbCloseBatchReturn.SelectionFont = rtbCloseBatchReturn.Font;
                rtbCloseBatchReturn.AppendText("Unable to connect to terminal. Please check device connection.");
                MessageBox.Show("Unable to connect to terminal. Please check the device connection and try again.",
                    "Connection Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // The early return skips the re-enable at the end of the method, so the button has
                // to be re-enabled here as well.
                btnBatch.Enabled = true;
                return;
            }
            
            rtbCloseBatchReturn.Clear();
            rtbCloseBatchReturn.AppendText("Processing batch close...\r\n");
            
            var request = new BatchCloseRequest
            {
                connection = freshConnection
            };

            // Null is the only failure checked. Any non-null response is logged as a successful
            // close, whatever its response code says.
            BatchCloseResponse batchResponse = await _serialPortHelper.BatchClose(request);

            if (batchResponse != null)
            {
                _logger.Information("Batch Close Successful");
                rtbCloseBatchReturn.Clear();
                rtbCloseBatchReturn.SelectionFont = new Font(rtbCloseBatchReturn.Font, FontStyle.Bold);
                rtbCloseBatchReturn.AppendText("Response Code: ");
                rtbCloseBatchReturn.SelectionFont = rtbCloseBatchReturn.Font;
                rtbCloseBatchReturn.AppendText(batchResponse.transaction_response_code + "\r\n");
                
                rtbCloseBatchReturn.SelectionFont = new Font(rtbCloseBatchReturn.Font, FontStyle.Bold);
                rtbCloseBatchReturn.AppendText("Response Text: ");
                rtbCloseBatchReturn.SelectionFont = rtbCloseBatchReturn.Font;
                // A null response text is shown as nothing rather than the word null.
                rtbCloseBatchReturn.AppendText(batchResponse.transaction_response_text ?? "");
            }
            else
            {
                _logger.Error("Batch Close Failed - No response from terminal");
                _logger.Information("Attempting to create new terminal connection for batch close");
                
                rtbCloseBatchReturn.Clear();
                rtbCloseBatchReturn.AppendText("Connecting to terminal...\r\n");
                
                // This attempt only re-establishes the link and does not resend the close, so a
                // second click is needed. For example, a dropped terminal that reconnects here
                // ends with the Connected message box, not a closed batch.
                var terminalConnection = await Program.EstablishTerminalConnectionAsync();
                
                if (terminalConnection != null)
                {
                    _logger.Information("New connection successful, please try batch close again");
                    rtbCloseBatchReturn.AppendText("Connected to terminal. Please try batch close again.\r\n");
                    
                    MessageBox.Show("Connected to terminal. Please try your batch close again.",
                        "Connected",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    _logger.Error("Connection failed for batch close");
                    // Clear removes the "Connecting to terminal..." line before the error is
                    // written.
                    rtbCloseBatchReturn.Clear();
                    rtbCloseBatchReturn.SelectionFont = new Font(rtbCloseBatchReturn.Font, FontStyle.Bold);
                    rtbCloseBatchReturn.AppendText("Error: ");
                    rtbCloseBatchReturn.SelectionFont = rtbCloseBatchReturn.Font;
                    rtbCloseBatchReturn.AppendText("Batch Close Failed. Unable to connect to terminal.");
                    
                    MessageBox.Show("Batch Close Failed. Please check device connection and restart if necessary.",
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            
            // Re-enable button
            btnBatch.Enabled = true;
        }
    }
}
