using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class StageJobTests
    {
        private const long Org = 7601, ProjectId = 7602;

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
            var kit = new PracticeKit();
            var project = new Project { Id = ProjectId, OrganisationId = Org, Name = "Library" };
            kit.Db.Table<Project>().Add(project);
            kit.Db.Table<ProjectStatus>().Add(new ProjectStatus { Id = 1, OrganisationId = Org, Name = "Current", StatusTypeId = 20 });
            kit.Db.Table<ProjectStatus>().Add(new ProjectStatus { Id = 2, OrganisationId = Org, Name = "New status", StatusTypeId = statusType });
            var stage = new Stage { Id = 20, OrganisationId = Org, ProjectId = ProjectId, Project = project, Name = "Design", StatusId = 1, StatusTypeId = 20, EstimatedProgress = 40, FeeTypeId = FeeType.Agreed };
            kit.Db.Table<Stage>().Add(stage);
            kit.Db.Table<FinancialControl>().Add(new FinancialControl { Id = 1, OrganisationId = Org, Start = 19010101 });
            kit.Db.Table<RateVariation>().Add(new RateVariation { Id = 6, OrganisationId = Org, RateId = 4, Start = 19010101, End = 29991231, Value = 120 });
            var submitted = new Transaction { Id = 51, OrganisationId = Org, ProjectId = ProjectId, Project = project, StageId = 20, Stage = stage, StatusId = 10, TransactionTypeId = 500, RateId = 4, Rate = new Rate { Id = 4 }, Units = 1, Date = new DateTime(2024, 3, 4) };
            var approved = new Transaction { Id = 52, OrganisationId = Org, ProjectId = ProjectId, Project = project, StageId = 20, Stage = stage, StatusId = 20, TransactionTypeId = 500, RateId = 4, Rate = new Rate { Id = 4 }, Units = 1, Date = new DateTime(2024, 3, 5) };
            kit.Db.Table<Transaction>().Add(submitted);
            kit.Db.Table<Transaction>().Add(approved);

            var changed = kit.Resolve<IStageService>().ChangeStageStatus(Org, 20, 2, 3, "Stage closed", "2024-03-31");

            Assert.Equal(new object[] { 2L, statusType, (decimal)progress }, new object[] { changed.StatusId, changed.StatusTypeId, changed.EstimatedProgress });
            Assert.Equal(new[] { 10L, writtenOff ? 50L : 20L }, new[] { submitted.StatusId, approved.StatusId });
            var history = kit.Db.Table<StageStatusChange>().Single();
            Assert.Equal(new[] { 1L, 20L, 2L, statusType }, new[] { history.FromStatusId, history.FromStatusTypeId, history.ToStatusId, history.ToStatusTypeId });
            Assert.Contains(kit.Resolve<ITableUnitOfWork>().ProjectAudits.All(Org, ProjectId), a => a.Text.Contains("Design") && a.Text.Contains("New status"));
        }
    }
}
