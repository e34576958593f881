using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// One line of a legacy supplier bill: the cost row charged to a project, with its tax rule and
    /// values.
    /// </summary>
    public class BillLine : BaseLegacyModel
    {
        public string Note { get; set; }
        public long BillId { get; set; }
        public bool Invoice { get; set; }
        public string InvoiceNumber { get; set; }
        public long ProjectId { get; set; }
        public long ExpenseTypeId { get; set; }
        public long OfficeId { get; set; }
        public long TaxRuleId { get; set; }
        public long EnteredTaxRuleId { get; set; }
        public decimal Units { get; set; }
        public decimal UnitValueExTax { get; set; }

        // Filled in by the migration: the new organisation's tax rule and expense type, and the
        // line's totals worked out with that tax rule.
        public long NewTaxRuleId { get; set; }
        public long NewExpenseTypeId { get; set; }
        public decimal TotalExTax { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalIncTax { get; set; }

        /// <summary>
        /// The bill option of the new bill item: 1 Invoice (charged on to the client), 2 Link (a
        /// project cost not charged on), 3 Cost (no project).
        /// </summary>
        public long BillingOption
        {
            get { return Invoice ? 1 : (ProjectId != 0 ? 2 : 3); }
        }
    }
}
