/*
 * Stores one leave entry for a contact as an Entity Framework entity: its stage, task, status,
 * date range, comment and day counts, an optional resourcing estimate, and the staff leave details
 * and transactions linked to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class Leave : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        public long StageId { get; set; }
        public virtual Stage Stage { get; set; }

        public long TaskId { get; set; }
        public virtual Task Task { get; set; }

        public long StatusId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        [MaxLength(500)]
        public string Comment { get; set; }

        /// <summary>
        /// Nullable, so a leave entry may exist with no resourcing estimate, leaving
        /// ResourcingEstimate null.
        /// </summary>
        public long? ResourcingEstimateId { get; set; }

        public virtual ResourcingEstimate ResourcingEstimate { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Both nullable, so an entry can lack either day count, while StartDate and EndDate are
        /// always present.
        /// </summary>
        public decimal? BusinessDays { get; set; }
        public decimal? RequestedDays { get; set; }

        public WellKnownConstants.LeaveLineTypeOptions Type { get; set; }
        public bool IsCalculatedInBalance { get; set; }

        public virtual ICollection<StaffLeaveDetail> StaffLeaveDetails { get; set; }
        public bool IsGeneratingTransactions { get; set; }

        public virtual ICollection<Transaction> Transactions { get; set; }
    }
}
