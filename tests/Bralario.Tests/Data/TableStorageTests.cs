using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Concrete;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using Xunit;

namespace Bralario.Tests.Data
{
    /// <summary>
    /// 006's table-storage repositories, as the services reach them through TableUnitOfWork,
    /// against Azurite on 127.0.0.1 (StorageConnectionString = UseDevelopmentStorage=true). Each
    /// test writes under names and ids of its own run.
    /// </summary>
    public class TableStorageTests
    {
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 10);
        private static readonly long Org = DateTime.UtcNow.Ticks % 1000000000;

        /// <summary>
        /// Project audits are listed per project (organisation and project partition), newest
        /// first; another project's entries stay out.
        /// </summary>
        [Fact]
        public void ProjectAudits_AreListedPerProjectNewestFirst()
        {
            var tables = new TableUnitOfWork(null);
            tables.ProjectAudits.Add(Org, 1, "ann", "Ann Lee", "Project created");
            tables.ProjectAudits.Add(Org, 2, "ann", "Ann Lee", "Other project");
            tables.ProjectAudits.Add(Org, 1, "bob", "Bob Ray", "Fee changed");

            var audits = tables.ProjectAudits.All(Org, 1);

            Assert.Equal(new[] { "Fee changed", "Project created" }, audits.Select(a => a.Text));
            Assert.Equal("Bob Ray", audits[0].UserFullname);
            Assert.All(audits, a => Assert.Equal(1, a.ProjectId));
        }

        /// <summary>
        /// A page of a partition skips the rows before it and takes no more than asked for.
        /// </summary>
        [Fact]
        public void PartitionPage_SkipsAndTakesTheRowsAskedFor()
        {
            var tables = new TableUnitOfWork(null);
            foreach (var text in new[] { "First", "Second", "Third", "Fourth" })
            {
                tables.ProjectAudits.Add(Org, 3, "ann", "Ann Lee", text);
            }
            var table = CloudStorageAccount.Parse("UseDevelopmentStorage=true").CreateCloudTableClient().GetTableReference("ProjectAudits");

            Assert.Equal(new[] { "Third", "Second" }, new PagedProjectAudits(table).Page(Org, 3, 1, 2).Select(a => a.Text));
        }

        private class PagedProjectAudits : ProjectAuditRepository
        {
            public PagedProjectAudits(CloudTable table) : base(table) { }

            public IList<ProjectAudit> Page(long organisationId, long projectId, int skip, int take)
            {
                return Query(PartitionKey.Combine(organisationId, projectId), skip, take).ToList();
            }
        }

        /// <summary>
        /// A user's login on a site keeps one row holding the last login time.
        /// </summary>
        [Fact]
        public void LoginLog_KeepsTheLastLoginOfAUserOnASite()
        {
            var tables = new TableUnitOfWork(null);
            var first = new DateTime(2024, 2, 1, 8, 0, 0, DateTimeKind.Utc);

            tables.UserLoginLogs.Add("site-" + Run, "ann", first);
            tables.UserLoginLogs.Add("site-" + Run, "ann", first.AddDays(3));

            Assert.Equal(first.AddDays(3), tables.UserLoginLogs.Latest("site-" + Run, "ann").Date.ToUniversalTime());
            Assert.Null(tables.UserLoginLogs.Latest("site-" + Run, "bob"));
        }

        /// <summary>
        /// Usage statistics keep one row per organisation, period and date (a second upsert
        /// replaces it) and are read newest first, all of them or up to a limit.
        /// </summary>
        [Fact]
        public void UsageStatistics_UpsertReplacesTheDaysRowAndReadsNewestFirst()
        {
            var tables = new TableUnitOfWork(null);
            var day = new DateTime(2024, 3, 4, 0, 0, 0, DateTimeKind.Utc);

            tables.UsageStatistics.Upsert(new UsageStatistics { OrganisationId = Org, Period = "day", Date = day, ProjectCount = 5 });
            tables.UsageStatistics.Upsert(new UsageStatistics { OrganisationId = Org, Period = "day", Date = day, ProjectCount = 7 });
            tables.UsageStatistics.Upsert(new UsageStatistics { OrganisationId = Org, Period = "day", Date = day.AddDays(1), ProjectCount = 9 });

            Assert.Equal(new[] { 9, 7 }, tables.UsageStatistics.All(Org, "day", 0).Select(s => s.ProjectCount));
            Assert.Equal(new[] { 9 }, tables.UsageStatistics.All(Org, "day", 1).Select(s => s.ProjectCount));
            Assert.Empty(tables.UsageStatistics.All(Org, "month", 0));
        }

        /// <summary>
        /// A background job's progress notice is found by site, task and parent, updated while it
        /// runs and deleted by its id.
        /// </summary>
        [Fact]
        public void BackgroundNotification_IsFoundUpdatedAndDeleted()
        {
            var tables = new TableUnitOfWork(null);
            var slug = "site-" + Run;
            tables.BackgroundProcessorNotifications.Add(new BackgroundProcessorNotification { Slug = slug, Task = "Import", ParentId = "42", Text = "Starting", Percent = 0 });

            var notice = tables.BackgroundProcessorNotifications.Get(slug, "Import", "42");
            Assert.Equal("Starting", notice.Text);
            notice.Percent = 60;
            notice.IsCancelRequested = true;
            tables.BackgroundProcessorNotifications.Update(notice);
            var updated = tables.BackgroundProcessorNotifications.Get(slug, "Import", "42");
            Assert.Equal(60, updated.Percent);
            Assert.True(updated.IsCancelRequested);
            Assert.Null(tables.BackgroundProcessorNotifications.Get(slug, "Import", "43"));

            tables.BackgroundProcessorNotifications.Delete(updated.Id);
            Assert.Null(tables.BackgroundProcessorNotifications.Get(slug, "Import", "42"));
        }

        /// <summary>
        /// A user's timers: found by group, by running state, by task and by the half-open week of
        /// their start; stopped by an update, deleted one by one or for the whole user.
        /// </summary>
        [Fact]
        public void UserTimers_AreQueriedStoppedAndDeleted()
        {
            var tables = new TableUnitOfWork(null);
            var user = "user-" + Run;
            var monday = new DateTime(2024, 4, 1, 0, 0, 0, DateTimeKind.Utc);
            tables.UserTimers.AddTimer(Org, new UserTimer { UserName = user, GroupId = "g1", TaskId = 5, IsRunning = true, StartDate = monday.AddHours(9) });
            tables.UserTimers.AddTimer(Org, new UserTimer { UserName = user, GroupId = "g1", TaskId = 5, IsRunning = false, StartDate = monday.AddDays(7) });
            tables.UserTimers.AddTimer(Org, new UserTimer { UserName = user, GroupId = "g2", TaskId = 6, IsRunning = true, StartDate = monday.AddDays(-1) });
            tables.UserTimers.AddTimer(Org + 1, new UserTimer { UserName = "other-" + Run, GroupId = "g1", IsRunning = true, StartDate = monday });

            Assert.Equal(2, tables.UserTimers.GetTimersByGroupId(user, "g1").Count);
            var running = tables.UserTimers.GetRunningTimerByGroupId(user, "g1").Single();
            Assert.Equal(Org, running.OrganisationId);
            Assert.Equal(2, tables.UserTimers.GetTimersForUserForTask(user, 5).Count);
            Assert.Equal(2, tables.UserTimers.GetRunningTimersByUser(user).Count);
            var week = tables.UserTimers.GetWeeklyUserTimerByUserName(user, monday, monday.AddDays(7));
            Assert.Equal(monday.AddHours(9), week.Single().StartDate.ToUniversalTime());

            running.IsRunning = false;
            tables.UserTimers.Update(running);
            Assert.Empty(tables.UserTimers.GetRunningTimerByGroupId(user, "g1"));
            tables.UserTimers.Delete(running);
            Assert.Single(tables.UserTimers.GetTimersByGroupId(user, "g1"));

            tables.UserTimers.DeleteUser(user);
            Assert.Empty(tables.UserTimers.GetAllTimersForUser(Org, user));
            Assert.Single(tables.UserTimers.GetAllTimersForUser(Org + 1, "other-" + Run));
        }

        /// <summary>
        /// A failed job's exception is recorded with the time it was reported and listed among
        /// the latest.
        /// </summary>
        [Fact]
        public void JobException_IsRecordedWithItsTime()
        {
            var tables = new TableUnitOfWork(null);
            var before = DateTime.UtcNow.AddSeconds(-1);

            tables.JobExceptions.Add("RunZendeskUpdate.Users", "site-" + Run, "timeout");

            var recorded = tables.JobExceptions.All(10).Single(e => e.Slug == "site-" + Run);
            Assert.Equal("RunZendeskUpdate.Users", recorded.Job);
            Assert.Equal("timeout", recorded.Text);
            Assert.InRange(recorded.ErrorDateTime.ToUniversalTime(), before, DateTime.UtcNow.AddSeconds(1));
        }

        /// <summary>
        /// The latest job exceptions are listed up to the number asked for, however many are held.
        /// </summary>
        [Fact]
        public void JobExceptions_AreListedUpToTheNumberAskedFor()
        {
            var tables = new TableUnitOfWork(null);
            tables.JobExceptions.Add("RunZendeskUpdate.Users", "site-" + Run, "timeout");
            tables.JobExceptions.Add("RunZendeskUpdate.Organisation", "site-" + Run, "refused");

            Assert.Single(tables.JobExceptions.All(1));
        }

        /// <summary>
        /// An e-mail is built through the table unit of work's e-mail templates: a plain e-mail
        /// with its recipient, subject and message.
        /// </summary>
        [Fact]
        public void EmailTemplates_BuildAPlainEmail()
        {
            var email = new TableUnitOfWork(null).EmailTemplates.SendGenericSimpleEmail("ann@practice.test", "Fees due", "Fees are due on Friday.");

            Assert.Equal(new[] { "ann@practice.test", "Fees due" }, new[] { email.Email, email.Title });
            Assert.Contains("Fees are due on Friday.", email.Content);
        }
    }
}
