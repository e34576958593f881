using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class StageJobTests
    {
        /// <summary>
        /// Job: a stage's status change is recorded (status, history row, project audit).
        /// Completing or archiving it writes off its approved, uninvoiced work (a submitted
        /// timesheet still waiting for approval stays as it is); a completed or cancelled stage
        /// counts as fully progressed, other statuses keep the progress.
        /// </summary>
        [Theory]
        [InlineData(50, 100, true)]
        [InlineData(70, 40, true)]
        [InlineData(60, 100, false)]
        [InlineData(20, 40, false)]
        public void ChangeStageStatus_RecordsItAndClosesTheWork(long statusType, int progress, bool writtenOff)
        {
            var project = PracticeSetup.NewProject("Library", out _);
            var current = PracticeSetup.NewStatus(project, "Current", 20);
            var next = PracticeSetup.NewStatus(project, "New status", statusType);
            var stage = PracticeSetup.NewStage(project, current, s => s.EstimatedProgress = 40);
            var submitted = PracticeSetup.NewWork(stage, 10, new DateTime(2024, 3, 4), 120).Id;
            var approved = PracticeSetup.NewWork(stage, 20, new DateTime(2024, 3, 5), 120).Id;
            var reason = PracticeDb.Read(db => db.ReasonCodes.First(r => r.OrganisationId == project.OrganisationId).Id);
            var kit = new PracticeKit();
            // The project's financials go to their API task: recalculated inline, they read through T-SQL.
            kit.UnitOfWork.AsyncProjectFinancialCalculations = true;

            kit.Resolve<IStageService>().ChangeStageStatus(project.OrganisationId, stage.Id, next.Id, reason, "Stage closed", "2024-03-31");

            var changed = PracticeDb.Read(db => db.Stages.Single(s => s.Id == stage.Id));
            Assert.Equal(new object[] { next.Id, statusType, (decimal)progress }, new object[] { changed.StatusId, changed.StatusTypeId, changed.EstimatedProgress });
            Assert.Equal(new[] { 10L, writtenOff ? 50L : 20L }, PracticeDb.Read(db => new[] { submitted, approved }.Select(id => db.Transactions.Single(t => t.Id == id).StatusId).ToArray()));
            var history = PracticeDb.Read(db => db.StageStatusChange.Single(h => h.StageId == stage.Id));
            Assert.Equal(new[] { current.Id, 20L, next.Id, statusType }, new[] { history.FromStatusId, history.FromStatusTypeId, history.ToStatusId, history.ToStatusTypeId });
            Assert.Contains(kit.Resolve<ITableUnitOfWork>().ProjectAudits.All(project.OrganisationId, project.Id), a => a.Text.Contains("Design") && a.Text.Contains("New status"));
        }

        /// <summary>
        /// Job: a staff member's utilisation over the months is that of their own time (time not
        /// utilised counts against it), also when the caller's own was asked for just before.
        /// </summary>
        [Fact]
        public void GetUtilisationPercentByStaffId_GivesTheStaffMemberAskedFor()
        {
            var project = PracticeSetup.NewProject("Utilisation", out var own);
            var other = PracticeDb.NewStaff(project.OrganisationId, PracticeDb.Unique("other"), "Ben");
            var stage = PracticeSetup.NewStage(project, PracticeSetup.NewStatus(project, "Current", 20));
            void Time(Contact staff, bool utilised) => PracticeSetup.NewWork(stage, 20, new DateTime(2024, 3, 4), 120, t => { t.TransactionTypeId = 100; t.StaffId = staff.Id; t.IsUtilised = utilised; });
            Time(own, true);
            Time(other, true);
            Time(other, false);
            var kit = new PracticeKit();
            ApplicationDataCache.Clear("user_timesheet_utilisation_" + kit.User.UserName);
            var service = kit.Resolve<ITransactionService>();

            Assert.Equal(new[] { 100m, 50m }, new[] { own.Id, other.Id }.Select(id => service.GetUtilisationPercentByStaffId(project.OrganisationId, id, new DateTime(2024, 3, 31), new DateTime(2024, 3, 1))));
        }

        /// <summary>
        /// Job: importing a work breakdown's stages gives a stage whose row names no rate group
        /// the project's default rate group.
        /// </summary>
        [Fact]
        public void ImportStages_GivesAStageWithoutARateGroupTheProjectDefault()
        {
            var project = PracticeSetup.NewProject("Imported stages", out _);
            var current = PracticeSetup.NewStatus(project, "Current", 20);
            var group = new RateGroup { OrganisationId = project.OrganisationId, Description = "Standard", IsActive = true };
            PracticeSetup.Add(group);
            var rateGroupId = project.DefaultRateGroupId = group.Id;
            PracticeDb.Change(db => db.Projects.Single(p => p.Id == project.Id).DefaultRateGroupId = rateGroupId);
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.Where(r => r.OrganisationId == project.OrganisationId).OrderByDescending(r => r.IsDefault).Select(r => r.Id).First());
            var row = new ImportFinancialsRow { Id = -1, ProjectId = project.Id, StageName = "Design", FeeTypeId = FeeType.Agreed, StageStatusId = current.Id, StageStatusTypeId = 20, TaxCodeId = taxRuleId };
            var kit = new PracticeKit();
            // The project's financials go to their API task: recalculated inline, they read through T-SQL.
            kit.UnitOfWork.AsyncProjectFinancialCalculations = true;

            kit.Resolve<IImportFinancialsWorkbreakdownService>().ImportStages(project.OrganisationId, new List<ProjectStatus> { current }, new List<Project> { project }, new Dictionary<long, Contact>(), null, null, new List<ImportFinancialsRow> { row });

            Assert.Equal(rateGroupId, PracticeDb.Read(db => db.Stages.Single(s => s.Id == row.DatabaseId).RateGroupId));
        }

        /// <summary>
        /// Job: a stage of an office project is saved as non billed, whatever fee type the
        /// update brings.
        /// </summary>
        [Fact]
        public void Update_OfAnOfficeProjectStage_StoresItNonBilled()
        {
            var project = PracticeSetupB.Project(PracticeSetupB.Organisation("Office Pty").Id, "Studio", p => p.IsOfficeProject = true);
            var stage = PracticeSetup.NewStage(project, PracticeSetup.NewStatus(project, "Current", 20));
            var kit = new PracticeKit();
            kit.UnitOfWork.AsyncProjectFinancialCalculations = true;

            kit.Resolve<IStageService>().Update(stage, 0);

            Assert.Equal(FeeType.NonBillable, PracticeDb.Read(db => db.Stages.Single(s => s.Id == stage.Id).FeeTypeId));
        }
    }
}
