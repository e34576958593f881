/*
 * Defines a stored transaction candidate, the filter used to select candidates, a flat transfer
 * copy of a candidate, and a result that pairs a list of copies with a filter and a total count.
 * The entity maps to a table whose composite indexes all lead with the organisation id. The copy
 * method is the only path shown from entity to transfer object. It turns the nullable document id
 * into a plain number and adds a day name taken from the candidate's date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    [Table("TransactionCandidates")]
    public class TransactionCandidate : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// New candidates start with status 0 unless a caller sets another status afterwards.
        /// </summary>
        public TransactionCandidate()
        {
            StatusId = 0;
        }

        /// <summary>
        /// Order 2 puts Id second in an index led by OrganisationId, so lookups by organisation and
        /// id can use one index.
        /// </summary>
        [Index("IX_TransactionCandidate_OrgId_Id", 2)]
        public long Id { get; set; }

        public string Staff { get; set; }

        [Index("IX_TransactionCandidate_OrgId_StaffId", 2)]
        public long? StaffId { get; set; }

        /// <summary>
        /// OrganisationId is overridden only to attach order 1 of all three indexes, making it
        /// their leading column.
        /// </summary>
        [Index("IX_TransactionCandidate_OrgId_Id", 1)]
        [Index("IX_TransactionCandidate_OrgId_StaffId", 1)]
        [Index("IX_TransactionCandidate_OrgId_CreatedDate", 1)]
        public override long OrganisationId { get; set; }

        public decimal Units { get; set; }

        public decimal Value { get; set; }

        public long? RateVariationId { get; set; }

        public long? ProjectId { get; set; }

        public long? StageId { get; set; }

        public long? TaskId { get; set; }

        public long? TransactionTypeId { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// CreatedDate follows OrganisationId in this index, which suits date-ordered queries
        /// within one organisation.
        /// </summary>
        [Index("IX_TransactionCandidate_OrgId_CreatedDate", 2)]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Limits the stored column to 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public string Note { get; set; }

        public int StatusId { get; set; }

        public string Source { get; set; }

        public string XeroCompanyId { get; set; }

        public string ExternalId { get; set; }

        public decimal? UnitAmount { get; set; }

        public long? DocumentId { get; set; }

        public bool TaxFree { get; set; }
    }

    public class TransactionCandidateCriteria
    {
        public TransactionCandidateCriteria()
        {
            // Every id list starts empty rather than null, so callers can add ids or enumerate
            // without null checks.
            StaffIds = new List<long>();
            ProjectIds = new List<long>();
            StageIds = new List<long>();
            TaskIds = new List<long>();
            TransactionTypeIds = new List<long>();
        }

        public IList<long> StaffIds { get; set; }

        public IList<long> ProjectIds { get; set; }

        public IList<long> StageIds { get; set; }

        public IList<long> TaskIds { get; set; }

        public IList<long> TransactionTypeIds { get; set; }

        /// <summary>
        /// A null date leaves that end of the range unset.
        /// </summary>
        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }
    }

    public class TransactionCandidateDTO
    {
        public long Id { get; set; }

        public string Staff { get; set; }

        public long? StaffId { get; set; }

        public decimal Units { get; set; }

        public decimal Value { get; set; }

        public long? RateVariationId { get; set; }

        public long? ProjectId { get; set; }

        public long? StageId { get; set; }

        public long? TaskId { get; set; }

        public long? TransactionTypeId { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Returns the name of the day of week
        /// </summary>
        public string DayOfWeek { get; set; }

        public DateTime CreatedDate { get; set; }

        public string CreatedBy { get; set; }

        public string Note { get; set; }

        public int StatusId { get; set; }

        public string Source { get; set; }

        public string XeroCompanyId { get; set; }

        public string ExternalId { get; set; }

        public decimal? UnitAmount { get; set; }

        /// <summary>
        /// Unlike the entity, this is not nullable, so the copy turns a missing document id into 0.
        /// </summary>
        public long DocumentId { get; set; }

        public bool TaxFree { get; set; }

        /// <summary>
        /// Passing a null entity throws NullReferenceException on the first property read.
        /// DayOfWeek comes from the enum name, so a Date falling on a Tuesday gives "Tuesday"
        /// whatever the current culture.
        /// </summary>
        public static TransactionCandidateDTO CopyFromTransactionCandidate(TransactionCandidate entity)
        {
            return new TransactionCandidateDTO
            {
                Id = entity.Id,
                Staff = entity.Staff,
                StaffId = entity.StaffId,
                Units = entity.Units,
                Value = entity.Value,
                RateVariationId = entity.RateVariationId,
                ProjectId = entity.ProjectId,
                StageId = entity.StageId,
                TaskId = entity.TaskId,
                TransactionTypeId = entity.TransactionTypeId,
                Date = entity.Date,
                DayOfWeek = entity.Date.DayOfWeek.ToString(),
                CreatedDate = entity.CreatedDate,
                CreatedBy = entity.CreatedBy,
                Note = entity.Note,
                StatusId = entity.StatusId,
                Source = entity.Source,
                XeroCompanyId = entity.XeroCompanyId,
                ExternalId = entity.ExternalId,
                UnitAmount = entity.UnitAmount,
                DocumentId = entity.DocumentId.GetValueOrDefault(),
                TaxFree = entity.TaxFree
            };
        }
    }

    /// <summary>
    /// Carries the criteria back with the items, so the caller can see which filter produced them.
    /// </summary>
    public class TransactionCandidateResult
    {
        public long TotalItems { get; set; }

        public TransactionCandidateCriteria Criteria { get; set; }

        public List<TransactionCandidateDTO> Items { get; set; }
    }
}
