/*
 * Lets the user pick a state, then a jurisdiction within it, then a transaction type for that
 * jurisdiction, and stores the three IDs in Program.UserSettings. Each list comes from
 * ManagementService and starts with a "Select One" placeholder whose ID is 0. The two
 * isInitializing flags make the SelectedValueChanged handlers ignore the selection events that
 * data binding raises, so cascading reloads run only on user picks. Changing the state reloads
 * jurisdictions and clears transactions, and changing the jurisdiction reloads transactions.
 * Saving accepts only real IDs above 0, then persists the settings and refreshes the log upload
 * status line.
 */
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Services;
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BelraDex.Desktop.POS
{
    public partial class Settings : UserControl
    {
        private ManagementService managementService = new(Program.AppConfig);
        /// <summary>
        /// Starts true because assigning cbState.DataSource raises SelectedValueChanged, which
        /// would otherwise reload jurisdictions in the middle of loading.
        /// </summary>
        private bool isInitializingStates = true;
        /// <summary>
        /// On the empty-settings load path this flag is never cleared there, so it stays true until
        /// the state handler's finally block resets it.
        /// </summary>
        private bool isInitializingJurisdictions = true;
        private readonly ILogger _logger = Program.AppLogger.ForContext<Settings>();

        public Settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The flags are cleared only after the awaited loads finish, so selection events raised
        /// while the lists are bound are skipped.
        /// </summary>
        private async void PaymentSettings_Load(object sender, EventArgs e)
        {
            lblMessage.Visible = false;
            _logger.Information("Loading Settings Control");

            // Always update log upload status regardless of user settings state
            UpdateLogUploadStatus();

            // Check if User Settings are valid
            if (!string.IsNullOrEmpty(Program.UserSettings.StateId) &&
                !string.IsNullOrEmpty(Program.UserSettings.JurisdictionId) &&
                !string.IsNullOrEmpty(Program.UserSettings.TransactionTypeId))
            {
                _logger.Information("Loading User Settings Dropdowns");
                // Both flags are still true here, so restoring the saved selections cannot trigger
                // reloads that would replace the restored jurisdiction and transaction lists.
                await SetUserSettingsDropdownsAsync();
                isInitializingStates = false;
                isInitializingJurisdictions = false;
            }
            else
            {
                // If User Settings are invalid, set dropdowns to default and begin loading properly
                _logger.Information("User Settings are empty.");
                // Only the states list is filled, and the other two stay empty until the user
                // picks a state.
                await LoadStatesDropdownAsync(null);
                isInitializingStates = false;
            }
        }

        /// <summary>
        /// Called on load and again after a save, so it looks the status label up by name and
        /// reuses it rather than adding a second one. Uploads count as enabled only when both
        /// TransactionTypeName and TransactionTypeId are non-blank. If LogUploadService is null,
        /// nothing is shown, and any exception is only logged.
        /// </summary>
        private void UpdateLogUploadStatus()
        {
            try 
            {
                if (Program.LogUploadService != null)
                {
                    var nextUpload = Program.LogUploadService.GetNextScheduledUpload();
                    bool isEnabled = !string.IsNullOrWhiteSpace(Program.UserSettings.TransactionTypeName) && 
                                    !string.IsNullOrWhiteSpace(Program.UserSettings.TransactionTypeId);
                    
                    // Add or update label with status
                    string statusText = isEnabled 
                        ? $"Log uploads scheduled daily at 2:00 AM. Next upload: {nextUpload:yyyy-MM-dd HH:mm}"
                        : "Log uploads disabled - TransactionType must be configured";
                        
                    // Searches only the direct child controls of this UserControl.
                    var lblStatus = this.Controls.OfType<Label>().FirstOrDefault(l => l.Name == "lblLogUploadStatus");
                    if (lblStatus != null)
                    {
                        lblStatus.Text = statusText;
                        lblStatus.ForeColor = isEnabled ? Color.DarkGreen : Color.DarkOrange;
                        // Position at bottom of page
                        lblStatus.Location = new Point(10, this.Height - 60);
                        lblStatus.Size = new Size(this.Width - 20, 40);
                    }
                    else
                    {
                        // Create new label at bottom of page
                        var newLabel = new Label()
                        {
                            Name = "lblLogUploadStatus",
                            Text = statusText,
                            Location = new Point(10, this.Height - 60),
                            Size = new Size(this.Width - 20, 40),
                            ForeColor = isEnabled ? Color.DarkGreen : Color.DarkOrange,
                            Font = new Font("Segoe UI", 9, FontStyle.Italic),
                            Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom
                        };
                        
                        this.Controls.Add(newLabel);
                    }

                    _logger.Information("Updated log upload status display");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error updating log upload status display");
            }
        }

        /// <summary>
        /// The order matters, because jurisdictions are fetched by the saved state ID and
        /// transactions by the saved jurisdiction ID, both passed explicitly while nothing is
        /// selected yet. Selections are applied only after all three lists are bound, and an ID
        /// that does not parse as an int leaves its combo untouched.
        /// </summary>
        private async Task SetUserSettingsDropdownsAsync()
        {
            _logger.Information("Setting User Settings Dropdowns");
            await LoadStatesDropdownAsync(Program.UserSettings.StateId);
            await LoadJurisdictionsDropdownAsync(Program.UserSettings.StateId, Program.UserSettings.JurisdictionId);
            await LoadTransactionDropdownAsync(Program.UserSettings.JurisdictionId, Program.UserSettings.TransactionTypeId);

            if (int.TryParse(Program.UserSettings.StateId, out int savedStateId))
            {
                cbState.SelectedValue = savedStateId;
            }

            if (int.TryParse(Program.UserSettings.JurisdictionId, out int savedJurisdictionId))
            {
                cbJurisdictionName.SelectedValue = savedJurisdictionId;
            }

            if (int.TryParse(Program.UserSettings.TransactionTypeId, out int savedTransactionId))
            {
                cbTransaction.SelectedValue = savedTransactionId;
            }
        }

        /// <summary>
        /// The Id 0 placeholder makes the list open on "Select One" and is what the save handler
        /// refuses. If the fetch fails, an error box is shown and the combo keeps its previous
        /// data.
        /// </summary>
        private async Task LoadStatesDropdownAsync(string stateId = null)
        {
            _logger.Information("Loading States Dropdown");
            try
            {
                var states = await managementService.GetStatesAsync();

                var statesList = new List<State>
                {
                    new State { Name = "Select One", Id = 0 }
                };
                statesList.AddRange(states);

                cbState.DataSource = statesList;
                cbState.DisplayMember = "Name";
                cbState.ValueMember = "Id";
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error loading states dropdown");
                MessageBox.Show("Failed to load states: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async Task LoadJurisdictionsDropdownAsync(string stateId = null, string jurisdictionId = null)
        {
            _logger.Information("Loading Jurisdictions Dropdown");
            try
            {
                // The explicit ID wins when it parses. Otherwise the current state selection is
                // used, and otherwise 0. For example, "12" gives 12, while null with the
                // placeholder selected gives 0, and jurisdictions are still requested for 0.
                int selectedStateId = 0;

                if (!string.IsNullOrEmpty(stateId) && int.TryParse(stateId, out int parsedStateId))
                {
                    selectedStateId = parsedStateId;
                }
                else if (cbState.SelectedValue is int currentStateId)
                {
                    selectedStateId = currentStateId;
                }

                var jurisdictions = await managementService.GetJurisdictionsAsync(selectedStateId);

                var jurisdictionsList = new List<Jurisdiction>
                {
                    new Jurisdiction { Name = "Select One", Id = 0 }
                };
                jurisdictionsList.AddRange(jurisdictions);

                cbJurisdictionName.DataSource = jurisdictionsList;
                cbJurisdictionName.DisplayMember = "Name";
                cbJurisdictionName.ValueMember = "Id";
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error loading jurisdictions dropdown");
                MessageBox.Show("Failed to load jurisdictions: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async Task LoadTransactionDropdownAsync(string jurisdictionId = null, string transactionTypeId = null)
        {
            _logger.Information("Loading Transactions Dropdown");
            try
            {
                // This uses the same rule as the jurisdictions loader: a parsable argument first,
                // then cbJurisdictionName's int selection, then 0.
                int selectedJurisdictionId = 0;

                if (!string.IsNullOrEmpty(jurisdictionId) && int.TryParse(jurisdictionId, out int parsedJurisdictionId))
                {
                    selectedJurisdictionId = parsedJurisdictionId;
                }
                else if (cbJurisdictionName.SelectedValue is int currentJurisdictionId)
                {
                    selectedJurisdictionId = currentJurisdictionId;
                }

                var transactions = await managementService.GetAgencyListAsync(selectedJurisdictionId);

                // The placeholder's TransactionTypeId of 0 is what makes the save check fail when
                // no real transaction is chosen.
                var transactionList = new List<AgencyManagementProfile>
                {
                    new AgencyManagementProfile { TransactionTypeName = "Select One", TransactionTypeId = 0 }
                };
                transactionList.AddRange(transactions);

                cbTransaction.DataSource = transactionList;
                cbTransaction.DisplayMember = "TransactionTypeName";
                cbTransaction.ValueMember = "TransactionTypeId";
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error loading transactions dropdown");
                MessageBox.Show("Failed to load transactions: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// This handler returns during initial load and when nothing is selected.
        /// </summary>
        private async  void cbState_SelectedValueChanged(object sender, EventArgs e)
        {
            if (isInitializingStates || cbState.SelectedValue == null)
                return;

            // This suppresses the jurisdiction handler while the new list is bound, so that
            // binding does not load transactions for the placeholder.
            isInitializingJurisdictions = true;

            try
            {
                await LoadJurisdictionsDropdownAsync(null, null);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error in cbState_SelectedValueChanged");
            }
            finally
            {
                isInitializingJurisdictions = false;
            }

            // This clears the transactions from the previous jurisdiction so they cannot be saved
            // against the new state. With no data source, cbTransaction.SelectedValue is not an
            // int, so saving is refused until a jurisdiction is picked.
            cbTransaction.DataSource = null;
        }

        private async void cbJurisdictionName_SelectedValueChanged(object sender, EventArgs e)
        {
            // This is the same guard as the state handler. Here the jurisdiction flag also covers
            // the rebinding done by the state handler.
            if (isInitializingJurisdictions || cbJurisdictionName.SelectedValue == null)
                return;
            
            try
            {
                await LoadTransactionDropdownAsync(null, null);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error in cbJurisdictionName_SelectedValueChanged");
            }
        }

        /// <summary>
        /// Each combo must hold an int above 0. An unbound combo or one still on the placeholder
        /// makes the matching pattern fail and shows the error box.
        /// </summary>
        private async void btnSaveSettings_Click(object sender, EventArgs e)
        {
            _logger.Information("Saving User Settings");

            // The "Select One" placeholders have Id 0 and are refused like an empty choice.
            if (cbState.SelectedValue is int stateId and > 0 &&
                cbJurisdictionName.SelectedValue is int jurisdictionNameId and > 0 &&
                cbTransaction.SelectedValue is int transactionId and > 0)
            {
                // This is the displayed TransactionTypeName of the selected item, stored next to
                // its ID.
                var selectedTransaction = cbTransaction.Text;

                Program.UserSettings.StateId = stateId.ToString();
                Program.UserSettings.JurisdictionId = jurisdictionNameId.ToString();
                Program.UserSettings.TransactionTypeId = transactionId.ToString();
                Program.UserSettings.TransactionTypeName = selectedTransaction;

                // The profile refresh below runs even when saving fails. Only the message text
                // reflects the save result.
                bool success = Program.SaveUserSettings(); 
                await Program.SetAgencyManagementProfileAsync();
                
                // Update log upload status display
                UpdateLogUploadStatus();
                
                // UpdateLogUploadStatus above already reads the new TransactionTypeName, so the
                // status line and this message agree with the saved choice.
                lblMessage.Text = success ? "Settings Saved Successfully!" : "Error Saving Settings!";
                lblMessage.Visible = true;
            }
            else
            {
                MessageBox.Show("Please select a State, Jurisdiction Name, and Transaction",
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
