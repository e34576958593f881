namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// Management of service-bus queues: existence, removal and message counts.
    /// </summary>
    public interface IAzureRM
    {
        /// <summary>
        /// Creates the queue when it does not exist yet.
        /// </summary>
        void VerifyQueueExists(string serviceBusNamespace, string queueName);
        void DeleteQueue(string serviceBusNamespace, string queueName);
        long GetQueueMessageCount(string serviceBusNamespace, string queueName);
    }
}
