/*
 * Represents one record the connection skipped, with conversion to and from the
 * ConnectSkippedRecord model. Only the scalar identity fields cross in either direction.
 * ConvertToJson leaves the typed payloads such as Invoice, Bill and Expense null, and
 * ConvertFromJson ignores them. When reading JSON, the date comes only from RecordDateAsInt.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models.Api.v3.Connect.Common
{
    public class ConnectSkippedRecordJson
    {
        public long Id { get; set; }

        public DateTime RecordDate { get; set; }

        public int RecordDateAsInt { get; set; }

        public long RecordId { get; set; }

        public string RecordExternalId { get; set; }

        /// <summary>
        /// Integer code for the record's data type, copied unchanged in both conversions.
        /// </summary>
        public int RecordDataType { get; set; }

        public long ConnectSettingId { get; set; }

        public ConnectInvoiceJson Invoice { get; set; }

        public ConnectCreditJson Credit { get; set; }

        public ConnectPaymentJson ImportPayment { get; set; }

        public ConnectPaymentJson ExportPayment { get; set; }

        public ConnectBillJson Bill { get; set; }

        public ConnectBillPaymentJson ImportBillPayment { get; set; }

        public ConnectExpenseJson Expense { get; set; }

        /// <summary>
        /// Fills both RecordDate and its integer form from the model's date, the latter through
        /// DateToInt. Callers must set the payload properties themselves afterwards.
        /// </summary>
        public static ConnectSkippedRecordJson ConvertToJson(ConnectSkippedRecord model)
        {
            return new ConnectSkippedRecordJson()
            {
                Id = model.Id,
                RecordDataType = model.RecordDataType,
                RecordDate = model.RecordDate,
                RecordDateAsInt = model.RecordDate.DateToInt(),
                RecordExternalId = model.RecordExternalId,
                RecordId = model.RecordId,
                ConnectSettingId = model.ConnectSettingId,
            };
        }

        /// <summary>
        /// Rebuilds RecordDate from RecordDateAsInt with IntToDate and ignores json.RecordDate. A
        /// caller that sets only RecordDate therefore passes the default zero integer to IntToDate.
        /// </summary>
        public static ConnectSkippedRecord ConvertFromJson(ConnectSkippedRecordJson json)
        {
            return new ConnectSkippedRecord()
            {
                Id = json.Id,
                RecordDataType = json.RecordDataType,
                RecordDate = json.RecordDateAsInt.IntToDate(),
                RecordExternalId = json.RecordExternalId,
                RecordId = json.RecordId,
                ConnectSettingId = json.ConnectSettingId,
            };
        }
    }
}
