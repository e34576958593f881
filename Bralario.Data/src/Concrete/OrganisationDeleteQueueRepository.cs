/*
 * Puts organisation ids on the "delete-organisation" queue as text messages and reads them back as
 * longs. Both directions go through the same named queue set.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using System.Collections.Generic;

namespace Bralario.Data.Concrete
{
    public class OrganisationDeleteQueueRepository : IOrganisationDeleteQueueRepository
    {
        private IPracticeQueueContext _queueContext;
        public OrganisationDeleteQueueRepository(IPracticeQueueContext queueContext)
        {
            _queueContext = queueContext;
        }

        public void AddMessageToQueue(long organisationId)
        {
            GetQueue().QueueMessage(organisationId.ToString());
        }

        /// <summary>
        /// The iterator is lazy: it pops one message per item asked for, so a caller that stops
        /// enumerating stops the popping. It ends at the first empty, whitespace or non-numeric
        /// message.
        /// </summary>
        public IEnumerable<long> GetMessage()
        {
            var queue = GetQueue();

            string messageString = string.Empty;

            while (true)
            {
                messageString = queue.PopMessage(true);

                if (string.IsNullOrWhiteSpace(messageString) || !(long.TryParse(messageString, out long _)))
                {
                    yield break;
                }
                else
                {
                    yield return long.Parse(messageString);
                }

                if (string.IsNullOrWhiteSpace(messageString))
                {
                    break;
                }
            }
        }

        private IQueueSet GetQueue()
        {
            return _queueContext.QueueSet("delete-organisation");
        }
    }
}
