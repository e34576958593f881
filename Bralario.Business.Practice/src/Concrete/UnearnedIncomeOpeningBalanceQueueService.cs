/*
 * Queues and runs the creation of an unearned income opening balance for an organisation, keeping
 * a per-organisation user job record and an organisation status string in step with the work.
 * Adding a message first reuses or replaces the organisation's job record, then hands the message
 * to the repository queue, and in debug mode also processes it at once. ProcessAllQueues drains
 * the named queue, deserialises each JSON message and passes it to CreateOpeningBalance.
 * CreateOpeningBalance moves the job to InProgress at 50%, asks the transaction service to create
 * the transaction, then marks the job Completed at 100% or Error at 0%. Job records are looked up
 * by the organisation id with ParentObjectType 16, and the first item returned is the one read or
 * updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class UnearnedIncomeOpeningBalanceQueueService : IUnearnedIncomeOpeningBalanceQueueService
    {
        private readonly IUnearnedIncomeOpeningBalanceQueueRepository _repository;
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly IOrganisationsService _organisationService;
        private readonly ITransactionService _transactionService;

        public UnearnedIncomeOpeningBalanceQueueService(IUnearnedIncomeOpeningBalanceQueueRepository repository, IDatabaseUnitOfWork unitOfWork,
            IOrganisationsService organisationService, ITransactionService transactionService)
        {
            _repository = repository;
            _unitOfWork = unitOfWork;
            _organisationService = organisationService;
            _transactionService = transactionService;
        }

        /// <summary>
        /// Adds a UnearnedIncomceOpeningBalance queue message
        /// </summary>
        public bool AddUnearnedIncomceOpeningBalanceMessageToQueue(UnearnedIncomeOpeningBalanceQueueMessage message)
        {
            try
            {
                // The job record is created or reused and saved before the message is queued, so
                // if AddMessageToQueue throws, the record and the REQUESTED status stay in place
                // while the method returns false.
                MarkOpeningBalanceAsQueued(message.OrganisationId);
                var retValue = _repository.AddMessageToQueue(message);

                // In debug mode the message is processed synchronously here, after being queued,
                // so the caller waits for the transaction creation to finish.
                if (WellKnownConfig.OnDebugMode)
                {
                    ProcessQueueForDebug(message);
                }

                return retValue;
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while preparing the job record, is logged and
                // reported to the caller as false.
                TraceLogger.LogError(ex.Message);
                return false;

            }
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, and the same message object passed in is
        /// returned whatever the outcome.
        /// </summary>
        public UnearnedIncomeOpeningBalanceQueueMessage ProcessQueueForDebug(UnearnedIncomeOpeningBalanceQueueMessage queueMessageItem)
        {
            try
            {
                TraceLogger.LogTrace("UnearnedIncomceOpeningBalanceQueueService: Processing unearned income opening balance queue - " + queueMessageItem.Type.ToString());
                ProcessQueueItem(queueMessageItem);
            }
            catch (Exception e)
            {
                TraceLogger.LogTrace($"UnearnedIncomceOpeningBalanceQueueService: Error Has Occured: {e.Message}");
                TraceLogger.LogException(e);
            }

            return queueMessageItem;
        }

        public bool ProcessQueueItem(UnearnedIncomeOpeningBalanceQueueMessage message)
        {
            // CreateOpeningBalance handles failures in the transaction step itself and returns
            // true, so this only fails by throwing, for example when the organisation lookup
            // fails.
            return CreateOpeningBalance(message);
        }

        public int? GetMessageCount(string name)
        {
            // The name is passed through unchanged, whereas ProcessQueue lowercases it before the
            // lookup.
            return _repository.GetQueue(name).TotalMessage();
        }

        public List<UnearnedIncomeOpeningBalanceQueueMessage> ProcessAllQueues()
        {
            try
            {
                var queueMessages = new List<UnearnedIncomeOpeningBalanceQueueMessage>();

                // The queue name is the text of the enum member, and ProcessQueue lowercases it.
                var name = WellKnownConstants.JobQueueType.UnearnedIncomceOpeningBalanceQueue.ToString();

                try
                {
                    var messages = ProcessQueue(name);
                    if (messages != null && messages.Count() > 0)
                    {
                        queueMessages.AddRange(messages);
                    }
                }
                catch (Exception ex)
                {
                    // Errors while draining the queue are logged here and the list built so far is
                    // still returned.
                    TraceLogger.LogException(ex);
                    TraceLogger.LogTrace($"UnearnedIncomceOpeningBalanceQueueService: There was an error processing the {name} Queue");
                    TraceLogger.LogTrace($"UnearnedIncomceOpeningBalanceQueueService: Error was: {ex.Message}");
                }

                return queueMessages;

            }
            catch (Exception ex)
            {
                // This outer handler only sees failures outside the inner try, and it rethrows
                // them after logging the message and stack trace.
                TraceLogger.LogException(ex);
                TraceLogger.LogTrace($"UnearnedIncomceOpeningBalanceQueueService: Exception: [{ex.Message}] + [{ex.StackTrace}]");
                throw;
            }
        }

        public List<UnearnedIncomeOpeningBalanceQueueMessage> ProcessQueue(string name)
        {
            var queue = _repository.GetQueue(name.ToLower());
            var list = new List<UnearnedIncomeOpeningBalanceQueueMessage>();

            // The first pop passes true and later pops pass false. The loop stops as soon as the
            // queue yields a null or empty string.
            var message = queue.PopMessage(true);
            while (!string.IsNullOrEmpty(message))
            {
                TraceLogger.LogTrace("UnearnedIncomceOpeningBalanceQueueService: Processing Message " + message);
                UnearnedIncomeOpeningBalanceQueueMessage queueMessageItem = null;
                // A message that fails to deserialise or to process is logged and skipped, and the
                // loop moves on to the next pop, so one bad message does not halt the drain.
                try
                {
                    queueMessageItem = JsonConvert.DeserializeObject<UnearnedIncomeOpeningBalanceQueueMessage>(message);
                    TraceLogger.LogTrace("UnearnedIncomceOpeningBalanceQueueService: Processing Transmittal Queue - " + queueMessageItem.Type.ToString());
                    ProcessQueueItem(queueMessageItem);

                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    TraceLogger.LogTrace($"UnearnedIncomceOpeningBalanceQueueService: Error Has Occured: {ex.Message}");
                }

                message = queue.PopMessage(false);
            }

            return list;
        }

        private bool CreateOpeningBalance(UnearnedIncomeOpeningBalanceQueueMessage message)
        {
            // This lookup is outside the try, so an exception here escapes to the caller instead
            // of marking the job as errored.
            var organisation = _organisationService.GetById(message.OrganisationId);

            try
            {
                // The order is organisation status INPROGRESS, job 50%, transaction creation, job
                // 100%, then status GENERATED. If the transaction step throws, the job goes to
                // Error at 0%, the status becomes ERROR, and the exception is logged, not
                // rethrown.
                _organisationService.UpdateUnearnedIncomeOpeningBalanceStatus(message.OrganisationId, WellKnownConstants.UnearnedIncomceOpeningBalanceQueue.IntialisedOpeningBalanceStateStatus.INPROGRESS.ToString());
                // The Mark methods catch and log their own exceptions, so a failed job record
                // update does not send control to the error branch below.
                MarkOpeningBalanceAsStarted(message.OrganisationId);
                _transactionService.CreateUnearnedIncomeTransaction(message.OrganisationId, message.TransactionDate);
                MarkOpeningBalanceAsComplete(message.OrganisationId);
                _organisationService.UpdateUnearnedIncomeOpeningBalanceStatus(message.OrganisationId, WellKnownConstants.UnearnedIncomceOpeningBalanceQueue.IntialisedOpeningBalanceStateStatus.GENERATED.ToString());

            }
            catch (Exception ex)
            {
                MarkOpeningBalanceAsError(message.OrganisationId);
                _organisationService.UpdateUnearnedIncomeOpeningBalanceStatus(message.OrganisationId, WellKnownConstants.UnearnedIncomceOpeningBalanceQueue.IntialisedOpeningBalanceStateStatus.ERROR.ToString());
                TraceLogger.LogException(ex);
            }

            // True is returned whether the transaction was created or the error path ran.
            return true;
        }

        /// <summary>
        /// Callers treat a null result, null Items or an empty Items list as no existing job
        /// record.
        /// </summary>
        private IPagingList<UserJobQueue> FindQueue(long organisationId)
        {
            return _unitOfWork.UserJobQueue.Get(new UserJobQueueCriteria
            {
                ParentObjectId = organisationId,
                ParentObjectType = 16
            });
        }

        /// <summary>
        /// The new record starts NotStarted at 0%, not closed, under the unit of work's current
        /// user name. It is not saved here; MarkOpeningBalanceAsQueued calls SaveChanges
        /// afterwards.
        /// </summary>
        private void CreateQueuedJob(long organisationId)
        {
            var saveRepo = _unitOfWork.UserJobQueue; //This is just for simplicities sake later on
            var queuedJobForForcasting = new UserJobQueue
            {
                OrganisationId = organisationId,
                Username = _unitOfWork.CurrentUser.UserName,
                JobType = WellKnownConstants.UserQueueJobTypes.UnearnedIncomeOpeningBalance,
                ReportsProgress = true,
                PercentageComplete = 0,
                MessageText = "The unearned income calculation is now queued...",
                ParentObjectType = 16,
                ParentObjectId = organisationId,
                Status = WellKnownConstants.UserQueueJobStatus.NotStarted,
                Closed = false
            };

            saveRepo.Create(queuedJobForForcasting);
            // The organisation status becomes REQUESTED only when a new record is created, not
            // when a pending one is reused.
            _organisationService.UpdateUnearnedIncomeOpeningBalanceStatus(organisationId, WellKnownConstants.UnearnedIncomceOpeningBalanceQueue.IntialisedOpeningBalanceStateStatus.REQUESTED.ToString());
        }

        private void MarkOpeningBalanceAsQueued(long organisationId)
        {
            var queue = FindQueue(organisationId);

            if (queue != null && queue.Items != null && queue.Items.Count != 0)
            {
                // Because && binds tighter than ||, the check below reads as (neither NotStarted
                // nor InProgress) or older than 1440 minutes. For example, a Completed job two
                // hours old is replaced. An InProgress job 30 hours old (1800 minutes) is also
                // replaced, while a NotStarted job one hour old is kept.
                var queuedJobForReports = queue.Items.First();

                //if previous request has finished, erred or is more than 24 hours old, create a new queue item
                if (queuedJobForReports.Status != WellKnownConstants.UserQueueJobStatus.NotStarted && queuedJobForReports.Status != WellKnownConstants.UserQueueJobStatus.InProgress || DateTime.UtcNow.Subtract(queuedJobForReports.CreatedDate).TotalMinutes > 1440)
                {
                    DeleteQueuedJob(queuedJobForReports.Id);
                    CreateQueuedJob(organisationId);
                }
                //otherwise the previous job is still pending and recent and will be reused
            }
            else
            {
                CreateQueuedJob(organisationId);
            }
            // A single SaveChanges commits both the delete and the create. On the reuse path it is
            // still called, with nothing changed here.
            _unitOfWork.SaveChanges();
        }


        private void MarkOpeningBalanceAsStarted(long organisationId)
        {
            try
            {
                var progress = 50;
                var queue = FindQueue(organisationId);
                if (queue != null && queue.Items != null && queue.Items.Count != 0)
                {
                    var queuedJobRecord = queue.Items.First();
                    var organisation = _unitOfWork.Organisations.GetById(organisationId);
                    // Closed is left as it was, because UpdateQueuedJob forces it to false only
                    // for NotStarted.
                    UpdateQueuedJob(queuedJobRecord, WellKnownConstants.UserQueueJobStatus.InProgress, progress, $"The unearned income calculation is in progress.");
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so that the transaction step still runs.
                TraceLogger.LogException(ex);
            }

        }

        private void MarkOpeningBalanceAsComplete(long organisationId)
        {
            try
            {
                var progress = 100;
                var queue = FindQueue(organisationId);
                if (queue != null && queue.Items != null && queue.Items.Count != 0)
                {
                    var queuedJobRecord = queue.Items.First();
                    var organisation = _unitOfWork.Organisations.GetById(organisationId);
                    // Completed is the only status for which UpdateQueuedJob stamps CompletedAt
                    // with the current UTC time.
                    UpdateQueuedJob(queuedJobRecord, WellKnownConstants.UserQueueJobStatus.Completed, progress, $"The unearned income calculation is now complete. Please refresh the page.");
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }

        }

        private void MarkOpeningBalanceAsError(long organisationId)
        {
            try
            {
                var progress = 0;
                var queue = FindQueue(organisationId);
                if (queue != null && queue.Items != null && queue.Items.Count != 0)
                {
                    var queuedJobRecord = queue.Items.First();
                    var organisation = _unitOfWork.Organisations.GetById(organisationId);
                    // With Error, UpdateQueuedJob sets CompletedAt to null, so an errored job
                    // carries no completion time.
                    UpdateQueuedJob(queuedJobRecord, WellKnownConstants.UserQueueJobStatus.Error, progress, $"An error occurred with the unearned income opening balance transactions.");
                    _unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }

        }

        private void DeleteQueuedJob(long id)
        {
            // The delete is not saved here; MarkOpeningBalanceAsQueued saves it together with the
            // replacement record.
            _unitOfWork.UserJobQueue.Delete(id);
        }

        private void UpdateQueuedJob(UserJobQueue queuedJobForForcasting, WellKnownConstants.UserQueueJobStatus status, int percentComplete, string message)
        {
            // CompletedAt is written on every update: the current UTC time for Completed and null
            // for any other status.
            DateTime? completedDate = null;
            if (status == WellKnownConstants.UserQueueJobStatus.Completed)
            {
                completedDate = DateTime.UtcNow;
            }

            // The record is updated through its id with a callback, and the change is saved only
            // when the caller calls SaveChanges.
            _unitOfWork.UserJobQueue.Update(queuedJobForForcasting.Id, (jobRecordToUpdate) =>
            {
                jobRecordToUpdate.Status = status;
                jobRecordToUpdate.PercentageComplete = percentComplete;
                jobRecordToUpdate.MessageText = message;
                jobRecordToUpdate.CompletedAt = completedDate;
                // A NotStarted update reopens the record by setting Closed to false, and every
                // other status keeps the existing Closed value.
                jobRecordToUpdate.Closed = status == WellKnownConstants.UserQueueJobStatus.NotStarted ? false : jobRecordToUpdate.Closed;
            });
        }
    }
}
