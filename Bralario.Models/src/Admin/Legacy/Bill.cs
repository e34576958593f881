using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// A supplier bill (legacy expense of class INVOICE) with its lines, as the migration reads it.
    /// </summary>
    public class Bill : BaseLegacyModel
    {
        public Bill()
        {
            Lines = new List<BillLine>();
        }

        public string PaidBy { get; set; }
        public DateTime? PaidDate { get; set; }
        public string PaidNote { get; set; }
        public bool IsGst { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueGst { get; set; }
        public List<BillLine> Lines { get; set; }
        public long ContactId { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsLocked { get; set; }
        public bool IsPaid { get; set; }
        public string Note { get; set; }
        public bool SyncToConnect { get; set; }

        /// <summary>
        /// The bill's total including tax.
        /// </summary>
        public decimal Value
        {
            get { return ValueNet + ValueGst; }
        }
    }
}
