/*
 * Gives admin code two named queues, each obtained by calling the base QueueContext's QueueSet
 * with a fixed queue name; the base is built from an IAzureRM and two connection setting names.
 */
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.Queue;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class AdminQueueContext : QueueContext, IAdminQueueContext
    {
        public AdminQueueContext(IAzureRM azureRM)
            : base(azureRM, "StorageConnectionString", "ESBConnectionString")
        {

        }

        /// <summary>
        /// Each read calls QueueSet again with the name; whether a cached set comes back is decided
        /// in QueueContext.
        /// </summary>
        public IQueueSet TestQueue1
        {
            get
            {
                return QueueSet("testqueue1");
            }
        }

        public IQueueSet Broadcast
        {
            get
            {
                return QueueSet("BroadcastMessage");
            }
        }
    }
}
