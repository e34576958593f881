using System.IO;
using System.IO.Compression;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class ExportJobTests
    {
        /// <summary>
        /// Job: a subscriber's data export builds one workbook from every export builder, keeps
        /// it as the only file of the organisation's export set and gives it back by name; the
        /// organisation's cost centres are on their sheet.
        /// </summary>
        [Fact]
        public void GenerateExportData_StoresOneWorkbookOfTheOrganisationsData()
        {
            var org = PracticeDb.NewOrganisation("Export").Id;
            PracticeDb.Add(new CostCentre { OrganisationId = org, Code = "CC-77", Name = "Studio", Active = true });
            var kit = new PracticeKit();
            kit.Resolve<IPracticeBlobContext>().DataExportSet(org).UploadText("old.xlsx", "old.xlsx", "stale");
            var service = kit.Resolve<ISubscriberDataExportService>();
            var errors = 0;
            var file = "export-" + org + ".xlsx";

            service.GenerateExportData(org, file, ref errors);

            Assert.Equal(new object[] { 0, file }, new object[] { errors, service.GetExcelExportFileName(org) });
            using (var zip = new ZipArchive(new MemoryStream(service.GetExcelExportData(org, file))))
            {
                var text = string.Concat(zip.Entries.Where(e => e.FullName.EndsWith(".xml")).Select(e => new StreamReader(e.Open()).ReadToEnd()));
                Assert.Contains("CC-77", text);
                Assert.Contains("CostCentres", text);
            }
        }

        /// <summary>
        /// Job: a report download job marked complete with its file's link keeps the link in its
        /// result and is stamped as completed.
        /// </summary>
        [Fact]
        public void UpdateUserQueueJob_KeepsTheLinkOfACompletedDownload()
        {
            var org = PracticeDb.NewOrganisation("Reports", false).Id;
            var service = new PracticeKit().Resolve<IReportsService>();
            var queueId = service.CreateUserJobQueue(org, "ann@reports.test", 0, "Fees");

            service.UpdateUserQueueJob(queueId, WellKnownConstants.UserQueueJobStatus.Complete, 100, "Your report is ready.", "Fees", "https://files.test/fees.xlsx");

            var job = PracticeDb.Read(db => db.UserJobQueues.Single(j => j.Id == queueId));
            Assert.Equal("{ \"name\": \"Fees\",\"downloadUrl\": \"https://files.test/fees.xlsx\"}", job.Result);
            Assert.NotNull(job.CompletedAt);
        }

        /// <summary>
        /// Job: the projects sheet marks an office project Yes and any other No, and keeps its
        /// rows when a project has no manager contact of its own (as the project job leaves it).
        /// </summary>
        [Fact]
        public void ProjectsSheet_MarksOfficeProjectsAndKeepsProjectsWithoutAManager()
        {
            var org = PracticeSetupB.Organisation("Export").Id;
            PracticeSetupB.Project(org, "Harbour House");
            PracticeSetupB.Project(org, "Studio", p => p.IsOfficeProject = true);

            var table = new PracticeKit().Resolve<ProjectsExportDataBuilderService>().GenerateData(org, "Projects").Single();

            Assert.Equal(new[] { "Harbour House No", "Studio Yes" }, table.Rows.Cast<System.Data.DataRow>().Select(r => r["Name"] + " " + r["IsOfficeProject"]).OrderBy(r => r));
        }

        /// <summary>
        /// Job: the notes sheet names the portal of a note posted on a project's portal by the
        /// project's name.
        /// </summary>
        [Fact]
        public void NotesSheet_NamesThePortalOfAPortalNote()
        {
            var org = PracticeSetupB.Organisation("Export").Id;
            var project = PracticeSetupB.Project(org, "Harbour House");
            var note = new Note { OrganisationId = org, ContactId = PracticeSetupB.Contact(org, "Client").Id, Text = "Roof drawings are up", IsActive = true };
            note.NoteLinks.Add(new NoteLink { OrganisationId = org, PortalId = project.Id });
            PracticeDb.Add(note);

            var table = new PracticeKit().Resolve<NotesExportDataBuilderService>().GenerateData(org, "Notes").Single();

            Assert.Equal("Harbour House", table.Rows.Cast<System.Data.DataRow>().Single()["PortalName"]);
        }

        /// <summary>
        /// Job: in the sandbox the sender sends nothing and keeps each message body as an HTML
        /// file of the notification set; a message without organisation or slug is dropped.
        /// </summary>
        [Theory]
        [InlineData(7202, "sandbox", true)]
        [InlineData(0, "sandbox", false)]
        [InlineData(7202, "", false)]
        public void SandboxEmailSender_KeepsTheBodyInsteadOfSending(long org, string slug, bool kept)
        {
            var kit = new PracticeKit();
            var notifications = kit.Resolve<IPracticeBlobContext>().NotificationSet();
            var body = "<p>Invoice " + System.Guid.NewGuid() + "</p>";

            kit.Resolve<SandboxEmailSender>().SendHTMLNoTemplate(org, slug, new System.Collections.Generic.List<string> { "bob@client.test" }, "Invoice", body, null, null);

            Assert.Equal(kept, notifications.GetContents().Any(name => name.EndsWith(".html") && notifications.GetText(name) == body));
        }
    }
}
