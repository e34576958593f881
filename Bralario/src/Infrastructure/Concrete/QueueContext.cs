/*
 * Hands out IQueueSet instances by queue name, choosing at construction between Azure storage
 * queues and Service Bus queues. The choice depends on ForceStorageQueue and on whether the ESB
 * connection string is empty. Created sets are cached by lower-cased name: storage-queue sets go
 * in a per-instance dictionary, and Service Bus sets go in a static dictionary shared by every
 * QueueContext. GetContainers picks the cache that matches the mode, and a static lock guards each
 * lookup and insert.
 */
using Nito.AsyncEx;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Queue;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{

    public class QueueContext : IQueueContext
    {
        /// <summary>
        /// Static and read only in the constructor, so setting it changes contexts built afterwards
        /// and leaves existing ones as they are.
        /// </summary>
        public static bool ForceStorageQueue = false;
        /// <summary>
        /// Static, so Service Bus queue sets outlive any one context. Because entries are keyed by
        /// name only, a later context gets the set created by an earlier one.
        /// </summary>
        private static Dictionary<string, IQueueSet> _esbContainers = new Dictionary<string, IQueueSet>();
        private readonly CloudQueueClient _queueClient;       
        private Dictionary<string, IQueueSet> _containers;
        private static object staticLock = new object();
        private string _esbConnectString;
        private IAzureRM _azureRM;
        private bool _isESB;

        private Dictionary<string, IQueueSet> GetContainers()
        {
            if (!_isESB)
            {
                return _containers;
            }
            return _esbContainers;
        }

        public QueueContext(IAzureRM azureRM, string nameOfConnectionString, string nameOfESBConnectionString)
        {
            _containers = new Dictionary<string, IQueueSet>();

            // The ESB connection string entry is read whenever ForceStorageQueue is false, so it
            // must be present in configuration even when storage queues end up being used.
            if (ForceStorageQueue || string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings[nameOfESBConnectionString].ConnectionString))
            {
                TraceLogger.LogTrace("Using storage queues");

                var account = CloudStorageAccount.Parse(ConfigurationManager.ConnectionStrings[nameOfConnectionString].ConnectionString);
                _queueClient = account.CreateCloudQueueClient();
                _isESB = false;
            }
            else
            {
                TraceLogger.LogTraceOnce("Using ESB queues");

                _esbConnectString = ConfigurationManager.ConnectionStrings[nameOfESBConnectionString].ConnectionString;
                _isESB = true;
            }           
            _azureRM = azureRM;
        }

        /// <summary>
        /// Two locks apply here: the Synchronized attribute locks the instance, and the static lock
        /// also serialises access across instances, which the shared Service Bus cache needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IQueueSet QueueSet(string containerName)
        {
            lock (staticLock)
            {                
                // Names are lower-cased before caching, so "Orders" and "orders" return the same
                // set.
                var lowerCaseContainerName = containerName.ToLower();

                if (GetContainers().Keys.Contains(lowerCaseContainerName))
                {
                    return GetContainers()[lowerCaseContainerName];
                }
                IQueueSet set;
                if (!_isESB)
                {
                    set = new QueueSet(_queueClient, lowerCaseContainerName);
                }
                else
                {
                    set = new QueueSetESB(_azureRM, _esbConnectString, lowerCaseContainerName);
                }
                GetContainers().Add(lowerCaseContainerName, set);
                return set;
            }


        }

        public ICurrentUser CurrentUser { get; set; }

        /// <summary>
        /// In storage mode, delete errors are logged and swallowed. In Service Bus mode, the name
        /// is expanded with the environment prefix and deletion goes through IAzureRM with no
        /// catch, so its exceptions reach the caller.
        /// </summary>
        public void TestingOnlyDeleteQueue(string queueName)
        {
            if (!_isESB)
            {
                try
                {
                    var lowerCaseContainerName = queueName.ToLower();
                    var _queue = _queueClient.GetQueueReference(lowerCaseContainerName);
                    AsyncContext.Run(() => _queue.DeleteIfExistsAsync());
                }
                catch (Exception)
                {
                    TraceLogger.LogTrace("Error deleteing queue");
                }
            }
            else
            {
                var fullQueueNameForDelete = QueueSetESB.GetFullQueueName(queueName);
                TraceLogger.LogTrace("fullQueueNameForDelete  " + queueName);
                var serviceBusNamespaceForDelete = QueueSetESB.GetServiceBusNamespace();
                _azureRM.DeleteQueue(serviceBusNamespaceForDelete, fullQueueNameForDelete);
            }


        }


        public void Dispose()
        {
        }

        

    }


}
