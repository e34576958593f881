using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class ProjectJobTests
    {
        /// <summary>
        /// An onboarded organisation whose default project rule is P (next 041), and the
        /// signed-in staff member.
        /// </summary>
        private static PracticeKit Kit(out long org, out Contact staff)
        {
            var kit = new PracticeKit();
            var id = org = PracticeDb.NewOrganisation("Projects Pty").Id;
            staff = PracticeDb.NewStaff(id, kit.User.UserName);
            PracticeDb.Change(db =>
            {
                var rule = db.Numberings.Single(n => n.OrganisationId == id && n.NumberingType == "Project" && n.IsDefault);
                rule.Prefix = "P";
                rule.Format = "000";
                rule.MaxNumber = 41;
            });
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
            var kit = Kit(out var org, out var staff);

            var created = kit.Resolve<IProjectsService>().Create(new Project { OrganisationId = org, Name = "Harbour House" }, false);

            var project = PracticeDb.Read(db => db.Projects.Select(p => new { p.Id, p.Number, p.PrefixNumber, Office = p.Office.IsDefault, Currency = p.Currency.IsDefault, Status = p.Status.IsDefault, p.StatusTypeId, StatusType = p.Status.StatusTypeId, Type = p.ProjectType.IsDefault, Manager = p.ProjectContacts.Where(c => c.IsManager).Select(c => c.ContactId).FirstOrDefault() }).Single(p => p.Id == created.Id));
            Assert.Equal(new object[] { "P041", 41L, true, true, true, project.StatusType, true, true, staff.Id }, new object[] { project.Number, project.PrefixNumber, project.Office, project.Currency, project.Status, project.StatusTypeId, project.Type, created.HasPortalAccess, project.Manager });
            Assert.Equal(42, PracticeDb.Read(db => db.Numberings.Single(n => n.OrganisationId == org && n.NumberingType == "Project" && n.IsDefault).MaxNumber));
            Assert.Contains(kit.Resolve<ITableUnitOfWork>().ProjectAudits.All(org, created.Id), a => a.Text.Contains("Harbour House"));
        }

        /// <summary>
        /// Job: the forecast header of a project with no stages yet is built, with and without
        /// the monthly totals: no fee, no fee type, non-billable, the project's own status type.
        /// </summary>
        [Fact]
        public void GetForecastProjectHeader_BuildsTheHeaderOfAProjectWithNoStages()
        {
            var kit = Kit(out var org, out _);
            var created = kit.Resolve<IProjectsService>().Create(new Project { OrganisationId = org, Name = "Harbour House" }, false);
            var statusType = PracticeDb.Read(db => db.Projects.Single(p => p.Id == created.Id).StatusTypeId);
            var service = kit.Resolve<IProjectsService>();

            var header = service.GetForecastProjectHeader(org, created.Id);
            var monthly = service.GetForecastProjectHeaderWithMonthlyForecast(org, created.Id, new DateTime(2024, 3, 1));

            Assert.Equal(new object[] { 0, 0m, 0m, 0L, true }, new object[] { header.StageCount, header.MinimumFee, header.MaximumFee, header.FeeTypeId, header.NonBillable });
            Assert.Equal(new object[] { 0L, statusType, true }, new object[] { monthly.FeeTypeId, monthly.StatusTypeId, monthly.NonBillable });
        }

        /// <summary>
        /// Job: a user with no staff record in the organisation (which Create allows) still gets
        /// a new project numbered from the organisation's default rule, with no manager.
        /// </summary>
        [Fact]
        public void Create_WithoutAStaffRecordNumbersFromTheOrganisationsRule()
        {
            var org = PracticeDb.NewOrganisation("Projects Pty").Id;

            var created = new PracticeKit().Resolve<IProjectsService>().Create(new Project { OrganisationId = org, Name = "Harbour House" }, false);

            var rule = PracticeDb.Read(db => db.Numberings.Single(n => n.OrganisationId == org && n.NumberingType == "Project" && n.IsDefault).Id);
            var project = PracticeDb.Read(db => db.Projects.Select(p => new { p.Id, p.NumberingId, Manager = p.ProjectContacts.Any(c => c.IsManager) }).Single(p => p.Id == created.Id));
            Assert.Equal(new object[] { rule, false }, new object[] { project.NumberingId, project.Manager });
        }

        /// <summary>
        /// Job: a new office made the default takes the default from the office that had it, so
        /// new projects keep one default office to fall back on.
        /// </summary>
        [Fact]
        public void CreateOffice_AsTheDefaultLeavesItTheOnlyDefault()
        {
            var kit = Kit(out var org, out _);
            var current = PracticeDb.Read(db => db.Offices.Single(o => o.OrganisationId == org && o.IsDefault));

            var created = kit.Resolve<IOfficeService>().CreateOffice(new Office { OrganisationId = org, Name = "Harbour Office", IsDefault = true, IsActive = true, ProjectNumberingId = current.ProjectNumberingId, InvoiceNumberingId = current.InvoiceNumberingId, CreditNumberingId = current.CreditNumberingId, PurchaseOrderNumberingId = current.PurchaseOrderNumberingId, DefaultRateGroupId = current.DefaultRateGroupId });

            Assert.Equal(new[] { created.Id }, PracticeDb.Read(db => db.Offices.Where(o => o.OrganisationId == org && o.IsDefault).Select(o => o.Id).ToList()));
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
            var kit = Kit(out var org, out _);
            new PracticeKit().Resolve<IProjectsService>().Create(new Project { OrganisationId = org, Name = "Existing" }, false);
            if (refusal == "Prefix")
            {
                PracticeDb.Change(db => db.Numberings.Where(n => n.OrganisationId == org && n.NumberingType == "Project").ToList().ForEach(n => n.IsDefault = false));
            }
            var start = new DateTime(2024, 4, 1);
            var project = new Project { OrganisationId = org, Name = name, StartDate = start, EndDate = endDays.HasValue ? start.AddDays(endDays.Value) : (DateTime?)null };

            var refused = Assert.Throws<ValidationException>(() => kit.Resolve<IProjectsService>().Create(project, false));

            var expected = refusal == "Name" ? Strings.Name : refusal == "End" ? Strings.EndDateCannotBeEarlierThanStartDate : refusal == "Prefix" ? Strings.Prefix : name;
            Assert.Contains(expected, refused.Message);
            Assert.Equal("Existing", PracticeDb.Read(db => db.Projects.Single(p => p.OrganisationId == org).Name));
        }

        /// <summary>
        /// Job: a new drop-down custom field of projects is stored with its options, each one
        /// the field's own.
        /// </summary>
        [Fact]
        public void CreateCustomField_StoresItsOptions()
        {
            var org = PracticeDb.NewOrganisation("Fields", onboard: false).Id;
            var options = new[] { "Health", "Retail" }.Select((name, i) => new CustomFieldOption { Name = name, Sort = i, IsActive = true }).ToList();

            var created = new PracticeKit().Resolve<ICustomFieldService>().Create(new CustomField { OrganisationId = org, Name = "Sector", ParentTypeId = (int)CustomFieldParentType.Project, DataTypeId = CustomFieldDataTypes.DropDown, CustomFieldOptions = options });

            Assert.Equal(new[] { "Health", "Retail" }, PracticeDb.Read(db => db.CustomFieldOptions.Where(o => o.CustomFieldId == created.Id).OrderBy(o => o.Sort).Select(o => o.Name).ToList()));
        }

        /// <summary>
        /// Saving a project's custom fields deletes a value sent back unselected only when it is
        /// that project's own: another project's value, sent by its id, stays.
        /// </summary>
        [Fact]
        public void SaveCustomFieldValues_DeletesOnlyTheProjectsOwnValues()
        {
            var org = PracticeDb.NewOrganisation("Fields", onboard: false).Id;
            var field = new CustomField { OrganisationId = org, Name = "Client ref", ParentTypeId = (int)CustomFieldParentType.Project, DataTypeId = CustomFieldDataTypes.Text, IsActive = true };
            var values = new[] { 101L, 102L }.Select(project => new CustomFieldValue { OrganisationId = org, CustomField = field, ParentId = project, ParentTypeId = (int)CustomFieldParentType.Project, Value = "R-" + project }).ToArray();
            PracticeDb.Add(values);
            var sent = values.Select(v => new CustomFieldAndValue { CustomField = new CustomField { Id = field.Id }, CustomFieldValue = new CustomFieldValue { Id = v.Id }, IsSelected = false }).ToList();

            new PracticeKit().Resolve<ICustomFieldValueService>().SaveFieldsAndValuesByParentId(org, 102, (long)CustomFieldParentType.Project, sent);

            Assert.Equal(new[] { "R-101" }, PracticeDb.Read(db => db.CustomFieldValues.Where(v => v.OrganisationId == org).Select(v => v.Value).ToList()));
        }

        /// <summary>
        /// Job: parsing a projects sheet on a month-first server finds a column whose header has
        /// spaces around it and reads the start date day-first, as the sheet asks: 03/04/2024 is
        /// 3 April.
        /// </summary>
        [Fact]
        public void CreateImportJob_ReadsADayFirstDateUnderAHeaderWithSpaces()
        {
            var kit = Kit(out var org, out var staff);
            var sheet = new DataTable();
            sheet.Columns.Add(Strings.ImportProjectColumn_Name);
            sheet.Columns.Add(" " + Strings.ImportProjectColumn_StartDate + " ");
            sheet.Rows.Add("Harbour House", "03/04/2024");
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            string jobId;
            try
            {
                jobId = kit.Resolve<IImportProjectsService>().CreateJob(org, staff.Id, sheet);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var row = kit.Resolve<IImportsRepository>().GetAll<ImportProjectRow>(org, staff.Id, jobId, ImportProjectsService.JobType).Single();
            Assert.Equal(new DateTime(2024, 4, 3), row.ParsedStartDate);
        }

        /// <summary>
        /// Job: parsing a projects sheet gives a row that names an existing rate group, in any
        /// case, that group.
        /// </summary>
        [Fact]
        public void CreateImportJob_GivesARowTheRateGroupItNames()
        {
            var kit = Kit(out var org, out var staff);
            var group = new RateGroup { OrganisationId = org, Description = "Harbour Rates", IsActive = true };
            PracticeSetup.Add(group);
            var sheet = new DataTable();
            sheet.Columns.Add(Strings.ImportProjectColumn_Name);
            sheet.Columns.Add(Strings.ImportProjectColumn_RateGroup);
            sheet.Rows.Add("Harbour House", "harbour rates");

            var jobId = kit.Resolve<IImportProjectsService>().CreateJob(org, staff.Id, sheet);

            Assert.Equal(group.Id, kit.Resolve<IImportsRepository>().GetAll<ImportProjectRow>(org, staff.Id, jobId, ImportProjectsService.JobType).Single().RateGroupId);
        }

        /// <summary>
        /// Job: the projects open to new time list the organisation's office projects only when
        /// asked, also after a call for the list without them.
        /// </summary>
        [Fact]
        public void FindProjectsForNewTransactions_ListsOfficeProjectsOnlyWhenAsked()
        {
            var kit = Kit(out var org, out _);
            var service = kit.Resolve<IProjectsService>();
            service.Create(new Project { OrganisationId = org, Name = "Harbour House" }, false);
            service.Create(new Project { OrganisationId = org, Name = "Studio", IsOfficeProject = true }, false);

            var lists = new[] { false, true }.Select(office => service.FindProjectsForNewTransactions(org, office).Select(p => p.Name).ToArray()).ToArray();

            Assert.Equal(new[] { new[] { "Harbour House" }, new[] { "Studio", "Harbour House" } }, lists);
        }
    }
}
