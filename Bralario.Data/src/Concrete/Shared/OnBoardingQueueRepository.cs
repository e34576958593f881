/*
 * Holds onboarding jobs on practice queues chosen by each message's Type name from the shared
 * queue context. AddMessageToQueue writes the message's ToJsonString text and always returns true.
 */
namespace Bralario.Data.Concrete.Shared
{
    using Bralario.Data.Abstract;
    using Bralario.Data.Abstract.Shared;
    using Bralario.Data.Concrete.Jobs;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Models;
    using System;

    public class OnBoardingQueueRepository : IOnBoardingQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public OnBoardingQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public bool AddMessageToQueue(OnBoardingQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(OnBoardingQueueMessage message)
        {
            // The predicate requires the queued string to equal this message's JSON exactly, so a
            // message rebuilt with any differing field removes nothing. DequeueMessage's result is
            // returned.
            return GetQueue(message.Type.ToString()).DequeueMessage(a=>a==message.ToJsonString());
        }

        public OnBoardingQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public OnBoardingQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }
}
