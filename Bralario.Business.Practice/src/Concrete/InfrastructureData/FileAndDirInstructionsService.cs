/*
 * Stores FileAndDirInstructions as JSON messages on a queue kept for each organisation and office
 * pair. PushInstructions serializes the instructions and enqueues them, and PopInstructions takes
 * the next message and deserializes it. Both look up the queue by name through the queue context
 * on every call.
 */
using Newtonsoft.Json;
using Bralario.Business.Common.Models;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Concrete.InfrastructureData
{
    public class FileAndDirInstructionsService : IFileAndDirInstructionsService
    {
        private IPracticeQueueContext _context;
        private IDatabaseUnitOfWork _unitOfWork;

        public FileAndDirInstructionsService(IDatabaseUnitOfWork unitOfWork, IPracticeQueueContext queueContext) 
        {
            _unitOfWork = unitOfWork;

            _context = queueContext;
        }

        public IQueueSet GetQueue(long organisationId, long officeId)
        {
            var queueName = GetQueueName(organisationId, officeId);

            var queueList = _context.QueueSet(queueName);

            return queueList;
        }

        /// <summary>
        /// The name is the IO_QUEUE_KEY constant followed by the two ids joined by an underscore;
        /// for example, organisation 12 and office 3 give the constant plus 12_3.
        /// </summary>
        private string GetQueueName(long organisationId, long officeID)
        {
            return WellKnownConstants.IO_QUEUE_KEY + organisationId + "_" + officeID;
        }

        public void PushInstructions(long organisationId, long officeId, FileAndDirInstructions instructions)
        {
            string instructionsString = JsonConvert.SerializeObject(instructions);
            GetQueue(organisationId, officeId).QueueMessage(instructionsString);
        }

        public FileAndDirInstructions PopInstructions(long organisationId, long officeId)
        {
            var queue = GetQueue(organisationId, officeId);

            string messageInfo = queue.PopMessage(false);

            // A null message gives back null instead of a deserialized object, so callers must
            // check for it.
            if (messageInfo == null)
            {
                return null;
            }

            var doc = JsonConvert.DeserializeObject<FileAndDirInstructions>(messageInfo);

            return doc;
        }

    }
}
