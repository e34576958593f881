/*
 * Queue context that adds two named queue sets, Broadcast and TestQueue1, to IQueueContext.
 */
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IAdminQueueContext : IQueueContext
    {
        IQueueSet Broadcast { get; }

        IQueueSet TestQueue1 { get; }
    }
}
