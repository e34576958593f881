/*
 * Queues image jobs by type. A message goes to the practice queue named by its Type value, stored
 * as its ToJsonString text, and AddMessageToQueue always returns true.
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

    public class ImageQueueRepository : IImageQueueRepository
    {
        private IPracticeQueueContext _context;

        public ICurrentUser CurrentUser { get; set; }

        public ImageQueueRepository(IPracticeQueueContext queueContext)
        {
            _context = queueContext;
        }

        public IQueueSet GetQueue(string name)
        {
            return _context.QueueSet(name);
        }

        public bool AddMessageToQueue(ImageQueueMessage message)
        {
            GetQueue(message.Type.ToString()).QueueMessage(message.ToJsonString());
            return true;
        }

        public bool DeleteMessageFromQueue(ImageQueueMessage message)
        {
            // Deletion asks DequeueMessage for an entry exactly equal to the message's JSON, so
            // the message must serialize to the same text it had when queued. DequeueMessage's
            // result is returned.
            return GetQueue(message.Type.ToString()).DequeueMessage(a=>a==message.ToJsonString());
        }

        public ImageQueueMessage GetMessageById(string id)
        {
            throw new NotImplementedException();
        }

        public ImageQueueMessage GetMessageByQueueMessage(string id)
        {
            throw new NotImplementedException();
        }
    }

}
