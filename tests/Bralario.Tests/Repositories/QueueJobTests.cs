using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Tests.Integrations;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// 006's job queues as the container hands them out, on Azurite's queues.
    /// </summary>
    [Collection("Storage queues, alone")]
    public class QueueJobTests
    {
        /// <summary>
        /// Rate recalculations queued by the rate screens are taken off in order by the worker; a
        /// message it cannot read or fails on is skipped and the rest are still processed.
        /// </summary>
        [Fact]
        public void RateRecalculations_AreProcessedInOrderSkippingBadOnes()
        {
            var queue = IntegKit.Resolve<IRateQueueRepository>();
            var raw = IntegKit.Resolve<IPracticeQueueContext>().QueueSet(WellKnownConstants.JobQueueType.RateRecalculate.ToString());
            queue.ProcessRecalculateQueue(m => { });

            queue.AddRecalculateMessageToQueue(new RateRecalculateMessage { OrganisationId = 5, RateId = 1 });
            raw.QueueMessage("{not json");
            queue.AddRecalculateMessageToQueue(new RateRecalculateMessage { OrganisationId = 5, RateId = 2 });
            queue.AddRecalculateMessageToQueue(new RateRecalculateMessage { OrganisationId = 5, RateId = 3, RateVariationId = 9 });

            var seen = new List<string>();
            queue.ProcessRecalculateQueue(m =>
            {
                seen.Add(m.RateId + "/" + m.RateVariationId);
                if (m.RateId == 2)
                {
                    throw new KeyNotFoundException();
                }
            });

            Assert.Equal(new[] { "1/0", "2/0", "3/9" }, seen);
            Assert.Null(raw.PeekMessage());
        }
    }
}
