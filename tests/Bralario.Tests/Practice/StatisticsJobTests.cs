using System;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Tests.Support;
using Unity;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class StatisticsJobTests
    {
        /// <summary>
        /// Job: the statistics worker rebuilds an organisation's figures (active projects by
        /// kind, active contacts and staff, draft and unpaid invoices), which the dashboard then
        /// reads, the unpaid invoices coloured by the age of the oldest one in the default bands
        /// (up to 30, 45, 60, 90 days): from its due date (30 days here: the second band) or, as
        /// the organisation's settings choose, from its date (74 days: the fourth band).
        /// </summary>
        [Theory]
        [InlineData(true, "#33CC66")]
        [InlineData(false, "#FF9933")]
        public void RebuildOrganisation_GivesTheDashboardItsFigures(bool byDueDate, string colour)
        {
            var org = PracticeSetupB.Organisation("Stats Pty").Id;
            var project = PracticeSetupB.Project(org, "Harbour House");
            PracticeSetupB.Project(org, "Studio", p => p.IsOfficeProject = true);
            var archived = PracticeSetupB.Project(org, "Old House").Id;
            var client = PracticeSetupB.Contact(org, "Client").Id;
            using (var scope = PracticeDb.Scope())
            {
                var settings = scope.Resolve<IConfigurationService>();
                var configuration = settings.GetByOrganisationId(org);
                configuration.AgedDebtorDueDate = byDueDate;
                settings.Update(configuration);
            }
            PracticeSetupB.Save(db =>
            {
                db.Projects.Single(p => p.Id == archived).IsActive = false;
                var term = db.InvoiceTerms.First(t => t.OrganisationId == org).Id;
                foreach (var dates in new[] { "DRAFT 2024-03-01 2024-03-31", "OWING 2024-01-01 2024-02-14", "OWING 2024-02-20 2024-03-20" }.Select(d => d.Split(' ')))
                {
                    db.Invoices.Add(new Invoice { OrganisationId = org, ProjectId = project.Id, ContactId = client, AttentionId = client, CurrencyId = project.CurrencyId, InvoiceTermId = term, InvoiceType = "I", Status = dates[0], Date = DateTime.Parse(dates[1]), DueDate = DateTime.Parse(dates[2]) });
                }
            });
            var kit = new PracticeKit();

            kit.Resolve<IStatisticsService>().RebuildOrganisation(org);
            ApplicationDataCache.Clear($"auto_organisationid_{org}_{kit.User.UserName}_organisation_statistics");
            var figures = new PracticeKit().Resolve<IStatisticsService>().Organisation(org);

            Assert.Equal(new object[] { "Stats Pty", 2L, 1L, 1L, 1L, 1L, 1L, 2L, false }, new object[] { figures.Name, figures.Projects, figures.ExternalProjects, figures.InternalProjects, figures.Contacts, figures.Staff, figures.DraftInvoices, figures.UnpaidInvoices, figures.IsRebuilding });
            Assert.Equal(colour, figures.UnpaidInvoicesColor);
        }
    }
}
