/*
 * One line of a tax rule: its code, its description, how it computes tax through Method, and its
 * rate, min/max band, fixed value and the From..To dates during which it applies. RateAsPercent
 * and IsCurrent are computed on read and are not stored. Each line belongs to a TaxRule through
 * TaxRuleId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
    public class TaxLine : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// New lines are active, use the percentage method (1) and apply from 1 January 2000, so
        /// with no To date they count as current straight away.
        /// </summary>
        public TaxLine()
        {
            IsActive = true;
            Method = 1;
            From = new DateTime(2000, 1, 1).Date;
        }

        [Index("IX_TaxLine_1", Order = 3)]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int64 Id { get; set; }

        [Index("IX_TaxLine_1", Order = 1)]
        public override Int64 OrganisationId { get; set; }

        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// IX_TaxLine_1 orders by organisation, tax rule, then Id, and TaxRuleId also has its own
        /// index.
        /// </summary>
        [Index("IX_TaxLine_1", Order = 2), Index("IX_TaxRuleId")]
        public Int64 TaxRuleId { get; set; }

        public virtual TaxRule TaxRule { get; set; }

        public Int64 Sequence { get; set; }

        public bool PreSubTotal { get; set; }

        /// <summary>
        /// Code and Description are both required. Each StringLength/MaxLength pair gives a
        /// localised error message and sets the column width (50 and 200 characters).
        /// </summary>
        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Code", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string Code { get; set; }

        [Required(ErrorMessageResourceName = "XYZIsRequired", ErrorMessageResourceType = typeof(Strings))]
        [Display(Name = "Description", ResourceType = typeof(Strings))]
        [StringLength(200, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Description { get; set; }      

        /// <summary>
        /// How the line works out its tax: one of MethodIds.
        /// </summary>
        public Int64 Method { get; set; }

        /// <summary>
        /// Values of Method: 1 a percentage (Rate) of the value (the default), 2 a fixed amount
        /// (Value) when the value lies in the Min..Max band, 3 direct billing advice (no tax).
        /// </summary>
        public static class MethodIds
        {
            public const long MethodBillPercentage = 1;
            public const long MethodMinMaxBand = 2;
            public const long MethodDirectBillingAdvice = 3;
        }

        public decimal Rate { get; set; }

        /// <summary>
        /// Converts Rate from a whole-number percentage into a fraction: Rate 10 gives 0.10, and
        /// Rate 0 gives 0.
        /// </summary>
        [NotMapped]
        public decimal RateAsPercent
        {
            get
            {
                if (Rate == 0)
                    return 0;

                return (Rate / 100M);
            }
        }

        public decimal Min { get; set; }

        public decimal Max { get; set; }

        public decimal Value { get; set; }

        public DateTime From { get; set; }

        public DateTime? To { get; set; }

        public Boolean IsActive { get; set; }

        /// <summary>
        /// True when today's local date lies in the From..To range, with both ends included; with
        /// no To date the range is open-ended. For example, From 1 January and To 31 March gives
        /// true when checked on 31 March and false on 1 April.
        /// </summary>
        [NotMapped]
        public bool IsCurrent
        {
            get
            {
                if (!To.HasValue)
                {
                    // Both branches compare From as stored against today's local date.
                    if (From.Date <= DateTime.Now.Date)
                        return true;
                    else
                        return false;
                }
                else
                {
                    if (From <= DateTime.Now.Date && To.Value >= DateTime.Now.Date)
                        return true;
                    else
                        return false;
                }
            }
        }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
