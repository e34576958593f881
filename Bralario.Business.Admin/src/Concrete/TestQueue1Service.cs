/*
 * Puts messages on a test queue and records the most recently processed one in the worker-role
 * audit table. Run and Pulse enqueue the current local date as a long date string. Pulse and
 * ProcessAllMessages then drain the queue, upserting one audit entity per type and key so that
 * each message overwrites the last. Count reports how many messages are queued.
 */
using System;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;


namespace Bralario.Business.Admin.Concrete
{
    public class TestQueue1Service : ITestQueue1Service
    {
        private readonly IAdminTableContext _table;
        private readonly IAdminQueueContext _queue;

        public TestQueue1Service(IAdminTableContext table, IAdminQueueContext queue)
        {
            _table = table;
            _queue = queue;
        }

        /// <summary>
        /// Only enqueues; nothing is processed until Pulse or ProcessAllMessages drains the queue.
        /// </summary>
        public void Run()
        {
            _queue.TestQueue1.QueueMessage(DateTime.Now.ToLongDateString());
        }

        public void Pulse()
        {
            _queue.TestQueue1.QueueMessage(DateTime.Now.ToLongDateString());
            var keepWorking = true;
            // The handler always returns true, so the loop ends only when DequeueMessage itself
            // returns false.
            while (keepWorking)
            {
                keepWorking = _queue.TestQueue1.DequeueMessage(m =>
                {
                    var Key = "Pulse";
                    var Type = "DIAGNOSTICS";

                    // Find followed by Create or Update acts as an upsert on ("DIAGNOSTICS",
                    // "Pulse"), giving a single row whose Message and Date follow the latest
                    // message. On update, Name, Duration and FormattedDate keep the values they
                    // got on creation.
                    var audit = _table.WorkerRoleAuditSet.Find(Type, Key);
                    if (audit == null)
                        _table.WorkerRoleAuditSet.Create(newAudit =>
                        {
                            newAudit.Key = Key;
                            newAudit.Type = Type;
                            newAudit.Message = m;
                            newAudit.Name = "Pulse";
                            newAudit.IsError = false;
                            newAudit.Duration = 10;
                            newAudit.Date = DateTime.UtcNow;
                            // A 14-digit UTC timestamp running from year to second, built
                            // separately from Date.
                            newAudit.FormattedDate = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                        });
                    else
                    {
                        audit.Message = m;
                        audit.Date = DateTime.UtcNow;
                        _table.WorkerRoleAuditSet.Update(audit);
                    }

                    return true;
                });
            }
        }

        public void ProcessAllMessages()
        {
            var keepWorking = true;
            while (keepWorking)
            {
                // Same upsert pattern as Pulse, but on the ("TEST", "TestQueueMessage1") row, with
                // no message queued first.
                keepWorking = _queue.TestQueue1.DequeueMessage(m =>
                {
                    var Key = "TestQueueMessage1";
                    var Type = "TEST";

                    var audit = _table.WorkerRoleAuditSet.Find(Type, Key);
                    if (audit == null)
                        _table.WorkerRoleAuditSet.Create(newAudit =>
                        {
                            newAudit.Key = Key;
                            newAudit.Type = Type;
                            newAudit.Message = m;
                            newAudit.Name = "Test Queue 1 ";
                            newAudit.IsError = false;
                            newAudit.Duration = 10;
                            newAudit.Date = DateTime.UtcNow;
                            newAudit.FormattedDate = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                        });
                    else
                    {
                        audit.Message = m;
                        audit.Date = DateTime.UtcNow;
                        _table.WorkerRoleAuditSet.Update(audit);
                    }

                    return true;
                });
            }
        }

        public int Count()
        {
            // A null count from the queue is reported as 0.
            return _queue.TestQueue1.TotalMessage() ?? 0;
        }
    }
}
