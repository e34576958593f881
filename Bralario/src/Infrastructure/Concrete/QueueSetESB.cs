/*
 * Adapts one Azure Service Bus queue to IQueueSet, using a MessageSender and a MessageReceiver
 * built from the connection string and a full queue name. The full name is the partial name
 * prefixed by the UniqueEnvName setting, with the host name added on developer or unset
 * environments. The constructor asks IAzureRM to verify the queue before connecting. Sends stamp a
 * MessageId derived from the content, which QueueContainsMessage recomputes and matches against
 * every peeked message. Receives use peek-lock and complete each message right after reading it.
 */
using System;
using Microsoft.Azure.ServiceBus;
using Microsoft.Azure.ServiceBus.Core;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Bralario.Infrastructure.Abstract;
using System.Threading.Tasks;
using System.Net;
using System.Web.UI;
using Newtonsoft.Json;
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using System.Runtime.CompilerServices;
using Microsoft.WindowsAzure.Storage.Queue;

namespace Bralario.Infrastructure.Concrete
{
    public class QueueSetESB : IQueueSet
    {
        private QueueClient _queueClient;
        /// <summary>
        /// Static and filled by the first instance only. Later instances reuse the stored value, so
        /// they do not reread the ServiceBusName setting.
        /// </summary>
        private static string _usedServiceBusNamepace;
        private readonly MessageReceiver _receiver;
        private readonly MessageSender _sender;
        private IAzureRM _azureRM;
        private string _queueName;
        private static readonly int MIN_WAIT = 2;
        private static readonly int MIN_WAIT_DEBUG = 20;
        private static readonly int PEEK_BATCH_SIZE = 100;
        /// <summary>
        /// Holds MIN_WAIT_DEBUG (20 s) in debug mode and MIN_WAIT (2 s) otherwise. It is the floor
        /// for PopMessage(int), and the wait for PopMessage(true) in debug mode.
        /// </summary>
        private int _minWaitForQueueSecsDebugSupported;
        private int _minWaitForQueueSecsNonDebug;

        public QueueSetESB(IAzureRM azureRM, string connectionString, string queuePartialNM)
        {

            MeasureDuration measureDurationAllBase = new MeasureDuration("QueueSetESB partialName:" + queuePartialNM);
            _azureRM = azureRM;
            if (WellKnownConfig.OnDebugMode)
            {
                _minWaitForQueueSecsDebugSupported = MIN_WAIT_DEBUG;
            }
            else
            {
                _minWaitForQueueSecsDebugSupported = MIN_WAIT;
            }
            _minWaitForQueueSecsNonDebug = MIN_WAIT;

            measureDurationAllBase.ProgressMs("Set min wait");

            if (string.IsNullOrEmpty(_usedServiceBusNamepace))
            {
                _usedServiceBusNamepace = GetServiceBusNamespace();

            }
            _queueName = GetFullQueueName(queuePartialNM);
            measureDurationAllBase.ProgressMs("Get full queue name");
            TraceLogger.LogTrace("Connecting to queue " + _queueName);

            // The queue is verified before any receiver or sender is created.
            azureRM.VerifyQueueExists(_usedServiceBusNamepace, _queueName);

            measureDurationAllBase.ProgressMs("Verify Queue exists");

            _receiver = new MessageReceiver(connectionString, _queueName);
            measureDurationAllBase.ProgressMs("New Receiver");
            // With PrefetchCount 0, each ReceiveAsync fetches and locks only the message it
            // returns, so no extra messages sit locked in a local buffer.
            _receiver.PrefetchCount = 0;

            _sender = new MessageSender(connectionString, _queueName);
            measureDurationAllBase.ProgressMs("New Sender");

            measureDurationAllBase.StopMs();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void QueueMessage(string content)
        {

            var message = new Message();
            message.Body = Encoding.UTF8.GetBytes(content);
            // The MessageId is derived from the content, so QueueContainsMessage can find this
            // message by recomputing the same id. Identical contents get identical ids.
            message.MessageId = CreateMessageIdContent(content);
            AsyncHelpers.RunSync(() => _sender.SendAsync(message));
            
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PopMessage(bool longTimeOutOnDebug = false)
        {
            int waitTimeout = _minWaitForQueueSecsNonDebug;
            if (WellKnownConfig.OnDebugMode && longTimeOutOnDebug)
            {
                waitTimeout = _minWaitForQueueSecsDebugSupported;
            }
            try
            {
                var message = Task.Run(async () => await _receiver.ReceiveAsync(new
                    TimeSpan(0, 0, waitTimeout))).Result;
                if (message != null) 
                {
                    // Completing right after receive removes the message before the caller
                    // processes it. If the caller then fails, the message is gone; it is not
                    // redelivered after a lock expiry.
                    AsyncHelpers.RunSync(() => _receiver.CompleteAsync(message.SystemProperties.LockToken));
                    return Encoding.UTF8.GetString(message.Body);
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                TraceLogger.LogTrace("PopMessage " + e.GetType().ToString() + " message " + e.Message);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PopMessage(int timeoutSeconds)
        {
            if (timeoutSeconds < _minWaitForQueueSecsDebugSupported)
            {
                timeoutSeconds = _minWaitForQueueSecsDebugSupported;
            }

            try
            {
                var message = Task.Run(async () => await _receiver.ReceiveAsync(new
                    TimeSpan(0, 0, timeoutSeconds))).Result;
                if (message != null)
                {
                    AsyncHelpers.RunSync(() => _receiver.CompleteAsync(message.SystemProperties.LockToken));
                    return Encoding.UTF8.GetString(message.Body);
                }
            }
            catch (Exception e)
            {

                TraceLogger.LogException(e);
                TraceLogger.LogTrace("PopMessage " + e.GetType().ToString() + " message " + e.Message);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PeekMessage(int timeoutSeconds)
        {
            try
            {
                var message =
                    Task.Run(async () => await _receiver.PeekBySequenceNumberAsync(0)).Result;
                if (message != null)
                {
                    return Encoding.UTF8.GetString(message.Body);
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);

            }
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string PeekMessage()
        {
            try
            {
                var message = Task.Run(async () => await _receiver.PeekBySequenceNumberAsync(0)).Result;
                if (message != null)
                {
                    return Encoding.UTF8.GetString(message.Body);
                }
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool QueueContainsMessage(string message)
        {
            MeasureDuration measureDuration = new MeasureDuration("QueueSetESB - QueueContainsMessage - ");
            bool containsMessage = false;
            try
            {
                var allMessages = new List<Microsoft.Azure.ServiceBus.Message>();

                long sequenceNumber = 0;
                do
                {
                    var peekedMessages = Task.Run(async () => await _receiver.PeekBySequenceNumberAsync(sequenceNumber,PEEK_BATCH_SIZE)).Result;
                    measureDuration.ProgressMs(string.Format("Loaded message batch for sequence number {0}  - Messages in batch: {1}", sequenceNumber, peekedMessages.Count));
                    if (peekedMessages.Count > 0)
                    {
                        allMessages.AddRange(peekedMessages);
                        // Continues from one past the last sequence number seen, and a batch
                        // shorter than PEEK_BATCH_SIZE ends the loop. For example, batches of 100
                        // then 37 stop after the second call with 137 messages collected.
                        sequenceNumber = allMessages.LastOrDefault().SystemProperties.SequenceNumber + 1;
                        if (peekedMessages.Count < PEEK_BATCH_SIZE)
                            break;
                    }
                    else break;
                } while (true);


                string messageContent = CreateMessageIdContent(message);
                measureDuration.ProgressMs("Checking if queue contains message '" + messageContent +"'");
                containsMessage = allMessages.Any(m => m.MessageId.Equals(messageContent));
                measureDuration.ProgressMs(string.Format("Messages in queue: {0}  - Does queue contain message: {1}", allMessages.Count, containsMessage));
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
            }
            measureDuration.StopMs();
            return containsMessage;
        }

        /// <summary>
        /// Examples: UniqueEnvName "developer1" on host "box" with queueName "orders" gives
        /// "developer1_box_orders"; "prod" gives "prod_orders"; an unset value gives "_box_orders".
        /// Sending, receiving and deletion all use this name, so it must come out the same for a
        /// given environment and host.
        /// </summary>
        public static string GetFullQueueName(string queueName)
        {
            string uniqueEnvName = ConfigurationManager.AppSettings["UniqueEnvName"];
            if (string.IsNullOrEmpty(uniqueEnvName) || uniqueEnvName.Contains("developer"))
            {
                uniqueEnvName = uniqueEnvName + "_" + Dns.GetHostName();
            }
            uniqueEnvName = uniqueEnvName + "_" + queueName;
            return uniqueEnvName;
        }
        /// <summary>
        /// Only a missing setting throws; an empty value is returned as it is.
        /// </summary>
        public static string GetServiceBusNamespace()
        {
            string serviceBusNamespace = ConfigurationManager.AppSettings["ServiceBusName"];
            if (serviceBusNamespace != null)
            {
                TraceLogger.LogTrace("Service bus " + serviceBusNamespace);
                return serviceBusNamespace;
            }

            throw new Exception("No service bus name");
        }

        /// <summary>
        /// Takes the first 30 characters (all of them if the content is shorter) and appends
        /// content.CreateHash(). A null content throws on Length.
        /// </summary>
        private string CreateMessageIdContent(string content)
        {
            return content.Substring(0, Math.Min(content.Length, 30)) + content.CreateHash();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void UpdateMessage(string content)
        {
            throw new Exception("Not Implemented");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool DequeueMessage(Func<string, bool> onDequeued)
        {
            var message = AsyncHelpers.RunSync(() => _receiver.ReceiveAsync());
            if (message == null) return false;
            var payLoad = Encoding.UTF8.GetString(message.Body);
            var onDequeueOk = onDequeued.Invoke(payLoad);

            if (onDequeueOk)
            {
                AsyncHelpers.RunSync(() => _receiver.CompleteAsync(message.SystemProperties.LockToken));
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public int? TotalMessage()
        {
            // Casts the count from IAzureRM to int, so this method never returns null despite its
            // nullable return type.
            return (int)_azureRM.GetQueueMessageCount(_usedServiceBusNamepace, _queueName);
        }
    }
}
