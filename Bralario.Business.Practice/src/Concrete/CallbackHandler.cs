using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using Unity;
using Bralario.Business.Common.Models;
using Bralario.Business.Common;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Class to handle callbacks on stage and project financials. This ensures a
    /// single copy of the stage gets create if multiple stage events happen per stage.
    /// This class should be disposed immediately after use as it has state that should not
    /// be reused. Callbacks are executed on database save.
    /// <remarks>
    /// The underlying DB context uses single transactions for scoping stage and financial recalc events in this class.
    /// </remarks>
    /// </summary>
    public class CallbackHandler : ICallbackHandler
    {
        /// <summary>
        /// Forecast stages are deduplicated with List.Contains, which compares by Stage equality,
        /// not by Id. The async lists and summary lists below are each paired with a HashSet of
        /// ids.
        /// </summary>
        private List<Stage> stageListForRecalcForecast;
        /// <summary>
        /// Each list keeps its items in the order they were added, and its matching HashSet is what
        /// rejects duplicates. The two must always be changed together.
        /// </summary>
        private List<CallbackHandlerItemDetails> stageListForRecalcForecastAsync;
        private HashSet<long> stageIdListForRecalcForecastAsync;
        private List<ResourcingRecalcItem> stageListForRecalcResourcing;
        private List<CallbackHandlerItemDetails> projectListForRecalcFinancials;
        private HashSet<long> projectIdListForRecalcFinancials;
        private List<CallbackHandlerItemDetails> stageListForStageResourcingSummary;
        private HashSet<long> stageIdListForStageResourcingSummary;
        private List<CallbackHandlerItemDetails> projectListForProjectResourcingSummary;
        private HashSet<long> projectIdListForProjectResourcingSummary;
        /// <summary>
        /// Holds one entry per organisation id. The source recorded first wins.
        /// </summary>
        private List<OrgResourcingRecalcItem> organisationListForRecalculateResourcing;
        private List<FileAndDirInstructions> folderSyncFileAndDirList;
        private List<FileAndDirInstructions> sharepointFileAndDirList;
        private List<FileAndDirInstructions> sharepointFileList;

        /// <summary>
        /// Set while the callbacks are running to prevent re-entry.
        /// </summary>
        private bool InCallbackHandler
        {
            get;
            set;
        }

        /// <summary>
        ///     Default constructor set access modifier default
        /// </summary>
        public CallbackHandler()
        {
            // make sure the object is reset
            Reset();

            // and we are not already in a callback
            InCallbackHandler = false;
        }

        /// <summary>
        /// Method to reset all the changelists
        /// and reinitialize all lists
        /// </summary>
        public void Reset()
        {
            stageListForRecalcForecast = new List<Stage>();
            stageListForRecalcForecastAsync = new List<CallbackHandlerItemDetails>();
            stageIdListForRecalcForecastAsync = new HashSet<long>();
            stageListForRecalcResourcing = new List<ResourcingRecalcItem>();
            projectListForRecalcFinancials = new List<CallbackHandlerItemDetails>();
            projectIdListForRecalcFinancials = new HashSet<long>();
            stageListForStageResourcingSummary = new List<CallbackHandlerItemDetails>();
            stageIdListForStageResourcingSummary = new HashSet<long>();
            projectListForProjectResourcingSummary = new List<CallbackHandlerItemDetails>();
            projectIdListForProjectResourcingSummary = new HashSet<long>();
            organisationListForRecalculateResourcing = new List<OrgResourcingRecalcItem>();
            folderSyncFileAndDirList = new List<FileAndDirInstructions>();
            sharepointFileAndDirList = new List<FileAndDirInstructions>();
            sharepointFileList = new List<FileAndDirInstructions>();
        }

        /// <summary>
        /// Every service accessor below resolves from the container on each call instead of caching
        /// the instance.
        /// </summary>
        private IUnityContainer GetContainer()
        {
            return Container;
        }

        /// <summary>
        /// The container that resolved this handler, injected by Unity.
        /// </summary>
        [Dependency]
        public IUnityContainer Container { get; set; }

        /// <summary>
        /// Recalculate project financials immediately - does not use the callback handler
        /// </summary>
        public void DebugOnlyCallRecalFinancials(long orgId, long projectId, bool includeInvoices, bool includeDrafts)
        {
            ProjectsService().RecalculateFinancials(orgId, projectId, includeInvoices, true, includeDrafts);
        }

        /// <summary>
        /// Recalculate stage forecast immediately - does not use the callback handler
        /// </summary>
        public void DebugOnlyRecalculateStageForecast(long orgId, long stageId)
        {
            var calculator = new ProjectFinancialsCalculator();
            var org = OrganisationService().GetById(orgId);
            Stage stage = StageService().GetById(orgId, stageId);
            ForecastService().CalculateForecastForStage(orgId, stage, calculator, org.TimeZoneId);
            DatabaseUnitOfWork().SaveChanges();
        }

        /// <summary>
        /// Access to projects service.
        /// </summary>
        public IProjectsService ProjectsService()
        {
            return GetContainer().Resolve<IProjectsService>();
        }

        /// <summary>
        /// Access to stage service.
        /// </summary>
        public IStageService StageService()
        {
            return GetContainer().Resolve<IStageService>();
        }

        /// <summary>
        /// Access to organisation service
        /// </summary>
        public IOrganisationsService OrganisationService()
        {
            return GetContainer().Resolve<IOrganisationsService>();
        }

        /// <summary>
        /// Access to forecast service.
        /// </summary>
        public IForecastService ForecastService()
        {
            return GetContainer().Resolve<IForecastService>();
        }

        /// <summary>
        /// Access to resourcing service.
        /// </summary>
        public IResourcingService ResourcingService()
        {
            return GetContainer().Resolve<IResourcingService>();
        }

        /// <summary>
        /// Allow access to the Stage Summary Calc Service
        /// </summary>
        public IStageResourcingSummaryCalcService StageResourcingCalcService()
        {
            return GetContainer().Resolve<IStageResourcingSummaryCalcService>();
        }

        /// <summary>
        /// Allow access to the Project Summary Calc Service
        /// </summary>
        public IProjectResourcingSummaryCalcService ProjectResourcingCalcService()
        {
            return GetContainer().Resolve<IProjectResourcingSummaryCalcService>();
        }

        /// <summary>
        /// Access to unit of work.
        /// </summary>
        public IDatabaseUnitOfWork DatabaseUnitOfWork()
        {
            return GetContainer().Resolve<IDatabaseUnitOfWork>();
        }

        /// <summary>
        /// Access to the Practice DB Context
        /// </summary>
        public IPracticeDbContext PracticeDBContext()
        {
            // Casts to the concrete DatabaseUnitOfWork. A different registered implementation
            // throws InvalidCastException.
            return ((DatabaseUnitOfWork)DatabaseUnitOfWork()).DbContext;
        }

        /// <summary>
        /// Access to file and folder instructions service
        /// </summary>
        public IFileAndDirInstructionsService FileAndDirInsturctionsService()
        {
            return GetContainer().Resolve<IFileAndDirInstructionsService>();
        }

        /// <summary>
        /// Access to the sharepoint service for sharepoint calls
        /// </summary>
        public ISharepointService SharepointService()
        {
            return GetContainer().Resolve<ISharepointService>();
        }

        /// <summary>
        /// Access to the documents and folders service
        /// </summary>
        public IDocumentsAndFoldersService DocumentsAndFoldersService()
        {
            return GetContainer().Resolve<IDocumentsAndFoldersService>();
        }

        /// <summary>
        /// Access to the documents service
        /// </summary>
        public IDocumentsService DocumentsService()
        {
            return GetContainer().Resolve<IDocumentsService>();
        }

        /// <summary>
        /// Access to the offices service
        /// </summary>
        public IOfficeService OfficeService()
        {
            return GetContainer().Resolve<IOfficeService>();
        }

        /// <summary>
        /// To add the recalculate stage forecast records
        /// </summary>
        public IApiTaskRecalcStageForecastRepository ApiTaskRecalcStageForecastRepository()
        {
            return GetContainer().Resolve<IApiTaskRecalcStageForecastRepository>();
        }

        /// <summary>
        /// To add a stage to a stage list if it does not exist
        /// </summary>
        private void AddStageToList(CallbackHandlerItemDetails stage, List<CallbackHandlerItemDetails> list, HashSet<long> checkList)
        {
            // The id set decides membership, so a second item with the same Id but a different
            // OrganisationId is ignored.
            if (!checkList.Contains(stage.Id))
            {
                checkList.Add(stage.Id);
                list.Add(stage);
            }
        }

        /// <summary>
        /// To add a project to a project list if it does not exist
        /// </summary>
        private void AddProjectToList(CallbackHandlerItemDetails project, List<CallbackHandlerItemDetails> list, HashSet<long> checkList)
        {
            // is the project already marked for recalc?
            if (!checkList.Contains(project.Id))
            {
                // no
                checkList.Add(project.Id);
                list.Add(project);
            }
        }

        /// <summary>
        /// Add a project to the financial recalc list
        /// </summary>
        /// <param name="project">The project to add</param>
        public void AddToRecalcFinancials(CallbackHandlerItemDetails project)
        {
            AddProjectToList(project, projectListForRecalcFinancials, projectIdListForRecalcFinancials);
        }

        /// <summary>
        /// Add a stage to forecast recalc list
        /// </summary>
        /// <param name="stage">The stage to add</param>
        public void AddToRecalcForecasts(Stage stage)
        {
            // safety
            if (stage == null)
            {
                throw new Exception("Stage cannot be null");
            }

            // no duplicates
            if (!stageListForRecalcForecast.Contains(stage))
            {
                stageListForRecalcForecast.Add(stage);
            }
        }

        /// <summary>
        /// Add a stage to forecast recalc list
        /// </summary>
        /// <param name="stage">The stage to add</param>
        public void AddToRecalcForecastsAsync(CallbackHandlerItemDetails stage)
        {
            AddStageToList(stage, stageListForRecalcForecastAsync, stageIdListForRecalcForecastAsync);
        }

        /// <summary>
        /// Add a stage to resourcing recalc list
        /// </summary>
        /// <param name="stage">The stage to add</param>
        public void AddToRecalcResources(Stage stage, WellKnownConstants.ResourcingRecalculationSource source)
        {
            // safety
            if (stage == null)
            {
                throw new Exception("Stage cannot be null");
            }

            // no duplicates
            if (stageListForRecalcResourcing.Where(i => i.Stage.Id == stage.Id).FirstOrDefault() == null)
            {
                stageListForRecalcResourcing.Add(new ResourcingRecalcItem()
                {
                    Stage = stage,
                    RecalcSource = source
                });
            }
        }

        /// <summary>
        /// Add organisation for resource recalculation
        /// </summary>
        /// <param name="id">The organisation id</param>
        public void AddToOrganisationListForRecalculateResourcing(long id, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.Organisation)
        {
            // Id 0 is ignored. If an organisation is queued again, it keeps its first
            // RecalcSource.
            if (id != 0 && organisationListForRecalculateResourcing.Where(line => line.OrganisationId == id).FirstOrDefault() == null)
            {
                organisationListForRecalculateResourcing.Add(new OrgResourcingRecalcItem() { OrganisationId = id, RecalcSource = source });
            }
        }

        /// <summary>
        /// Add a project for the recalc list
        /// </summary>
        /// <param name="organisationId">The organId where the project resides</param>
        /// <param name="projectId">The project ID</param>
        public void AddToRecalcFinancials(long organisationId, long projectId)
        {
            // Unlike AddProjectRecalculation, this overload does not skip a project id of 0.
            AddToRecalcFinancials(CreateCallbackItemDetails(organisationId, projectId));
        }

        /// <summary>
        /// Add a stage to the stage resourcing summary list
        /// </summary>
        public void AddToStageResourcingSummary(CallbackHandlerItemDetails stage)
        {
            AddStageToList(stage, stageListForStageResourcingSummary, stageIdListForStageResourcingSummary);
        }

        /// <summary>
        /// Add a project to the project resourcing summary list
        /// </summary>
        public void AddToProjectResourcingSummary(CallbackHandlerItemDetails project)
        {
            AddProjectToList(project, projectListForProjectResourcingSummary, projectIdListForProjectResourcingSummary);
        }

        /// <summary>
        /// Queue a Project for financial recalculation - First get the organisationId and then call this
        /// method. It would need to query the contactid
        /// </summary>
        private void AddProjectRecalculation(CallbackHandlerItemDetails project)
        {
            AddToRecalcFinancials(project);
        }

        /// <summary>
        /// Queue a Project for financial recalculation - does not do it immediately. First get the organisationId and then call this
        /// method. It would need to query the contactid
        /// </summary>
        private void AddProjectRecalculation(long organisationId, long projectId)
        {
            // nothing to do with invalid projects
            if (projectId != 0)
            {
                AddProjectRecalculation(CreateCallbackItemDetails(organisationId, projectId));
            }
        }
        /// <summary>
        /// Add file and folder instructions to list after checking
        /// the organisation of file sync settings
        /// </summary>
        /// <param name="organisation">Organisation record</param>
        /// <param name="fileAndDirInstructions">instructions</param>
        private void AddFileAndDirInstructionsToList(Organisation organisation, FileAndDirInstructions fileAndDirInstructions)
        {
            // Directory sync and file sync share one queue. An organisation with SharePoint sync
            // as well gets the same instruction object added to both queues.
            if(organisation.EnableDirectorySync || organisation.EnableFileSync)
            {
                // add to queue for publish to db/processing
                folderSyncFileAndDirList.Add(fileAndDirInstructions);
            }
            if(organisation.EnableSharepointSync)
            {
                // add to queue for publish to sharepoint/processing
                sharepointFileAndDirList.Add(fileAndDirInstructions);
            }
            // Mobile sync and everythig else not included
        }

        /// <summary>
        /// Add file creation instructions to list after checking
        /// the organisation of file sync settings
        /// </summary>
        /// <param name="organisation">Organisation record</param>
        /// <param name="fileAndDirInstructions">instructions</param>
        private void AddFileCreationInstructionsToList(Organisation organisation, FileAndDirInstructions fileAndDirInstructions)
        {
            //Not checking for other sync settings which are true because file doesn't need to be created on Folder sync
            if (organisation.EnableSharepointSync)
            {
                // add to queue for publish to sharepoint/processing
                sharepointFileAndDirList.Add(fileAndDirInstructions);
            }
            // NOT Folder sync - to file system
            // Mobile sync and everythig else not included
        }

        /// <summary>
        /// Add the items to the download queue as per the sync requirements
        /// </summary>
        /// <param name="org">Org record</param>
        /// <param name="folder">Folder record</param>
        /// <param name="previousFolder">Previous version of folder record</param>
        /// <param name="creationInstructions">Instructions for the process to follow</param>
        public void AddFolderToDownloadQueue(Organisation org, Folder folder, Folder previousFolder, CreationInstructions creationInstructions)
        {
            // Requires folder.ProjectId to have a value. Value throws InvalidOperationException
            // when it is null.
            Project project = ProjectsService().GetById(folder.OrganisationsId, folder.ProjectId.Value, false, false, false);
            // A project with no office gives office id 0 here, unless the organisation-wide branch
            // below replaces it.
            long officeId = project.OfficeId.GetValueOrDefault();
            if (!org.PerOfficeFileSync)
            {
                // sync all offices together; drop office
                officeId = OfficeService().GetOffices(org.Id).Where(off => off.IsActive && off.IsDefault).Single().Id;
            }
            // Create and Remove both need only the current folder path. Rename also needs the path
            // of previousFolder as the original name.
            if (creationInstructions == CreationInstructions.ci_CREATE || creationInstructions == CreationInstructions.ci_DELETE)
            {
                FileAndDirInstructions fileAndDirInstructions = new FileAndDirInstructions(creationInstructions, folder.OrganisationsId,
                     officeId, FileOrDir.fd_Dir, folder.Id, project.Name, project.Number, project.Office.Name);
                fileAndDirInstructions.NewName = DocumentsAndFoldersService().GetFullFolderName(org, folder, project, fileAndDirInstructions.fullNewFileList);
                AddFileAndDirInstructionsToList(org, fileAndDirInstructions);
            }
            else if (creationInstructions == CreationInstructions.ci_RENAME)
            {
                FileAndDirInstructions fileAndDirInstructions = new FileAndDirInstructions(creationInstructions, folder.OrganisationsId,
                    officeId, FileOrDir.fd_Dir, folder.Id, project.Name, project.Number, project.Office.Name);
                fileAndDirInstructions.NewName = DocumentsAndFoldersService().GetFullFolderName(org, folder, project, fileAndDirInstructions.fullNewFileList);
                fileAndDirInstructions.OriginalName = DocumentsAndFoldersService().GetFullFolderName(org, previousFolder, project, fileAndDirInstructions.fullOrigFileList);
                AddFileAndDirInstructionsToList(org, fileAndDirInstructions);
            }
            // no Move operation based on the DB records
            else
            {
                TraceLogger.LogError("Invalid creation instructions " + creationInstructions.ToString());
            }
        }

        /// <summary>
        /// Add the items to the download queue as per the sync requirements
        /// </summary>
        /// <param name="org">Org record</param>
        /// <param name="documentVersion">Document version record</param>
        /// <param name="document">Document record</param>
        /// <param name="folder">Folder record</param>
        /// <param name="creationInstructions">Instructions for the process to follow</param>
        public void AddDocumentToDownloadQueue(Organisation org, DocumentVersion documentVersion, Document document, Folder folder,
            CreationInstructions creationInstructions)
        {
            // Requires document.ProjectId to have a value. Only Create and Remove queue anything;
            // any other instruction is ignored without logging.
            Project project = ProjectsService().GetById(document.OrganisationId, document.ProjectId.Value, false, false, false);
            long officeId = project.OfficeId.GetValueOrDefault();
            if(creationInstructions == CreationInstructions.ci_CREATE || creationInstructions == CreationInstructions.ci_DELETE)
            {
                // The project id is passed as the item id for a document, unlike folders, which
                // pass the folder id.
                FileAndDirInstructions fileAndDirInstructions = new FileAndDirInstructions(creationInstructions, document.OrganisationId,
                    officeId, FileOrDir.fd_FILE, project.Id, project.Name, project.Number, project.Office.Name);
                // no need to add documents to the Folder sync
                AddFileCreationInstructionsToList(org, fileAndDirInstructions);
            }
        }

        /// <summary>
        /// Check possibility of cast for an entity.
        /// </summary>
        private bool TryCast<T>(object o, out T entity) where T : class
        {
            entity = o as T;
            return entity != null;
        }

        /// <summary>
        /// Handle ProcessEntity dealing with specific handling of Stage or Project
        /// records. Calls methods that track objects that need recalculation.
        /// </summary>
        public void PreSaveEntity(bool suppressAPITasks, object entity, EntityState state)
        {
            // if we are suppressing callbake
            if (suppressAPITasks)
            {
                // exit
                return;
            }

            // work out the type
            Type objectType = ObjectContext.GetObjectType(entity.GetType());

            // only want to do one copy of budget per stage
            if (objectType.FullName == "Bralario.Models.Stage")
            {
                Stage thisStage = (Stage)entity;

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    if (!thisStage.OfficeId.HasValue || thisStage.OfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for new stage");
                    }
                }

                // this will regen the forecast for the stage
                if (state != EntityState.Deleted)
                {
                    AddToRecalcForecasts(thisStage);
                    // Change tracking is inspected only outside unit tests. Under tests the plain
                    // Stage source is always used.
                    if (!UnitTestDetector.IsInUnitTest)
                    {
                        // get the changed props
                        ObjectStateEntry entry;
                        if (PracticeDBContext().ObjectContext.ObjectStateManager.TryGetObjectStateEntry(thisStage, out entry))
                        {
                            var changedProps = entry.GetModifiedProperties();
                            // StartDate takes precedence over RateGroupId when both changed, so
                            // only one resourcing source is recorded for each stage.
                            if (changedProps.Contains("StartDate"))
                            {
                                // force setup from start date
                                AddToRecalcResources(thisStage, WellKnownConstants.ResourcingRecalculationSource.StageStartDate);
                            }
                            else if (changedProps.Contains("RateGroupId"))
                            {
                                AddToRecalcResources(thisStage, WellKnownConstants.ResourcingRecalculationSource.StageRateVariation);
                            }
                            else
                            {
                                AddToRecalcResources(thisStage, WellKnownConstants.ResourcingRecalculationSource.Stage);
                            }
                        }
                    }
                    else
                    {
                        AddToRecalcResources(thisStage, WellKnownConstants.ResourcingRecalculationSource.Stage); //Single cache clear
                    }
                }
                // Runs for every state, including Deleted. A project id of 0 is skipped.
                AddProjectRecalculation(thisStage.OrganisationId, thisStage.ProjectId);
            }

            // has to be project
            else if (objectType.FullName == "Bralario.Models.Project")
            {
                Project thisProject = (Project)entity;

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    if (!thisProject.OfficeId.HasValue || thisProject.OfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for Project");
                    }
                }

                // if we add this must have a valid currency
                if ((state == EntityState.Added) && (thisProject.CurrencyId <= 0))
                {
                    throw new ValidationException("Project currency invalid");
                }

                if ((state == EntityState.Added) || (state == EntityState.Modified))
                {
                    if (thisProject.ExchangeRate <= 0)
                    {
                        throw new ValidationException("Project exchange rate cannot be 0");
                    }
                    if ((thisProject.ExchangeRateType != (int)WellKnownConstants.ExchangeRateType.Fixed) && (thisProject.ExchangeRateType != (int)WellKnownConstants.ExchangeRateType.Variable))
                    {
                        throw new ValidationException("Project exchange rate type should either be fixed or variable");
                    }
                }

                // Deleting a project queues nothing.
                if (state != EntityState.Deleted)
                {
                    AddProjectRecalculation(CreateCallbackItemDetails(thisProject.OrganisationId, thisProject.Id));
                }
            }

            else if (objectType.FullName == "Bralario.Models.Invoice")
            {
                // get the invoice
                Invoice invoice = (Invoice)entity;

                // The exchange rate is checked for every state, including Deleted.
                if (invoice.ExchangeRate <= 0)
                {
                    throw new ValidationException("Invoice exchange rate cannot be 0");
                }

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    if (!invoice.OfficeId.HasValue || invoice.OfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for Invoice");
                    }
                }

                // invoicing affects stage forecasts as well
                foreach (var invoiceStage in invoice.InvoiceStages)
                {
                    AddToRecalcForecastsAsync(CreateCallbackItemDetails(invoiceStage.OrganisationId, invoiceStage.StageId));
                }

                AddProjectRecalculation(invoice.OrganisationId, invoice.ProjectId);
            }

            // payment - can ring project event only
            else if (objectType.FullName == "Bralario.Models.InvoicePayment")
            {
                InvoicePayment payment = (InvoicePayment)entity;

                // find invoice and project
                if (payment.Invoice != null)
                {
                    AddProjectRecalculation(payment.OrganisationId, payment.Invoice.ProjectId);
                }
            }

            // task - can affect project event only
            else if (objectType.FullName == "Bralario.Models.Task")
            {
                Task task = (Task)entity;

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    if (!task.OfficeId.HasValue || task.OfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for Task");
                    }
                }

                // DefaultType is rejected on both add and modify. Deleted tasks are not checked.
                if (state == EntityState.Added && task.Type == WellKnownConstants.TaskItemType.DefaultType)
                {
                    throw new Exception("Task Type is required for Adding Task");
                }

                if (state == EntityState.Modified && task.Type == WellKnownConstants.TaskItemType.DefaultType)
                {
                    throw new Exception("Task Type is required for Updating Task");
                }

                AddProjectRecalculation(task.OrganisationId, task.ProjectId);
            }

            // phase - can affect project event only
            else if (objectType.FullName == "Bralario.Models.Phase")
            {
                Phase phase = (Phase)entity;

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    if (!phase.OfficeId.HasValue || phase.OfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for Phase");
                    }
                }

                AddProjectRecalculation(phase.OrganisationId, phase.ProjectId);
            }

            else if (objectType.FullName == "Bralario.Models.TaskRateStaff")
            {
                TaskRateStaff taskRateStaff = (TaskRateStaff)entity;

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    if (!taskRateStaff.OfficeId.HasValue || taskRateStaff.OfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for Budget lines");
                    }
                }

                // Resourcing and forecast depends on tasks
                Stage stage = DatabaseUnitOfWork().Stages.GetById(taskRateStaff.OrganisationId, taskRateStaff.StageId);
                if (stage != null)
                {
                    AddToRecalcForecasts(stage);
                    AddToRecalcResources(stage, WellKnownConstants.ResourcingRecalculationSource.Budget);
                    AddProjectRecalculation(taskRateStaff.OrganisationId, stage.ProjectId);
                }
            }

            // estimate - can affect project event only
            else if (objectType.FullName == "Bralario.Models.ResourcingEstimate")
            {
                // Resourcing depends on estimates
                ResourcingEstimate est = (ResourcingEstimate)entity;
                Stage stage = DatabaseUnitOfWork().Stages.GetById(est.OrganisationId, est.StageId);
                if (stage != null)
                {
                    AddToRecalcResources(stage, WellKnownConstants.ResourcingRecalculationSource.Estimate);
                }
                // The project is queued even when the stage lookup returns null.
                AddProjectRecalculation(est.OrganisationId, est.ProjectId);
            }

            // transaction - affects project event
            else if (objectType.FullName == "Bralario.Models.Transaction")
            {
                Transaction thisTran = (Transaction)entity;

                // if we add this must have office
                if (state == EntityState.Added)
                {
                    // Both the office and the staff office must be positive ids when adding.
                    if (!thisTran.OfficeId.HasValue || thisTran.OfficeId.GetValueOrDefault() <= 0
                        || !thisTran.StaffOfficeId.HasValue || thisTran.StaffOfficeId.GetValueOrDefault() <= 0)
                    {
                        throw new Exception("Office Id is required for Transaction");
                    }
                }

                // This overload does not skip project id 0.
                AddToRecalcFinancials(thisTran.OrganisationId, thisTran.ProjectId);
            }

            // transaction note - can affect project via transaction
            else if (objectType.FullName == "Bralario.Models.TransactionNote")
            {
                TransactionNote change = (TransactionNote)entity;

                // get the transaction and project
                if (change.Transaction != null)
                {
                    AddToRecalcFinancials(change.OrganisationId, change.Transaction.ProjectId);
                }
            }

            // financial control - org changes
            else if (objectType.FullName == "Bralario.Models.FinancialControl")
            {
                // pick up the org financial control
                FinancialControl ctrl = (FinancialControl)entity;
                AddToOrganisationListForRecalculateResourcing(ctrl.OrganisationId);
            }

            // rate variations, affect even 
            else if (objectType.FullName == "Bralario.Models.RateVariation")
            {
                RateVariation rateVar = (RateVariation)entity;
                // A project id takes precedence over a stage id. When neither is set, the
                // variation applies to the whole organisation.
                if ((rateVar.ProjectId != 0) || (rateVar.StageId != 0))
                {
                    if(rateVar.ProjectId != 0)
                    {
                        AddToRecalcFinancials(rateVar.OrganisationId, rateVar.ProjectId);
                        // need to recalc project (century) and then stage
                        var project = ProjectsService().GetById(rateVar.OrganisationId, rateVar.ProjectId, false, false, false);
                        // Every stage of the project is queued for resourcing. Stages already
                        // queued keep their earlier source.
                        foreach (Stage stage in project.Stages)
                        {
                            AddToRecalcResources(stage, WellKnownConstants.ResourcingRecalculationSource.StageRateVariation);
                        }
                    }
                    else
                    {
                        // The stage is used without a null check, so an unknown stage id throws
                        // here.
                        var stage = DatabaseUnitOfWork().Stages.GetById(rateVar.OrganisationId, rateVar.StageId);
                        AddToRecalcFinancials(rateVar.OrganisationId, stage.ProjectId);
                        // need to recalc project (century) and then stage
                        AddToRecalcResources(stage, WellKnownConstants.ResourcingRecalculationSource.StageRateVariation);
                    }
                }
                else
                {
                    // just the org resourcing
                    AddToOrganisationListForRecalculateResourcing(rateVar.OrganisationId, WellKnownConstants.ResourcingRecalculationSource.StageRateVariation);
                }      
            }

            // contact calendar (oranisation calendar) - resourcing item
            else if (objectType.FullName == "Bralario.Models.ContactCalendar")
            {
                ContactCalendar cal = (ContactCalendar)entity;
                AddToOrganisationListForRecalculateResourcing(cal.OrganisationId);
            }

            // Contact changes
            else if (objectType.FullName == "Bralario.Models.Contact")
            {
                // pick up the orgCalendafr
                Contact con = (Contact)entity;
                // Only staff contacts affect resourcing.
                if (con.IsStaff)
                {
                    // Clear the panel cache on save again
                    if(state == EntityState.Added || state == EntityState.Deleted)
                    {
                        AddToOrganisationListForRecalculateResourcing(con.OrganisationId);
                        ApplicationDataCache.Clear(string.Format("Dashboard_Staff_Panel_OrganisationId_{0}", con.OrganisationId));
                    }
                    else
                    {
                        // Any exception while reading change tracking is swallowed, so the save
                        // goes on without queuing the recalculation.
                        try
                        {
                            // work out if we have to run the task
                            ObjectStateEntry entry;
                            if (PracticeDBContext().ObjectContext.ObjectStateManager.TryGetObjectStateEntry(con, out entry))
                            {
                                var changedProps = entry.GetModifiedProperties();
                                // On modify, only changes to employment dates or the active flag
                                // trigger an organisation recalculation.
                                if (changedProps.Contains("DateTermination") || changedProps.Contains("DateEmployment") || changedProps.Contains("IsActive"))
                                {
                                    AddToOrganisationListForRecalculateResourcing(con.OrganisationId);
                                }
                            }
                        }
                        catch
                        {
                            // suppress exceptions during ProcessEntity
                        }
                    }
                }
            }

            // Staff rate changes
            else if (objectType.FullName == "Bralario.Models.StaffRate")
            {
                // always do a recalculate
                StaffRate con = (StaffRate)entity;
                AddToOrganisationListForRecalculateResourcing(con.OrganisationId);
            }

            // Staff Cost changes
            else if (objectType.FullName == "Bralario.Models.StaffCost")
            {
                // always do a recalculate
                StaffCost cost = (StaffCost)entity;
                AddToOrganisationListForRecalculateResourcing(cost.OrganisationId);
            }

            // Folder changes
            else if (objectType.FullName == "Bralario.Models.Folder")
            {
                IDatabaseUnitOfWork dbUnitOfWork = DatabaseUnitOfWork();
                Folder folder = (Folder)entity;

                // only folders that belong to a project
                if (folder.ProjectId.HasValue && folder.ProjectId != 0)
                {
                    // get the organisation
                    Organisation org = dbUnitOfWork.Organisations.GetById(folder.OrganisationsId);
                    if ((org.EnableDirectorySync || org.EnableFileSync || org.EnableSharepointSync)
                        && !ProjectsService().GetById(folder.OrganisationsId, folder.ProjectId.Value, false, false, false).IsTemplate)
                    {
                        // create/remove on file sync
                        if (state == EntityState.Added)
                        {
                            AddFolderToDownloadQueue(org, folder, null, CreationInstructions.ci_CREATE);
                        }
                        else if (state == EntityState.Deleted)
                        {
                            AddFolderToDownloadQueue(org, folder, null, CreationInstructions.ci_DELETE);
                        }
                    }
                }
            }

            // Document version changes
            else if (objectType.FullName == "Bralario.Models.DocumentVersion")
            {
                // Only newly added versions are pushed.
                if(state == EntityState.Added)
                {
                    IDatabaseUnitOfWork dbUnitOfWork = DatabaseUnitOfWork();

                    DocumentVersion newDocumentVersion = null;
                    Document newDocument = null;
                    if(objectType.FullName == "Bralario.Models.DocumentVersion")
                    {
                        newDocumentVersion = (DocumentVersion)entity;
                        // An existing document is loaded by id. A version added together with a
                        // new document, whose id is still 0, uses the navigation property instead.
                        if (newDocumentVersion.DocumentId != 0)
                        {
                            newDocument = dbUnitOfWork.Documents.GetById(newDocumentVersion.OrganisationId, newDocumentVersion.DocumentId);
                        }
                        else if (newDocumentVersion.Document != null)
                        {
                            newDocument = newDocumentVersion.Document;
                        }
                        else
                        {
                            TraceLogger.LogError("Unexpeced documentversion wihtout document");
                            return;
                        }
                    }
                    else
                    {
                        TraceLogger.LogError("Invalid eneity type " + objectType.FullName);
                    }
                    Folder containerFolder = null;
                    if (newDocument.FolderId.HasValue && newDocument.FolderId != 0)
                    {
                        containerFolder = dbUnitOfWork.Folders.GetById(newDocumentVersion.OrganisationId, newDocument.FolderId.Value);
                    }
                    // Only project documents not linked to an invoice are pushed, and only when
                    // both SharePoint sync and SharePoint file sync are on.
                    if (newDocument.ProjectId.HasValue && newDocument.ProjectId != 0 && newDocument.InvoiceId == 0)
                    {
                        Organisation org = dbUnitOfWork.Organisations.GetById(newDocumentVersion.OrganisationId);
                        // only push if sharepoint sync is enabled
                        if (org.EnableSharepointSync && org.EnableSharepointFileSync
                            && !ProjectsService().GetById(newDocument.OrganisationId, newDocument.ProjectId.Value, false, false, false).IsTemplate)
                        {
                            // no document creation in folder sync
                            // so not checking here
                            AddDocumentToDownloadQueue(org, newDocumentVersion, newDocument, containerFolder,
                                CreationInstructions.ci_CREATE);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Actually do the actions that have been queued by previous changes
        /// </summary>
        /// <param name="suppressAPITasks">stop it from recursing</param>
        /// <param name="asyncProjectFinancialCalculations">Generate API Endpoint for project calculations</param>
        /// <param name="asyncProjectFinancialCalculationsWithInvoicing">Include the system invoicing calculation in the recalc</param>
        /// <param name="SuppressForecasting">Suppress Forecasting Updates</param>
        private void DoCallbacks(bool suppressAPITasks, bool asyncProjectFinancialCalculations, bool asyncProjectFinancialCalculationsWithInvoicing, bool SuppressForecasting)
        {
            // anything to do?
            if (!suppressAPITasks)
            {
                // we do resourcing first as it can affect forecasting
                if (stageListForRecalcResourcing.Count > 0)
                {
                    if (UnitTestDetector.IsInUnitTest)
                    {
                        ResourcingService().ResetRateVariationCacheForTesting();
                    }

                    // This list already holds at most one item per stage id, so each stage is
                    // recalculated once, using the source from the first time it was queued.
                    foreach (ResourcingRecalcItem ditm in stageListForRecalcResourcing)
                    {
                        // recalculate the resourcing for that stage
                        ResourcingService().CalculateResourcingByStage(ditm.Stage.OrganisationId, ditm.Stage,
                            null, null, ditm.RecalcSource);
                        // add the stage to the stage/project summary
                        AddToStageResourcingSummary(CreateCallbackItemDetails(ditm.Stage.OrganisationId, ditm.Stage.Id));
                        AddToProjectResourcingSummary(CreateCallbackItemDetails(ditm.Stage.OrganisationId, ditm.Stage.ProjectId));
                    }

                    // need to disable suppress or else it throws error for some models when they are added -
                    // - example: "Missing PK" for ResourcingEstimateItem
                    suppressAPITasks = true;
                    // write back to DB
                    this.DatabaseUnitOfWork().SaveChanges();
                    suppressAPITasks = false;
                }

                // Forecast recalculation runs after the resourcing save, so it works from the
                // resourcing that was just written.
                if (stageListForRecalcForecast.Count > 0)
                {
                    var calculator = new ProjectFinancialsCalculator();
                    
                    // Every stage in the list uses the time zone of the first stage's
                    // organisation. This assumes all queued stages belong to one organisation.
                    var org = DatabaseUnitOfWork().Organisations.GetById(stageListForRecalcForecast.FirstOrDefault().OrganisationId);
                    foreach (var stage in stageListForRecalcForecast)
                    {
                        ForecastService().CalculateForecastForStage(stage.OrganisationId, stage, calculator, org.TimeZoneId);
                    }
                    // write back to DB
                    suppressAPITasks = true;
                    this.DatabaseUnitOfWork().SaveChanges();
                    suppressAPITasks = false;
                }

                // work queue is here so forecasting can push items to the queue
                if (stageListForRecalcForecastAsync.Count > 0)
                {
                    IDatabaseUnitOfWork uow = DatabaseUnitOfWork();

                    foreach (var stage in stageListForRecalcForecastAsync)
                    {
                        var org = uow.Organisations.GetById(stage.OrganisationId);
                        ApiTaskRecalcStageForecastRepository().Post("Api/v2/Organisation/" + org.Slug + "/Stages/" + stage.Id + "/RecalculateStageForecast", null);
                    }
                }

                // When both flags are set, the invoicing variant is used. Only when neither async
                // flag is set are the financials recalculated inline, with forecasting included
                // unless SuppressForecasting is set.
                foreach (CallbackHandlerItemDetails prjid in projectListForRecalcFinancials)
                {
                    if (asyncProjectFinancialCalculationsWithInvoicing)
                    {
                        DatabaseUnitOfWork().PostApiTaskAfterSave(prjid.OrganisationId, String.Format("Projects/{0}/RecalculateWithInvoicing", prjid.Id), new { organisationId = prjid.OrganisationId, projectId = prjid.Id }, WellKnownConstants.JobQueueType.RecalculateForecastForOrganisation);
                    }
                    else if (asyncProjectFinancialCalculations)
                    {
                        DatabaseUnitOfWork().PostApiTaskAfterSave(prjid.OrganisationId, String.Format("Projects/{0}/RecalculateWithDrafts", prjid.Id), new { organisationId = prjid.OrganisationId, projectId = prjid.Id }, WellKnownConstants.JobQueueType.RecalculateForecastForOrganisation);
                    }
                    else
                    {
                        // recalculate the financials by project
                        ProjectsService().RecalculateFinancials(prjid.OrganisationId, prjid.Id, false, !SuppressForecasting, false);
                    }
                }

                // This runs after the resourcing loop above because that loop adds the stages to
                // this list.
                if (stageListForStageResourcingSummary.Count > 0)
                {
                    foreach (var cbItemDetail in stageListForStageResourcingSummary)
                    {
                        StageResourcingCalcService().CalculateResourcingSummaryForStage(cbItemDetail.OrganisationId, cbItemDetail.Id);
                    }

                    suppressAPITasks = true;
                    // write back to DB
                    this.DatabaseUnitOfWork().SaveChanges();
                    suppressAPITasks = false;
                }

                if (projectListForProjectResourcingSummary.Count > 0)
                {
                    foreach (var cbProject in projectListForProjectResourcingSummary)
                    {
                        ProjectResourcingCalcService().CalculateResourcingSummaryForProject(cbProject.OrganisationId, cbProject.Id);
                    }
                    suppressAPITasks = true;
                    // write back to DB
                    this.DatabaseUnitOfWork().SaveChanges();
                    suppressAPITasks = false;
                }

                // Organisation-wide recalculation runs after the stage and project work and their
                // saves, so it sees the newly saved rates in the calendar.
                foreach (var orgRecalcResourcing in organisationListForRecalculateResourcing)
                {
                    // should not be a unit test
                    if (!UnitTestDetector.IsInUnitTest)
                    {
                        // maybe stuff up unit tests - need to call this after the save has
                        // put the new rates into the calendar
                        this.DatabaseUnitOfWork().Contacts.RecalculateForecastsAndResourcing(orgRecalcResourcing.OrganisationId, orgRecalcResourcing.RecalcSource);
                    }
                    else
                    {
                        // only do the stuff that we do in the resourcing calcs that was being done
                        // by the RecalculateResourceCalculationChange. The rest we now do later in the
                        // forecast calulation below withthe adding of ForReschedule. Or in in the 
                        // stage and project calculations above.
                        DatabaseUnitOfWork().DisableResets = true;
                        var org = DatabaseUnitOfWork().Organisations.GetById(orgRecalcResourcing.OrganisationId);
                        ForecastService().CalculateResourceConfiguration(orgRecalcResourcing.OrganisationId, DateTime.UtcNow.AsLocalTime(org.TimeZoneId));
                        ResourcingService().ResetRateVariationCacheForTesting();
                        // dirty, dirty, dirty only for unit tests
                        ForecastService().RecalculateProjectResourcing(orgRecalcResourcing.OrganisationId, false, orgRecalcResourcing.RecalcSource, false);
                        DatabaseUnitOfWork().DisableResets = false;
                    }
                }

                // organisation for single files, extract push to single or per office folders done by the service
                foreach (FileAndDirInstructions folderFileInstruction in folderSyncFileAndDirList)
                {
                    FileAndDirInsturctionsService().PushInstructions(folderFileInstruction.OrganisationId,
                        folderFileInstruction.OfficeId, folderFileInstruction);
                }

                // per office sync happens automatically by combining instructions for offices
                foreach (FileAndDirInstructions fileInstruction in sharepointFileAndDirList)
                {
                    SharepointService().PushMessage(fileInstruction);
                }
            }

            // clear lists so we don't do the recalc twice when save is called twice or when edits mean
            // lists will still have wrong ids
            stageListForRecalcForecast.Clear();
            stageListForRecalcForecastAsync.Clear();
            stageIdListForRecalcForecastAsync.Clear();
            stageListForRecalcResourcing.Clear();
            projectListForRecalcFinancials.Clear();
            projectIdListForRecalcFinancials.Clear();
            stageListForStageResourcingSummary.Clear();
            stageIdListForStageResourcingSummary.Clear();
            projectListForProjectResourcingSummary.Clear();
            projectIdListForProjectResourcingSummary.Clear();
            organisationListForRecalculateResourcing.Clear();
            folderSyncFileAndDirList.Clear();
            sharepointFileAndDirList.Clear();
        }

        /// <summary>
        /// Actually do the actions that have been queued by previous tasks
        /// </summary>
        public void PostSaveChanges(bool suppressAPITasks, bool asyncProjectFinancialCalculations, bool asyncProjectFinancialCalculationsWithInvoicing, bool SuppressForecasting)
        {
            // If a save made while the callbacks run calls back into this method, it returns here,
            // so the queued lists are not processed again while they are still being iterated.
            if (InCallbackHandler)
            {
                return;
            }
            // The finally block clears the flag even when a callback throws, so the next save on
            // this instance can run its callbacks.
            try
            {
                InCallbackHandler = true;

                DoCallbacks(suppressAPITasks, asyncProjectFinancialCalculations, asyncProjectFinancialCalculationsWithInvoicing, SuppressForecasting);
            }
            finally
            {
                InCallbackHandler = false;
            }
        }

        /// <summary>
        /// Recalculate finaicials on specified projext without an event
        /// </summary>
        public void QueueProjectFinancialsReCalculation(long organisationId, long projectId)
        {
            AddProjectRecalculation(organisationId, projectId);
        }

        /// <summary>
        /// Queue forecast recalculation when you don;t have a record item
        /// </summary>
        public void QueueStageForecastRecalculation(long organisationId, List<long> stageIds,
            bool includeProjectFinancialsRecalc)
        {
            // Stage id 0 and stages that cannot be found are skipped without error.
            foreach (long stageId in stageIds)
            {
                if(stageId != 0)
                {
                    Stage stage = DatabaseUnitOfWork().Stages.GetById(organisationId, stageId);
                    if(stage != null)
                    {
                        AddToRecalcForecasts(stage);
                        if(includeProjectFinancialsRecalc)
                        {
                            AddProjectRecalculation(organisationId, stage.ProjectId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queue stage resourcing recalculation
        /// </summary>
        /// <param name="organisationId">The organisation Id</param>
        /// <param name="stageIds">List of stages in the organisation</param>
        public void QueueStageResourcingRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc,
            WellKnownConstants.ResourcingRecalculationSource source)
        {
            foreach (long stageId in stageIds)
            {
                if (stageId != 0)
                {
                    Stage stage = DatabaseUnitOfWork().Stages.GetById(organisationId, stageId);
                    if (stage != null)
                    {
                        AddToRecalcResources(stage, source);
                        if(includeProjectFinancialsRecalc)
                        {
                            AddProjectRecalculation(organisationId, stage.ProjectId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queue forecast recalculation when you don;t have a record item
        /// </summary>
        public void QueueStageForecastRecalculationByProjectId(long organisationId, long projectId,
            bool includeProjectFinancialsRecalc)
        {
            // Each stage can queue the same project, but the project id set keeps only the first
            // one.
            var stages = DatabaseUnitOfWork().Stages.GetAllForProject(organisationId, projectId);
            foreach (var stage in stages)
            {
                if (stage != null)
                {
                    AddToRecalcForecasts(stage);
                    if (includeProjectFinancialsRecalc)
                    {
                        AddProjectRecalculation(organisationId, stage.ProjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Queue stage resourcing recalculation
        /// </summary>
        /// <param name="organisationId">The organisation Id</param>
        /// <param name="projectId">The project Id</param>
        public void QueueStageResourcingRecalculationByProjectId(long organisationId, long projectId,
            bool includeProjectFinancialsRecalc, WellKnownConstants.ResourcingRecalculationSource source)
        {
            var stages = DatabaseUnitOfWork().Stages.GetAllForProject(organisationId, projectId);
            foreach (var stage in stages)
            {
                if (stage != null)
                {
                    AddToRecalcResources(stage, source);
                    if (includeProjectFinancialsRecalc)
                    {
                        AddProjectRecalculation(organisationId, stage.ProjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Create a callback details item
        /// </summary>
        private CallbackHandlerItemDetails CreateCallbackItemDetails(long organisationId, long id)
        {
            return new CallbackHandlerItemDetails { Id = id, OrganisationId = organisationId };
        }
    }
}
