using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class ProjectJobTests
    {
        private const long Org = 7801;

        /// <summary>
        /// An organisation with its project rule P (next 041), default office, currency, status
        /// and type, and the signed-in staff member.
        /// </summary>
        private static PracticeKit Kit()
        {
            var kit = new PracticeKit();
            var organisation = new Organisation { Id = Org, Slug = "projects", Name = "Projects Pty", IsActive = true, AllowPortalAccess = true };
            kit.Db.Table<Organisation>().Add(organisation);
            kit.Db.Table<Contact>().Add(new Contact { Id = 9, OrganisationId = Org, Organisation = organisation, UserName = kit.User.UserName, IsStaff = true, IsActive = true, FirstName = "Ann", SecurityLevel = new SecurityLevel { BaseAccessLevel = 1 } });
            kit.Db.Table<Numbering>().Add(new Numbering { Id = 3, OrganisationId = Org, NumberingType = "Project", Prefix = "P", Format = "000", MaxNumber = 41, IsDefault = true, IsActive = true });
            kit.Db.Table<Office>().Add(new Office { Id = 4, OrganisationId = Org, Name = "Head office", IsDefault = true });
            kit.Db.Table<Currency>().Add(new Currency { Id = 5, OrganisationId = Org, Code = "AUD", IsDefault = true });
            kit.Db.Table<ProjectStatus>().Add(new ProjectStatus { Id = 6, OrganisationId = Org, Name = "Proposal", StatusTypeId = 10, IsDefault = true });
            kit.Db.Table<ProjectType>().Add(new ProjectType { Id = 7, OrganisationId = Org, Name = "Residential", IsDefault = true });
            return kit;
        }

        /// <summary>
        /// Job: a new project takes the next number of the organisation's project rule and the
        /// organisation's defaults (office, currency, status, type, portal access, the creating
        /// staff member as manager), is saved and audited, and the rule moves on.
        /// </summary>
        [Fact]
        public void Create_NumbersTheProjectFromItsRuleWithTheDefaults()
        {
            var kit = Kit();

            var project = kit.Resolve<IProjectsService>().Create(new Project { OrganisationId = Org, Name = "Harbour House" }, false);

            Assert.Equal(new object[] { "P041", 41L, 4L, 5L, 6L, 10L, 7L, true, 9L }, new object[] { project.Number, project.PrefixNumber, project.OfficeId, project.CurrencyId, project.StatusId, project.StatusTypeId, project.ProjectTypeId, project.HasPortalAccess, project.ManagerContactId });
            Assert.Equal(42, kit.Db.Table<Numbering>().Single().MaxNumber);
            Assert.Same(project, kit.Db.Table<Project>().Single());
            Assert.Contains(kit.Resolve<ITableUnitOfWork>().ProjectAudits.All(Org, project.Id), a => a.Text.Contains("Harbour House"));
        }
    
        /// <summary>
        /// A project needs a name that is not the reserved "Internal" (in any case) and not
        /// already used, may not end before it starts, and needs a numbering rule; a refused
        /// project is not stored.
        /// </summary>
        [Theory]
        [InlineData("", null, "Name")]
        [InlineData("INTERNAL", null, "Internal")]
        [InlineData("Existing", null, "Name")]
        [InlineData("Harbour House", -1, "End")]
        [InlineData("Harbour House", null, "Prefix")]
        public void Create_RefusesAnInvalidProject(string name, int? endDays, string refusal)
        {
            var kit = Kit();
            kit.Db.Table<Project>().Add(new Project { Id = 1, OrganisationId = Org, Name = "Existing", IsActive = true });
            if (refusal == "Prefix")
            {
                kit.Db.Table<Numbering>().Single().IsDefault = false;
            }
            var start = new DateTime(2024, 4, 1);
            var project = new Project { OrganisationId = Org, Name = name, StartDate = start, EndDate = endDays.HasValue ? start.AddDays(endDays.Value) : (DateTime?)null };

            var refused = Assert.Throws<ValidationException>(() => kit.Resolve<IProjectsService>().Create(project, false));

            var expected = refusal == "Name" ? Strings.Name : refusal == "End" ? Strings.EndDateCannotBeEarlierThanStartDate : refusal == "Prefix" ? Strings.Prefix : name;
            Assert.Contains(expected, refused.Message);
            Assert.Single(kit.Db.Table<Project>());
        }
    }
}
