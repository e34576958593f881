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
        /// reads, the unpaid invoices coloured by the age of the oldest one in the bands the
        /// organisation's settings save (up to 15, 29, 60, 70 days): from its due date (30 days
        /// here: the third band) or, as the settings choose, from its date (74 days: beyond them).
        /// </summary>
        [Theory]
        [InlineData(true, "#FFEB3B")]
        [InlineData(false, "#EA6149")]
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
                configuration.AgedDebtorTo1 = 15;
                configuration.AgedDebtorTo2 = 29;
                configuration.AgedDebtorTo3 = 60;
                configuration.AgedDebtorTo4 = 70;
                settings.Update(configuration);
            }
            PracticeDb.Change(db =>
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

        /// <summary>
        /// An organisation that saves no aged-debtor bands (all four limits 0, which the settings
        /// accept) sees an overdue invoice aged "0+" in the first band's colour.
        /// </summary>
        [Fact]
        public void OpenInvoice_WithNoAgedDebtorBandsIsAgedFromZero()
        {
            var org = PracticeSetupB.Organisation("Ageing Pty").Id;
            var project = PracticeSetupB.Project(org, "Harbour House");
            var client = PracticeSetupB.Contact(org, "Client").Id;
            Configuration configuration;
            using (var scope = PracticeDb.Scope())
            {
                var settings = scope.Resolve<IConfigurationService>();
                configuration = settings.GetByOrganisationId(org);
                configuration.AgedDebtorDueDate = true;
                configuration.AgedDebtorTo1 = configuration.AgedDebtorTo2 = configuration.AgedDebtorTo3 = configuration.AgedDebtorTo4 = 0;
                settings.Update(configuration);
            }
            var invoice = new Invoice { OrganisationId = org, ProjectId = project.Id, ContactId = client, AttentionId = client, CurrencyId = project.CurrencyId, InvoiceType = "I", Status = "OWING", Date = DateTime.Today.AddDays(-40), DueDate = DateTime.Today.AddDays(-10) };
            PracticeDb.Change(db =>
            {
                invoice.InvoiceTermId = db.InvoiceTerms.First(t => t.OrganisationId == org).Id;
                db.Invoices.Add(invoice);
            });

            var opened = new PracticeKit().Resolve<IInvoicesService>().GetById(org, invoice.Id);

            Assert.Equal(new[] { "0+", configuration.AgedDebtorColor1 }, new[] { opened.AgedDebtor, opened.AgedDebtorColor });
        }

        /// <summary>
        /// The dashboard of an organisation id that is not stored gets empty figures.
        /// </summary>
        [Fact]
        public void Organisation_ForAnIdNotStored_GivesEmptyFigures()
        {
            var missing = PracticeDb.Read(db => db.Organisations.Max(o => (long?)o.Id) ?? 0) + 1000;
            var kit = new PracticeKit();
            ApplicationDataCache.Clear($"auto_organisationid_{missing}_{kit.User.UserName}_organisation_statistics");

            var figures = kit.Resolve<IStatisticsService>().Organisation(missing);

            Assert.Equal(new object[] { null, 0L, 0L }, new object[] { figures.Name, figures.Projects, figures.Staff });
        }
    }
}
