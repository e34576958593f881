/*
 * Loads, creates, updates and deletes Stage rows scoped by organisation through the EF context,
 * using the unit-of-work repositories for defaults, lookups and cascading deletes. A per-instance
 * cache of stages keyed by project id, reset whenever a different organisation is asked for,
 * serves the cached and migration lookups; once loading that cache throws, a flag sends later
 * calls straight to the database. Create and Update change a stage, then sync its status,
 * normalise fee fields for its fee type and validate it before it is added or returned. No method
 * here calls SaveChanges, so Add and Remove only mark changes on the context for the caller to
 * commit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
	public class StageRepository : BaseRepository<Stage>, IStageRepository
	{
		/// <summary>
		/// Context used for direct queries, adds, removes and switching off named global filters; a
		/// filter switched off here is not switched back on anywhere in this class.
		/// </summary>
		private IPracticeDbContext _db;
		private IDatabaseUnitOfWork _unitOfWork;
		private readonly ITableUnitOfWork _tableUnitOfWork;
		private readonly IPracticeBlobContext _blobs;
		/// <summary>
		/// Project id to the stage list loaded for it; callers get the same list instance each
		/// time, so setFeeType and caller edits land on the cached entities.
		/// </summary>
		private Dictionary<long, List<Stage>> _caches = new Dictionary<long, List<Stage>>();
		/// <summary>
		/// Organisation the cache belongs to; it starts at 0, so the first call for any other
		/// organisation replaces the dictionary before loading.
		/// </summary>
		private long _cacheOrganisationId;
		/// <summary>
		/// Once set by a failed cache load it stays set for the life of the repository, since
		/// nothing here clears it.
		/// </summary>
		private bool _cacheLoadFailed;
		/// <summary>
		/// Fee types loaded lazily on the first setFeeType call and reused for every later stage.
		/// </summary>
		private List<FeeType> _feeTypes;

		public StageRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, IPracticeBlobContext blobs)
		{
			_db = db;
			_tableUnitOfWork = tableUnitOfWork;
			_blobs = blobs;
			_unitOfWork = unitOfWork;
		}

		/// <summary>
		/// Loads a project's stages at most once per organisation: Cache(5, 100) queries and stores
		/// project 100, a second Cache(5, 100) returns the stored list with no query, and Cache(6,
		/// 100) drops every entry and queries again. The query runs under whatever global filters
		/// are active at load time, and the stored list is not refreshed later.
		/// </summary>
		public List<Stage> Cache(long organisationId, long projectId)
		{
			if (_cacheOrganisationId != organisationId)
			{
				_caches = new Dictionary<long, List<Stage>>();
				_cacheOrganisationId = organisationId;
			}
			if (!_caches.ContainsKey(projectId))
			{
				var stages = _db.Stages.AsQueryable().Where(c => c.OrganisationId == organisationId && c.ProjectId == projectId).ToList();
				_caches.Add(projectId, stages);
			}
			return _caches[projectId];
		}

		public Stage GetById(long organisationId, long id)
		{
			// Both template filters are switched off so a stage belonging to a template project or
			// a template stage can still be found by id.
			_db.DisableGlobalFilter("HideTemplateProjects");
			_db.DisableGlobalFilter("HideTemplateStages");
			var stage = _db.Stages
				.Where(p => p.OrganisationId == organisationId && p.Id == id)
				.Include(s => s.Tasks)
				.FirstOrDefault();
			if (stage != null)
			{
				// Fills the display fee type name from the lazily loaded fee type list.
				setFeeType(stage);
			}
			return stage;
		}

		public Stage GetByIdNoIncludes(long organisationId, long id)
		{
			// Unlike GetById, only the stage filter is switched off and Tasks are not loaded.
			_db.DisableGlobalFilter("HideTemplateStages");
			return _db.Stages.Where(eachStage => eachStage.OrganisationId == organisationId && eachStage.Id == id).FirstOrDefault();
		}

		public Stage GetByIdNoIncludesCache(long organisationId, long projectId, long id)
		{
			_db.DisableGlobalFilter("HideTemplateStages");
			// After one failed cache load this skips the cache and queries the single stage
			// directly.
			if (_cacheLoadFailed)
			{
				return GetByIdNoIncludes(organisationId, id);
			}
			try
			{
				var stage = Cache(organisationId, projectId).Where(stage1 => stage1.Id == id).FirstOrDefault();
				if (stage != null)
				{
					setFeeType(stage);
				}
				return stage;
			}
			catch
			{
				// The catch takes any exception from the cache load or from setFeeType, marks the
				// cache unusable and falls back to a direct query.
				_cacheLoadFailed = true;
				return GetByIdNoIncludes(organisationId, id);
			}
		}

		public List<Stage> GetByProjectForResourcing(long organisationId, long projectId)
		{
			// Only stages with both dates set and a status type other than Complete or Lost are
			// returned.
			return _db.Stages.AsQueryable().Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId && s.StartDate.HasValue && s.EndDate.HasValue && s.StatusTypeId != (long)WellKnownConstants.StatusType.Complete && s.StatusTypeId != (long)WellKnownConstants.StatusType.Lost).ToList();
		}

		public List<Stage> GetByProjectForMigration(long organisationId, long projectId)
		{
			List<Stage> stages = null;

			if (_cacheLoadFailed)
			{
				stages = _db.Stages.AsQueryable().Where(c => c.OrganisationId == organisationId && c.ProjectId == projectId).ToList();
			}

			try
			{
				stages = Cache(organisationId, projectId);
			}
			catch
			{
				_cacheLoadFailed = true;
				stages = _db.Stages.AsQueryable().Where(c => c.OrganisationId == organisationId && c.ProjectId == projectId).ToList();
			}
			finally
			{
				if (stages != null && stages.Any())
				{
					// Runs in finally, so fee type names are filled on whichever list was
					// obtained, cached or fresh.
					stages.ForEach(setFeeType);
				}
			}
			return stages;
		}

		public Stage GetByIdForMigration(long organisationId, long projectId, long id)
		{
			_db.DisableGlobalFilter("HideTemplateStages");
			// Same cache-or-fallback pattern as GetByIdNoIncludesCache, but the fallback is
			// GetById, which also loads Tasks and shows template projects.
			if (_cacheLoadFailed)
			{
				return GetById(organisationId, id);
			}
			try
			{
				var stage = Cache(organisationId, projectId).Where(p => p.Id == id).FirstOrDefault();
				if (stage != null)
				{
					setFeeType(stage);
				}
				return stage;
			}
			catch
			{
				_cacheLoadFailed = true;
				return GetById(organisationId, id);
			}
		}

		public Stage CreateForImport(long organisationId, long projectId, Stage stageToCreate)
		{
			// Find looks the project up by id alone; the project must exist, since its OfficeId is
			// copied onto the stage.
			var project = _db.Projects.Find(projectId);
			stageToCreate.OrganisationId = organisationId;
			stageToCreate.ProjectId = projectId;
			stageToCreate.OfficeId = project.OfficeId;
			// Added without fee normalisation or validation.
			_db.Stages.Add(stageToCreate);
			return stageToCreate;
		}

		public Stage Create(long organisationId, Action<Stage> onCreated)
		{
			//Check parent exists
			var parentProject = _db.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();

			var newStage = new Stage()
			{
				OrganisationId = organisationId,
				IsActive = true,
				IsLeave = false
			};

			//pass object to populate
			onCreated(newStage);

			// Default FeeType
			if (newStage.FeeTypeId == 0)
			{
				newStage.FeeTypeId = FeeType.FixedTotal;
			}

			//default Status
			var status = _db.ProjectStatus.Where(s => s.OrganisationId == organisationId && s.Id == newStage.StatusId).FirstOrDefault();
			if (status != null)
			{
				newStage.SetStatus(status.Id, status.StatusTypeId);
			}
			if (!_db.GetLegacyImportSwitchOffAccessRestrictions)
			{
				newStage.SetSuccessFactor(status);
			}

			//default ForecastDistributionTypeId
			if (newStage.ForecastDistributionTypeId == 0)
			{
				newStage.ForecastDistributionTypeId = (long)ForecastDistributionType.RepeatTotalAmount;
			}

			updateFeeDetails(newStage);
			// Fee fields are normalised before validation, and both run before Add, so a stage
			// whose validation throws is never put on the context.
			validateWithException(newStage);
			_db.Stages.Add(newStage);
			return newStage;
		}

		/// <summary>
		/// Builds an unsaved stage filled with organisation defaults for a new-stage form; it is
		/// not added to the context.
		/// </summary>
		public Stage CreateNew(long organisationId, long projectId)
		{
			var newStage = new Stage()
			{
				OrganisationId = organisationId,
				ProjectId = projectId,
				IsActive = true
			};

			var feeType = _unitOfWork.FeeTypes.GetDefault();
			// Every default below falls back to 0 or null when the organisation has no default
			// configured.
			newStage.FeeTypeId = feeType?.Id ?? 0;

			// A projectId of 0 or less skips the project defaults: no office, no inherited dates,
			// no auto-budget flag and no rate group.
			if (projectId > 0)
			{
				// Load the project
				newStage.Project = _unitOfWork.Projects.GetById(organisationId, projectId, false, false, false);

				newStage.OfficeId = newStage.Project.OfficeId;

				// Auto-Set Office Projects to Disbursement fee type
				if (newStage.Project.IsOfficeProject)
				{
					newStage.FeeTypeId = FeeType.NonBillable;
					// Office projects override the default fee type with NonBillable, and the fee
					// type record is reloaded so the name set below matches.
					feeType = _unitOfWork.FeeTypes.GetById(newStage.FeeTypeId);
				}

				// Indicate if Budgets will be auto generated after saving.
				newStage.IsBudgetAutoGenerated = IsBudgetAutoGenerated(organisationId, projectId, newStage.Project);

				// Inherit dates from the project
				newStage.StartDate = newStage.Project.StartDate;
				newStage.EndDate = newStage.Project.EndDate;
			}

			newStage.FeeType = feeType?.Name ?? "";

			var taxRule = _unitOfWork.TaxRules.GetDefault(organisationId);
			newStage.TaxRuleId = taxRule?.Id ?? 0;

			var costCentre = _unitOfWork.CostCentres.GetDefault(organisationId);
			newStage.CostCentre = costCentre;
			newStage.CostCentreId = costCentre?.Id ?? 0;

			var discipline = _unitOfWork.Disciplines.GetDefault(organisationId);
			newStage.Discipline = discipline;
			newStage.DisciplineId = discipline?.Id ?? 0;

			var status = _unitOfWork.ProjectStatus.GetDefault(organisationId);
			newStage.Status = status;
			// Status id and type fall back to 0 when the organisation has no default status.
			newStage.SetStatus(status?.Id ?? 0, status?.StatusTypeId ?? 0);
			newStage.SetSuccessFactor(newStage.Status);

			//default ForecastDistributionTypeId
			if (newStage.ForecastDistributionTypeId == 0)
			{
				newStage.ForecastDistributionTypeId = (long)ForecastDistributionType.RepeatTotalAmount;
			}

			#region RateGroup

			//Set "Default" rate group
			if (newStage.Project != null)
			{
				var rateGroups = _unitOfWork.RateGroups.GetAllRateGroups(organisationId, true);
				// Single throws unless exactly one loaded rate group matches the project's default
				// rate group id.
				var defaultRateGroup = rateGroups.Where(rg => rg.OrganisationId == organisationId && rg.Id == newStage.Project.DefaultRateGroupId).Single();
				if (defaultRateGroup.IsActive)
				{
					newStage.RateGroupId = defaultRateGroup.Id;
				}
				else
				{
					// An inactive project default falls back to the rate group with id 0, which
					// must also be present exactly once.
					var defaultZeroRateGroup = rateGroups.Where(rg => rg.OrganisationId == organisationId && rg.Id == 0).Single();
					newStage.RateGroupId = defaultZeroRateGroup.Id;
				}
			}
			#endregion

			return newStage;
		}

		public Stage Update(long organisationId, long id, Action<Stage> onUpdate)
		{
			_db.DisableGlobalFilter("HideTemplateStages");
			// Loads through GetById, so template stages and Tasks are included and FeeType is
			// filled before the callback sees the stage.
			var stage = GetById(organisationId, id);
			if (stage == null)
			{
				throw new ValidationException(Strings.RecordNotFound);
			}
			// Snapshot taken before the callback so a changed EstimatedProgress can be detected.
			var oldProgress = stage.EstimatedProgress;
			onUpdate(stage);

			// Store the progress to allow the reports to track gradual progress percent changes 
			// at different points in time during a select date range
			if (oldProgress != stage.EstimatedProgress)
			{
				stage.EVMUpdateDate = DateTime.UtcNow;
				var currentUser = _unitOfWork.Staff.Current(organisationId);
				// One history row is added per changed update; StaffId falls back to 0 when no
				// current staff member is found.
				stage.StageEstimatedProgresses.Add(new StageEstimatedProgress
				{
					OrganisationId = organisationId,
					Stage = stage,
					Project = stage.Project,
					Progress = stage.EstimatedProgress,
					StaffId = currentUser?.Id ?? 0
				});
			}

			// Status sync, fee normalisation and validation run after the callback so they work on
			// the caller's final values.
			PrepareForSave(stage);

			return stage;
		}

		public void PrepareForSave(Stage stage)
		{
			// Status type is re-read from the status record so it follows the stage's StatusId; an
			// unknown StatusId leaves both unchanged.
			var status = _db.ProjectStatus.Where(s => s.OrganisationId == stage.OrganisationId && s.Id == stage.StatusId).FirstOrDefault();
			if (status != null)
			{
				stage.SetStatus(stage.StatusId, status.StatusTypeId);
			}

			//Auto set probability to 100% if not a proposal
			if (status != null && !status.IsProposal && !_db.GetLegacyImportSwitchOffAccessRestrictions)
			{
				// Any status that is not a proposal forces a success factor of 1, unless the
				// legacy import switch is on.
				stage.SuccessFactor = 1;
			}

			updateFeeDetails(stage);
			validateWithException(stage);
		}

		/// <summary>
		/// Guards run in order: the stage must exist, have status type Proposal unless
		/// internalStage is true, and have no transactions or invoices; any failure throws a
		/// ValidationException before anything is removed.
		/// </summary>
		public Stage Delete(long organisationId, long Id, bool deleteTasks = true, bool internalStage = false)
		{
			_db.DisableGlobalFilter("HideTemplateStages");
			var stage = _db.Stages.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
			if (stage == null)
			{
				throw new ValidationException(Strings.RecordNotFound);
			}

			if (stage.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal && !internalStage)
			{
				throw new ValidationException(Strings.OnlyStagesWithAStatusTypeOfProposalCanBeDeleted);
			}

			// Are there any transactions tied to this stage?
			var transactionCount = _unitOfWork.Transactions.CountByStageId(organisationId, Id);
			if (transactionCount != 0)
			{
				throw new ValidationException(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC.FormatString(stage.Name, Strings.Transactions));
			}

			// Are there any invoices tied to this stage?
			var invoiceCount = _unitOfWork.Invoices.CountByStageId(organisationId, Id);
			if (invoiceCount != 0)
			{
				throw new ValidationException(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC.FormatString(stage.Name, Strings.Invoices));
			}

			// Dependent rows are removed before the stage itself is removed below.
			_db.StageStatusChange.Where(s => s.OrganisationId == organisationId && s.StageId == Id).ToList().ForEach(s => _db.StageStatusChange.Remove(s));

			if (deleteTasks)
			{
				// ToList copies the task list first so deleting tasks does not change the
				// collection being iterated.
				stage.Tasks.ToList().ForEach(task => { _unitOfWork.Tasks.Delete(task.OrganisationId, task.Id); });
			}

			// Budget rows are marked Deleted through their entries rather than removed from a set.
			stage.TaskRateStaffs.ToList().ForEach(budget => _db.Entry(budget).State = EntityState.Deleted);

			ProjectContact stageManager = _unitOfWork.ProjectContacts.FindStageManagerById(organisationId, stage.Id);
			if (stageManager != null)
			{
				_unitOfWork.ProjectContacts.DeleteById(organisationId, stageManager.Id);
			}

			_db.StageEstimatedProgresses.Where(s => s.OrganisationId == organisationId && s.StageId == Id).ToList()
				.ForEach(s => _db.StageEstimatedProgresses.Remove(s));

			// PageSize 0 is passed to fetch the stage's notes for deletion; each note is re-read
			// before deleting and skipped when GetById returns null.
			var notes = _unitOfWork.Notes.GetPaged(organisationId, new NoteCriteria() { OrganisationId = organisationId, StageId = stage.Id, PageSize = 0 });
			notes.Items.ToList().ForEach((a) =>
			{
				if (_unitOfWork.Notes.GetById(organisationId, a.Id) != null)
				{
					_unitOfWork.Notes.Delete(organisationId, a.Id);
				}
			});

			_db.ProposalStages.Where(s => s.OrganisationId == organisationId && s.StageId == Id).ToList().ForEach(s => _db.ProposalStages.Remove(s));

			_unitOfWork.Forecasts.GetByStageId(organisationId, Id).ToList().ForEach(f => _unitOfWork.Forecasts.Delete(organisationId, f.Id));

			_unitOfWork.ResourcingEstimates.GetByStageId(organisationId, Id).ToList().ForEach(est => _unitOfWork.ResourcingEstimates.Delete(organisationId, est.Id));

			_db.StageResourcingSummaries.Where(srs => srs.OrganisationId == organisationId && srs.StageId == Id).ToList().ForEach(srs => _db.StageResourcingSummaries.Remove(srs));

			// The audit entry is written through the table unit of work with the current user's
			// name, before the stage is removed.
			_tableUnitOfWork.OrganisationAudits.Add(organisationId, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, Strings.XYZABCWasDeleted.FormatString(Strings.Stage, stage.Name));

			_db.Stages.Remove(stage);

			return stage;
		}

		/// <summary>
		/// Returns stages that can go onto a new invoice: status type InProgress or PendingInvoice,
		/// fee type neither BudgetOnly nor NonBillable, and not already on a draft invoice. The
		/// status and fee filters run in memory after all the project's stages are loaded.
		/// </summary>
		public List<Stage> GetForInvoicing(long organisationId, long projectId)
		{
			var stages = _db.Stages.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId).ToList();
			stages = stages.Where(s => s.StatusTypeId == (long)WellKnownConstants.StatusType.InProgress || s.StatusTypeId == (long)WellKnownConstants.StatusType.PendingInvoice).ToList();
			stages = stages.Where(s => s.FeeTypeId != (long)WellKnownConstants.StageFeeType.BudgetOnly && s.FeeTypeId != FeeType.NonBillable).ToList();

			// Matches draft invoices by the exact status text "DRAFT".
			var draftInvoiceStages = _db.InvoiceStages.Where(s =>
				s.OrganisationId == organisationId &&
				s.Invoice.ProjectId == projectId &&
				s.Invoice.Status == "DRAFT").ToList();
			// Example: eligible stages 1, 2 and 3 with stage 2 on a draft invoice leave stages 1
			// and 3.
			var draftStageIds = draftInvoiceStages.Select(s => s.StageId).ToList();
			// Remove stages that already have a draft invoice to prevent it getting added to an existing draft.
			stages = stages.Where(s => !draftStageIds.Contains(s.Id)).ToList();


			return stages;
		}

		public List<Stage> GetForUnearnedIncomeTransaction(long organisationId)
		{
			// Only stages with a positive unearned income, grouped by project through the
			// ordering.
			return _db.Stages.Where(s => s.OrganisationId == organisationId && s.UnearnedIncome.HasValue && s.UnearnedIncome.Value > 0).OrderBy(s => s.ProjectId).ToList();
		}

		public List<Stage> GetForTimesheetSelection(long organisationId, long projectId)
		{
			// Active stages with Phase loaded, in Sort order; the status type and fee type filters
			// below run in memory and keep that order.
			var stages = _db.Stages.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId && s.IsActive)
				.Include(s => s.Phase)
				.OrderBy(s => s.Sort)
				.ToList();

			// Only InProgress and Proposal stages can be chosen, and BudgetOnly stages are
			// excluded below.
			var activeStageStatusTypes = new List<long> { (long)WellKnownConstants.StatusType.InProgress, (long)WellKnownConstants.StatusType.Proposal, };
			stages = stages.Where(s => activeStageStatusTypes.Contains(s.StatusTypeId)).ToList();

			stages = stages.Where(s => s.FeeTypeId != (long)WellKnownConstants.StageFeeType.BudgetOnly).ToList();

			return stages;
		}

		public List<Stage> GetAllForOrganisation(long organisationId)
		{
			return _db.Stages
				.Where(s => s.OrganisationId == organisationId)
				.Include(s => s.Phase)
				.OrderBy(s => s.Sort)
				.AsNoTracking()
				.ToList();
		}

		/// <summary>
		/// Builds one filtered, ordered page of an organisation's stages. criteria is read for
		/// IncludeTemplates before the null check below, so it must not be null.
		/// </summary>
		public IPagingList<Stage> GetPaged(long organisationId, StageCriteria criteria)
		{
			if (criteria.IncludeTemplates)
			{
				_db.DisableGlobalFilter("HideTemplateStages");
				_db.DisableGlobalFilter("HideTemplateTasks");
			}

			// Tasks and SubManagers are included for every row; the filters below narrow this
			// query one by one.
			IQueryable<Stage> q = _db.Stages.AsQueryable().Where(c => c.OrganisationId == organisationId)
				.Include(s => s.Tasks)
				.Include(s => s.SubManagers);

			if (criteria != null)
			{
				if (!string.IsNullOrWhiteSpace(criteria.Name))
				{
					q = q.Where(q1 => q1.Name == criteria.Name);
				}

				if (criteria.ProjectId != null)
				{
					q = q.Where(q1 => q1.ProjectId == criteria.ProjectId.Value);
				}

				if (criteria.StageId != null && criteria.StageId != 0)
				{
					q = q.Where(q1 => q1.Id == criteria.StageId.Value);
				}

				if (!string.IsNullOrWhiteSpace(criteria.Search))
				{
					q = q.Where(x => x.Name.Contains(criteria.Search));
				}

				if (criteria.ProjectManagerId != null)
				{
					// Keeps stages where at least one sub-manager has the given contact id.
					q = q.Where(q1 => q1.SubManagers.Count(a => a.ContactId == (long)(criteria.ProjectManagerId)) > 0);
				}

				// ActiveId null or 1 keeps active stages, 0 keeps inactive ones, and any other
				// value keeps both.
				if (criteria.ActiveId == null || criteria.ActiveId == 1)
				{
					q = q.Where(x => x.IsActive == true);
				}
				else if (criteria.ActiveId == 0)
				{
					q = q.Where(x => x.IsActive == false);
				}

				// A positive value matches one status id, a negative value selects one of the
				// status type groups below, and 0 applies no status filter.
				if (criteria.ProjectStatusId > 0)
				{
					q = q.Where(x => x.StatusId == criteria.ProjectStatusId);
				}
				else if (criteria.ProjectStatusId < 0)
				{
					// A negative value that matches none of the three cases applies no status
					// filter.
					switch (criteria.ProjectStatusId)
					{
						case (int)StageCriteria.ProjectStatusIdType.MainBusiness:
							q = q.Where(x => x.StatusTypeId == (long)WellKnownConstants.StatusType.InProgress);
							break;
						case (int)StageCriteria.ProjectStatusIdType.Proposal:
							q = q.Where(x => x.StatusTypeId == (long)WellKnownConstants.StatusType.Proposal);
							break;
						case (int)StageCriteria.ProjectStatusIdType.OneOf:
							q = q.Where(x => x.StatusTypeId == (long)WellKnownConstants.StatusType.InProgress || x.StatusTypeId == (long)WellKnownConstants.StatusType.Proposal);
							break;
					}
				}

				if (criteria.FeeTypeId != null)
				{
					q = q.Where(q1 => q1.FeeTypeId == criteria.FeeTypeId.Value);
				}

				if (criteria.CostCentreId != null)
				{
					q = q.Where(q1 => q1.CostCentreId == (long)criteria.CostCentreId.Value);
				}

				if (criteria.DisciplineId != null)
				{
					q = q.Where(q1 => q1.DisciplineId == (long)criteria.DisciplineId.Value);
				}

				// Field names handled by the switch are mapped to sortable property names and
				// sorted in memory; any other name is passed as given to OrderByField on the
				// database query.
				if (!string.IsNullOrEmpty(criteria.OrderByField))
				{
					string orderByField = "";
					bool isProjectField = false;

					switch (criteria.OrderByField)
					{
						case "Name":
							// Sorting by Name uses the Sort column, not the stage name.
							orderByField = "Sort";
							isProjectField = true;
							break;
						case "FeeType":
							orderByField = "FeeType";
							isProjectField = true;
							break;
						case "StatusName":
							orderByField = "Status.Name";
							isProjectField = true;
							break;
						case "TransactionCost":
							isProjectField = true;
							// The Show flags pick the actual or budget variant of each property,
							// for example ShowActualCosts true turns TransactionCost into
							// TransactionActualCost.
							orderByField = criteria.ShowActualCosts ? "TransactionActualCost" : "TransactionBudgetCost";
							break;
						case "TransactionNonCommittedCost":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "TransactionActualNonCommittedCost" : "TransactionBudgetNonCommittedCost";
							break;
						case "TransactionWipCost":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "TransactionActualWipCost" : "TransactionBudgetWipCost";
							break;
						case "TransactionInvoiceCost":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "TransactionActualInvoiceCost" : "TransactionBudgetInvoiceCost";
							break;
						case "ProfitPercent":
							isProjectField = true;
							orderByField = criteria.ShowProfitGross ? "MarkupPercentActual" : "MarkupPercentBudget";
							break;
						case "ProfitPercentNonCommitted":
							isProjectField = true;
							orderByField = criteria.ShowProfitGross ? "MarkupPercentActualNonCommitted" : "MarkupPercentBudgetNonCommitted";
							break;
						case "ProfitPercentEstimated":
							isProjectField = true;
							orderByField = criteria.ShowProfitGross ? "MarkupPercentActualEstimated" : "MarkupPercentBudgetEstimated";
							break;
						case "ProfitPercentInvoiced":
							isProjectField = true;
							orderByField = criteria.ShowProfitGross ? "MarkupPercentActualInvoiced" : "MarkupPercentBudgetInvoiced";
							break;
						case "ProfitInvoiced":
							isProjectField = true;
							orderByField = criteria.ShowProfitGross ? "ProfitActualInvoiced" : "ProfitBudgetInvoiced";
							break;
						case "Profit":
							isProjectField = true;
							orderByField = criteria.ShowProfitGross ? "ProfitActual" : "ProfitBudget";
							break;
						
						case "TransactionInvoiceAndWrittenOffCost":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "TransactionActualInvoiceAndWrittenOffCost" : "TransactionBudgetInvoiceAndWrittenOffCost";
							break;
						case "TransactionWrittenOffCost":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "TransactionActualWrittenOffCost" : "TransactionBudgetWrittenOffCost";
							break;
						case "TransactionWIPInvoiceAndWrittenOffCost":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "TransactionActualWipInvoiceAndWrittenOffCost" : "TransactionBudgetWipInvoiceAndWrittenOffCost";
							break;
						case "ProfitEstimated":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "ProfitActualEstimated" : "ProfitBudgetEstimated";
							break;
						case "ProfitPercentIncWIPCostAndValue":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "ProfitPercentActualEstimated" : "ProfitPercentBudgetEstimated";
							break;
						case "ProfitPercentExcludingWIP":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "ProfitPercentActualInvoiced" : "ProfitPercentBudgetInvoiced";
							break;
						case "ProfitPercentIncludingWIP":
							isProjectField = true;
							orderByField = criteria.ShowActualCosts ? "ProfitPercentActual" : "ProfitPercentBudget";
							break;
						case "RevenueTotalExTax":
						case "RevenueTotalIncTax":
							isProjectField = true;
							orderByField = criteria.OrderByField;
							break;
					}

					if (isProjectField)
					{
						// The whole filtered query is loaded here, before paging, so computed
						// properties can be sorted in memory.
						var result = q.ToList();
						foreach (Stage s in result.ToList())
						{
							// Single throws unless criteria.FeeTypes has exactly one entry whose
							// Value equals the stage's FeeTypeId as text.
							s.FeeType = criteria.FeeTypes.Where(o => o.Value == s.FeeTypeId.ToString()).Single().Text;
							// The Show flags are set before sorting because the computed sort
							// properties may depend on them.
							s.ShowActualCosts = criteria.ShowActualCosts;
							s.ShowProfitGross = criteria.ShowProfitGross;
						}

						q = result.AsQueryable();
						// Ordering now runs over the loaded list rather than in SQL.
						q = q.OrderByField(orderByField, criteria.OrderByFieldAscending);
					}
					else
					{
						q = q.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
					}
				}
				else
				{
					// Without a sort field, stages follow their Sort column.
					q = q.OrderBy(x => x.Sort);
				}
			}

			// Paging is applied last, after filters and ordering.
			var pagingList = q.ToPagingList(criteria);

			// The list copy holds the same Stage objects as pagingList.Items, so the edits below
			// are visible in the returned page.
			var results = pagingList.Items.ToList();

			results.ForEach(t =>
			{
				setFinancialsFlags(t, criteria);
				setFeeType(t);
			});

			return pagingList;
		}

		/// <summary>
		/// Copies the caller's actual-versus-budget and gross-profit display choices onto one
		/// stage.
		/// </summary>
		private void setFinancialsFlags(Stage stage, StageCriteria criteria)
		{
			stage.ShowActualCosts = criteria.ShowActualCosts;
			stage.ShowProfitGross = criteria.ShowProfitGross;
		}


		public IList<Stage> GetCollection(long organisationId, List<long> StageIds)
		{
			// Template stages are included so any requested id can be loaded.
			_db.DisableGlobalFilter("HideTemplateStages");

			return _db.Stages.Where(p => p.OrganisationId == organisationId && StageIds.Contains(p.Id)).ToList();
		}

		public IList<Stage> GetAllForProject(long organisationId, long projectId)
		{
			// Stages of the project with their Tasks, in Sort order.
			return _db.Stages.Where(p => p.OrganisationId == organisationId && p.ProjectId == projectId).Include(s => s.Tasks).OrderBy(s => s.Sort).ToList();
		}

		public IList<Stage> GetAllForPhase(long organisationId, long phaseId)
		{
			return _db.Stages.Where(p => p.OrganisationId == organisationId && p.PhaseId == phaseId).OrderBy(s => s.Sort).ToList();
		}


		/// <summary>
		/// True when no other stage of the project has this exact name; the stage's own id is
		/// excluded, so pass the current id when renaming and an id no stage has for a new stage.
		/// </summary>
		public bool IsUniqueForProject(long organisationId, long projectId, long id, string name)
		{
			return _db.Stages.AsQueryable().Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId && s.Id != id && s.Name == name).FirstOrDefault() == null;
		}

		public bool IsUsed(long organisationId, long id)
		{
			// True when at least one transaction of the organisation references the stage.
			return _db.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.StageId == id).FirstOrDefault() != null;
		}

		private void setFeeType(Stage stage)
		{
			//Set work type
			if (_feeTypes == null)
			{
				_feeTypes = _unitOfWork.FeeTypes.GetAll().ToList();
			}

			// An unknown FeeTypeId leaves the stage's FeeType text unchanged.
			var feeType = _feeTypes.Where(o => o.Id == stage.FeeTypeId).FirstOrDefault();
			if (feeType != null)
			{
				stage.FeeType = feeType.Name;
			}
		}

		/// <summary>
		/// Clears fee fields that do not apply to the stage's fee type; fee type ids outside the
		/// cases below leave the stage unchanged.
		/// </summary>
		private void updateFeeDetails(Stage stage)
		{
			switch (stage.FeeTypeId)
			{
				// For fee type 10, only CapValue is cleared, and AgreedFee copies Fee unless the
				// status type is Proposal or Complete.
				case 10:
					{
						stage.CapValue = 0;
						if (stage.StatusTypeId == (long)WellKnownConstants.StatusType.Proposal || stage.StatusTypeId == (long)WellKnownConstants.StatusType.Complete)
						{
							// ignore
						}
						else
						{
							stage.AgreedFee = stage.Fee;
						}
						break;
					}

				// Fee types 20 and NonBillable clear every fee field including CapValue.
				case 20:
					{
						stage.Fee = 0;
						stage.AgreedFee = 0;
						stage.ContractAmount = 0;
						stage.ContractPercent = 0;
						stage.CapValue = 0;
						break;
					}

				case FeeType.NonBillable:
					{
						stage.Fee = 0;
						stage.AgreedFee = 0;
						stage.ContractAmount = 0;
						stage.ContractPercent = 0;
						stage.CapValue = 0;
						break;
					}

				// Fee type 40 clears the fee fields but keeps CapValue.
				case 40:
					{
						stage.Fee = 0;
						stage.AgreedFee = 0;
						stage.ContractAmount = 0;
						stage.ContractPercent = 0;
						break;
					}

				// Example: a FixedTotal stage with status type InProgress and Fee 5000 ends with
				// AgreedFee 5000 and ContractAmount, ContractPercent and CapValue 0; with status
				// type Proposal, AgreedFee keeps its previous value.
				case FeeType.FixedTotal:
					{
						stage.ContractAmount = 0;
						stage.ContractPercent = 0;
						stage.CapValue = 0;
						if (stage.StatusTypeId == (long)WellKnownConstants.StatusType.Proposal || stage.StatusTypeId == (long)WellKnownConstants.StatusType.Complete)
						{
							// ignore
						}
						else
						{
							stage.AgreedFee = stage.Fee;
						}
						break;
					}
			}
		}

		#region Caution when called!!!

		/// <summary>
		/// Decides whether a new stage will get budgets generated automatically. Only a project
		/// with status type Proposal, Complete or Lost qualifies; then the answer is true when the
		/// project has no stages and otherwise only when all its stages are flagged. Example: a
		/// Proposal project with two stages, one flagged, gives false. A missing project gives
		/// false.
		/// </summary>
		public bool IsBudgetAutoGenerated(long organisationId, long projectId, Project project)
		{
			bool autoGenerate = false;

			Project proj = null;

			// Check again from the database if no project was supplied
			if (project == null)
			{
				// A null project is reloaded from the database; its Stages must be populated by
				// that load for the stage check below to see them.
				proj = _unitOfWork.Projects.GetById(organisationId, projectId, false, false, false);
				if (proj == null)
				{
					return autoGenerate;
				}
			}
			else
			{
				proj = project;
			}

			// Indicate if Budgets will be auto generated after saving.
			if (proj.StatusTypeId == (long)WellKnownConstants.StatusType.Proposal
				|| proj.StatusTypeId == (long)WellKnownConstants.StatusType.Complete
				|| proj.StatusTypeId == (long)WellKnownConstants.StatusType.Lost)
			{
				// Determine if any stages are already associated with the Project.
				// Override the Project record since any value assigned to the 
				// Project is ignored because this is a new stage.
				if (proj.Stages != null && proj.Stages.Count > 0)
				{
					// Only auto-generate if all Stages are flagged for Budget auto-generation.
					autoGenerate = proj.Stages.All(s => s.IsBudgetAutoGenerated);
				}
				else
				{
					// Auto-Generate when adding first Stage
					autoGenerate = true;
				}
			}
			else
			{
				autoGenerate = false;
			}

			return autoGenerate;
		}

		#endregion

		public void UpdateOfficeId(long organisationId, long projectId, long officeId)
		{
			// Parameterised bulk update that sets the office on every stage of the project, run
			// directly in SQL rather than through tracked entities.
			SqlParameter[] SqlParameters = { 
				new SqlParameter("@OfficeId", officeId),
				new SqlParameter("@ProjectId", projectId),
				new SqlParameter("@OrganisationId", organisationId)
				};

			_db.SqlCommand("UPDATE Stages SET OfficeId = @OfficeId WHERE ProjectId = @ProjectId AND OrganisationId = @OrganisationId", SqlParameters);
		}

		#region INotQuitCleanly methods

		public StageEstimatedProgress AddEstimateFast(StageEstimatedProgress stageEstimatedProgress)
		{
			// Adds straight to the context without the defaults, fee normalisation or validation
			// that Create applies; the same holds for the other methods in this region.
			return _db.StageEstimatedProgresses.Add(stageEstimatedProgress);
		}

		public TaskRateStaff AddTaskRateStaffFast(TaskRateStaff taskRateStaff)
		{
			return _db.TaskRateStaff.Add(taskRateStaff);
		}

		public TaskRateStaff RemoveTaskRateStaffFast(TaskRateStaff taskRateStaff)
		{
			return _db.TaskRateStaff.Remove(taskRateStaff);
		}

		public Stage AddFast(Stage stage)
		{
			return _db.Stages.Add(stage);
		}

		/// <summary>
		/// Shared base query for one project's stages, with Tasks loaded only on request, so
		/// callers can keep composing before it runs.
		/// </summary>
		private IQueryable<Stage> QueryByProjectId(long organisationId, long projectId, bool includeTasks)
		{
			IQueryable<Stage> q = _db.Stages.AsQueryable().Where(c => c.OrganisationId == organisationId && c.ProjectId == projectId);

			if (includeTasks)
			{
				q = q.Include(s => s.Tasks);
			}
			return q;
		}

		public List<Stage> GetByProjectIdFast(long organisationId, long projectId)
		{
			return QueryByProjectId(organisationId, projectId, false).ToList();
		}

		public List<Stage> GetByName(long organisationId, long projectId, HashSet<string> stageNames)
		{
			// Exact name matches against the given set, with Tasks loaded.
			return QueryByProjectId(organisationId, projectId, true).Where(s => stageNames.Contains(s.Name)).ToList();
		}

		#endregion
		/// <summary>
		/// Counts stages updated within the last 60 days, and after a fixed cutoff, whose start or
		/// end date carries a non-midnight time of day.
		/// </summary>
		public int GetNewStagesWithDatesWithTimeComponents()
		{
			// List the stages that are getting created with dates with time components since 2019-12-01	
			string sql =
					"select count(*) as 'stage_count' from "+
		                    "(select StartDate, Cast(StartDate as time) as 'startDate_time', EndDate, Cast(EndDate as time) as 'endDate_time' "+
				            "from Stages where UpdatedDate > dateadd(day, -60, GETUTCDATE()) and UpdatedDate > '2019-12-01' and (StartDate > '2019-12-01' or EndDate > '2019-12-01')) as a "+
		                    "where startDate_time > '00:00:00' or endDate_time > '00:00:00';";
			// Returns the single count row, or 0 if the query returns no rows.
			return _db.Database.SqlQuery<int>(sql).FirstOrDefault();
		}

	}
}
