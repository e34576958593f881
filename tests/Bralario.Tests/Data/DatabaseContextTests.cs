using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Repositories;
using Bralario.Tests.Support;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Unity;
using Xunit;

namespace Bralario.Tests.Data
{
    /// <summary>
    /// The practice, app and identity contexts (006, 019) on the database .ci/start-servers starts:
    /// each makes its tables in the one database, saves and reads back through a new context.
    /// </summary>
    public class DatabaseContextTests
    {
        /// <summary>
        /// Job: projects made by 003's project job for an organisation come back through a new
        /// practice context, the template hidden until the filter is switched off there; the save
        /// hooks stamp the user and the times, and a later save only the update's.
        /// </summary>
        [Fact]
        public void PracticeContext_SavesAndReadsBack_WithTemplateFiltersAndStamps()
        {
            var organisation = PracticeDb.NewOrganisation();
            PracticeDb.NewStaff(organisation.Id, JobCurrentUser.WORKER_ROLE_USER_NAME);
            var before = DateTime.UtcNow.AddSeconds(-1);
            using (var scope = PracticeDb.Scope())
            {
                var projects = scope.Resolve<IProjectsService>();
                projects.Create(new Project { OrganisationId = organisation.Id, Name = "Harbour House" }, false);
                projects.Create(new Project { OrganisationId = organisation.Id, Name = "Template", IsTemplate = true }, false);
            }

            var saved = PracticeDb.Read(db => db.Projects.Where(p => p.OrganisationId == organisation.Id).Select(p => new { p.Name, Organisation = p.Organisation.Name, p.CreatedBy, p.CreatedDate }).ToList());
            var all = PracticeDb.Read(db =>
            {
                db.DisableGlobalFilter("HideTemplateProjects");
                return db.Projects.Where(p => p.OrganisationId == organisation.Id).OrderBy(p => p.Name).Select(p => p.Name).ToList();
            });

            var project = Assert.Single(saved);
            Assert.Equal(new[] { "Harbour House", "Practice", JobCurrentUser.WORKER_ROLE_USER_NAME }, new[] { project.Name, project.Organisation, project.CreatedBy });
            Assert.InRange(project.CreatedDate, before, DateTime.UtcNow.AddSeconds(1));
            Assert.Equal(new[] { "Harbour House", "Template" }, all);

            using (var scope = PracticeDb.Scope(new FakeCurrentUser { UserName = "ann@practice.test" }))
            {
                var unitOfWork = scope.Resolve<IDatabaseUnitOfWork>();
                unitOfWork.Organisations.GetById(organisation.Id).Name = "Practice II";
                unitOfWork.SaveChanges();
            }
            var updated = PracticeDb.Read(db => db.Organisations.Single(o => o.Id == organisation.Id));
            Assert.Equal(new object[] { "Practice II", organisation.CreatedDate, organisation.CreatedBy, "ann@practice.test" }, new object[] { updated.Name, updated.CreatedDate, updated.CreatedBy, updated.UpdatedBy });
            Assert.True(updated.UpdatedDate > organisation.UpdatedDate);
        }

        /// <summary>
        /// Job: 006's weeks of a period (SQL Server's ISO_WEEK, YEAR and DATEADD through
        /// SqlFunctions) over the date table: each ISO week once, in order, across a year's end.
        /// </summary>
        [Fact]
        public void WeekNumbersForPeriod_AreTheIsoWeeksOfTheDateTable()
        {
            var first = new DateTime(2026, 12, 26);
            var last = first.AddDays(11);
            var days = Enumerable.Range(0, 12).Select(d => first.AddDays(d)).ToList();
            var missing = days.Except(PracticeDb.Read(db => db.DateDimensions.Where(d => d.Date >= first && d.Date <= last).Select(d => d.Date).ToList())).ToList();
            PracticeDb.Add(missing.Select(d => (object)new DateDimension { Date = d, DateInt = d.DateToInt(), Year = d.Year, Month = d.Month, Day = d.Day }).ToArray());

            List<ResourceWeek> weeks;
            using (var scope = PracticeDb.Scope())
            {
                weeks = scope.Resolve<IResourcingEstimatesRepository>().GetWeekNumbersForPeriod(first, last);
            }

            Assert.Equal(new[] { "2026/52", "2026/53", "2027/1" }, weeks.Select(w => w.Year + "/" + w.WeekNo));
            Assert.Equal(new DateTime(2026, 12, 28), weeks[1].StartDate);
        }

        /// <summary>
        /// The server makes a new row version on each save of a queued job, and a save over a
        /// version read before another one's save is refused.
        /// </summary>
        [Fact]
        public void UserJobQueue_RowVersionRefusesAStaleUpdate()
        {
            var userName = PracticeDb.Unique("worker");
            RepositoryKit.Work(unitOfWork => unitOfWork.UserJobQueue.Create(new UserJobQueue { Username = userName, JobType = WellKnownConstants.UserQueueJobTypes.Download, Status = WellKnownConstants.UserQueueJobStatus.Queued }));
            var job = PracticeDb.Read(db => db.UserJobQueues.Single(j => j.Username == userName));
            using (var first = PracticeDb.Scope())
            using (var second = PracticeDb.Scope())
            {
                var firstWork = first.Resolve<IDatabaseUnitOfWork>();
                var secondWork = second.Resolve<IDatabaseUnitOfWork>();
                firstWork.UserJobQueue.Update(job.Id, j => j.Status = WellKnownConstants.UserQueueJobStatus.InProgress);
                secondWork.UserJobQueue.Update(job.Id, j => j.Status = WellKnownConstants.UserQueueJobStatus.Pending);
                firstWork.SaveChanges();

                Assert.Throws<DbUpdateConcurrencyException>(() => secondWork.SaveChanges());
            }
            var stored = PracticeDb.Read(db => db.UserJobQueues.Single(j => j.Id == job.Id));
            Assert.Equal(WellKnownConstants.UserQueueJobStatus.InProgress, stored.Status);
            Assert.NotEqual(job.RowVersion, stored.RowVersion);
        }

        /// <summary>
        /// Job: a user made by the identity user manager (019's context) is found again by name
        /// through its login, in any letter case; the profile id is the database's.
        /// </summary>
        [Fact]
        public void IdentityContext_UserIsFoundByName()
        {
            var name = PracticeDb.Unique("ann");
            var user = new SynergyUser { UserName = name, FirstName = "Ann" };
            using (var manager = new UserManager<SynergyUser>(new UserStore<SynergyUser>(new SynergyDbContext())))
            {
                Assert.True(manager.Create(user, "Secret-123").Succeeded);
            }
            new SynergyUserManager(new SynergyDbContext()).AddSynergyLogin(name, name + "@practice.test", new UserLoginInfo("Email", user.Id), true, false, true);

            var found = new SynergyUserManager(new SynergyDbContext()).GetUserByUserName(name.ToUpperInvariant());

            Assert.Equal(new object[] { name, "Ann", name + "@practice.test" }, new object[] { found.UserName, found.FirstName, found.Email });
            Assert.True(found.ProfileId > 0);
        }

        /// <summary>
        /// Job: an application saved through the app context (its own "app" schema) comes back
        /// through a new one.
        /// </summary>
        [Fact]
        public void AppContext_SavesAndReadsBack()
        {
            var key = PracticeDb.Unique("app");
            using (var scope = PracticeDb.Scope())
            {
                var app = scope.Resolve<IAppDbContext>();
                app.Applications.Add(new Application { ApplicationKey = key, ApplicationName = "Timesheets", CompanyName = "Practice", OwnerEmail = "ann@practice.test", ApplicationType = "web", PrivateKey = "secret" });
                app.SaveChanges();
            }
            using (var scope = PracticeDb.Scope())
            {
                Assert.Equal("Timesheets", scope.Resolve<IAppDbContext>().Applications.Single(a => a.ApplicationKey == key).ApplicationName);
            }
        }
    }
}
