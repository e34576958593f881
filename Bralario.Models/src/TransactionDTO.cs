/*
 * Carries one transaction row as a flat read model: identifiers, dates, cost, charge, revenue and
 * invoice amounts, write-off and reason details, and display names for the project, stage, task
 * and expense type. Most members are plain properties filled by whoever builds the object.
 * ApprovalStatus and RateType are computed on each read by looking up ApprovalStatusId and
 * RateTypeId in WellKnownConstants tables. The one static helper works on an IQueryable of these
 * rows, so its filter and sum run wherever that query is evaluated.
 */
using Bralario.Infrastructure;
using System;
using System.Linq;

namespace Bralario.Models
{
    public class TransactionDTO
    {
        public long Id { get; set; }
        public string ExternalId { get; set; }
        public long ProjectId { get; set; }
        public int TransactionTypeId { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public DateTime Date { get; set; }
        public string Note { get; set; }
        public decimal CostIncTax { get; set; }
        public decimal Cost { get; set; }
        public decimal ActualCost { get; set; }
        public decimal StandardCost { get; set; }
        public decimal ActualCostTotal { get; set; }
        public decimal StandardCostTotal { get; set; }
        public decimal TargetCharge { get; set; }
        public decimal TargetChargeTotal { get; set; }
        public decimal Units { get; set; }
        public decimal Value { get; set; }
        public decimal ValueTotal { get; set; }
        public decimal WipValueTotal { get; set; }
        public decimal PotentialValue { get; set; }
        public decimal PotentialValueTotal { get; set; }
        public bool IsUtilised { get; set; }
        public decimal RevenueMarkupExTax { get; set; }
        public decimal NetInvoiceExTax { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal RevenueExTax { get; set; }
        public decimal RevenueTotalExTax { get; set; }
        public long? InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public decimal InvoiceValue { get; set; }
        public decimal InvoiceValueTotal { get; set; }
        public decimal InvoiceOriginalValue { get; set; }
        public decimal InvoiceOriginalValueTotal { get; set; }
        public decimal InvoiceUnits { get; set; }
        public long? ReasonCodeId { get; set; }
        public string ReasonCode { get; set; }
        public string ReasonCodeDescription { get; set; }
        public string ReasonComment { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int ApprovalStatusId { get; set; }
        public string ApprovalStatus
        {
            get
            {
                // Indexes ApprovalStatuses by ApprovalStatusId on every read, so the name always
                // follows the current id and is never stored separately.
                return WellKnownConstants.ApprovalStatuses[this.ApprovalStatusId];
            }
        }
        public long StageId { get; set; }
        public long? StageFeeTypeId { get; set; }
        public long? TaskId { get; set; }
        public long? StaffId { get; set; }
        public long? WriteOffStaffId { get; set; }
        public string WriteOffStaffName { get; set; }
        public string Rate { get; set; }
        public long RateId { get; set; }
        public string RateType
        {
            get
            {
                string rateType = "";
                // Uses TryGetValue instead of an indexer, so a RateTypeId with no entry in
                // RateTypes does not throw here.
                WellKnownConstants.RateTypes.TryGetValue(this.RateTypeId, out rateType);
                return rateType;
            }
        }
        public long RateTypeId { get; set; }
        public decimal RateValue { get; set; }
        public long OvertimeId { get; set; }
        public string StageName { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectName { get; set; }
        public string Prefix { get; set; }
        public string TaskName { get; set; }
        public string DisplayDescription { get; set; }
        public long? ExpenseTypeId { get; set; }
        public string ExpenseType { get; set; }

        /// <summary>
        /// Sums invoice markup over an already built query, so callers apply their own project or
        /// date filters first and pass the result in.
        /// </summary>
        public static decimal InvoiceMarkupTotalConditionalSum(IQueryable<TransactionDTO> query)
        {
            // Only Invoiced or Cancelled rows count, each adding InvoiceValueTotal minus
            // ValueTotal: an invoiced row of 120 against 100 adds 20, a cancelled row of 80
            // against 100 adds -20, giving 0, and rows in any other status add nothing.
            return query.Where(t => (t.StatusId == WellKnownConstants.Status.Invoiced || t.StatusId == WellKnownConstants.Status.Cancelled)).Sum(t => t.InvoiceValueTotal - t.ValueTotal);
        }

        public string RateCategory { get; set; }
        public long? RateCategoryId { get; set; }
    }
    }
