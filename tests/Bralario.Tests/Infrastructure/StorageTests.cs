/*
 * Runs the blob, queue and table contexts against local development storage. Each test names what
 * it writes with Run, a per-run prefix, so separate runs never collide and cleanup can remove
 * everything by prefix, by queue name or by partition.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Bralario.Data.Concrete;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Infrastructure
{
    /// <summary>
    /// Blob, queue and table storage through the data part's contexts over 020's storage classes,
    /// against Azurite on 127.0.0.1 (StorageConnectionString = UseDevelopmentStorage=true).
    /// </summary>
    [Collection("Storage queues, alone")]
    public class StorageTests
    {
        /// <summary>
        /// Twelve lower-case hex characters from a new Guid, fixed for the whole run; queue names
        /// include it, and those names must be lower case.
        /// </summary>
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 12);

        [Fact]
        public void TemplateFile_IsUploadedDownloadedAndSharedByALink()
        {
            var set = new PracticeBlobContext().TemplateFileSet(1);
            var bytes = Encoding.UTF8.GetBytes("template body " + Run);
            var name = Run + "-letter.docx";

            // The first name is the file's display name and the second the blob name it is stored
            // under, which comes back as UniqueName.
            var details = set.UploadFromBytes("letter.docx", name, bytes, "application/msword");
            Assert.Equal(name, details.UniqueName);
            Assert.Equal(bytes.Length, details.Size);
            Assert.Equal("template", details.BlobContainerName);
            Assert.Equal("application/msword", set.GetFileType(name));

            var download = new MemoryStream();
            set.DownloadToStream(name, download);
            Assert.Equal(bytes, download.ToArray());
            using (var web = new WebClient())
            {
                // The shared link must work with no credentials, fetched here with a plain web
                // client.
                Assert.Equal(bytes, web.DownloadData(set.GetSharedUrl(name)));
            }
            // StartsWith lists blob names by prefix.
            Assert.Contains(name, set.StartsWith(Run + "-"));

            // Removes everything this run uploaded.
            set.DeleteByPrefix(Run + "-");
            Assert.False(set.Exist(name));
        }

        [Fact]
        public void QueuedMessages_AreTakenInOrderAndARejectedOneStays()
        {
            var queues = new PracticeQueueContext(new AzureRM());
            var name = "tinfra" + Run;
            var queue = queues.QueueSet(name);
            // The queue name is treated without regard to case, and the very same queue object is
            // returned.
            Assert.Same(queue, queues.QueueSet(name.ToUpper()));

            queue.QueueMessage("first");
            queue.QueueMessage("second");
            // Peek leaves the message in place, so the count is still 2.
            Assert.Equal("first", queue.PeekMessage());
            Assert.Equal(2, queue.TotalMessage());

            string taken = null;
            Assert.True(queue.DequeueMessage(m => { taken = m; return true; }));
            Assert.Equal("first", taken);
            // A false result still counts as a dequeue but leaves the message in the queue, so one
            // remains.
            Assert.True(queue.DequeueMessage(m => false));
            Assert.Equal(1, queue.TotalMessage());
            // Although one message is still counted, straight after the rejection Pop returns null
            // and Dequeue returns false.
            Assert.Null(queue.PopMessage());
            Assert.False(queue.DequeueMessage(m => true));
            queues.TestingOnlyDeleteQueue(name);
        }

        /// <summary>
        /// A user's notifications (partitioned by user name, newest first) are read a page at a
        /// time by the cursor each page returns, and deleted together.
        /// </summary>
        [Fact]
        public void Notifications_ArePagedNewestFirstByCursorAndDeletedPerUser()
        {
            var tables = new TableUnitOfWork(null);
            var user = "user-" + Run;
            foreach (var organisationId in new long[] { 1, 2, 3 })
            {
                tables.Notifications.Add(new Notification { Username = user, OrganisationId = organisationId });
            }

            // A page of two, newest first, holds organisations 3 then 2; NextId is the cursor for
            // the next page, which holds only 1.
            var first = tables.Notifications.Get(user, null, 2);
            Assert.Equal(new long[] { 3, 2 }, first.Items.Select(n => n.OrganisationId));
            Assert.All(first.Items, n => Assert.Equal(user, n.PartitionKey));
            Assert.True(first.HasNext);
            var second = tables.Notifications.Get(user, first.NextId, 2);
            Assert.Equal(new long[] { 1 }, second.Items.Select(n => n.OrganisationId));

            tables.Notifications.DeleteAll(user);
            // After DeleteAll even a page of ten is empty.
            Assert.Empty(tables.Notifications.Get(user, null, 10).Items);
        }

        /// <summary>
        /// Template file rows get their keys from the creator the context registers (template id,
        /// organisation id) and are found again by their unique id.
        /// </summary>
        [Fact]
        public void TemplateFileRows_TakeTheRegisteredKeysAndAreFoundByUniqueId()
        {
            var tables = new PracticeTableContext();
            // Create applies the given setter to the row's fields, and the registered creator then
            // derives the keys from them.
            var row = tables.TemplateFileSet.Create(r => { r.TemplateId = Run; r.OrganisationId = 7; r.FileName = "a.docx"; });

            Assert.Equal(Run, row.PartitionKey);
            // The RowKey starts with the organisation id and an underscore; the rest is not fixed
            // by the test.
            Assert.StartsWith("7_", row.RowKey);
            Assert.Equal("a.docx", tables.TemplateFileSet.FindByUniqueId(row.UniqueID).FileName);
            Assert.Single(tables.TemplateFileSet.GetAllOfPartition(Run));

            tables.TemplateFileSet.Delete(row);
            // Once the row is deleted, Find by both keys returns null.
            Assert.Null(tables.TemplateFileSet.Find(row.PartitionKey, row.RowKey));
        }
    }
}
