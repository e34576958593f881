using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class StatisticsJobTests
    {
        /// <summary>
        /// Job: the statistics worker rebuilds an organisation's figures (active projects by
        /// kind, active contacts and staff, draft and unpaid invoices), which the dashboard then
        /// reads, the unpaid invoices coloured by the age of the oldest one: from its due date
        /// (30 days here: the first band) or, as the organisation chooses, from its date (74
        /// days: the third band).
        /// </summary>
        [Theory]
        [InlineData(7701, true, "#0062a2")]
        [InlineData(7702, false, "#FFEB3B")]
        public void RebuildOrganisation_GivesTheDashboardItsFigures(long org, bool byDueDate, string colour)
        {
            var kit = new PracticeKit();
            kit.Db.Table<Organisation>().Add(new Organisation
            {
                Id = org, Name = "Stats Pty", AgedDebtorDueDate = byDueDate, AgedDebtorTo1 = 31, AgedDebtorTo2 = 61, AgedDebtorTo3 = 91, AgedDebtorTo4 = 120,
                AgedDebtorColor1 = "#0062a2", AgedDebtorColor2 = "#33CC66", AgedDebtorColor3 = "#FFEB3B", AgedDebtorColor4 = "#FF9933", AgedDebtorColorGreaterThan = "#EA6149"
            });
            kit.Db.Table<Project>().Add(new Project { Id = 1, OrganisationId = org, IsActive = true, StatusTypeId = 20 });
            kit.Db.Table<Project>().Add(new Project { Id = 2, OrganisationId = org, IsActive = true, StatusTypeId = 20, IsOfficeProject = true });
            kit.Db.Table<Project>().Add(new Project { Id = 3, OrganisationId = org, IsActive = false, StatusTypeId = 20 });
            kit.Db.Table<Contact>().Add(new Contact { Id = 1, OrganisationId = org, IsActive = true });
            kit.Db.Table<Contact>().Add(new Contact { Id = 2, OrganisationId = org, IsActive = true, IsStaff = true });
            kit.Db.Table<Invoice>().Add(new Invoice { Id = 1, OrganisationId = org, InvoiceType = "I", Status = "DRAFT" });
            kit.Db.Table<Invoice>().Add(new Invoice { Id = 2, OrganisationId = org, InvoiceType = "I", Status = "OWING", Date = new DateTime(2024, 1, 1), DueDate = new DateTime(2024, 2, 14) });
            kit.Db.Table<Invoice>().Add(new Invoice { Id = 3, OrganisationId = org, InvoiceType = "I", Status = "OWING", Date = new DateTime(2024, 2, 20), DueDate = new DateTime(2024, 3, 20) });
            ApplicationDataCache.Clear($"auto_organisationid_{org}_{kit.User.UserName}_organisation_statistics");
            var statistics = kit.Resolve<IStatisticsService>();

            statistics.RebuildOrganisation(org);
            var figures = statistics.Organisation(org);

            Assert.Equal(new object[] { "Stats Pty", 2L, 1L, 1L, 1L, 1L, 1L, 2L, false }, new object[] { figures.Name, figures.Projects, figures.ExternalProjects, figures.InternalProjects, figures.Contacts, figures.Staff, figures.DraftInvoices, figures.UnpaidInvoices, figures.IsRebuilding });
            Assert.Equal(colour, figures.UnpaidInvoicesColor);
        }
    }
}
