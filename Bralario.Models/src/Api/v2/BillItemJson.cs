/*
 * Maps a bill line between the BillItem domain model and its API shape, in both directions.
 * ConvertToJson fills display and permission fields and sums disbursed units from the item's
 * transactions. ConvertFromJson copies only the editable amounts and ids back, and rebuilds the
 * transactions from Disbursements by converting each one through BillDisbursementJson.
 */
namespace Bralario.Models.Api.v2
{
    using System.Collections.Generic;
    using System.Linq;

    public class BillItemJson
    {
        /// <summary>
        /// Starts Disbursements as an empty list so ConvertFromJson can iterate it without a null
        /// check.
        /// </summary>
        public BillItemJson()
        {
            this.Disbursements = new List<BillDisbursementJson>();
        }

        public long Id { get; set; }

        public long BillId { get; set; }

        public string Notes { get; set; }

        public decimal Units { get; set; }

        public decimal UnitValue { get; set; }

        public decimal TotalExTax { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalIncTax { get; set; }

        public long TaxRuleId { get; set; }

        public string TaxRuleDescription { get; set; }

        public string TaxRuleCode { get; set; }

        /// <summary>
        /// Total Units across the item's transactions; ConvertToJson fills it and ConvertFromJson
        /// does not read it back.
        /// </summary>
        public decimal DisbursedUnits { get; set; }

        public List<BillDisbursementJson> Disbursements { get; set; }

        public bool CanEdit { get; set; }

        public bool CanDelete { get; set; }

        public bool IsExpanded { get; set; }

        public long? ExpenseTypeId { get; set; }

        public string ExpenseTypeName { get; set; }

        /// <summary>
        /// DisbursedUnits is 0 when Transactions is null or empty; otherwise it is the sum of their
        /// Units, so transactions of 2 and 1.5 give 3.5. A null ExpenseTypeId is sent as 0.
        /// Disbursements stays the empty list the constructor made, and a null TaxRule or
        /// ExpenseType gives null names.
        /// </summary>
        public static BillItemJson ConvertToJson(BillItem model)
        {
            return new BillItemJson
            {
                Id = model.Id,
                BillId = model.BillId,
                Notes = model.Notes,
                Units = model.Units,
                UnitValue = model.UnitAmount,
                TotalExTax = model.AmountExTax,
                TotalTax = model.TaxAmount,
                TotalIncTax = model.AmountIncTax,
                TaxRuleId = model.TaxRuleId,
                TaxRuleDescription = model.TaxRule?.Description,
                TaxRuleCode = model.TaxRule?.Code,
                CanEdit = model.CanEdit,
                CanDelete = model.CanDelete,
                DisbursedUnits = model.Transactions == null ? decimal.Zero : model.Transactions.Sum(tran => tran.Units),
                IsExpanded = false,
                ExpenseTypeId = model.ExpenseTypeId.GetValueOrDefault(0),
                ExpenseTypeName = model.ExpenseType?.Name
            };
        }

        public static BillItem ConvertFromJson(BillItemJson itemJson)
        {
            BillItem model = new BillItem
            {
                Id = itemJson.Id,
                BillId = itemJson.BillId,
                Notes = itemJson.Notes,
                Units = itemJson.Units,
                UnitAmount = itemJson.UnitValue,
                AmountExTax = itemJson.TotalExTax,
                TaxAmount = itemJson.TotalTax,
                AmountIncTax = itemJson.TotalIncTax,
                TaxRuleId = itemJson.TaxRuleId,
                ExpenseTypeId = itemJson.ExpenseTypeId
            };

            // Transactions is replaced with a new list holding one entry per disbursement, in
            // order; if Disbursements is set to null, the loop throws.
            model.Transactions = new List<Transaction>();
            foreach (BillDisbursementJson disbursementJson in itemJson.Disbursements)
            {
                model.Transactions.Add(BillDisbursementJson.ConvertFromJson(disbursementJson));
            }

            return model;
        }
    }
}
