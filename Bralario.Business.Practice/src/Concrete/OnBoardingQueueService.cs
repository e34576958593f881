/*
 * Feeds onboarding work through a named queue. Messages are added through the repository and later
 * drained by ProcessQueue, which pops each raw message, deserializes it from JSON and passes it to
 * ProcessQueueItem. ProcessQueueItem runs onboarding for the message's organisation and then
 * queues a resourcing calculation for it. A failure in one message is logged and skipped so the
 * rest of the queue still drains, and ProcessAllQueues returns the messages that succeeded.
 */
using Newtonsoft.Json;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Logging;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class OnBoardingQueueService : IOnBoardingQueueService
    {
        private IOnBoardingService _onBoardingService;
        private IOnBoardingQueueRepository _repository;
        private IResourcingCalculationQueueService _resourcingCalculationQueueService;
        public OnBoardingQueueService(IOnBoardingService OnBoardingService, IResourcingCalculationQueueService resourcingCalculationQueueService, IOnBoardingQueueRepository repository)
        {
            _resourcingCalculationQueueService = resourcingCalculationQueueService;
            _onBoardingService = OnBoardingService;
            _repository = repository;
        }

        public bool AddOnBoardingMessageToQueue(OnBoardingQueueMessage message)
        {
            return _repository.AddMessageToQueue(message);
        }

        /// <summary>
        /// Returns the repository queue's TotalMessage value, which the return type allows to be
        /// null.
        /// </summary>
        public int? GetMessageCount(string name)
        {
            var allQueues = _repository.GetQueue(name);

            return allQueues.TotalMessage();
        }

        /// <summary>
        /// Runs a single message directly, without the queue. Exceptions are logged and swallowed,
        /// and the same message object is returned either way, so the return value does not show
        /// whether processing succeeded.
        /// </summary>
        public OnBoardingQueueMessage ProcessQueueForDebug(OnBoardingQueueMessage queueMessageItem)
        {
            try
            {
                Trace.TraceInformation(string.Format("Processing OnBoarding Queue - {0}", queueMessageItem.Type.ToString()));
                ProcessQueueItem(queueMessageItem);
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                new SynergyLogger(typeof(string)).Error(ex.Message);
            }

            return queueMessageItem;
        }

        /// <summary>
        /// Drains only the onboarding queue, found by the enum value's name. An exception escaping
        /// ProcessQueue is logged, and the method then returns an empty list because no messages
        /// were added yet.
        /// </summary>
        public List<OnBoardingQueueMessage> ProcessAllQueues()
        {

            try
            {
                List<OnBoardingQueueMessage> messages = new List<OnBoardingQueueMessage>();
                try
                {
                    var processedMessages = ProcessQueue(WellKnownConstants.JobQueueType.OnBoarding.ToString());
                    if (processedMessages != null && processedMessages.Count() > 0)
                    {
                        messages.AddRange(processedMessages);
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    Trace.TraceError("There was an error processing the OnBoarding Queue");
                    Trace.TraceError(string.Format("Error was: {0}", ex.Message));
                }

                return messages;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                Trace.TraceError(ex.Message);
                throw ex;
            }
        }

        public List<OnBoardingQueueMessage> ProcessQueue(string name)
        {
            // The name is lower-cased before lookup, so the enum name from ProcessAllQueues and
            // any other casing reach the same queue.
            var queue = _repository.GetQueue(name.ToLower());
            List<OnBoardingQueueMessage> queueMessages = new List<OnBoardingQueueMessage>();
            // The first pop passes true and every later pop passes false; the loop ends at the
            // first null or empty message.
            string message = queue.PopMessage(true);
            while (!string.IsNullOrEmpty(message))
            {
                Trace.TraceInformation(string.Format("Processing Message {0}", message));
                OnBoardingQueueMessage queueMessageItem = null;
                try
                {
                    queueMessageItem = JsonConvert.DeserializeObject<OnBoardingQueueMessage>(message);
                    Trace.TraceInformation(string.Format("Processing OnBoarding Queue - {0}", queueMessageItem.Type.ToString()));
                    ProcessQueueItem(queueMessageItem);
                    queueMessages.Add(queueMessageItem);
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    Trace.TraceError(string.Format("Error Has Occured: {0}", ex.Message));
                    new SynergyLogger(typeof(string)).Error(ex.Message);
                }
                // The next message is popped whether or not this one threw, so a bad message is
                // logged and skipped and never added to the returned list.
                message = queue.PopMessage(false);
            }
            // Messages processed without an exception are added to this list and returned to the
            // caller.
            return queueMessages;
        }


        /// <summary>
        /// Sends a new, empty OnBoard request, with only OrganisationId taken from the message. The
        /// resourcing calculation is queued whatever the onboarding result is, and that result is
        /// then returned.
        /// </summary>
        public bool ProcessQueueItem(OnBoardingQueueMessage message)
        {
            OnBoard requestObject = new OnBoard();
            var success = _onBoardingService.OnBoardAsync(message.OrganisationId, requestObject);
            _resourcingCalculationQueueService.CalculateResourcingOnBoarding(message.OrganisationId);
            return success;
        }

    }
}
