/*
 * Queues organisation-wide resourcing recalculations, runs them and tracks each run in a
 * UserJobQueue record tied to the organisation. Adding a message first creates or replaces that
 * job record and then pushes the message to the repository queue; in debug mode the message is
 * also processed at once. ProcessAllQueues drains the named queue and deserialises each JSON
 * message. Each message goes through ProcessQueueItem to CalculateResourcing, which moves the job
 * record from queued through 50 percent to closed or error. Alongside this it sets the
 * organisation's recalculation status to INPROGRESS, COMPLETE or ERROR.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class ResourcingCalculationQueueService : IResourcingCalculationQueueService
    {
        /// <summary>
        /// Used for reading and writing job records and for SaveChanges; the message queue itself
        /// is reached through _repository.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork = null;
        private readonly IResourcingCalculationQueueRepository _repository;
        private readonly IOrganisationsService _organisationService;
        private readonly IForecastService _forecastService;
        private readonly IResourcingService _resourcingService;

        /// <summary>
        ///     Class Constructor
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="organisationService"></param>
        public ResourcingCalculationQueueService(IResourcingCalculationQueueRepository repository,
                                                 IOrganisationsService organisationService,
                                                 IForecastService forecastService,
                                                 IResourcingService resourcingService,
                                                 IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _organisationService = organisationService;
            _forecastService = forecastService;
            _resourcingService = resourcingService;
            _repository = repository;
        }


        /// <summary>
        /// The job record is prepared and saved before the message is enqueued. Any exception from
        /// either step is logged and turns into false.
        /// </summary>
        public bool AddResourceCalcMessageToQueue(ResourceCalculationQueueMessage message)
        {
            try
            {
                MarkResourcingCalculationAsQueued(message.OrganisationId);

                var result = _repository.AddMessageToQueue(message);
                // check if this is debug
                if (WellKnownConfig.OnDebugMode)
                {
                    var itemProcessed = ProcessQueueForDebug(message);
                }

                return result;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the queue's own message count. The name is passed as given here, whereas
        /// ProcessQueue lowercases it.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            var _queue = _repository.GetQueue(name);
            return _queue.TotalMessage();
        }

        /// <summary>
        ///     Method looks for Resourcing Calculation Queue messages to process
        /// </summary>
        /// <returns></returns>
        public List<ResourceCalculationQueueMessage> ProcessAllQueues()
        {
            try
            {
                //Get the Queue Items to process
                var ProcessedProcessChanges = new List<ResourceCalculationQueueMessage>();

                // The queue name is the enum member's text; ProcessQueue lowercases it before the
                // lookup.
                var queueType = WellKnownConstants.JobQueueType.ResourcingCalculationQueue.ToString();

                // This inner handler logs a failed drain and still returns the list, so callers
                // get an empty list instead of an exception. Only a failure outside it reaches the
                // outer handler, which logs and rethrows.
                try
                {
                    var queueItems = ProcessQueue(queueType);
                    if (queueItems != null && queueItems.Count() > 0)
                    {
                        ProcessedProcessChanges.AddRange(queueItems);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    TraceLogger.LogTrace(string.Format("ResourcingCalculationQueueService: There was an error processing the {0} Queue", queueType));
                    TraceLogger.LogTrace(string.Format("ResourcingCalculationQueueService: Error was: {0}", ex.Message));
                }

                return ProcessedProcessChanges;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                TraceLogger.LogTrace("ResourcingCalculationQueueService: Exception: [" + ex.Message + "] + [" + ex.StackTrace + "]");
                throw ex;
            }
        }

        /// <summary>
        ///     Method looks for messages in the named queue to process
        /// </summary>
        /// <returns></returns>
        public List<ResourceCalculationQueueMessage> ProcessQueue(string name)
        {
            // Queue names are looked up in lower case, so ResourcingCalculationQueue becomes
            // resourcingcalculationqueue.
            var queueSet = _repository.GetQueue(name.ToLower());

            var processedTransmittalChanges = new List<ResourceCalculationQueueMessage>();

            // loop until all queue is consumed. 
            string message = queueSet.PopMessage(true);
            while (!string.IsNullOrEmpty(message))
            {
                TraceLogger.LogTrace("ResourcingCalculationQueueService: Processing Message " + message);

                ResourceCalculationQueueMessage queueMessageItem = null;

                // A message that fails to deserialise or to process is logged and the loop moves
                // on to the next one, so one bad message does not stop the drain.
                try
                {
                    queueMessageItem = JsonConvert.DeserializeObject<ResourceCalculationQueueMessage>(message);

                    TraceLogger.LogTrace("ResourcingCalculationQueueService: Processing Transmittal Queue - " + queueMessageItem.Type.ToString());
                    ProcessQueueItem(queueMessageItem);
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    TraceLogger.LogTrace(string.Format("ResourcingCalculationQueueService: Error Has Occured: {0}", ex.Message));
                }
                message = queueSet.PopMessage(false);
            }

            return processedTransmittalChanges;
        }

        /// <summary>
        ///     Method to Debug a ResourcingCalculation Queue without waiting for the Worker Role.
        /// </summary>
        /// <param name="queueMessageItem"></param>
        /// <returns></returns>
        public ResourceCalculationQueueMessage ProcessQueueForDebug(ResourceCalculationQueueMessage queueMessageItem)
        {
            // Runs the same path as a dequeued message but skips the JSON step. Errors are logged,
            // and the same message object is returned either way.
            try
            {
                TraceLogger.LogTrace("ResourcingCalculationQueueService: Processing resourcing calculation queue - " + queueMessageItem.Type.ToString());
                ProcessQueueItem(queueMessageItem);
            }
            catch (Exception ex)
            {
                TraceLogger.LogTrace(string.Format("ResourcingCalculationQueueService: Error Has Occured: {0}", ex.Message));
                TraceLogger.LogException(ex);
            }
            return queueMessageItem;
        }

        /// <summary>
        ///     Method to process the message extracted from the queue
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ProcessQueueItem(ResourceCalculationQueueMessage message)
        {
            // Only OrganisationId and RecalcSource are read. The message Type is logged by the
            // callers but does not change the work done.
            return CalculateResourcing(message.OrganisationId, message.RecalcSource); 
        }

        /// <summary>
        ///     Method to calculate the resourcing for an organisation being on-boarded
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public bool CalculateResourcingOnBoarding(long organisationId)
        {
            // The organisation is fetched outside the try, so a failure here propagates to the
            // caller. Inside the try, its TimeZoneId turns the current UTC time into
            // organisation-local time for the configuration step.
            var organisation = this._organisationService.GetById(organisationId);

            try
            {
                _organisationService.UpdateRescourcingRecalculationStatus(organisationId, "INPROGRESS");
                _forecastService.CalculateResourceConfiguration(organisationId, System.DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId));

                // Unlike CalculateResourcing, this path always uses the NotSet source and never
                // moves the job record to 50 percent or Closed, although its error path still
                // marks the record as Error. The method returns true whether or not the work
                // succeeded.
                _forecastService.RecalculateProjectResourcing(organisationId, false, WellKnownConstants.ResourcingRecalculationSource.NotSet, false);

                _organisationService.UpdateRescourcingRecalculationStatus(organisationId, "COMPLETE");
            }
            catch (Exception e)
            {
                MarkResourcingCalculationAsError(organisationId);
                _organisationService.UpdateRescourcingRecalculationStatus(organisationId, "ERROR");
                TraceLogger.LogException(e);
            }

            return true;
        }

        /// <summary>
        ///     Method to calculate the resourcing for an organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        bool CalculateResourcing(long organisationId, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.NotSet)
        {
            // As in the on-boarding path, the lookup sits outside the try, so only a failure here
            // reaches the caller.
            var organisation = this._organisationService.GetById(organisationId);

            // Steps run in this order: status INPROGRESS, resource configuration at
            // organisation-local now, job record to 50 percent, project recalculation with the
            // message's source, job record Closed at 100 percent, then status COMPLETE. A failure
            // at any step skips the rest and marks both the job record and the status as error.
            try
            {
                _organisationService.UpdateRescourcingRecalculationStatus(organisationId, "INPROGRESS");
                _forecastService.CalculateResourceConfiguration(organisationId, System.DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId));

                UpdateResourcingCalculationProgress(organisationId, 50);

                _forecastService.RecalculateProjectResourcing(organisationId, false, source, false);

                MarkResourcingCalculationAsComplete(organisationId);
                _organisationService.UpdateRescourcingRecalculationStatus(organisationId, "COMPLETE");
            }
            catch (Exception e)
            {
                MarkResourcingCalculationAsError(organisationId);
                _organisationService.UpdateRescourcingRecalculationStatus(organisationId, "ERROR");
                TraceLogger.LogException(e);
            }

            // Returns true on both paths. The outcome is recorded in the job record and the
            // organisation status, not in the return value.
            return true;
        }

        /// <summary>
        /// The first record found is left alone if it is Queued or InProgress and at most 1440
        /// minutes (24 * 60) old; otherwise it is deleted and a fresh Queued record is created. For
        /// example, an InProgress record created 30 minutes ago stays. One created 1500 minutes
        /// ago, or any Closed or Error record, is replaced, so a run that never finishes stops
        /// blocking new requests after a day.
        /// </summary>
        void MarkResourcingCalculationAsQueued(long OrganisationId)
        {
            //Replace the queued job unless it is still running
            var foundQueue = FindQueue(OrganisationId);
            if (foundQueue != null && foundQueue.Items != null && foundQueue.Items.Count > 0)
            {
                var queueRecord = foundQueue.Items.First();
                var cancelTimeSpanInMinutes = System.DateTime.UtcNow.Subtract(queueRecord.CreatedDate).TotalMinutes;

                if ((queueRecord.Status == WellKnownConstants.UserQueueJobStatus.Queued ||
                     queueRecord.Status == WellKnownConstants.UserQueueJobStatus.InProgress) &&
                     cancelTimeSpanInMinutes <= (24 * 60))
                {
                    // IF QUEUE Record RUNNING, DO NOT ADD AGAIN
                }
                else
                {
                    DeleteQueuedJob(queueRecord.Id);
                    CreateQueuedJob(OrganisationId);
                }
            }
            else
            {
                //Queue does not exists create and set progress
                CreateQueuedJob(OrganisationId);
            }
            // A single save commits the delete and the create together, or saves nothing new when
            // the existing record is kept.
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// This helper, like the error and progress helpers, only touches an existing record and
        /// does nothing when FindQueue finds none. Its own failures are logged here and never reach
        /// CalculateResourcing's catch.
        /// </summary>
        void MarkResourcingCalculationAsComplete(long OrganisationId)
        {
            try
            {
                var percentComplete = 100;

                var foundQueue = FindQueue(OrganisationId);
                if (foundQueue != null && foundQueue.Items != null && foundQueue.Items.Count > 0)
                {
                    var queueRecord = foundQueue.Items.First();

                    var organisationRecord = _unitOfWork.Organisations.GetById(OrganisationId);

                    //Update the queued job to finished
                    UpdateQueuedJob(queueRecord, WellKnownConstants.UserQueueJobStatus.Closed, percentComplete, "The planning board recalculation is now complete. Please refresh the page to load the updates.");
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Resets progress to 0 and leaves CompletedAt empty, since UpdateQueuedJob sets a
        /// completion time only for Closed.
        /// </summary>
        void MarkResourcingCalculationAsError(long OrganisationId)
        {
            try
            {
                var percentComplete = 0;

                var foundQueue = FindQueue(OrganisationId);
                if (foundQueue != null && foundQueue.Items != null && foundQueue.Items.Count > 0)
                {
                    var queueRecord = foundQueue.Items.First();

                    var organisationRecord = _unitOfWork.Organisations.GetById(OrganisationId);

                    //Update the queued job to error
                    UpdateQueuedJob(queueRecord, WellKnownConstants.UserQueueJobStatus.Error, percentComplete, "An error occurred with the planning board recalculations.");
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Called once, with 50, between the configuration and recalculation steps; it also moves
        /// the record to InProgress.
        /// </summary>
        void UpdateResourcingCalculationProgress(long OrganisationId, int percentComplete)
        {
            try
            {
                var foundQueue = FindQueue(OrganisationId);
                if (foundQueue != null && foundQueue.Items != null && foundQueue.Items.Count > 0)
                {
                    var queueRecord = foundQueue.Items.First();

                    var organisationRecord = _unitOfWork.Organisations.GetById(OrganisationId);

                    //Update the queued job to in progress
                    UpdateQueuedJob(queueRecord, WellKnownConstants.UserQueueJobStatus.InProgress, percentComplete, "The planning board recalculation is in progress");
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
            }
        }

        /// <summary>
        /// Matches job records whose parent object is the organisation with parent type 14, the
        /// same pair that CreateQueuedJob writes. Callers act only on the first item returned.
        /// </summary>
        IPagingList<UserJobQueue> FindQueue(long OrganisationId)
        {
            var foundQueue = _unitOfWork.UserJobQueue.Get(new UserJobQueueCriteria()
            {
                ParentObjectId = OrganisationId,
                ParentObjectType = 14
            });

            return foundQueue;
        }

        /// <summary>
        /// Adds a Queued record at 0 percent under the unit of work's current user. The caller then
        /// calls SaveChanges, as MarkResourcingCalculationAsQueued does.
        /// </summary>
        void CreateQueuedJob(long OrganisationId)
        {
            var repositoryUserJobQueue = _unitOfWork.UserJobQueue;
            var newJobRecord = new UserJobQueue()
            {
                OrganisationId = OrganisationId,
                Username = _unitOfWork.CurrentUser.UserName,
                JobType = WellKnownConstants.UserQueueJobTypes.UpdateProjectPlannedAllocations,
                ReportsProgress = true,

                PercentageComplete = 0,
                MessageText = "The planning board recalculation is now queued...",

                ParentObjectType = 14,
                ParentObjectId = OrganisationId,
                Status = WellKnownConstants.UserQueueJobStatus.Queued,
                Closed = false
            };
            repositoryUserJobQueue.Create(newJobRecord);
        }

        /// <summary>
        /// CompletedAt is set to now only for Closed and is cleared for every other status. The
        /// Closed flag is reset to false for Queued and is otherwise kept as stored.
        /// </summary>
        void UpdateQueuedJob(UserJobQueue queuedJobForForcasting, WellKnownConstants.UserQueueJobStatus status, int percentComplete, string message)
        {
            DateTime? completedDate = null;
            if (status == WellKnownConstants.UserQueueJobStatus.Closed)
            {
                completedDate = DateTime.UtcNow;
            }

            _unitOfWork.UserJobQueue.Update(queuedJobForForcasting.Id, delegate (UserJobQueue jobRecordToUpdate)
            {
                jobRecordToUpdate.Status = status;
                jobRecordToUpdate.PercentageComplete = percentComplete;
                jobRecordToUpdate.MessageText = message;
                jobRecordToUpdate.CompletedAt = completedDate;
                jobRecordToUpdate.Closed = (status == WellKnownConstants.UserQueueJobStatus.Queued ? false : jobRecordToUpdate.Closed);
            });
        }

        /// <summary>
        /// MarkResourcingCalculationAsQueued pairs this delete with CreateQueuedJob before its
        /// single save.
        /// </summary>
        void DeleteQueuedJob(long id)
        {
            _unitOfWork.UserJobQueue.Delete(id);
        }
    }
}
