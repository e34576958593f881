/*
 * Handles project listing and counting, project and stage status changes, project deletion,
 * project contacts and portal access, audit paging and Word document creation, mostly by
 * delegating to `_db` repositories and injected services. A status change runs in two phases.
 * `ChangeProjectStatus` first calls `ValidateStatusChange`, which gathers failure messages without
 * writing anything. Only if no message was raised does it change the project, the stages, the
 * status history and the audit, then save once with a single `SaveChanges`. Several cache entries
 * keyed by organisation and project id are cleared around that save so later reads of auto-budget
 * and work breakdown state are rebuilt.
 */
namespace Bralario.Business.Practice.Concrete
{
    using Infrastructure;
    using Infrastructure.Abstract;
    using Infrastructure.Concrete;
    using Infrastructure.Models;
    using L10n;
    using Bralario.Models;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.IO;
    using System.Linq;
    using Abstract;
    using Data.Abstract;
    using Identity.Abstract;
    using Business.Practice.Models;
    using static Bralario.Infrastructure.WellKnownConstants;
    using FeeType = Bralario.Infrastructure.WellKnownConstants.FeeType;

    /// <summary>
    /// Project Service.
    /// </summary>
    public partial class ProjectsService : BaseSecurityService, IProjectsService
    {
        /// <summary>
        /// Gets all projects with optional criteria.
        /// </summary>
        /// <param name="organisationId">Organisation Id.</param>
        /// <param name="criteria">FilterCriteria.</param>
        /// <param name="staffId">The staff (contact) ID who will be accessing projects.</param>
        /// <returns>List of Project.</returns>
        public IPagingList<Project> GetActiveProjectsForUser(long organisationId, ProjectCriteria criteria, long staffId)
        {
            // A null search is replaced with an empty string, so `GetForUser` and the paging step
            // always receive a non-null search value.
            if (criteria.Search == null)
            {
                criteria.Search = string.Empty;
            }

            var projects = _db.Projects.GetForUser(organisationId, criteria, staffId);

            if (criteria.StatusTypeId.HasValue)
            {
                // `Submitted` is a grouping value rather than a stored status: it matches projects
                // whose status type is `Proposal` or `InformalProject`.
                if (criteria.StatusTypeId.Value == (long)StatusType.Submitted)
                {
                    projects = projects.Where(n => n.StatusTypeId == (long)StatusType.Proposal || n.StatusTypeId ==
                                                   (long)StatusType.InformalProject).ToList();
                }
                else if (criteria.StatusTypeId.Value == (long)StatusType.CompleteOrUnsuccessful)
                {
                    // `CompleteOrUnsuccessful` is likewise a grouping value, matching projects
                    // that are either `Complete` or `Unsuccessful`.
                    projects = projects.Where(n => n.StatusTypeId == (long)StatusType.Complete || n.StatusTypeId ==
                                                   (long)StatusType.Unsuccessful).ToList();
                }
                else
                {
                    // Any other status type id is matched exactly against each project's
                    // `StatusTypeId`.
                    projects = projects.Where(n => n.StatusTypeId == criteria.StatusTypeId).ToList();
                }
            }

            // Keeps the first row for each project `Id`, so a project returned more than once by
            // `GetForUser` appears once. Paging runs after this step, so page counts and totals
            // reflect the filtered, de-duplicated list.
            projects = projects.GroupBy(p => p.Id).Select(grp => grp.FirstOrDefault()).ToList();

            return projects.ToPagingList(criteria);
        }

        /// <summary>
        /// Count the number of projects for a user.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="id">The users contact identifier.</param>
        /// <returns>Count of projects.</returns>
        public int CountActiveProjectsForUserId(long organisationId, long id)
        {
            // Counts distinct project names, not project ids: rows named A, A and B give a count
            // of 2. `SearchForUserId` is called with an empty search, so nothing is filtered by
            // text.
            return SearchForUserId(organisationId, "", id).ToList().GroupBy(a => a.Name).Select(b => b.FirstOrDefault()).ToList().Count();
        }

        /// <summary>
        /// Gets all projects by organisation.
        /// </summary>
        /// <param name="organisationId">Organisation Id.</param>
        /// <returns>List of Project.</returns>
        public IList<Project> GetProjectsByOrganisation(long organisationId)
        {
            return _db.Projects.All(organisationId);
        }

        /// <summary>
        /// Gets all project count by organisation.
        /// </summary>
        /// <param name="organisationId">Organisation Id.</param>
        /// <returns>projects count.</returns>
        public int GetProjectCountByOrganisation(long organisationId)
        {
            // `Count` is applied to the queryable, so the count is taken without first
            // materialising the projects into a list.
            return _db.Projects.AllQueryable(organisationId).Count();
        }

        /// <summary>
        /// Change status for stage and/or projects.
        /// </summary>
        /// <param name="OrganisationId">OrganisationId.</param>
        /// <param name="ProjectId">ProjectId.</param>
        /// <param name="ProjectStatusChange">the new status.</param>
        /// <returns>returns the result of the change status.</returns>
        public ProjectStatusChangeResult ChangeProjectStatus(long OrganisationId, long ProjectId, ProjectStatusChangeValues ProjectStatusChange)
        {
            // `Success` starts as true and is only turned false by validation, so an empty request
            // returns success unchanged.
            var result = new ProjectStatusChangeResult { Success = true };
            // A null stage list is normalised to empty so the `Count`, `Contains` and `Where`
            // calls below and in validation never meet null.
            if (ProjectStatusChange.StageIds == null) ProjectStatusChange.StageIds = new List<long>();
            // With no project id in the request and no stage ids, there is nothing to change, so
            // it returns before loading or validating anything.
            if (ProjectStatusChange.ProjectId == 0 && ProjectStatusChange.StageIds.Count == 0) return result;
            Project project = null;
            ProjectStatus fromStatus = null;
            ProjectStatus toStatus = null;

            // Get Statuses
            var statuses = _db.ProjectStatus.GetAll(new ProjectStatusCriteria() { OrganisationId = OrganisationId }).ToList();
            // Stages are moved to the same status id as the project; there is no separate target
            // status for stages.
            var newStageStatusId = ProjectStatusChange.NewStatusId;

            // Validate status change
            result = ValidateStatusChange(OrganisationId, ProjectId, ProjectStatusChange, result);

            // If valid, now do the status change
            if (result.Success)
            {
                // A request `ProjectId` of 0 means a stage-only change, so the project is loaded
                // by the route `ProjectId` instead. For example, a request id of 0 with route id
                // 42 loads project 42.
                var newProjectStatuschangeProjectId = ProjectStatusChange.ProjectId == 0 ? ProjectId : ProjectStatusChange.ProjectId;
                project = GetById(OrganisationId, newProjectStatuschangeProjectId);
                // The target status is looked up in the project's own organisation, and its
                // `StatusTypeId` drives both the budget reset below and the type copied onto the
                // project.
                toStatus = _db.ProjectStatus.GetById(project.OrganisationId, ProjectStatusChange.NewStatusId);

                // Clear project budget items
                if (toStatus.StatusTypeId != (long)StatusType.Proposal &&
                    toStatus.StatusTypeId != (long)StatusType.Unsuccessful &&
                    toStatus.StatusTypeId != (long)StatusType.Complete)
                {
                    foreach (var projectStage in project.Stages)
                    {
                        projectStage.IsBudgetAutoGenerated = false;
                    }
                    ApplicationDataCache.Clear(string.Format("ProjectsRepository_IsAutoBudget_Organisation_{0}_projectId_{1}", OrganisationId, newProjectStatuschangeProjectId));
                    ApplicationDataCache.Clear(string.Format("WorkbreakdownStatus_organisationId_{0}_projectId_{1}", OrganisationId, newProjectStatuschangeProjectId));
                }
                var updateStatusForProject = false;
                // The project's own status changes only when the request names a project; a
                // stage-only request leaves `StatusId` and `StatusTypeId` untouched.
                if (ProjectStatusChange.ProjectId > 0)
                {
                    // The current status must be read before `StatusId` is overwritten on the next
                    // line, because it supplies the "from" side of the history record and the
                    // audit text.
                    fromStatus = _db.ProjectStatus.GetById(project.OrganisationId, project.StatusId);
                    project.StatusId = ProjectStatusChange.NewStatusId;
                    project.StatusTypeId = toStatus.StatusTypeId;
                    updateStatusForProject = true;

                    // set changes to return as result
                    result.Project = new StatusChangeResult { Id = project.Id, Type = "PROJECT", StatusId = toStatus.Id, StatusTypeId = toStatus.StatusTypeId, StatusName = toStatus.Name };

                    // create status history record
                    _db.ProjectStatusChange.Create(project.OrganisationId,
                        new ProjectStatusChange
                        {
                            OrganisationId = project.OrganisationId,
                            ProjectId = project.Id,
                            FromStatusId = fromStatus.Id,
                            FromStatusTypeId = fromStatus.StatusTypeId,
                            ToStatusId = toStatus.Id,
                            ToStatusTypeId = toStatus.StatusTypeId,
                        });
                    // The audit entry names the project and both status names, and is attributed
                    // to the current user's user name and full name.
                    string auditMessage = Strings.StatusOfProjectXYZWasChangedFromABCtoDEF.FormatString(project.Name, fromStatus.Name, toStatus.Name);
                    _table.ProjectAudits.Add(project.OrganisationId, project.Id, _db.CurrentUser.UserName, _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), auditMessage);
                }

                // change project stages we wish to do status change on
                ProjectStatusChange.StageIds.Where(b => b > 0).ToList().ForEach
                    (stageId =>
                                {
                                    var dbStage = _stageService.ChangeStageStatusWithoutSave(OrganisationId, stageId, newStageStatusId, ProjectStatusChange.ReasonCodeId, ProjectStatusChange.ReasonComment, ProjectStatusChange.WriteOffDateString);
                                    // The same status id is read again for each stage; its type
                                    // and name are copied into that stage's result entry.
                                    var newStageStatus = _db.ProjectStatus.GetById(OrganisationId, newStageStatusId);

                                    // Each stage result carries the estimated progress returned by
                                    // the stage service after its change, so the caller receives
                                    // the recalculated value.
                                    result.Stages.Add(new StatusChangeResult { Id = stageId, Type = "STAGE", StatusId = newStageStatusId, StatusTypeId = newStageStatus.StatusTypeId, StatusName = newStageStatus.Name, NewEstimatedProgress = dbStage.EstimatedProgress });
                                });

                // update project too if required
                if (updateStatusForProject)
                {
                    // `Update` is called only when the project's own status moved, so a stage-only
                    // change does not run it.
                    Update(project, 0, project.Tags);
                }

                // Save and clear cache
                _db.SaveChanges();
                // The work breakdown cache entry is cleared again after saving, so a read made
                // between the earlier clear and the save cannot leave stale data cached.
                ApplicationDataCache.Clear(string.Format("WorkbreakdownStatus_organisationId_{0}_projectId_{1}", OrganisationId, newProjectStatuschangeProjectId));
            }

            return result;
        }

        /// <summary>
        /// Collects every rule violation for the requested change without modifying data.
        /// Project-level problems go into `ProjectResults`, which holds one message, and
        /// stage-level problems are appended to `StageResults`. `Success` is set false at the end
        /// if either holds anything.
        /// </summary>
        private ProjectStatusChangeResult ValidateStatusChange(long OrganisationId, long ProjectId, ProjectStatusChangeValues ProjectStatusChange, ProjectStatusChangeResult ProjectStatusChangeResult)
        {
            // Validation loads the project by the route `ProjectId`, not by the id in the request.
            var project = GetById(OrganisationId, ProjectId);

            // An inactive (archived) project fails at once, and none of the other checks run.
            if (!project.IsActive)
            {
                ProjectStatusChangeResult.Success = false;
                ProjectStatusChangeResult.ProjectResults = new ValidationResult<IdNamePair>(null, Strings.CannotChangeStatusArchivedProject);
                return ProjectStatusChangeResult;
            }

            // The target status type is taken from the status service; every rule below compares
            // against this type.
            var newStatusTypeId = _projectStatusService.Get(OrganisationId, ProjectStatusChange.NewStatusId).StatusTypeId;

            // These checks apply only when the project's own status is being changed.
            if (ProjectStatusChange.ProjectId > 0)
            {
                if (newStatusTypeId == (long)StatusType.Unsuccessful ||
                    newStatusTypeId == (long)StatusType.Complete)
                {
                    // Closing a project requires that every stage not in this request is already
                    // `Complete` or `Unsuccessful`. Requested stages are being closed alongside
                    // it. Example: stage 1 is open and stage 2 is complete. A request with
                    // StageIds [1] passes, but StageIds [] fails.
                    if (project.Stages.Any(a => !ProjectStatusChange.StageIds.Contains(a.Id) &&
                                                (a.StatusTypeId != (long)StatusType.Complete && a.StatusTypeId != (long)StatusType.Unsuccessful)))
                    {
                        ProjectStatusChangeResult.ProjectResults = new ValidationResult<IdNamePair>(null, Strings.CompleteOrUnsuccessfulProjectsCannotHaveOpenStages);
                    }

                    // Unallocated-costs stages that still have any transaction statistics block
                    // closing the project. Each `ProjectResults` assignment replaces the previous
                    // one, so only the last project-level message set is kept.
                    project.Stages.Where(a => a.FeeTypeId == (long)FeeType.UnallocatedCosts).ToList().ForEach(b =>
                    {
                        if (_transactionService.GetTransactionStatisticsByStageId(OrganisationId, b.Id).Count > 0)
                        {
                            ProjectStatusChangeResult.ProjectResults = new ValidationResult<IdNamePair>(null, Strings.CannotCloseThisProjectUntilAllUnallocatedCostsAreTransferredToAProjectStage);
                        }
                    });
                }

                if (newStatusTypeId == (long)StatusType.Proposal)
                {
                    var invoices = _db.Invoices.GetByProjectIdWithoutTracking(OrganisationId, ProjectStatusChange.ProjectId);
                    // Only invoices of type "I" whose status is neither "WRITTENOFF" nor "DRAFT"
                    // count here. Any such invoice blocks returning the project to `Proposal`.
                    var activeInvoices = invoices.Any(a => a.InvoiceType == "I" && a.Status != "WRITTENOFF" && a.Status != "DRAFT");

                    if (activeInvoices)
                    {
                        ProjectStatusChangeResult.ProjectResults = new ValidationResult<IdNamePair>(null, Strings.AProjectThatContainsActiveOrDraftInvoicesCannotBeChangedToProposal);
                    }
                }
            }

            // Stages are split into two sets, both excluding unallocated costs: `statusStages`
            // holds the stages named in the request, and `projectStagesStatusChange` holds all the
            // others.
            var projectStages = _db.Stages.GetAllForProject(OrganisationId, ProjectId).ToList();

            //does not include unallocated costs
            var statusStages = projectStages.Where(a => a.FeeTypeId != (long)FeeType.UnallocatedCosts &&
                                                        ProjectStatusChange.StageIds.Contains(a.Id)).ToList();

            var projectStagesStatusChange = projectStages.Where(a => a.FeeTypeId != (long)FeeType.UnallocatedCosts &&
                                                                     !ProjectStatusChange.StageIds.Contains(a.Id)).ToList();

            if (project != null)
            {
                // Moving the project to `Proposal` requires its unrequested stages to be either
                // `Proposal` or `Complete`.
                if (newStatusTypeId == (long)StatusType.Proposal && ProjectStatusChange.ProjectId != 0)
                {
                    if (projectStagesStatusChange.Any(a => a.StatusTypeId != (long)StatusType.Proposal &&
                                                           a.StatusTypeId != (long)StatusType.Complete))
                    {
                        ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, Strings.ProposalProjectsCannotHaveNonProposalOpenStages));
                    }
                }

                // For a stage-only change on a `Proposal` project, requested stages may not be
                // moved to an open status; only `Proposal`, `Unsuccessful` or `Complete` are
                // accepted.
                if (project.StatusTypeId == (long)StatusType.Proposal &&
                    ProjectStatusChange.ProjectId == 0 &&
                    newStatusTypeId != (long)StatusType.Proposal &&
                    newStatusTypeId != (long)StatusType.Unsuccessful &&
                    newStatusTypeId != (long)StatusType.Complete &&
                    statusStages.Any())
                {
                    ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, Strings.ProposalProjectsCannotHaveNonProposalOpenStages));
                }

                // For a stage-only change on a closed project, requested stages may only move to
                // `Unsuccessful` or `Complete`, so no stage can be reopened under it.
                if ((project.StatusTypeId == (long)StatusType.Unsuccessful ||
                    project.StatusTypeId == (long)StatusType.Complete))
                {
                    if (ProjectStatusChange.ProjectId == 0 && statusStages.Any() &&
                        newStatusTypeId != (long)StatusType.Unsuccessful &&
                        newStatusTypeId != (long)StatusType.Complete)
                    {
                        ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, Strings.CompleteOrUnsuccessfulProjectsCannotHaveOpenStages));
                    }
                }
            }

            // The checks below look at the requested stages themselves and are skipped when none
            // remain after excluding unallocated costs.
            if (statusStages.Count > 0)
            {
                if (newStatusTypeId == (long)StatusType.Unsuccessful ||
                    newStatusTypeId == (long)StatusType.Complete)
                {
                    // Closing stages is blocked by any unapproved transaction. A general message
                    // is added first, then one line per stage. For example, a stage "Design" with
                    // 3 unapproved transactions adds the summary and a line built from "Design"
                    // and 3.
                    var stagesWithUnApprovedTrans = new List<string>();
                    var transactionsInWIP = false;
                    statusStages.ForEach(a =>
                    {
                        IList<Transaction> stageTransactions = _transactionService.GetTransactions(OrganisationId, new TransactionsCriteria { StageId = a.Id });
                        IList<Transaction> unapprovedTransactions = stageTransactions.Where(b => b.IsApproved == false).ToList();

                        // `transactionsInWIP` is set when any unapproved transaction is in `WIP`
                        // status. It only matters for the reason-code rule below.
                        if (unapprovedTransactions.Any(c => c.StatusId == (long)TransactionStatusType.WIP))
                        {
                            transactionsInWIP = true;
                        }

                        if (unapprovedTransactions.Count > 0)
                        {
                            stagesWithUnApprovedTrans.Add(string.Format(Strings.StageXYZHasABCUnApprovedTransactions, a.Name, unapprovedTransactions.Count));
                        }
                    });

                    if (stagesWithUnApprovedTrans.Count > 0)
                    {
                        ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, Strings.StatusCannotBeChangedOnTheStageUntilAllOpenTransactionsAreApproved));
                        stagesWithUnApprovedTrans.ForEach(a =>
                        {
                            ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, a));
                        });
                    }

                    // A `ReasonCodeId` of 0 means no reason code was supplied. It is rejected
                    // whenever WIP transactions are present on the requested stages.
                    if (transactionsInWIP && ProjectStatusChange.ReasonCodeId == 0)
                    {
                        ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, Strings.ReasonCodeIsRequiredToWriteOffTransactionsInWIP));
                    }
                }

                if (newStatusTypeId == (long)StatusType.Proposal)
                {
                    var stagesWithActiveInvoices = new List<string>();
                    // Invoice stage rows are fetched for all requested stage ids in one query and
                    // then matched per stage in memory. The same "I", not-"WRITTENOFF",
                    // not-"DRAFT" rule as the project-level check applies.
                    IList<InvoiceStage> invoicesActive = _db.InvoiceStages
                        .GetCollectionByStageIds(OrganisationId, ProjectStatusChange.StageIds)
                        .Where(b => b.Invoice.InvoiceType == "I" && (b.Status.Name != "WRITTENOFF" && b.Status.Name != "DRAFT"))
                        .ToList();

                    statusStages.ForEach(a =>
                    {
                        IList<InvoiceStage> invoices = invoicesActive.Where(b => b.StageId == a.Id).ToList();

                        if (invoices.Count > 0)
                        {
                            stagesWithActiveInvoices.Add(string.Format(Strings.StageXYZHasABCActiveInvoices, a.Name, invoices.Count));
                        }
                    });

                    if (stagesWithActiveInvoices.Count > 0)
                    {
                        // As with transactions, the general message comes first, followed by one
                        // line per stage naming its active invoice count.
                        ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, Strings.AStageThatContainsActiveOrDraftInvoicesCannotBeChangedToProposal));
                        stagesWithActiveInvoices.ForEach(a =>
                        {
                            ProjectStatusChangeResult.StageResults.Add(new ValidationResult<IdNamePair>(null, a));
                        });
                    }
                }
            }

            // `Success` becomes false if a project message was set or any stage message was added.
            if (ProjectStatusChangeResult.ProjectResults != null || ProjectStatusChangeResult.StageResults.Count > 0)
            {
                ProjectStatusChangeResult.Success = false;
            }

            return ProjectStatusChangeResult;
        }

        /// <summary>
        /// Delete project.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="id">The project id.</param>
        public void Delete(long organisationId, long id)
        {
            // The checks run in order and the first failure throws a `ValidationException`, so the
            // caller sees only one reason.
            var project = _db.Projects.GetById(organisationId, id);
            if (project == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Only projects whose status type is `Proposal` can be deleted.
            if (project.StatusTypeId != (long)StatusType.Proposal)
            {
                throw new ValidationException(string.Format(Strings.ActiveProjectsCannotBeDeleted, project.Name));
            }

            // A project is kept if it is referenced by invoices, transactions, portal feed items
            // or documents.
            if (_db.Projects.IsUsedForInvoice(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, project.Name, Strings.Invoices));
            }

            if (_db.Projects.IsUsedForTransaction(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, project.Name, Strings.Transactions));
            }

            if (_db.FeedItems.HasAnyFeedItems(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsedInPortals, project.Name));
            }

            if (_db.Documents.HasAnyDocuments(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsedInDocuments, project.Name));
            }

            // User history for this id is deleted with the type "Contact" before the project
            // itself is removed.
            _userHistoryService.DeleteHistoryByIdAndType(organisationId, id, "Contact");
            _db.Projects.Delete(organisationId, id);
            // The existing `SuppressAPITasks` value is saved, forced true for this save, and then
            // restored, so the setting only affects this deletion.
            bool saveTasks = _db.SuppressAPITasks;
            _db.SuppressAPITasks = true;
            _db.SaveChanges();
            _db.SuppressAPITasks = saveTasks;
        }

        /// <summary>
        /// The GetContacts.
        /// </summary>
        /// <param name="projectId"> The project id. </param>
        /// <param name="excludesEmptyEmails"> The excludes empty emails. </param>
        /// <returns> The <see cref="IList{ContactHeader}"/>. </returns>
        public IList<ProjectContactHeader> GetContacts(long projectId, bool excludesEmptyEmails = false)
        {
            // Passing true for `excludesEmptyEmails` asks the repository to leave out contacts
            // without an email address.
            return _db.ProjectContacts.GetContacts(projectId, excludesEmptyEmails);
        }

        /// <summary>
        /// The GetContactByContactId.
        /// </summary>
        /// <param name="contactId"> The contact id. </param>
        /// <returns> The <see cref="ProjectContactDetail"/>. </returns>
        public ProjectContactDetail GetContactByContactId(long contactId)
        {
            return _db.ProjectContacts.GetContactByContactId(contactId);
        }

        /// <summary>
        /// The GetContactEntryByContactId uses ProjectContactId for contact id.
        /// </summary>
        /// <param name="projectId"> The project id. </param>
        /// <param name="contactId"> The contact id. </param>
        /// <returns> The <see cref="ProjectContactEntry"/>. </returns>
        public ProjectContactEntry GetContactEntryByContactId(long projectId, long contactId)
        {
            return _db.ProjectContacts.GetContactEntryByContactId(projectId, contactId);
        }

        /// <summary>
        /// Gets a list item for contact in that organisation.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="contactId">The contact id.</param>
        /// <returns>The <see cref="ListItem"/>.</returns>
        public ListItem GetOrganisationContactItem(long organisationId, long contactId)
        {
            return _db.Contacts.GetItemById(organisationId, contactId);
        }

        /// <summary>
        /// The SearchAllForCurrentOrganisation.
        /// </summary>
        /// <param name="organisationId"> The organisation Id. </param>
        /// <param name="search"> The search. </param>
        /// <returns> The <see cref="List{Project}"/>. </returns>
        public List<Project> SearchAllForCurrentOrganisation(long organisationId, string search)
        {
            return _db.Projects.SearchAllForCurrentOrganisation(organisationId, search).ToList();
        }

        /// <summary>
        /// Resend Portal Invitation Email.
        /// </summary>
        /// <param name="creator">Userinfo of the creator</param>
        /// <param name="senderOrganisationName">The sender organization name.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="externalProjectTitle">The project title as known by the contact.</param>
        /// <param name="contactId">The project contact id.</param>
        /// <param name="organisationId">The organisation id.</param>
        public void ResendPortalInvitation(SynergyIdentity creator, string senderOrganisationName, long projectId, string externalProjectTitle, long contactId, long organisationId)
        {
            Contact contact;
            var projectContact = _db.ProjectContacts.GetById(organisationId, contactId);
            // The linked personnel contact is preferred, and the project contact's own `ContactId`
            // is used when no personnel contact is set.
            contact = _db.Contacts.GetById(projectContact.OrganisationId, projectContact.PersonnelContactId ?? projectContact.ContactId);
            // The organisation is loaded by the contact's organisation, and its `Slug` is passed
            // to the email service.
            var organisation = _db.Organisations.GetById(contact.OrganisationId);
            // Staff contacts are skipped silently: no email is sent and no audit entry is written.
            if (projectContact.PersonnelContact?.IsStaff == true)
            {
                return;
            }

            // After the email is handed to the notification service, a project audit entry records
            // who sent it and to which contact name.
            _emailNotificationService.ResendPortalInvitation(creator, senderOrganisationName, projectId, externalProjectTitle, contact, organisation.Slug);
            _table.ProjectAudits.Add(projectContact.OrganisationId, projectContact.ProjectId, _db.CurrentUser.UserName,
                _userIdentityService.GetUserFullName(_db.CurrentUser.UserName), string.Format(Strings.PortalInvitationEmailHasBeenSentToABC, contact.Name));
        }

        /// <summary>
        /// Gets a paged list of audits.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="projectId">The project id being audited.</param>
        /// <param name="criteria">The criteria.</param>
        /// <returns>The <see cref="IPagingList{ProjectAudit}"/>.</returns>
        public IPagingList<ProjectAudit> GetPagedAudits(long organisationId, long projectId, FilterCriteria criteria)
        {
            // All audits for the project are loaded into memory, then filtered and paged there, so
            // paging totals count only the audits that pass the filters.
            var siteAudits = _table.ProjectAudits.All(organisationId, projectId).ToList();

            var filteredResults = new List<ProjectAudit>();

            siteAudits.ForEach(a =>
            {
                // The audit time is converted to the current user's time zone and formatted with
                // the "g" short date and short time pattern of the current culture.
                a.AuditDateTimeString = a.AuditDateTime.AsLocalTime(_db.CurrentUser.TimezoneId).ToString("g");

                var returnAudit = true;

                // Audits that carry any `SecurityMatrix` value are always left out, whatever the
                // search text.
                if (!string.IsNullOrEmpty(a.SecurityMatrix))
                {
                    returnAudit = false;
                }
                else
                {
                    returnAudit = true;
                }

                if (returnAudit && !string.IsNullOrEmpty(criteria.Search))
                {
                    // The search is a case-insensitive substring match, made by lower-casing both
                    // the audit text and the search text.
                    returnAudit = a.Text.ToLower().Contains(criteria.Search.ToLower());
                }

                if (returnAudit)
                {
                    filteredResults.Add(a);
                }
            });

            return filteredResults.ToPagingList(criteria);
        }

        /// <summary>
        /// Gets the manager contact.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>The contact.</returns>
        public Contact GetManagerContact(long organisationId, long projectId)
        {
            return _db.Projects.GetManagerContact(organisationId, projectId);
        }

        /// <summary>
        /// Sets the LastPortalAccessDate for all project contact records for the current user account
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>True/False if settings were updated successfully</returns>
        public bool SetLastPortalAccessDate(long organisationId, long projectId)
        {
            // Every failure inside the block, including a missing contact, is caught and reported
            // as false rather than thrown.
            try
            {
                // Find the contact record for the current user
                var existingContact = _contactsService.GetByUserName(organisationId, _db.CurrentUser.UserName);

                if (existingContact == null)
                {
                    throw new Exception("Contact record was not found for this organisation");
                }

                // Every matching project contact record for this project and contact gets the same
                // UTC timestamp, and all are committed by one save.
                foreach (var projectContact in _db.ProjectContacts.GetProjectContactRecords(organisationId, projectId, existingContact.Id))
                {
                    projectContact.LastPortalAccessDate = DateTime.UtcNow;    
                }

                _db.SaveChanges();

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Converts the work breakdown of a project.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="fullWorkBreakdown">Full workbreakdown flag.</param>
        /// <returns>Always true.</returns>
        public bool ConvertWorkBreakdown(long organisationId, long projectId, bool fullWorkBreakdown)
        {
            // The conversion is saved immediately. The method returns true whenever no exception
            // is thrown; exceptions reach the caller.
            _db.Projects.ConvertWorkBreakdown(organisationId, projectId, fullWorkBreakdown);
            _db.SaveChanges();

            return true;
        }

        /// <summary>
        /// Gets a list of projects by managers id.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="managerId">The manager (staff) id.</param>
        /// <returns>The projects.</returns>
        public List<Project> GetProjectsByManager(long organisationId, long managerId)
        {
            // Repeated projects from the manager query are removed before the list is
            // materialised.
            return _db.ProjectContacts.ProjectsByManager(organisationId, managerId).Distinct().ToList();
        }

        /// <summary>
        /// Create Project document.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="template">The Word template.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="folderName">The folder name.</param>
        /// <param name="filename">The filename.</param>
        /// <returns>the document created.</returns>
        public Document CreateProjectDocument(long organisationId, WordTemplate template, long projectId, string folderName, string filename)
        {
            // The document bytes are generated from the template before the target folder is
            // looked up, so they are produced even when no folder matches.
            byte[] bytes = _wordTemplateService.GetProjectDocument(organisationId, projectId, template.Id);
            Project project = _db.Projects.GetById(projectId);
            // The folder is matched on its display path, built from the project name followed by
            // `folderName` with doubled backslashes collapsed. For example, project "Alpha" and a
            // `folderName` of two backslashes then "Reports" gives "Alpha\Reports".
            string projectFolderName = project.Name + folderName.Replace(@"\\", @"\");
            var projectFolder = _documentsAndFoldersService.GetFolderTreeForProject(organisationId, projectId, false, false).Where(f => f.DisplayPath == projectFolderName).FirstOrDefault();

            // ".docx" is appended unless it already appears anywhere in the name, ignoring case.
            // "Plan" becomes "Plan.docx", while "Plan.DOCX" is left unchanged.
            if (filename.ToLower().IndexOf(".docx") == -1)
            {
                filename = filename + ".docx";
            }

            Document newDoc = new Document();
            // When no folder matches, nothing is stored and an empty new `Document` is returned.
            if (projectFolder != null)
            {
                // The new document is stored in the matched folder and inherits the template's
                // security level.
                newDoc = this._documentsService.AddDocument(organisationId, projectId, null, null, filename, projectFolder.Name, projectFolder.Id, template.SecurityLevelId, new MemoryStream(bytes));
            }

            return newDoc;
        }
    }
}
