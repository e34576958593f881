/*
 * A persisted estimate of hours and percentage for one rate on one stage of a project, optionally
 * tied to a staff member, a date range and a stage resourcing summary. Foreign key ids sit beside
 * virtual navigation properties, and most are indexed alone and together with the organisation. It
 * also implements IElasticChild with fixed answers.
 */
namespace Bralario.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Bralario.Infrastructure;
    using Bralario.Models.Abstract;

    public class ResourcingEstimate : BasePracticeModelWithOrganisationId, IElasticChild
    {
        public long Id { get; set; }

        /// <summary>
        /// Each Index attribute adds OrganisationId as the first column of a composite index; the
        /// property that lists the same index name with order 2 supplies its second column, so
        /// queries filtering by organisation and then project, stage, rate or staff can use them.
        /// </summary>
        [Index("IX_ResourcingEstimate", 1)]
        [Index("IX_ResourcingEstimate_OrgId_ProjectId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_StageId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_RateId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_StaffId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_UpdatedDate", 1)]
        [Index("IX_ResourcingEstimate_OrgId_EndDate", 1)]
        [Index("IX_ResourcingEstimate_OrgId_StartDate", 1)]
        public override long OrganisationId { get; set; }

        [Index("IX_ProjectId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_ProjectId", 2)]
        public long ProjectId { get; set; }

        public virtual Project Project { get; set; }

        [Index("IX_StageId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_StageId", 2)]
        public long StageId { get; set; }
        public virtual Stage Stage { get; set; }

        [Index("IX_RateId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_RateId", 2)]
        public long RateId { get; set; }

        public virtual Rate Rate { get; set; }

        public decimal Percent { get; set; }

        public decimal Hours { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        [Index("IX_Transaction_OrgId_UpdatedDate", 2)]
        public DateTime UpdatedDate { get; set; }

        public bool IsCustom { get; set; }

        /// <summary>
        /// StaffId is nullable, so an estimate may exist for a rate with no staff member assigned;
        /// Staff is then null as well.
        /// </summary>
        [Index("IX_StaffId", 1)]
        [Index("IX_ResourcingEstimate_OrgId_StaffId", 2)]
        public long? StaffId { get; set; }

        public virtual Contact Staff { get; set; }

        /// <summary>
        /// The staff-specific values and day count are nullable, so code must handle an estimate
        /// that has only Percent and Hours set.
        /// </summary>
        public decimal? StaffPercent { get; set; }

        public decimal? StaffHoursPerDay { get; set; }

        public decimal? HoursPerDay { get; set; }

        public int? NumberOfDays { get; set; }

        [Index("IX_Transaction_OrgId_StartDate", 2)]
        public DateTime? StartDate { get; set; }

        [Index("IX_Transaction_OrgId_EndDate", 2)]
        public DateTime? EndDate { get; set; }

        public long? StageResourcingSummaryId { get; set; }

        public virtual StageResourcingSummary StageResourcingSummary { get; set; }

        /// <summary>
        /// The three IElasticChild members have no setter and return constants: changes are never
        /// blocked, duration is never fixed, and the child type is always the Resourcing value of
        /// ElasticChildType.
        /// </summary>
        public bool BlockElasticChanges => false;

        public bool FixedDuration => false;

        public int ElasticChildType => (int) WellKnownConstants.ElasticChildType.Resourcing;
    }
}
