using System;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Tests.Support;

namespace Bralario.Tests.Practice
{
    /// <summary>
    /// Set-up shared by the project, stage, invoice and tax job tests, written to the practice
    /// database through new contexts (or through the job that makes the rows): a project of an
    /// onboarded organisation of its own, its stages and their work.
    /// </summary>
    public static class PracticeSetup
    {
        /// <summary>Adds the rows (with what they reference) as <see cref="PracticeDb.Change"/> saves.</summary>
        public static void Add(params object[] rows)
        {
            PracticeDb.Change(db => PracticeDb.AddRows(db, rows));
        }

        /// <summary>
        /// A project at a fixed exchange rate, made by the project job for a new onboarded
        /// organisation, whose staff member signs in as the background worker (the kit's user).
        /// </summary>
        public static Project NewProject(string name, out Contact staff)
        {
            var organisation = PracticeDb.NewOrganisation(name);
            staff = PracticeDb.NewStaff(organisation.Id, JobCurrentUser.WORKER_ROLE_USER_NAME);
            var id = new PracticeKit().Resolve<IProjectsService>().Create(new Project { OrganisationId = organisation.Id, Name = name, ExchangeRateType = (int)WellKnownConstants.ExchangeRateType.Fixed }, false).Id;
            return PracticeDb.Read(db => db.Projects.Single(p => p.Id == id));
        }

        /// <summary>A status of the project's organisation, of the given type.</summary>
        public static ProjectStatus NewStatus(Project project, string name, long statusTypeId)
        {
            var status = new ProjectStatus { OrganisationId = project.OrganisationId, Name = name, StatusTypeId = statusTypeId, IsActive = true };
            Add(status);
            return status;
        }

        /// <summary>An agreed-fee stage "Design" of the project, with its organisation's default tax rule.</summary>
        public static Stage NewStage(Project project, ProjectStatus status, Action<Stage> set = null)
        {
            var taxRuleId = PracticeDb.Read(db => db.TaxRules.Where(r => r.OrganisationId == project.OrganisationId).OrderByDescending(r => r.IsDefault).Select(r => r.Id).First());
            var stage = new Stage { OrganisationId = project.OrganisationId, ProjectId = project.Id, Name = "Design", StatusId = status.Id, StatusTypeId = status.StatusTypeId, FeeTypeId = FeeType.Agreed, TaxRuleId = taxRuleId, OfficeId = project.OfficeId, IsActive = true };
            set?.Invoke(stage);
            Add(stage);
            return stage;
        }

        /// <summary>
        /// A bill (transaction type 500) of one unit on the stage, at the organisation's first time
        /// rate and standard overtime, taxed by the stage's rule.
        /// </summary>
        public static Transaction NewWork(Stage stage, long statusId, DateTime date, decimal value, Action<Transaction> set = null)
        {
            var rate = PracticeDb.Read(db => db.RateVariations.Where(v => v.OrganisationId == stage.OrganisationId && v.Rate.TypeId == 1).OrderBy(v => v.Id).Select(v => new { v.RateId, v.Id }).First());
            var overtimeId = PracticeDb.Read(db => db.Overtimes.Where(o => o.OrganisationId == stage.OrganisationId && o.IsDefault).Select(o => o.Id).First());
            var work = new Transaction
            {
                OrganisationId = stage.OrganisationId, ProjectId = stage.ProjectId, StageId = stage.Id, StatusId = statusId, TransactionTypeId = 500, Date = date, Units = 1, Value = value, ValueTotal = value, IsActive = true,
                RateId = rate.RateId, RateVariationId = rate.Id, CostRateId = rate.RateId, CostRateVariationId = rate.Id, InvoiceRateId = rate.RateId, InvoiceRateVariationId = rate.Id,
                OvertimeId = overtimeId, TaxRuleId = stage.TaxRuleId, EnteredTaxRuleId = stage.TaxRuleId
            };
            set?.Invoke(work);
            Add(work);
            return work;
        }
    }
}
