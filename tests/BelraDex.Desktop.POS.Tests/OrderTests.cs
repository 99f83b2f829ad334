/*
 * Drives the order screen of the running POS window end to end: each test seeds today's order
 * file, opens one order in the list, presses its buttons, then checks both the labels and what was
 * written back to the file. WriteOrders replaces the file's contents, and Open navigates to the
 * orders menu and selects the record by id. Later reads go either straight to the raw JSON through
 * ReadOrders or through AppServices, which collapses repeated records of one order. All tests
 * share the one orders file for the current local date, so each seed overwrites what an earlier
 * test left.
 */
using System.Reflection;
using BelraDex.Desktop.POS.Model;
using BelraDex.Desktop.POS.Model.MerchantE;
using BelraDex.Desktop.POS.Services;
using Newtonsoft.Json;

namespace BelraDex.Desktop.POS.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Recomputed on every access; the file name carries the current local date as
        /// month-day-year, and the tests expect the app to keep today's orders in it.
        /// </summary>
        private static string OrdersFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Orders", $"Orders_{DateTime.Now:MM-dd-yyyy}.json");

        /// <summary>
        /// Builds a complete record whose TotalAmount equals PaymentAmount plus ServiceFee (50 +
        /// 1.25 = 51.25). Its POS and gateway transaction ids are derived from orderId, so records
        /// of different orders never share them; the date defaults to the current UTC time.
        /// </summary>
        private static ProcessPosPaymentModel Order(string orderId, int status, DateTime? date = null) => new()
        {
            OrderId = orderId, TransactionTypeId = 100, FirstName = "Jane", LastName = "Doe", Email = "jane@example.com",
            PhoneNumber = "555-0100", PaymentAmount = 50m, ServiceFee = 1.25m, TotalAmount = 51.25m, PaymentStatus = status,
            PaymentDate = date ?? DateTime.UtcNow, PosTransactionId = "POS-" + orderId,
            PaymentGatewayInfo = new PaymentGatewayInfoModel { TransactionId = "GW-" + orderId },
            CardInfo = new CardInfoModel { CardLast4 = "4242", CardType = "VISA" },
            PaymentFormFields = new List<PaymentFormField> { new() { EntityDisplayName = "Case Number", Value = "CR-1" } }
        };

        /// <summary>
        /// Replaces the whole orders file with the given records and returns them as read back
        /// through JSON.
        /// </summary>
        private static List<ProcessPosPaymentModel> WriteOrders(params ProcessPosPaymentModel[] orders)
        {
            _ = Harness.Window;
            // The Orders folder may not exist yet on a fresh run; CreateDirectory does nothing
            // when it already does.
            Directory.CreateDirectory(Path.GetDirectoryName(OrdersFile)!);
            File.WriteAllText(OrdersFile, JsonConvert.SerializeObject(orders));
            return JsonConvert.DeserializeObject<List<ProcessPosPaymentModel>>(File.ReadAllText(OrdersFile))!;
        }

        private static List<ProcessPosPaymentModel> ReadOrders() => JsonConvert.DeserializeObject<List<ProcessPosPaymentModel>>(File.ReadAllText(OrdersFile))!;

        private static void Open(string orderId)
        {
            Harness.Menu("menuOrders", "lstOrders");
            Harness.Ui(() =>
            {
                var list = Harness.Find<ListBox>("lstOrders");
                // Single throws when the list has no record or more than one with this id, so
                // seeds must keep ids unique in the shown list. The assignment is returned because
                // this Harness.Ui call is given a function with a result.
                return list.SelectedItem = list.Items.Cast<ProcessPosPaymentModel>().Single(o => o.OrderId == orderId);
            });
            // The order-id link showing the id is the sign that the detail panel has loaded this
            // order.
            Harness.Until(() => Harness.Text("linklblOrderId") == orderId);
        }

        [Fact]
        public void TempOrderIsFinishedThenVoided()
        {
            // With status 6 the action button finishes the payment instead of voiding it; after
            // that the same button voids.
            WriteOrders(Order("Temp-1", 6));
            Open("Temp-1");
            Assert.Equal("Jane Doe", Harness.Text("lblCustomerName"));
            // Only the last four card digits are shown, after twelve X's.
            Assert.Equal("XXXXXXXXXXXX4242", Harness.Text("lblCreditCardNumber"));
            Assert.Equal("Finish Order", Harness.Text("btnVoid"));

            Harness.Press("btnVoid");
            Harness.Until(() => Harness.Text("lblMessage") == "Payment completed successfully");
            var finished = ReadOrders().Single();
            // Finishing replaces the temporary id with a positive numeric one and sets status 1,
            // and the file then holds exactly this one record.
            Assert.True(int.Parse(finished.OrderId) > 0);
            Assert.Equal(1, finished.PaymentStatus);
            Assert.Equal(finished.OrderId, Harness.Text("linklblOrderId"));

            Harness.Press("btnVoid");
            Harness.Until(() => Harness.Text("lblMessage") == "Transaction VOID successful");
            // Read through AppServices so that, if the void is stored as a further record, only
            // the latest record of the order comes back and Single holds.
            var voided = new AppServices().GetPaymentInfoFromFile().Single();
            // A void keeps the order id, sets status 4 and sale type VOID, and zeroes the payment
            // amount.
            Assert.Equal((finished.OrderId, 4, "VOID", 0m), (voided.OrderId, voided.PaymentStatus!.Value, voided.SaleType, voided.PaymentAmount));
            Assert.Equal("Voided", Harness.Text("lblPaymentStatus"));
            Assert.False(Harness.Ui(() => Harness.Find<Button>("btnVoid").Enabled));
        }

        [Fact]
        public void VoidThatFailsIsReportedAndTheTerminalVoidIsKept()
        {
            WriteOrders(Order("999999", 1));
            Open("999999");
            // Corrupting the file after the order is open makes the void's file step fail; this
            // must be reported while the button stays enabled so the void can be retried.
            File.WriteAllText(OrdersFile, "[");
            Harness.Press("btnVoid");
            Harness.Until(() => Harness.Text("lblMessage").StartsWith("Error processing VOID transaction"));
            Assert.True(Harness.Ui(() => Harness.Find<Button>("btnVoid").Enabled));

            // With a readable file again, the second press is answered as failed, yet the record
            // is still stored with status 4 and the button is disabled.
            WriteOrders(Order("999999", 1));
            Harness.Press("btnVoid");
            Harness.Until(() => Harness.Text("lblMessage") == "Transaction VOID failed");
            Assert.Equal(4, new AppServices().GetPaymentInfoFromFile().Single().PaymentStatus);
            Assert.False(Harness.Ui(() => Harness.Find<Button>("btnVoid").Enabled));
        }

        [Fact]
        public void OrderIdIsCopiedAndTheReceiptPrintsInThePreview()
        {
            WriteOrders(Order("4242", 1));
            Open("4242");
            // LinkLabel raises LinkClicked only from its protected OnLinkClicked, so the click is
            // simulated by calling that method through reflection, with event arguments that carry
            // no link.
            Harness.Ui(() => typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(Harness.Find<LinkLabel>("linklblOrderId"), new object[] { new LinkLabelLinkClickedEventArgs(null) }));
            Assert.Equal("Order ID copied to clipboard", Harness.Text("lblMessage"));
            Assert.Equal("4242", Harness.Ui(() => Clipboard.GetText()));

            var logFile = Path.Combine("Logs", $"BelraDexLog{DateTime.Now:yyyyMMdd}.txt");
            // Count and length are taken before printing so that only what this print adds is
            // checked, not entries left by earlier tests.
            int printedBefore = CountPrinted(logFile), logLength = Harness.ReadShared(logFile).Length;
            Harness.Press("btnPrint");
            // Printing is confirmed by a new log entry; the preview dialog is then dismissed with
            // CloseModal.
            Harness.Until(() => CountPrinted(logFile) > printedBefore);
            Harness.CloseModal("PrintPreviewDialog");
            Assert.DoesNotContain("Logo image not found", Harness.ReadShared(logFile).Substring(logLength));
        }

        /// <summary>
        /// Counts log lines that mention a printed confirmation; splitting on '\n' alone is enough
        /// because Contains is unaffected by a trailing '\r'.
        /// </summary>
        private static int CountPrinted(string logFile) =>
            Harness.ReadShared(logFile).Split('\n').Count(l => l.Contains("Printing Payment Confirmation"));

        [Fact]
        public void TodaysOrdersKeepTheLatestRecordOfEachOrder()
        {
            var morning = DateTime.UtcNow.AddHours(-3);
            // Order 1 is written twice, the later record an hour after the first with status 4,
            // and order 2 is written once.
            WriteOrders(Order("1", 1, morning), Order("2", 1, morning), Order("1", 4, morning.AddHours(1)));
            var services = new AppServices();
            var orders = services.GetPaymentInfoFromFile();
            // Reading collapses the three records to one per order and keeps the later record of
            // order 1, giving (1, 4) and (2, 1).
            Assert.Equal(new[] { ("1", 4), ("2", 1) }, orders.Select(o => (o.OrderId!, o.PaymentStatus!.Value)).OrderBy(o => o.Item1));

            // Updating with old id 2 replaces the record of order 2 with the new order 3, while
            // both raw records of order 1 stay in the file.
            services.UpdatePaymentInfoInFile(Order("3", 1), "2");
            Assert.Equal(new[] { "1", "1", "3" }, ReadOrders().Select(o => o.OrderId).OrderBy(id => id));
        }
    }
}
