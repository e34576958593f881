/*
 * Flat record of subscription values, with dates held as numbers in the AsInt fields and amounts
 * as Decimal.
 */
using System;

namespace Bralario.Models
{
    public class MigrationFinal
    {
        public Int64 SubscriptionId { get; set; }
        public String Email { get; set; }
        public Boolean RemoveEmail { get; set; }
        public String EmailToRemove { get; set; }
        public Int32 Staff { get; set; }
        public Int32 Storage { get; set; }
        public Int64 ProductId { get; set; }
        public String Product { get; set; }
        public Int32 ExpiresAsInt { get; set; }
        public Int32 ConversionDateAsInt { get; set; }
        public Decimal Balance { get; set; }
        public Int32 LicenseExpiresAsInt { get; set; }
        public Decimal LastInvoiceIncTax { get; set; }
        public Decimal LastInvoiceDateAsInt { get; set; }
        public Int32 MonthCycle { get; set; }
        /// <summary>
        /// DaysInCycle, DaysRemaining and DailyRate are stored as given; nothing in this class
        /// derives one from another.
        /// </summary>
        public Double DaysInCycle { get; set; }
        public Double DaysRemaining { get; set; }
        public Decimal DailyRate { get; set; }
    }
}
