using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Unity;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// The tests that take messages off Azurite's queues run one at a time, after the others: two
    /// pops of one queue at once can get the same message, and the second delete then fails.
    /// </summary>
    [CollectionDefinition("Storage queues, alone", DisableParallelization = true)]
    public class StorageQueuesAlone
    {
    }

    /// <summary>
    /// 006's DatabaseUnitOfWork as a background job holds it (a scope of the program's container
    /// for the worker user, over the practice database and the practice queue context on
    /// Azurite): API tasks queued while working are posted only by a save. Every task URL holds
    /// this run's id or the slug of a new organisation; the tests take all messages off the two
    /// task queues and keep theirs.
    /// </summary>
    [Collection("Storage queues, alone")]
    public class UnitOfWorkSaveTests : IDisposable
    {
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 10);
        private readonly IUnityContainer scope = PracticeDb.Scope();

        public void Dispose()
        {
            scope.Dispose();
        }

        private List<ApiTaskMessage> Posted(WellKnownConstants.JobQueueType queue, params string[] parts)
        {
            var set = scope.Resolve<IPracticeQueueContext>().QueueSet(queue.ToString());
            var taken = new List<ApiTaskMessage>();
            string message;
            while ((message = set.PopMessage()) != null)
            {
                taken.Add(JsonConvert.DeserializeObject<ApiTaskMessage>(message));
            }
            return taken.Where(t => parts.Any(t.Url.Contains)).ToList();
        }

        /// <summary>
        /// An immediate task goes out at once; the others wait for the save and are posted once
        /// each (the same URL and content text count once), with the worker's access token and the
        /// settings' API address; an organisation's task is addressed by its slug, one of an unknown
        /// organisation is dropped; a second save posts nothing again.
        /// </summary>
        [Fact]
        public void QueuedApiTasks_ArePostedOnceByTheSave()
        {
            var organisation = PracticeDb.NewOrganisation(onboard: false);
            var uow = scope.Resolve<IDatabaseUnitOfWork>();
            var url = "/Api/v2/Organisation/x/Projects/" + Run + "/Rebuild";

            uow.PostApiTaskAfterSave(url, new { organisationId = 5L, projectId = 2L });
            uow.PostApiTaskAfterSave(url, new { organisationId = 5L, projectId = 2L });
            uow.PostApiTaskAfterSave(url, new { organisationId = 5L, projectId = 3L });
            uow.PostApiTaskAfterSave(organisation.Id, "Stages/9/Recalculate", new { stageId = 9L });
            uow.PostApiTaskAfterSave(0, "Stages/" + Run + "/Recalculate", new { stageId = 9L });
            uow.PostApiTaskImmediate(organisation.Id, "invoices/PrintInvoice?invoiceId=4", null);
            uow.PostApiTaskImmediate(0, "invoices/" + Run, null);
            var immediate = Posted(WellKnownConstants.JobQueueType.PracticeQueue, Run, organisation.Slug).Single();
            Assert.Equal("http://127.0.0.1:18766/Api/v2/Organisation/" + organisation.Slug + "/invoices/PrintInvoice?invoiceId=4", immediate.Url);
            Assert.Equal("", immediate.Body);

            uow.SaveChanges();
            var posted = Posted(WellKnownConstants.JobQueueType.PracticeQueue, Run, organisation.Slug);

            Assert.Equal(new[]
            {
                "http://127.0.0.1:18766" + url,
                "http://127.0.0.1:18766" + url,
                "http://127.0.0.1:18766/Api/v2/Organisation/" + organisation.Slug + "/Stages/9/Recalculate"
            }, posted.Select(p => p.Url));
            Assert.Equal(new[] { "{\"organisationId\":5,\"projectId\":2}", "{\"organisationId\":5,\"projectId\":3}", "{\"stageId\":9}" }, posted.Select(p => p.Body));
            var token = new AccessToken();
            token.Read(posted[0].AccessToken);
            Assert.Equal(JobCurrentUser.WORKER_ROLE_USER_NAME, token.Username);
            Assert.True(token.Expires > DateTime.UtcNow.AddMonths(11));

            uow.SaveChanges();
            Assert.Empty(Posted(WellKnownConstants.JobQueueType.PracticeQueue, Run, organisation.Slug));
        }

        /// <summary>
        /// Statistics tasks go to their own queue; tasks queued while API tasks are suppressed are
        /// never posted, and those queued before suppression are dropped by the save made under it
        /// (a later save without it posts nothing).
        /// </summary>
        [Theory]
        [InlineData(false, false, WellKnownConstants.JobQueueType.ProjectStatistics, 0, 1)]
        [InlineData(false, false, WellKnownConstants.JobQueueType.GeneralApiTasks, 1, 0)]
        [InlineData(true, false, WellKnownConstants.JobQueueType.GeneralApiTasks, 0, 0)]
        [InlineData(false, true, WellKnownConstants.JobQueueType.GeneralApiTasks, 0, 0)]
        public void ApiTasks_FollowTheirQueueAndSuppression(bool suppressWhileQueuing, bool suppressAtSave, WellKnownConstants.JobQueueType type, int general, int statistics)
        {
            var uow = scope.Resolve<IDatabaseUnitOfWork>();
            var part = "/Statistics/" + Run + "/" + type + suppressWhileQueuing + suppressAtSave;

            uow.SuppressAPITasks = suppressWhileQueuing;
            uow.PostApiTaskAfterSave(part, new { organisationId = 5L }, type);
            uow.SuppressAPITasks = suppressAtSave;
            uow.SaveChanges();
            uow.SuppressAPITasks = false;
            uow.SaveChanges();

            Assert.Equal(general, Posted(WellKnownConstants.JobQueueType.PracticeQueue, part).Count);
            Assert.Equal(statistics, Posted(WellKnownConstants.JobQueueType.Statistics, part).Count);
        }
    }
}
