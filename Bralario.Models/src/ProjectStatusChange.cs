/*
 * Records project status transitions and shapes the results of a status change.
 * ProjectStatusChange is the stored entity: it holds an optional starting status and a required
 * target status, each as a status id with a navigation property and as a status type id. It turns
 * each type id into a localized label on read. The result classes report outcomes for a project
 * and its stages, and the summary classes carry trimmed views of changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Bralario.Models.Abstract;
using Bralario.L10n;
using Bralario.Infrastructure;

namespace Bralario.Models
{
	public class ProjectStatusChange : BasePracticeModelWithOrganisationId
	{
		/// <summary>
		/// Together with OrganisationId at column order 1, this forms the composite index
		/// IX_ProjectStatusChange_1 with the organisation leading, so lookups by organisation can
		/// use it; the database also generates Id as the identity key.
		/// </summary>
		[Index("IX_ProjectStatusChange_1", 2)]
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.Identity)]
		public long Id { get; set; }

		[Index("IX_ProjectStatusChange_1", 1)]
		public override long OrganisationId { get; set; }
		public virtual Organisation Organisation { get; set; }

		[Required]
		public long ProjectId { get; set; }
		public virtual Project Project { get; set; }

		//The original project from which this status change was made.
		//Required because the sync function requires this info
		//This value never changes from when we create the status change record for the project
		[Display(Name = "FromStatusType", ResourceType = typeof(Strings))]
		public long? FromStatusTypeId { get; set; }

		/// <summary>
		/// Nullable, unlike ToStatusId, so a change can be stored without a starting status; in
		/// that case the FromStatus navigation is null.
		/// </summary>
		[Display(Name = "FromStatus", ResourceType = typeof(Strings))]
		public long? FromStatusId { get; set; }
		[ForeignKey("FromStatusId")]
		public virtual ProjectStatus FromStatus { get; set; }

		//The status the project/stage was changed to.
		//We include the status type ID to make it easier to sync with project types
		[Required]
		[Display(Name = "ToStatusType", ResourceType = typeof(Strings))]
		public long ToStatusTypeId { get; set; }

		[Required]
		[Display(Name = "ToStatus", ResourceType = typeof(Strings))]
		public long ToStatusId { get; set; }
		[ForeignKey("ToStatusId")]
		public virtual ProjectStatus ToStatus { get; set; }

		//audit
		[MaxLength(100)]
		public string CreatedBy { get; set; }

		public DateTime CreatedDate { get; set; }

		[MaxLength(100)]
		public string UpdatedBy { get; set; }

		public DateTime UpdatedDate { get; set; }

		[NotMapped]
		public string FromStatusType
		{
			get
			{
				// A null FromStatusTypeId becomes 0 here, and any value not among the six listed
				// types falls through to an empty label. The labels differ from the enum names:
				// for example, Stage shows as Proposal and Dropped as Unsuccessful.
				switch (FromStatusTypeId.GetValueOrDefault(0))
				{
					case (long)EProjectStatusType.Stage:
						return Strings.Proposal;
					case (long)EProjectStatusType.Job:
						return Strings.Active;
					case (long)EProjectStatusType.WorkinProgressIncomplete:
						return Strings.PendingInvoice;
					case (long)EProjectStatusType.OnHold:
						return Strings.OnHold;
					case (long)EProjectStatusType.Dropped:
						return Strings.Unsuccessful;
					case (long)EProjectStatusType.CompleteAndPaid:
						return Strings.Complete;
				}
				return "";
			}
		}

		[NotMapped]
		public string ToStatusType
		{
			get
			{
				// Uses the same mapping as FromStatusType; add any new status type to both
				// switches so the two labels stay in step.
				switch (ToStatusTypeId)
				{
					case (long)EProjectStatusType.Stage:
						return Strings.Proposal;
					case (long)EProjectStatusType.Job:
						return Strings.Active;
					case (long)EProjectStatusType.WorkinProgressIncomplete:
						return Strings.PendingInvoice;
					case (long)EProjectStatusType.OnHold:
						return Strings.OnHold;
					case (long)EProjectStatusType.Dropped:
						return Strings.Unsuccessful;
					case (long)EProjectStatusType.CompleteAndPaid:
						return Strings.Complete;
				}
				return "";
			}
		}
	}

	public class ProjectStatusChangeResult
	{
		/// <summary>
		/// Only the two lists are created, so callers can add to them right away; ProjectResults
		/// and Project start null and Success starts false until set.
		/// </summary>
		public ProjectStatusChangeResult()
		{
			StageResults = new List<ValidationResult<IdNamePair>>();
			Stages = new List<StatusChangeResult>();
		}

		public bool Success { get; set; }
		public ValidationResult<IdNamePair> ProjectResults { get; set; }
		public List<ValidationResult<IdNamePair>> StageResults { get; set; }

		public StatusChangeResult Project { get; set; }
		public List<StatusChangeResult> Stages { get; set; }
	}

	//Matches the javascript object
	public class StatusChangeResult
	{
		public long Id { get; set; }
		public string Type { get; set; }
		public long StatusId { get; set; }
		public long StatusTypeId { get; set; }
		public string StatusName { get; set; }
		public decimal NewEstimatedProgress { get; set; }
	}

	/// <summary>
	/// The lowercase property names are the keys seen by any name-based serialisation or binding,
	/// so renaming them changes that shape.
	/// </summary>
	public class IdNamePair
	{
		public long id { get; set; }
		public string name { get; set; }
	}

	public class ProjectStatusChangeSummary
	{
		public long StatusTypeId { get; set; }
		public decimal Fee { get; set; }
		public DateTime CreatedDate { get; set; }
		public ICollection<ProjectStatusChange> ProjectStatusChanges { get; set; }
	}

	public class StatusChangeSummary
	{
		public long? FromStatusTypeId { get; set; }
		public long ToStatusTypeId { get; set; }
		public DateTime CreatedDate { get; set; }
	}
}
