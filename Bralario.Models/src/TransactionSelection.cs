/*
 * Persists which transactions a staff member has selected, optionally within a project, as entity
 * rows, and defines the criteria used to look them up. Each selection row links to its
 * Transaction, and the unmapped Stage and Phase properties walk from that transaction to its stage
 * and phase. The criteria class starts with empty lists so callers can add type names and
 * transaction ids directly.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class TransactionSelection : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Stored as an int, while the criteria filter uses the TransactionSelectionType enum from
        /// WellKnownConstants.
        /// </summary>
        public int TransactionSelectionTypeId { get; set; }

        public override long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public virtual Contact Staff { get; set; }
        /// <summary>
        /// Nullable, so a selection can exist without a project.
        /// </summary>
        public long? ProjectId { get; set; }
        public virtual Project Project { get; set; } 

        public long TransactionId { get; set; }
        public virtual Transaction Transaction { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Not stored; read through Stage, so it needs Transaction and its Stage loaded, or a null
        /// reference is thrown.
        /// </summary>
        [NotMapped]
        public Phase Phase { get { return this.Stage.Phase; } }
        /// <summary>
        /// Not stored; read from the linked Transaction, which must be loaded when this is read.
        /// </summary>
        [NotMapped]
        public Stage Stage { get { return this.Transaction.Stage; } }
    }

    public class TransactionSelectionCriteria
    {
        /// <summary>
        /// Starts both lists empty, so callers can add to them without a null check.
        /// </summary>
        public TransactionSelectionCriteria()
        {
            this.IncludeTypes = new List<string>();
            this.TransactionIds = new List<long>();
        }

        public long OrganisationId { get; set; }
        public long? StaffId { get; set; }
        public long? ProjectId { get; set; }
        /// <summary>
        /// Nullable enum, so the criteria can be built without choosing a selection type.
        /// </summary>
        public WellKnownConstants.TransactionSelectionType? TransactionSelectionType { get; set; }
        public List<string> IncludeTypes { get; set; }
        public IList<long> TransactionIds { get; set; }
    }
}
