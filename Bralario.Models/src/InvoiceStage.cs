/*
 * Stores one stage's line on an invoice as an Entity Framework entity: links to the stage,
 * manager, status, office, tax rule, discipline and cost centre, the fee figures, and many groups
 * of amounts each split into ex-tax, tax and inc-tax columns. Properties marked NotMapped are
 * never stored and hold values a caller computes or sets for screens, such as budget remaining,
 * previous percent and the Transactions list. InvoiceStageExtensions reads AgreedFee,
 * PreviouslyInvoiced, TotalExTax, AutoInvoicedPercent and HasInvoicePercent to fill
 * InvoicedPercent and PreviouslyInvoicedPercent.
 */
using Bralario.L10n;
using Bralario.Models.Abstract;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class InvoiceStage : BasePracticeModelWithOrganisationId, IInvoiceStageCalculation
    {
        /// <summary>
        /// Third column of the composite index IX_InvoiceStage_1, after OrganisationId and
        /// InvoiceId, so lookups by organisation and invoice can use the index.
        /// </summary>
        [Index("IX_InvoiceStage_1", 3)]
        public long Id { get; set; }

        [Index("IX_InvoiceStage_1", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_InvoiceStage_1", 2)]
        public long InvoiceId { get; set; }
        public virtual Invoice Invoice { get; set; }

        public long StageId { get; set; }
        public virtual Stage Stage { get; set; }

        /// <summary>
        /// The specific stage the stage's work was billed under, taken from its transactions when
        /// the draft is saved (Transaction.SpecificStageId); null when none. Stored.
        /// </summary>
        public long? SpecificStageId { get; set; }

        /// <summary>
        /// The kind of stage, which decides how the draft invoice matches the stage's rows. No
        /// column or screen gives a stage a kind, so it is null (not a scale-rate stage).
        /// </summary>
        [NotMapped]
        public StageType? Type { get; set; }

        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(100)]
        public string Phase { get; set; }
        [MaxLength(1000)]
        public string PhaseDescription { get; set; }
        /// <summary>
        /// NotMapped, unlike Phase and PhaseDescription, so it is lost on save and reload.
        /// </summary>
        [NotMapped]
        public long PhaseId { get; set; }
        public long Sort { get; set; }

        public long ManagerId { get; set; }
        public virtual Contact Manager { get; set; }

        public long StatusId { get; set; }
        public virtual ProjectStatus Status { get; set; }

        public long? OfficeId { get; set; }
        public virtual Office Office { get; set; }

        public long FeeTypeId { get; set; }
        [NotMapped]
        public string FeeType { get; set; }

        /// <summary>
        /// Denominator for both percent calculations in InvoiceStageExtensions; when it is 0 both
        /// percents come out 0.
        /// </summary>
        public decimal AgreedFee { get; set; }
        [NotMapped]
        public decimal AgreedFeeAndCap { get; set; }
        public decimal Percent { get; set; }
        public decimal Cap { get; set; }
        public decimal Budget { get; set; }

        /// <summary>
        /// NotMapped like PercentBudgetRemaining, so both stay 0 after a load until a caller sets
        /// them.
        /// </summary>
        [NotMapped]
        public decimal BudgetRemaining { get; set; }
        [NotMapped]
        public decimal PercentBudgetRemaining { get; set; }

        /// <summary>
        /// Set by web and based on invoice predated inclusive. This is based on sum of all invoices not sum of transactions.
        /// </summary>
        public decimal PreviouslyInvoiced { get; set; }
        /// <summary>
        /// Not stored; CalculatePreviousPercentInvoiced fills it from PreviouslyInvoiced and
        /// AgreedFee, in the range 0 to 100.
        /// </summary>
        [NotMapped]
        public decimal PreviouslyInvoicedPercent { get; set; }

        [NotMapped]
        public bool HasInvoicePercent
        {
            get
            {
                //Legacy deleted fee types
                if (FeeTypeId == 50 || FeeTypeId == 10)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Stored separately from TotalExTax; CalculatePercentInvoiced reads TotalExTax, not this
        /// field, as the current invoice's amount.
        /// </summary>
        public decimal InvoicedThisMonth { get; set; }
        public decimal Residual { get; set; }
        public decimal ForecastThisMonth { get; set; }

        /// <summary>
        /// When false, CalculatePercentInvoiced returns at once and leaves InvoicedPercent as
        /// entered.
        /// </summary>
        public bool AutoInvoicedPercent { get; set; }
        /// <summary>
        /// Set by CalculatePercentInvoiced to a value from 0 to 100 with two decimals when
        /// AutoInvoicedPercent is true.
        /// </summary>
        public decimal InvoicedPercent { get; set; }
        public decimal AdjustmentPercent { get; set; }
        public decimal AdjustmentAmount { get; set; }



        /// <summary>
        /// Each group below keeps ex-tax, tax and inc-tax as separate stored columns; the model
        /// does not derive one from the others, so a caller must set all three.
        /// </summary>
        public decimal AmountExTax { get; set; }
        public decimal AmountIncTax { get; set; }
        public decimal AmountTax { get; set; }


        public decimal AmountAdjustment { get; set; }
        public decimal AmountInvoicedPercent { get; set; }

        public decimal AmountTransactionBalance { get; set; }
        [NotMapped]
        public decimal AmountTransactionNetInvoiceBalance { get; set; }


        public decimal CreditsExTax { get; set; }
        public decimal CreditsIncTax { get; set; }
        public decimal CreditsTax { get; set; }


        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal InvoiceTotalTax { get; set; }


        public decimal CreditReturningFeeTotalExTax { get; set; }
        public decimal CreditReturningFeeTotalIncTax { get; set; }
        public decimal CreditReturningFeeTotalTax { get; set; }


        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal NetInvoiceTotalIncTax { get; set; }
        public decimal NetInvoiceTotalTax { get; set; }


        public decimal CreditTotalExTax { get; set; }
        public decimal CreditTotalIncTax { get; set; }
        public decimal CreditTotalTax { get; set; }


        public decimal RevenueTotalExTax { get; set; }
        public decimal RevenueTotalTax { get; set; }
        public decimal RevenueTotalIncTax { get; set; }


        public decimal InvoiceWriteOffExTax { get; set; }
        public decimal InvoiceWriteOffIncTax { get; set; }
        public decimal InvoiceWriteOffTax { get; set; }


        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }


        /// <summary>
        /// Range validation rejects values outside 0 to 100 when the model is validated.
        /// </summary>
        [Range(0, 100)]
        public int CreditsPercent { get; set; }

        /// <summary>
        /// Read by CalculatePercentInvoiced as this invoice's ex-tax amount, added to
        /// PreviouslyInvoiced.
        /// </summary>
        public decimal TotalExTax { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }

        public long TaxRuleId { get; set; }
        public virtual TaxRule TaxRule { get; set; }
        public long? DisciplineId { get; set; }
        public virtual Discipline Discipline { get; set; }
        public long? CostCentreId { get; set; }
        public virtual CostCentre CostCentre { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        [NotMapped]
        public bool CanEditTotal
        {
            get
            {
                //Legacy Deleted fee types
                return FeeTypeId == 50 || 
                    FeeTypeId == 10;
            }
        }

        public decimal? EstimatedProgress { get; set; }
        public int? PrebillingOption { get; set; }

        [NotMapped]
        public bool IsSelected { get; set; }

        [NotMapped]
        public decimal TotalWip { get; set; }

        /// <summary>
        /// The invoiced amount of variation work, read by the credit table bookmarks. Not mapped;
        /// nothing in the model marks variation transactions, so it stays 0 unless a caller sets it.
        /// </summary>
        [NotMapped]
        public decimal TransactionsVariationInvoiced { get; set; }

        /// <summary>
        /// NotMapped, so it is null after a load unless a caller assigns a list.
        /// </summary>
        [NotMapped]
        public List<Transaction> Transactions { get; set; }
    }
}
