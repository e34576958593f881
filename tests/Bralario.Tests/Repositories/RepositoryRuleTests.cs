using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// 006's repositories as the services reach them, through DatabaseUnitOfWork over the in-memory
    /// practice context: each lists one organisation's rows only, filtered and a page at a time.
    /// </summary>
    public class RepositoryRuleTests
    {
        private const long Org = 7;
        private const long OtherOrg = 8;

        private static IDatabaseUnitOfWork Db(out InMemoryPracticeDb db)
        {
            db = new InMemoryPracticeDb();
            return db.UnitOfWork(new FakeCurrentUser { UserName = "ann@practice.test" });
        }

        /// <summary>
        /// Categories by name, ids from 1: "-" inactive, "*" default; the last is another
        /// organisation's.
        /// </summary>
        private static TestDbSet<CommunicationCategory> Categories(InMemoryPracticeDb db, params string[] names)
        {
            var table = db.Table<CommunicationCategory>();
            for (var i = 0; i < names.Length; i++)
            {
                table.Add(new CommunicationCategory { Id = i + 1, OrganisationId = i == names.Length - 1 ? OtherOrg : Org, Name = names[i].TrimStart('-', '*'), IsActive = names[i][0] != '-', IsDefault = names[i][0] == '*' });
            }
            return table;
        }

        /// <summary>
        /// Communication categories: only the organisation's own, active by default (0 inactive, 2
        /// all), searched by name, ordered by name and paged (a page past the end gives page 1).
        /// </summary>
        [Theory]
        [InlineData(null, "", 1, 10, "Email,Fax,Post")]
        [InlineData(0, "", 1, 10, "Memo")]
        [InlineData(2, "", 1, 10, "Email,Fax,Memo,Post")]
        [InlineData(2, "a", 1, 10, "Email,Fax")]
        [InlineData(1, "", 2, 2, "Post")]
        [InlineData(1, "", 5, 2, "Email,Fax")]
        public void CommunicationCategories_ArePagedPerOrganisation(int? activeId, string search, int page, int pageSize, string names)
        {
            var uow = Db(out var db);
            var table = Categories(db, "Post", "Fax", "-Memo", "Email", "Fax");
            var criteria = new FilterCriteria { ActiveId = activeId, Search = search, Page = page, PageSize = pageSize };
            var paged = uow.CommunicationCategory.GetPaged(Org, criteria);

            Assert.Equal(names, string.Join(",", paged.Items.Select(c => c.Name)));
            Assert.All(paged.Items, c => Assert.Equal(Org, c.OrganisationId));
        }

        /// <summary>
        /// An organisation keeps one default category: clearing it hands it to the first other
        /// active one, setting another clears the rest; another organisation's category is not found.
        /// </summary>
        [Fact]
        public void CommunicationCategoryUpdate_KeepsOneDefault()
        {
            var uow = Db(out var db);
            var table = Categories(db, "*Email", "-Fax", "Post", "*Memo");
            uow.CommunicationCategory.Update(Org, new CommunicationCategory { Id = 1, Name = "E-mail", IsActive = true, IsDefault = false });
            Assert.Equal(new long[] { 3, 4 }, table.Where(c => c.IsDefault).Select(c => c.Id));
            Assert.Equal("E-mail", table.Find(1L).Name);

            uow.CommunicationCategory.Update(Org, new CommunicationCategory { Id = 2, Name = "Fax", IsActive = true, IsDefault = true });
            Assert.Equal(new long[] { 2, 4 }, table.Where(c => c.IsDefault).Select(c => c.Id));

            Assert.Throws<KeyNotFoundException>(() => uow.CommunicationCategory.Update(Org, new CommunicationCategory { Id = 4, Name = "Memo" }));
            Assert.Equal("Memo", table.Find(4L).Name);
        }

        /// <summary>
        /// Leave lists: the organisation's leave of active staff, newest first, for the staff scope
        /// asked (none: the contact; 1: everyone; 2: the contact; 3: the contact and their reports),
        /// the status option (6 = statuses 1 and 5) and whole periods inside the dates.
        /// </summary>
        [Theory]
        [InlineData(null, null, 0, 0, "a2,a1")]
        [InlineData(1L, null, 0, 0, "c1,b1,a2,a1")]
        [InlineData(2L, null, 0, 0, "a2,a1")]
        [InlineData(3L, null, 0, 0, "b1,a2,a1")]
        [InlineData(1L, 6L, 0, 0, "c1,a1")]
        [InlineData(1L, 2L, 0, 0, "b1,a2")]
        [InlineData(1L, null, 20240301, 20240331, "b1,a2")]
        public void Leave_IsListedForTheStaffScopeStatusAndDates(long? staffOption, long? statusOption, int from, int to, string comments)
        {
            var uow = Db(out var db);
            var staff = new[] { "Ann:9", "Bob:1", "Cat:9", "-Dan:1" }.Select((t, i) => new Contact { Id = i + 1, OrganisationId = Org, Name = t.Trim('-').Split(':')[0], IsActive = t[0] != '-', ReportsToId = long.Parse(t.Split(':')[1]) }).ToList();
            staff.ForEach(c => db.Table<Contact>().Add(c));
            var leave = db.Table<Leave>();
            Action<long, Contact, long, string, int, int, int> add = (org, who, status, comment, month, day, days) =>
                leave.Add(new Leave { Id = leave.Count() + 1, OrganisationId = org, Contact = who, ContactId = who.Id, StatusId = status, Comment = comment, StartDate = new DateTime(2024, month, day), EndDate = new DateTime(2024, month, day).AddDays(days) });
            add(Org, staff[0], 1, "a1", 2, 1, 1);
            add(Org, staff[0], 2, "a2", 3, 4, 1);
            add(Org, staff[1], 2, "b1", 3, 11, 1);
            add(Org, staff[2], 5, "c1", 3, 28, 5);
            add(Org, staff[3], 1, "d1", 3, 6, 0);
            add(OtherOrg, staff[0], 1, "x1", 3, 7, 0);
            var criteria = new LeaveCriteria { OrganisationId = Org, ContactId = 1, SelectedStaffOptionId = staffOption, SelectedStatusOptionId = statusOption, StartDateAsInt = from, EndDateAsInt = to };
            var paged = uow.Leave.GetPagedLeave(criteria);

            Assert.Equal(comments, string.Join(",", paged.Items.Select(l => l.Comment)));
        }

        /// <summary>
        /// A parent's tags are set to the given list: unlisted ones go, new ones (id 0) are added to
        /// the organisation; other parents' and organisations' tags stay.
        /// </summary>
        [Fact]
        public void TagsForParent_AreReplacedByTheGivenList()
        {
            var uow = Db(out var db);
            var tags = db.Table<Tag>();
            tags.Add(new Tag { Id = 1, OrganisationId = Org, ParentTypeId = 1, ParentId = 10, Text = "keep" });
            tags.Add(new Tag { Id = 2, OrganisationId = Org, ParentTypeId = 1, ParentId = 10, Text = "drop" });
            tags.Add(new Tag { Id = 3, OrganisationId = Org, ParentTypeId = 1, ParentId = 11, Text = "other parent" });
            tags.Add(new Tag { Id = 4, OrganisationId = OtherOrg, ParentTypeId = 1, ParentId = 10, Text = "other org" });

            uow.Tags.UpdateTagsForParent(Org, 1, 10, new List<Tag>
            {
                tags.Find(1L),
                new Tag { ParentTypeId = 1, ParentId = 10, Text = "new" }
            });

            Assert.Equal(new[] { "keep", "new" }, uow.Tags.AllForParent(Org, 1, 10).Select(t => t.Text).OrderBy(t => t));
            Assert.Equal(new[] { "keep", "new", "other parent" }, uow.Tags.AllForOrganisation(Org).Select(t => t.Text).OrderBy(t => t));
            Assert.Single(uow.Tags.AllForParentsGlobal(1, new List<long> { 10, 10 }), t => t.OrganisationId == OtherOrg);
        }

        /// <summary>
        /// The user's job list: jobs of the user, the job types and open/closed state asked, touched
        /// within the last hour, oldest first.
        /// </summary>
        [Theory]
        [InlineData("ann", null, null, "1,2,4")]
        [InlineData("ann", false, null, "1,4")]
        [InlineData("ann", null, WellKnownConstants.UserQueueJobTypes.FileOperation, "2,4")]
        [InlineData("", true, null, "2,6")]
        public void UserJobs_AreListedByUserTypeAndStateWithinTheLastHour(string user, bool? closed, WellKnownConstants.UserQueueJobTypes? type, string ids)
        {
            var uow = Db(out var db);
            var now = DateTime.UtcNow;
            var jobs = db.Table<UserJobQueue>();
            jobs.Add(new UserJobQueue { Id = 1, Username = "ann", JobType = WellKnownConstants.UserQueueJobTypes.Download, Closed = false, UpdatedDate = now.AddMinutes(-50) });
            jobs.Add(new UserJobQueue { Id = 2, Username = "ann", JobType = WellKnownConstants.UserQueueJobTypes.FileOperation, Closed = true, UpdatedDate = now.AddMinutes(-40) });
            jobs.Add(new UserJobQueue { Id = 3, Username = "ann", JobType = WellKnownConstants.UserQueueJobTypes.Download, Closed = false, UpdatedDate = now.AddMinutes(-70) });
            jobs.Add(new UserJobQueue { Id = 4, Username = "ann", JobType = WellKnownConstants.UserQueueJobTypes.FileOperation, Closed = false, UpdatedDate = now.AddMinutes(-5) });
            jobs.Add(new UserJobQueue { Id = 5, Username = "bob", JobType = WellKnownConstants.UserQueueJobTypes.Download, Closed = false, UpdatedDate = now.AddMinutes(-1) });
            jobs.Add(new UserJobQueue { Id = 6, Username = "bob", JobType = WellKnownConstants.UserQueueJobTypes.Download, Closed = true, UpdatedDate = now.AddMinutes(-30) });

            var criteria = new UserJobQueueCriteria { Username = user, Closed = closed, PageSize = 0 };
            if (type.HasValue)
            {
                criteria.JobType = new List<WellKnownConstants.UserQueueJobTypes> { type.Value };
            }

            Assert.Equal(ids, string.Join(",", uow.UserJobQueue.Get(criteria).Items.Select(j => j.Id)));
        }
    }
}
