/*
 * Keeps a daily JSON file of POS payment records and maps a payment terminal's transaction
 * response onto three POS model objects. Saving and updating both read the whole file into a list,
 * change the list in memory and rewrite the entire file. Updating falls back to saving when the
 * file is missing. Reading collapses the stored records to the newest one per OrderId. The file
 * path is fixed when an instance is created, so one instance keeps writing to the same day's file
 * even after midnight.
 */
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using BelraDex.Desktop.POS.Model;
using Serilog;
using MEModels = MEConnection.Models;
using POSModel = BelraDex.Desktop.POS.Model.MerchantE;

namespace BelraDex.Desktop.POS.Services
{
    public class AppServices
    {
        /// <summary>
        /// Logger tagged with this class as its source context, so its entries can be filtered by
        /// class.
        /// </summary>
        private readonly ILogger _logger = Program.AppLogger.ForContext<AppServices>();

        /// <summary>
        /// Appends and never replaces, so saving the same OrderId twice leaves two entries;
        /// GetPaymentInfoFromFile later keeps the one with the latest PaymentDate.
        /// </summary>
        public void SavePaymentInfoToFile(ProcessPosPaymentModel paymentInfo)
        {
            _logger.Information("Saving or updating payment info to file");

            List<ProcessPosPaymentModel> payments;
            if (File.Exists(_filePath))
            {
                _logger.Information("File exists, reading existing content");
                // The ?? fallback covers content that deserializes to null, so the Add below
                // always has a list to work on.
                payments = JsonConvert.DeserializeObject<List<ProcessPosPaymentModel>>(File.ReadAllText(_filePath)) ?? new List<ProcessPosPaymentModel>();
            }
            else
            {
                _logger.Information("File does not exist, creating new list");
                payments = new List<ProcessPosPaymentModel>();
                var directoryPath = Path.GetDirectoryName(_filePath);
                if (!string.IsNullOrEmpty(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // Dispose releases the handle that File.Create keeps open, so WriteAllText below
                // can open the same path.
                File.Create(_filePath).Dispose();
                _logger.Information("File created successfully");
            }

            payments.Add(paymentInfo);
            string json = JsonConvert.SerializeObject(payments, Formatting.Indented);
            File.WriteAllText(_filePath, json);
            _logger.Information("Payment info saved successfully. OrderId: " + paymentInfo.OrderId);
        }

        /// <summary>
        /// Evaluated once when the instance is constructed, using month-day-year with dashes,
        /// giving a name such as Orders_MM-dd-yyyy.json inside an Orders folder under the
        /// application base directory.
        /// </summary>
        private string _filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Orders\Orders_" + DateTime.Now.ToString("MM-dd-yyyy") + ".json");

        public void UpdatePaymentInfoInFile(ProcessPosPaymentModel paymentInfo, string oldOrderId)
        {
            _logger.Information("Updating payment info in file. Old OrderId: {OldOrderId}, New OrderId: {NewOrderId}", oldOrderId, paymentInfo.OrderId);
            List<ProcessPosPaymentModel> payments;
            if (File.Exists(_filePath))
            {
                _logger.Information("File exists, reading existing content");
                payments = JsonConvert.DeserializeObject<List<ProcessPosPaymentModel>>(File.ReadAllText(_filePath)) ?? new List<ProcessPosPaymentModel>();
            }
            else
            {
                // With no file there is nothing to replace, so Save creates the file and stores
                // the record as a new entry.
                _logger.Warning("File does not exist, cannot update order. Creating new order instead.");
                SavePaymentInfoToFile(paymentInfo);
                return;
            }
            // Only the first match is removed; if earlier saves left several entries with
            // oldOrderId, the rest stay in the file.
            var existingPayment = payments.FirstOrDefault(o => o.OrderId == oldOrderId);
            if (existingPayment != null)
            {
                _logger.Information("Found old order with OrderId: {OldOrderId}, removing it", oldOrderId);
                payments.Remove(existingPayment);
            }
            else
            {
                // The new record is still appended below, so a missing old order turns the update
                // into a plain save.
                _logger.Warning("Old order with OrderId: {OldOrderId} not found in file", oldOrderId);
            }

            // The replacement goes to the end of the list even when its OrderId equals oldOrderId,
            // so file order does not keep the original position.
            payments.Add(paymentInfo);
            string json = JsonConvert.SerializeObject(payments, Formatting.Indented);
            File.WriteAllText(_filePath, json);
            _logger.Information("Payment info updated successfully. Old OrderId: {OldOrderId} replaced with New OrderId: {NewOrderId}", oldOrderId, paymentInfo.OrderId);
        }

        public List<ProcessPosPaymentModel> GetPaymentInfoFromFile()
        {
            if (File.Exists(_filePath))
            {
                var payments = JsonConvert.DeserializeObject<List<ProcessPosPaymentModel>>(File.ReadAllText(_filePath)) ?? new List<ProcessPosPaymentModel>();
                // For two records with OrderId A and PaymentDates 10:00 and 10:05, only the 10:05
                // one is returned; on equal dates the one earlier in the file wins because the
                // sort is stable, and groups keep first-appearance order.
                return payments
                    .GroupBy(o => o.OrderId)
                    .Select(g => g.OrderByDescending(d => d.PaymentDate).First())
                    .ToList();
            }
            else
            {
                return new List<ProcessPosPaymentModel>();
            }
        }

        public string GetLocalIPAddress()
        {
            var ip = string.Empty;
            // Takes the first IPv4 address in the order DNS returns them and skips IPv6; the
            // result is an empty string when no IPv4 address exists.
            foreach (var host in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (host.AddressFamily == AddressFamily.InterNetwork)
                {
                    ip = host.ToString();
                    break;
                }
            }
            return ip;
        }

        /// <summary>
        /// Every source field is read through ?., so a missing section produces an object whose
        /// properties are all null rather than a null object; none of the three tuple items is ever
        /// null despite their nullable types.
        /// </summary>
        public (POSModel.TerminalTransactionInfoModel?, POSModel.CardInfoModel?, POSModel.PaymentGatewayInfoModel?) ConvertTerminalResponseToClasses(MEModels.TransactionResponse responseTerminal)
        {
            // TransactionDate goes through ParseDateString, so a datetime string that fails to
            // parse gives null rather than an exception.
            var terminalTransactionInfo = new POSModel.TerminalTransactionInfoModel
            {
                TransactionType = responseTerminal.terminal_transaction_info?.transaction_type,
                BalanceDue = responseTerminal.terminal_transaction_info?.balance_due,
                EntryMode = responseTerminal.terminal_transaction_info?.entry_mode,
                Status = responseTerminal.terminal_transaction_info?.status,
                ErrorType = responseTerminal.terminal_transaction_info?.error_type,
                TaxAmount = responseTerminal.terminal_transaction_info?.tax_amount,
                TipAmount = responseTerminal.terminal_transaction_info?.tip_amount,
                TotalAmountAuthorized = responseTerminal.terminal_transaction_info?.total_amount_authorized,
                TransactionAmountRequested = responseTerminal.terminal_transaction_info?.transaction_amount_requested,
                TransactionDate = responseTerminal.terminal_transaction_info?.transaction_datetime == null
                    ? null
                    : ParseDateString(responseTerminal.terminal_transaction_info.transaction_datetime),
                TransactionSequenceNumber = responseTerminal.terminal_transaction_info?.transaction_sequence_number,
                Tsi = responseTerminal.terminal_transaction_info?.tsi,
                Tvr = responseTerminal.terminal_transaction_info?.tvr,
                TranFeeAmount = responseTerminal.terminal_transaction_info?.tran_fee_amount
            };

            var cardInfo = new POSModel.CardInfoModel
            {
                CardApplicationId = responseTerminal.card_info?.card_application_id,
                CardBrand = responseTerminal.card_info?.card_brand,
                CardLast4 = responseTerminal.card_info?.card_last_4,
                CardType = responseTerminal.card_info?.card_type,
                CardApplicationLabel = responseTerminal.card_info?.card_application_label,
                CommercialCardIndicator = responseTerminal.card_info?.commercial_card_indicator
            };

            var paymentGatewayInfo = new POSModel.PaymentGatewayInfoModel
            {
                TransactionId = responseTerminal.payment_gateway_info?.transaction_id,
                TransactionResponseCode = responseTerminal.payment_gateway_info?.transaction_response_code,
                TransactionResponseText = responseTerminal.payment_gateway_info?.transaction_response_text,
                AuthorizationCode = responseTerminal.payment_gateway_info?.authorization_code,
                AvsResult = responseTerminal.payment_gateway_info?.avs_result,
                Cvv2Result = responseTerminal.payment_gateway_info?.cvv2_result,
                MerchantProfileId = responseTerminal.payment_gateway_info?.merchant_profile_id,
                MerchantProfileIdReceipt = responseTerminal.payment_gateway_info?.merchant_profile_id_receipt,
                PaymentAccountReference = responseTerminal.payment_gateway_info?.payment_account_reference
            };

            return (terminalTransactionInfo, cardInfo, paymentGatewayInfo);
        }

        /// <summary>
        /// TryParse uses the current culture, so the same day-month order can be read differently
        /// on machines with different regional settings; null or unparseable input returns null.
        /// </summary>
        public DateTime? ParseDateString(string dateString)
        {
            if (DateTime.TryParse(dateString, out var dateValue))
            {
                return dateValue;
            }
            else
            {
                return null;
            }
        }
    }
}
