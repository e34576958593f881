using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class CommunicationJobTests
    {
        private const long Org = 7101, ProjectId = 7102;

        private static PracticeKit Kit(out Project project)
        {
            var kit = new PracticeKit();
            kit.Db.Table<Organisation>().Add(new Organisation { Id = Org, Slug = "comms" });
            project = new Project { Id = ProjectId, OrganisationId = Org, ProjectContacts = new List<ProjectContact> { new ProjectContact { Id = 1, OrganisationId = Org, ProjectId = ProjectId, ContactId = 11, IsActive = true } } };
            kit.Db.Table<Project>().Add(project);
            foreach (var id in new long[] { 11, 12, 13 })
            {
                kit.Db.Table<Contact>().Add(new Contact { Id = id, OrganisationId = Org, FirstName = "C" + id, IsStaff = id == 12 });
            }
            kit.Db.Table<Numbering>().Add(new Numbering { Id = 5, OrganisationId = Org, NumberingType = "Communication", Prefix = "OUT", Format = "0000", StartFrom = 1, IsDefault = true, NoPrefix = true });
            return kit;
        }

        /// <summary>
        /// Job: a new communication on a project takes the next number of the organisation's
        /// default communication rule, a recipient who is not yet on the project becomes a
        /// project contact with portal access (a staff member's reaching project and tasks), and
        /// the creation is audited in table storage. (A client contact would also be invited to
        /// the portal, which needs the sign-in store on SQL.)
        /// </summary>
        [Fact]
        public void Create_NumbersItAndAddsNewRecipientsToTheProject()
        {
            var kit = Kit(out var project);
            var item = new Communication { Id = 31, FromContactId = 11, Subject = "Site visit", Project = project, Status = "Sent" };
            item.Recipients.Add(new CommunicationRecipient { ContactId = 11 });
            item.Recipients.Add(new CommunicationRecipient { ContactId = 12 });

            var created = kit.Resolve<ICommunicationService>().Create(Org, ProjectId, item);

            Assert.Equal(new object[] { 5L, "OUT0001", "appdeveloper" }, new object[] { created.NumberingId, created.Number, created.CreatedBy });
            Assert.Equal(2, kit.Db.Table<Numbering>().Single().CommunicationMaxNumber);
            var added = kit.Db.Table<ProjectContact>().Single(pc => pc.ContactId == 12);
            Assert.Equal(new object[] { true, false, false, 2 }, new object[] { added.HasPortalAccess, added.IsInvoice, added.IsPrimary, added.PortalAccessLevel });
            Assert.Equal(2, kit.Db.Table<ProjectContact>().Count());
            var audits = kit.Resolve<ITableUnitOfWork>().CommunicationAudits.All(Org, ProjectId, 31);
            Assert.Contains(audits, a => a.Text.Contains("Communication 31 was first added"));
        }

        /// <summary>
        /// A reply goes the other way from its parent as a saved draft of the replying contact:
        /// with no recipients given it goes to the parent's sender and the replying contact is
        /// taken off the copied list; given recipients are added once each.
        /// </summary>
        [Theory]
        [InlineData(null, "11,13")]
        [InlineData("12,13,14", "12,13,14")]
        public void GenerateCommunicationReply_AddressesTheReply(string given, string expected)
        {
            var kit = Kit(out var project);
            var parent = new Communication { Id = 40, OrganisationId = Org, ProjectId = ProjectId, FromContactId = 11, Subject = "RFI 4", IsInbound = true };
            parent.Recipients.Add(new CommunicationRecipient { ContactId = 12 });
            parent.Recipients.Add(new CommunicationRecipient { ContactId = 13 });
            var recipients = given?.Split(',').Select(c => new CommunicationRecipient { ContactId = long.Parse(c) }).ToList();

            var reply = kit.Resolve<ICommunicationService>().GenerateCommunicationReply(Org, ProjectId, parent, new Contact { Id = 12 }, "Answered", recipients);

            Assert.Equal(expected, string.Join(",", reply.Recipients.Select(r => r.ContactId).OrderBy(c => c)));
            Assert.Equal(new object[] { 40L, 12L, false, "Saved", "Answered", "OUT0001" }, new object[] { reply.ParentCommunicationId, reply.FromContactId, reply.IsInbound, reply.Status, reply.Text, reply.Number });
        }
    }
}
