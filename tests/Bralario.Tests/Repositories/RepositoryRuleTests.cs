using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Tests.Practice;
using Bralario.Tests.Support;
using Unity;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// 006's repositories as the services reach them, through DatabaseUnitOfWork over the practice
    /// database: each lists one organisation's rows only, filtered and a page at a time.
    /// </summary>
    public class RepositoryRuleTests
    {
        /// <summary>
        /// Categories of a new organisation by name: "-" inactive, "*" default; the last is another
        /// organisation's.
        /// </summary>
        private static List<CommunicationCategory> Categories(params string[] names)
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            var otherId = PracticeDb.NewOrganisation(onboard: false).Id;
            var categories = names.Select((n, i) => new CommunicationCategory { OrganisationId = i == names.Length - 1 ? otherId : organisationId, Name = n.TrimStart('-', '*'), IsActive = n[0] != '-', IsDefault = n[0] == '*' }).ToList();
            PracticeDb.Add(categories.ToArray());
            return categories;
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
            var organisationId = Categories("Post", "Fax", "-Memo", "Email", "Fax")[0].OrganisationId;
            var criteria = new FilterCriteria { ActiveId = activeId, Search = search, Page = page, PageSize = pageSize };
            var paged = RepositoryKit.Work(w => w.CommunicationCategory.GetPaged(organisationId, criteria));

            Assert.Equal(names, string.Join(",", paged.Items.Select(c => c.Name)));
            Assert.All(paged.Items, c => Assert.Equal(organisationId, c.OrganisationId));
        }

        /// <summary>
        /// An organisation keeps one default category: clearing it hands it to the first other
        /// active one, setting another clears the rest; another organisation's category is not found.
        /// </summary>
        [Fact]
        public void CommunicationCategoryUpdate_KeepsOneDefault()
        {
            var categories = Categories("*Email", "-Fax", "Post", "*Memo");
            var organisationId = categories[0].OrganisationId;
            var otherId = categories[3].OrganisationId;
            var ids = categories.Select(c => c.Id).ToList();
            Func<string> defaults = () => string.Join(",", PracticeDb.Read(db => db.CommunicationCategories.Where(c => c.IsDefault && (c.OrganisationId == organisationId || c.OrganisationId == otherId)).OrderBy(c => c.Name).Select(c => c.Name).ToList()));
            Func<int, string> name = i => { var id = ids[i]; return PracticeDb.Read(db => db.CommunicationCategories.Single(c => c.Id == id).Name); };

            RepositoryKit.Work(w => w.CommunicationCategory.Update(organisationId, new CommunicationCategory { Id = ids[0], Name = "E-mail", IsActive = true, IsDefault = false }));
            Assert.Equal("Memo,Post", defaults());
            Assert.Equal("E-mail", name(0));

            RepositoryKit.Work(w => w.CommunicationCategory.Update(organisationId, new CommunicationCategory { Id = ids[1], Name = "Fax", IsActive = true, IsDefault = true }));
            Assert.Equal("Fax,Memo", defaults());

            Assert.Throws<KeyNotFoundException>(() => RepositoryKit.Work(w => w.CommunicationCategory.Update(organisationId, new CommunicationCategory { Id = ids[3], Name = "Note" })));
            Assert.Equal("Memo", name(3));
        }

        /// <summary>
        /// A role that gives up the contact and staff defaults passes each to the first other
        /// active role of its kind by name: a staff-only role does not take the contact default.
        /// </summary>
        [Fact]
        public void RoleUpdate_PassesEachDefaultToARoleOfItsKind()
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            var roles = new[]
            {
                new Role { OrganisationId = organisationId, Name = "Admin", IsStaff = true, IsActive = true },
                new Role { OrganisationId = organisationId, Name = "Builder", IsContact = true, IsActive = true },
                new Role { OrganisationId = organisationId, Name = "Client", IsContact = true, IsStaff = true, IsDefault = true, IsStaffDefault = true, IsActive = true }
            };
            PracticeDb.Add(roles);

            RepositoryKit.Work(w => w.Roles.Update(new Role { Id = roles[2].Id, OrganisationId = organisationId, Name = "Client", IsContact = true, IsStaff = true, IsActive = true }));

            var defaults = PracticeDb.Read(db => db.Roles.Where(r => r.OrganisationId == organisationId).ToList());
            Assert.Equal("Builder", defaults.Single(r => r.IsDefault).Name);
            Assert.Equal("Admin", defaults.Single(r => r.IsStaffDefault).Name);
        }

        /// <summary>
        /// A report is found by its layout within the organisation asked, where another
        /// organisation's report has the same layout.
        /// </summary>
        [Fact]
        public void ReportByLayout_IsTheOrganisationsOwn()
        {
            var layout = PracticeDb.Unique("layout");
            var reports = new[] { PracticeDb.NewOrganisation(onboard: false).Id, PracticeDb.NewOrganisation(onboard: false).Id }.Select(o => new Report { OrganisationId = o, Title = "Fees", IsActive = true, LayoutId = layout }).ToArray();
            PracticeDb.Add(reports);

            Assert.Equal(reports.Select(r => r.Id), reports.Select(r => RepositoryKit.Work(w => w.Reports.GetByLayoutId(r.OrganisationId, layout).Id)));
        }

        /// <summary>
        /// Polling the onboarding status of a slug not yet taken lifts the organisation restriction
        /// for that lookup only: the unit of work's later queries are restricted again.
        /// </summary>
        [Fact]
        public void OnboardingStatus_LeavesTheOrganisationRestrictionAsItWas()
        {
            var polled = RepositoryKit.Work(w => new object[] { w.Organisations.GetOnboardingStatus(PracticeDb.Unique("practice")).Status, w.ForceAllowAllOrganisations });

            Assert.Equal(new object[] { "ORG-UNKNOWN", false }, polled);
        }

        /// <summary>
        /// Leave of a new practice's staff (Ann; Bob and the inactive Dan report to her; Cat),
        /// booked against a task of its project, and one of Ann's under another organisation.
        /// </summary>
        private static readonly Lazy<Contact> StaffOnLeave = new Lazy<Contact>(() =>
        {
            var project = RepositoryKit.NewProject("Leave");
            var organisationId = project.OrganisationId;
            Func<string, Contact, bool, Contact> staff = (name, reportsTo, active) => new Contact { OrganisationId = organisationId, FirstName = name, LastName = "Staff", Name = name, IsStaff = true, IsActive = active, ReportsToId = reportsTo?.Id, Phones = new Phones() };
            var ann = staff("Ann", null, true);
            PracticeDb.Add(ann);
            var team = new[] { ann, staff("Bob", ann, true), staff("Cat", null, true), staff("Dan", ann, false) };
            PracticeDb.Add(team.Skip(1).ToArray());
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.First(t => t.OrganisationId == organisationId).Id);
            var task = new Task { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, Name = "Annual leave", Type = WellKnownConstants.TaskType.Task, Stage = new Stage { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, StatusId = project.StatusId, TaxRuleId = taxRuleId, Name = "Leave" } };
            RepositoryKit.AddAsGiven(task);
            Func<long, Contact, long, string, int, int, int, Leave> leave = (org, who, status, comment, month, day, days) =>
                new Leave { OrganisationId = org, ContactId = who.Id, StageId = task.StageId, TaskId = task.Id, StatusId = status, Comment = comment, StartDate = new DateTime(2024, month, day), EndDate = new DateTime(2024, month, day).AddDays(days) };
            PracticeDb.Add(
                leave(organisationId, team[0], 1, "a1", 2, 1, 1),
                leave(organisationId, team[0], 2, "a2", 3, 4, 1),
                leave(organisationId, team[1], 2, "b1", 3, 11, 1),
                leave(organisationId, team[2], 5, "c1", 3, 28, 5),
                leave(organisationId, team[3], 1, "d1", 3, 6, 0),
                leave(PracticeDb.NewOrganisation(onboard: false).Id, team[0], 1, "x1", 3, 7, 0));
            return ann;
        });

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
            var ann = StaffOnLeave.Value;
            var criteria = new LeaveCriteria { OrganisationId = ann.OrganisationId, ContactId = ann.Id, SelectedStaffOptionId = staffOption, SelectedStatusOptionId = statusOption, StartDateAsInt = from, EndDateAsInt = to };
            var paged = RepositoryKit.Work(w => w.Leave.GetPagedLeave(criteria));

            Assert.Equal(comments, string.Join(",", paged.Items.Select(l => l.Comment)));
        }

        /// <summary>
        /// A parent's tags are set to the given list: unlisted ones go, new ones (id 0) are added to
        /// the organisation; other parents' and organisations' tags stay.
        /// </summary>
        [Fact]
        public void TagsForParent_AreReplacedByTheGivenList()
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            var otherId = PracticeDb.NewOrganisation(onboard: false).Id;
            var parent = organisationId;
            var keep = new Tag { OrganisationId = organisationId, ParentTypeId = 1, ParentId = parent, Text = "keep" };
            PracticeDb.Add(keep,
                new Tag { OrganisationId = organisationId, ParentTypeId = 1, ParentId = parent, Text = "drop" },
                new Tag { OrganisationId = organisationId, ParentTypeId = 1, ParentId = parent + 1, Text = "other parent" },
                new Tag { OrganisationId = otherId, ParentTypeId = 1, ParentId = parent, Text = "other org" });

            RepositoryKit.Work(w =>
            {
                w.Tags.UpdateTagsForParent(organisationId, 1, parent, new List<Tag>
                {
                    new Tag { Id = keep.Id, ParentTypeId = 1, ParentId = parent, Text = "keep" },
                    new Tag { ParentTypeId = 1, ParentId = parent, Text = "new" }
                });
                return 0;
            });

            RepositoryKit.Work(w =>
            {
                Assert.Equal(new[] { "keep", "new" }, w.Tags.AllForParent(organisationId, 1, parent).Select(t => t.Text).OrderBy(t => t));
                Assert.Equal(new[] { "keep", "new", "other parent" }, w.Tags.AllForOrganisation(organisationId).Select(t => t.Text).OrderBy(t => t));
                Assert.Single(w.Tags.AllForParentsGlobal(1, new List<long> { parent, parent }), t => t.OrganisationId == otherId);
                return 0;
            });
        }

        /// <summary>
        /// The user's job list: jobs of the user, the job types and open/closed state asked, touched
        /// within the last hour, oldest first (each case's jobs have a parent object of their own).
        /// </summary>
        [Theory]
        [InlineData("ann", null, null, "1,2,4")]
        [InlineData("ann", false, null, "1,4")]
        [InlineData("ann", null, WellKnownConstants.UserQueueJobTypes.FileOperation, "2,4")]
        [InlineData("", true, null, "2,6")]
        public void UserJobs_AreListedByUserTypeAndStateWithinTheLastHour(string user, bool? closed, WellKnownConstants.UserQueueJobTypes? type, string ids)
        {
            var now = DateTime.UtcNow;
            var parent = now.Ticks;
            var ann = PracticeDb.Unique("ann");
            Func<string, WellKnownConstants.UserQueueJobTypes, bool, int, UserJobQueue> job = (name, jobType, isClosed, minutes) =>
                new UserJobQueue { Username = name, JobType = jobType, Closed = isClosed, ParentObjectId = parent, CreatedDate = now.AddMinutes(-minutes), UpdatedDate = now.AddMinutes(-minutes) };
            var jobs = new List<UserJobQueue>
            {
                job(ann, WellKnownConstants.UserQueueJobTypes.Download, false, 50),
                job(ann, WellKnownConstants.UserQueueJobTypes.FileOperation, true, 40),
                job(ann, WellKnownConstants.UserQueueJobTypes.Download, false, 70),
                job(ann, WellKnownConstants.UserQueueJobTypes.FileOperation, false, 5),
                job(PracticeDb.Unique("bob"), WellKnownConstants.UserQueueJobTypes.Download, false, 1),
                job(PracticeDb.Unique("bob"), WellKnownConstants.UserQueueJobTypes.Download, true, 30)
            };
            RepositoryKit.AddAsGiven(jobs.ToArray());

            var criteria = new UserJobQueueCriteria { Username = user == "ann" ? ann : user, Closed = closed, ParentObjectId = parent, PageSize = 0 };
            if (type.HasValue)
            {
                criteria.JobType = new List<WellKnownConstants.UserQueueJobTypes> { type.Value };
            }
            var listed = RepositoryKit.Work(w => w.UserJobQueue.Get(criteria));

            Assert.Equal(ids, string.Join(",", listed.Items.Select(j => jobs.FindIndex(x => x.Id == j.Id) + 1)));
        }

        /// <summary>
        /// A bill of no units is recalculated at its whole cost with a per-unit cost of 0, as its
        /// charge is.
        /// </summary>
        [Fact]
        public void BillOfNoUnits_IsRecalculatedWithNoUnitCost()
        {
            var project = PracticeSetup.NewProject("Bills", out _);
            var stage = PracticeSetup.NewStage(project, PracticeSetup.NewStatus(project, "Current", 20));
            var date = new DateTime(2024, 3, 4);
            var bill = PracticeSetup.NewWork(stage, 20, date, 0, t => { t.Units = 0; t.Cost = 100; t.CostDate = t.RateDate = date; });

            using (var scope = PracticeDb.Scope())
            {
                var transactions = scope.Resolve<IDatabaseUnitOfWork>().Transactions;
                transactions.Recalculate(project.OrganisationId, bill.Id);
                var recalculated = transactions.GetById(project.OrganisationId, bill.Id);

                Assert.Equal(new[] { 0m, 0m, 100m, 100m }, new[] { recalculated.ActualCost, recalculated.StandardCost, recalculated.ActualCostTotal, recalculated.StandardCostTotal });
            }
        }

        /// <summary>
        /// Time entered in a practice that has no overtime is refused as needing an overtime.
        /// </summary>
        [Fact]
        public void TimeInAPracticeWithNoOvertime_IsRefusedForItsOvertime()
        {
            var project = PracticeSetup.NewProject("No overtime", out var staff);
            var stage = PracticeSetup.NewStage(project, PracticeSetup.NewStatus(project, "Current", 20));
            var organisationId = project.OrganisationId;
            var rateId = PracticeDb.Read(db => db.Rates.Where(r => r.OrganisationId == organisationId && r.TypeId == 1).Select(r => r.Id).First());
            var task = new Task { OrganisationId = organisationId, ProjectId = project.Id, StageId = stage.Id, OfficeId = project.OfficeId, Name = "Drawings", Type = WellKnownConstants.TaskType.Task };
            PracticeSetup.Add(task, new StaffOffice { OrganisationId = organisationId, ContactId = staff.Id, OfficeId = project.OfficeId.Value, IsDefault = true },
                new StaffRate { OrganisationId = organisationId, ContactId = staff.Id, RateId = rateId, IsDefault = true });
            PracticeDb.Change(db => db.Overtimes.Where(o => o.OrganisationId == organisationId).ToList().ForEach(o => db.Overtimes.Remove(o)));

            using (var scope = PracticeDb.Scope())
            {
                var transactions = scope.Resolve<IDatabaseUnitOfWork>().Transactions;
                var error = Assert.ThrowsAny<Exception>(() => transactions.Create(organisationId, t =>
                {
                    t.TransactionTypeId = (int)WellKnownConstants.TransactionType.Time;
                    t.StaffId = staff.Id;
                    t.ProjectId = project.Id;
                    t.StageId = stage.Id;
                    t.TaskId = task.Id;
                    t.Units = 1;
                }));

                Assert.Equal(Strings.XYZIsRequired.FormatString(Strings.Overtime), error.Message);
            }
        }

        /// <summary>
        /// Subscriptions due to end are found by the database's date arithmetic: paid ones ending
        /// within seven days, trials within five; later ones are not.
        /// </summary>
        [Fact]
        public void ExpiringSubscriptions_AreFoundByProductWithinTheirDays()
        {
            var billing = new BillingCurrency { Name = "AUD", Currency = "AUD" };
            var subscriptions = new[] { 100L, 100L, 350L, 350L }.Select((product, i) => new Subscription { Name = PracticeDb.Unique("sub"), ProductTypeId = product, Expiry = DateTime.UtcNow.AddDays(i % 2 == 0 ? 4 : 8), BillingCurrency = billing }).ToArray();
            PracticeDb.Add(subscriptions);
            var ids = subscriptions.Select(s => s.Id).ToList();

            var paid = RepositoryKit.Work(u => u.Subscriptions.FindExpiringInSevenDays().Select(s => s.Id).Where(ids.Contains).ToList());
            var trials = RepositoryKit.Work(u => u.Subscriptions.FindExpiringTrials().Select(s => s.Id).Where(ids.Contains).ToList());

            Assert.Equal(new[] { ids[0] }, paid);
            Assert.Equal(new[] { ids[2] }, trials);
        }

        /// <summary>
        /// Rate configurations in force on a day, asked for two days of one month within the
        /// cache's minute: one starting mid-month applies to the later day only.
        /// </summary>
        [Fact]
        public void ResourcingConfigurations_InForceOnTheDayAsked_AreListed()
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            PracticeDb.Add(new ResourcingConfiguration { OrganisationId = organisationId, PrimaryRateId = 1, StaffCount = 3, Start = 20240315, End = 99999999 });

            Assert.Empty(RepositoryKit.Work(w => w.ResourcingConfigurations.GetByDate(organisationId, new DateTime(2024, 3, 1))));
            Assert.Equal(3, RepositoryKit.Work(w => w.ResourcingConfigurations.GetByDate(organisationId, new DateTime(2024, 3, 20))).Single().StaffCount);
        }

        /// <summary>
        /// A stage's resourcing line is found by id with its stage; the unit of work's later
        /// queries still hide template stages.
        /// </summary>
        [Fact]
        public void StageResourcingSummaryById_LeavesTemplateStagesHidden()
        {
            var project = RepositoryKit.NewProject("Summaries");
            var organisationId = project.OrganisationId;
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.First(t => t.OrganisationId == organisationId).Id);
            var rateId = PracticeDb.Read(db => db.Rates.First(r => r.OrganisationId == organisationId).Id);
            Func<string, bool, Stage> stage = (name, template) => new Stage { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, StatusId = project.StatusId, TaxRuleId = taxRuleId, Name = name, IsTemplate = template };
            var summary = new StageResourcingSummary { OrganisationId = organisationId, ProjectId = project.Id, Stage = stage("Design", false), RateId = rateId, AllocatedHours = 10 };
            RepositoryKit.AddAsGiven(summary, stage("Template", true));

            using (var scope = PracticeDb.Scope())
            {
                var found = scope.Resolve<IDatabaseUnitOfWork>().StageResourcingSummaries.GetById(organisationId, summary.Id);
                var stages = scope.Resolve<IPracticeDbContext>().Stages.Where(s => s.ProjectId == project.Id).Select(s => s.Name).ToList();

                Assert.Equal("Design", found.Stage.Name);
                Assert.DoesNotContain("Template", stages);
            }
        }

        /// <summary>
        /// Estimates of a rate for the resourcing graph's dates: those starting, ending or running
        /// through the dates (hours 1, 2, 3), not one ending before them or one of another rate.
        /// </summary>
        [Fact]
        public void ResourcingEstimates_OfTheRateOverlappingTheDates_AreListed()
        {
            var project = RepositoryKit.NewProject("Resourcing");
            var organisationId = project.OrganisationId;
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.First(t => t.OrganisationId == organisationId).Id);
            var stage = new Stage { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, StatusId = project.StatusId, TaxRuleId = taxRuleId, Name = "Design" };
            var rateIds = PracticeDb.Read(db => db.Rates.Where(r => r.OrganisationId == organisationId).OrderBy(r => r.Id).Select(r => r.Id).Take(2).ToList());
            Func<long, int, int, int, int, decimal, ResourcingEstimate> estimate = (rateId, fromMonth, fromDay, toMonth, toDay, hours) =>
                new ResourcingEstimate { OrganisationId = organisationId, ProjectId = project.Id, Stage = stage, RateId = rateId, Hours = hours, StartDate = new DateTime(2024, fromMonth, fromDay), EndDate = new DateTime(2024, toMonth, toDay) };
            RepositoryKit.AddAsGiven(
                estimate(rateIds[0], 3, 15, 4, 5, 1),
                estimate(rateIds[0], 3, 1, 3, 12, 2),
                estimate(rateIds[0], 2, 1, 4, 30, 3),
                estimate(rateIds[0], 2, 1, 3, 5, 4),
                estimate(rateIds[1], 2, 1, 4, 30, 5));

            var listed = RepositoryKit.Work(w => w.ResourcingEstimates.GetByRateIdForDates(organisationId, new DateTime(2024, 3, 10), new DateTime(2024, 3, 20), rateIds[0]));

            Assert.Equal(new[] { 1m, 2m, 3m }, listed.Select(e => e.Hours).OrderBy(h => h));
        }

        /// <summary>
        /// A staff member's day-by-day allocations leave out estimates on template stages, as the
        /// utilisation does.
        /// </summary>
        [Fact]
        public void DayWiseAllocations_LeaveOutTemplateStages()
        {
            var project = RepositoryKit.NewProject("Day wise");
            var organisationId = project.OrganisationId;
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.First(t => t.OrganisationId == organisationId).Id);
            var rateId = PracticeDb.Read(db => db.Rates.First(r => r.OrganisationId == organisationId).Id);
            var staff = PracticeDb.NewStaff(organisationId, PracticeDb.Unique("cat"), "Cat");
            var monday = new DateTime(2024, 3, 4);
            if (!PracticeDb.Read(db => db.DateDimensions.Any(d => d.Date == monday))) PracticeDb.Add(new DateDimension { Date = monday, DateInt = monday.DateToInt(), Year = 2024, Month = 3, Day = 4 });
            Func<string, bool, ResourcingEstimate> estimate = (name, template) => new ResourcingEstimate { OrganisationId = organisationId, ProjectId = project.Id, RateId = rateId, StaffId = staff.Id, StaffHoursPerDay = 4, StaffPercent = 0.5m, Hours = 4, StartDate = monday, EndDate = monday,
                Stage = new Stage { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, StatusId = project.StatusId, TaxRuleId = taxRuleId, Name = name, IsTemplate = template } };
            RepositoryKit.AddAsGiven(estimate("Design", false), estimate("Template", true));

            var days = RepositoryKit.Work(w => w.ResourcingEstimates.GetDayWise(organisationId, staff.Id, monday, monday));

            Assert.Equal("Design", string.Join(",", days.Select(d => d.StageName)));
        }

        /// <summary>
        /// A staff member's tasks are those with their rate lines, not every task of the organisation.
        /// </summary>
        [Fact]
        public void MyTasks_AreTheStaffMembersOwn()
        {
            var project = RepositoryKit.NewProject("My tasks");
            var organisationId = project.OrganisationId;
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.First(t => t.OrganisationId == organisationId).Id);
            var rateId = PracticeDb.Read(db => db.Rates.First(r => r.OrganisationId == organisationId).Id);
            var staff = PracticeDb.NewStaff(organisationId, PracticeDb.Unique("bob"), "Bob");
            var stage = new Stage { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, StatusId = project.StatusId, TaxRuleId = taxRuleId, Name = "Design" };
            Func<string, Task> task = name => new Task { OrganisationId = organisationId, ProjectId = project.Id, OfficeId = project.OfficeId, Stage = stage, Name = name, Type = WellKnownConstants.TaskType.Task, EndDate = new DateTime(2024, 3, 1) };
            var drawings = task("Drawings");
            RepositoryKit.AddAsGiven(drawings, task("Survey"), new TaskRateStaff { OrganisationId = organisationId, Stage = stage, Task = drawings, RateId = rateId, ContactId = staff.Id });

            var listed = RepositoryKit.Work(w => w.Tasks.MyTasks(new FilterCriteria { Page = 1, PageSize = 10 }, organisationId, null, staff.Id));

            Assert.Equal("Drawings", string.Join(",", listed.Items.Select(t => t.Name)));
        }
    }
}
