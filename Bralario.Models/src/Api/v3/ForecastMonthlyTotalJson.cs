/*
 * Turns one month's forecast totals into a flat record for the API. ConvertToJson copies the
 * overall, internal, external and expenses figures, and derives an integer form of the date and
 * the number of days in that month. It sets IsPast only when a timezone is given. It sets a single
 * CanEdit flag, and leaves StageId, DisplayType and the per-category edit flags at their defaults.
 */
using Bralario.L10n;
using Bralario.Infrastructure;
using System;

namespace Bralario.Models.Api.v3
{
    public class ForecastMonthlyTotalJson
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public int DateAsInt { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Days counts the days in the calendar month of Date; a date in February 2024 gives 29.
        /// </summary>
        public int Days { get; set; }
        public bool CanEdit { get; set; }
        public bool CanEditInternalRevenue { get; set; }
        public bool CanEditExternalRevenue { get; set; }
        public bool CanEditExpensesRevenue { get; set; }
        public long StageId { get; set; }
        // For stage spread data
        public decimal InternalAmount { get; set; }
        public decimal InternalNetInvoiceAmountExTax { get; set; }
        public decimal ExternalAmount { get; set; }
        public decimal ExternalNetInvoiceAmountExTax { get; set; }
        public decimal ExpensesAmount { get; set; }
        public decimal ExpensesNetInvoiceAmountExTax { get; set; }
        public decimal GrossNetInvoiceAmountExTax { get; set; }
        /// <summary>
        /// Nullable so that a total converted without a timezone reads as unknown (null) rather
        /// than as not past.
        /// </summary>
        public bool? IsPast { get; set; }
        public string DisplayType { get; set; }

        /// <summary>
        /// The canEdit argument sets only CanEdit; the internal, external and expenses edit flags
        /// stay false here.
        /// </summary>
        public static ForecastMonthlyTotalJson ConvertToJson(ForecastMonthTotal model, bool canEdit, string timezoneId)
        {
            ForecastMonthlyTotalJson result = new ForecastMonthlyTotalJson
            {
                Id = model.Id,
                Date = model.Date,
                DateAsInt = model.Date.DateToInt(),
                Amount = model.Total,
                Days = DateTime.DaysInMonth(model.Date.Year, model.Date.Month),
                CanEdit = canEdit,
                InternalAmount = model.InternalBudgetTotal,
                ExternalAmount = model.ExternalBudgetTotal,
                ExpensesAmount = model.ExpensesBudgetTotal,
                InternalNetInvoiceAmountExTax = model.InternalNetInvoiceTotalExTax,
                ExternalNetInvoiceAmountExTax = model.ExternalNetInvoiceTotalExTax,
                ExpensesNetInvoiceAmountExTax = model.ExpensesNetInvoiceTotalExTax,
                GrossNetInvoiceAmountExTax = model.GrossNetInvoiceTotalExTax
            };

            // A month counts as past only if its Date falls before the first day of the current
            // month in the caller's zone. If local now is 15 March, a 1 March date gives false and
            // any February date gives true.
            if (timezoneId != null)
                result.IsPast = model.Date < DateTime.UtcNow.AsLocalTime(timezoneId).FirstDayOfMonth();

            return result;
        }

    }
}
