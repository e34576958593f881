/*
 * Checks, creates, deletes and counts queues through a ManagementClient. Each public method builds
 * its own client, runs the asynchronous calls through AsyncHelpers.RunSync, and closes the client
 * in a finally block, so no client outlives a call. The serviceBusNamespace argument is used only
 * in a trace message.
 */
using System.Configuration;
using Microsoft.Azure.ServiceBus.Management;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Manages the service-bus queues through the management API of the namespace that the
    /// "ESBConnectionString" connection string points at.
    /// </summary>
    public class AzureRM : IAzureRM
    {
        private const string ConnectionStringName = "ESBConnectionString";

        private static ManagementClient CreateClient()
        {
            // If the named connection string is absent from configuration, the indexer returns
            // null and this line throws.
            return new ManagementClient(ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString);
        }

        public void VerifyQueueExists(string serviceBusNamespace, string queueName)
        {
            var client = CreateClient();
            try
            {
                // Creates the queue with default settings only when it is absent, so repeated
                // calls leave an existing queue untouched.
                if (!AsyncHelpers.RunSync(() => client.QueueExistsAsync(queueName)))
                {
                    TraceLogger.LogTrace($"Creating queue {queueName} in {serviceBusNamespace}");
                    AsyncHelpers.RunSync(() => client.CreateQueueAsync(queueName));
                }
            }
            finally
            {
                AsyncHelpers.RunSync(() => client.CloseAsync());
            }
        }

        public void DeleteQueue(string serviceBusNamespace, string queueName)
        {
            var client = CreateClient();
            try
            {
                // The existence check turns a missing queue into a no-op instead of an error.
                if (AsyncHelpers.RunSync(() => client.QueueExistsAsync(queueName)))
                {
                    AsyncHelpers.RunSync(() => client.DeleteQueueAsync(queueName));
                }
            }
            finally
            {
                AsyncHelpers.RunSync(() => client.CloseAsync());
            }
        }

        /// <summary>
        /// Active messages only; dead-lettered and scheduled ones are not counted.
        /// </summary>
        public long GetQueueMessageCount(string serviceBusNamespace, string queueName)
        {
            var client = CreateClient();
            try
            {
                var info = AsyncHelpers.RunSync(() => client.GetQueueRuntimeInfoAsync(queueName));
                // A missing queue makes the runtime-info call throw; the finally block still
                // closes the client.
                return info.MessageCountDetails.ActiveMessageCount;
            }
            finally
            {
                AsyncHelpers.RunSync(() => client.CloseAsync());
            }
        }
    }
}
