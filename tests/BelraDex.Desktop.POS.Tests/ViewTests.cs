/*
 * Exercises the settings screen's state, jurisdiction and transaction choices and the batch-close
 * screen through the running window. The settings test walks the cascade in order. Each choice
 * refills the next list asynchronously, so every step waits for that list before selecting, and
 * saving is tried at each stage to show it is refused until all three are chosen. A successful
 * save is then checked in userSettings.json, in the shared agency profile and in the log upload
 * label.
 */
using BelraDex.Desktop.POS.Model;
using Newtonsoft.Json;

namespace BelraDex.Desktop.POS.Tests
{
    public class ViewTests
    {
        [Fact]
        public void SettingsCascadeRefusesAnIncompleteChoiceAndSaves()
        {
            Harness.Menu("menuSettings", "cbState");
            // More than one entry means the transaction list has loaded; value 0 leaves it without
            // a real choice.
            Harness.Until(() => Harness.Ui(() => Harness.Find<ComboBox>("cbTransaction").Items.Count > 1));
            Harness.Ui(() => Harness.Find<ComboBox>("cbTransaction").SelectedValue = 0);
            Harness.Press("btnSaveSettings");
            Assert.Equal("Please select a State, Jurisdiction Name, and Transaction", Harness.CloseMessageBox());

            Harness.Ui(() => Harness.Find<ComboBox>("cbState").SelectedValue = 2);
            // Choosing state 2 refills the jurisdictions, but none is chosen yet, so the next save
            // is refused again.
            Harness.Until(() => Harness.Ui(() => Harness.Find<ComboBox>("cbJurisdictionName").Items.Cast<Jurisdiction>().Any(j => j.Name == "Clark County")));
            Harness.Press("btnSaveSettings");
            Assert.Equal("Please select a State, Jurisdiction Name, and Transaction", Harness.CloseMessageBox());

            Harness.Ui(() => Harness.Find<ComboBox>("cbJurisdictionName").SelectedValue = 20);
            // Jurisdiction 20 offers two transaction entries, of which 200 is chosen.
            Harness.Until(() => Harness.Ui(() => Harness.Find<ComboBox>("cbTransaction").Items.Count == 2));
            Harness.Ui(() => Harness.Find<ComboBox>("cbTransaction").SelectedValue = 200);
            Harness.Press("btnSaveSettings");
            Harness.Until(() => Harness.Text("lblMessage") == "Settings Saved Successfully!");

            var saved = JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText("userSettings.json"))!;
            // Ids are stored as strings, and the transaction name is taken from the chosen entry.
            Assert.Equal(("2", "20", "200", "Clark Traffic Citations"), (saved.StateId, saved.JurisdictionId, saved.TransactionTypeId, saved.TransactionTypeName));
            Assert.Equal("Clark Traffic Citations", Program.AgencyManagementProfile.TransactionTypeName);
            Assert.StartsWith("Log uploads scheduled daily at 2:00 AM", Harness.Text("lblLogUploadStatus"));
        }

        [Fact]
        public void RunBatchShowsTheTerminalAnswer()
        {
            Harness.Menu("menuRunBatch", "btnBatch");
            Harness.Press("btnBatch");
            Harness.Until(() => Harness.Text("rtbCloseBatchReturn").Contains("Response Text:"));
            // The whole box must be exactly a code line and a text line giving the count of closed
            // transactions.
            Assert.Matches(@"^Response Code: A\s+Response Text: Batch closed: \d+ transaction\(s\)$", Harness.Text("rtbCloseBatchReturn"));
        }
    }
}
