/*
 * A persisted leave policy. It holds the accrual rule (offset, amount, frequency and the day,
 * weekday, fortnight, month and annual options), the carryover rule (option, amount, day and
 * month), how the first accrual is made, and flags for whether the policy is active and whether
 * the balance is hidden. Entity Framework attributes set the key and the limits on Name, and
 * OrganisationId overrides the base class's property.
 */
using Bralario.Infrastructure;
using static Bralario.Infrastructure.WellKnownConstants;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Dynamic;

namespace Bralario.Models
{
    public class LeavePolicy : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Identity key, so the database assigns Id when a row is inserted.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        /// <summary>
        /// Name must be present and at most 150 characters; StringLength takes its error text from
        /// the localised resource string it names.
        /// </summary>
        [MaxLength(150)]
        [Required]
        [StringLength(150, ErrorMessageResourceType = typeof(Strings), ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters")]
        public string Name { get; set; }
        public long LeaveTaskId { get; set; }
        /// <summary>
        /// Virtual so Entity Framework proxies can load the task when it is first read, with
        /// LeaveTaskId holding the key.
        /// </summary>
        public virtual Task LeaveTask { get; set; }
        public int AccrualStartOffset { get; set; }
        public decimal AccrualAmount { get; set; }
        public LeaveAccrualFrequencyOptions AccrualFrequencyOption { get; set; }
        public LeaveAccrualDayOptions AccrualDayOption { get; set; }
        public LeaveAccrualDayOfWeekOptions AccrualDayOfWeekOption { get; set; }
        public LeaveAccrualAnnuallyOptions AccrualAnnuallyOption { get; set; }
        public int? AccrualFortnightlySequenceOption { get; set; }
        public LeaveAccrualMonthOptions AccrualMonthOption { get; set; }
        public LeaveCarryoverOptions CarryoverOption { get; set; }
        /// <summary>
        /// A nullable whole number, unlike the decimal AccrualAmount.
        /// </summary>
        public int? CarryoverAmount { get; set; }
        public CarryoverDateOptions CarryoverDateOption { get; set; }
        public int CarryoverDay { get; set; }
        public int CarryoverMonth { get; set; }
        public LeaveFirstAccrualOptions FirstAccrualOption { get; set; }
        public bool IsActive { get; set; }
        public bool IsHideLeaveBalance { get; set; }

        /// <summary>
        /// Not mapped, so it is never saved or loaded with the policy and must be filled by
        /// separate code.
        /// </summary>
        [NotMapped]
        public List<StaffLeavePolicy> StaffLeavePolicies { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

    }
}
