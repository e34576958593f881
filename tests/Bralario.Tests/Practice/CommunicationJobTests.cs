using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class CommunicationJobTests
    {
        /// <summary>
        /// An onboarded organisation with a project made by the project job, four contacts (the
        /// second one staff) and the first one on the project.
        /// </summary>
        private static PracticeKit Kit(out Project project, out long[] contacts, out long category)
        {
            var org = PracticeSetupB.Organisation("Comms").Id;
            project = PracticeSetupB.Project(org, "Harbour House");
            contacts = new[] { "Client", "Staff", "Engineer", "Builder" }.Select((name, i) => PracticeSetupB.Contact(org, name, i == 1).Id).ToArray();
            PracticeDb.Add(new ProjectContact { OrganisationId = org, ProjectId = project.Id, ContactId = contacts[0], PersonnelContactId = contacts[0], IsActive = true });
            category = PracticeDb.Read(db => db.CommunicationCategories.First(c => c.OrganisationId == org).Id);
            return new PracticeKit();
        }

        /// <summary>
        /// Job: a new communication on a project takes the next number of the organisation's
        /// default communication rule, a recipient who is not yet on the project becomes a
        /// project contact with portal access (a staff member's reaching project and tasks), and
        /// the creation is audited in table storage. (A client contact with an e-mail address
        /// would also be mailed a portal invitation.)
        /// </summary>
        [Fact]
        public void Create_NumbersItAndAddsNewRecipientsToTheProject()
        {
            var kit = Kit(out var project, out var contacts, out var category);
            var org = project.OrganisationId;
            var item = new Communication { FromContactId = contacts[0], Subject = "Site visit", CommunicationCategoryId = category, Status = "Sent" };
            item.Recipients.Add(new CommunicationRecipient { ContactId = contacts[0] });
            item.Recipients.Add(new CommunicationRecipient { ContactId = contacts[1] });
            // Its caller (CommunicationFileService.UploadEmailMessage) has read the project into the unit of work.
            kit.UnitOfWork.Projects.GetById(org, project.Id);

            var created = kit.Resolve<ICommunicationService>().Create(org, project.Id, item);

            var rule = PracticeDb.Read(db => db.Numberings.Single(n => n.OrganisationId == org && n.NumberingType == "Communication" && n.IsDefault));
            var saved = PracticeDb.Read(db => db.Communications.Where(c => c.Id == created.Id).Select(c => new { c.NumberingId, c.Number, c.CreatedBy, Recipients = c.Recipients.Count }).Single());
            Assert.Equal(new object[] { rule.Id, "INB0000001", "appdeveloper", 2 }, new object[] { saved.NumberingId, saved.Number, saved.CreatedBy, saved.Recipients });
            Assert.Equal(2, rule.CommunicationMaxNumber);
            var onProject = PracticeDb.Read(db => db.ProjectContacts.Where(pc => pc.ProjectId == project.Id && contacts.Contains(pc.ContactId)).ToList());
            var added = onProject.Single(pc => pc.ContactId == contacts[1]);
            Assert.Equal(new object[] { true, false, false, 2 }, new object[] { added.HasPortalAccess, added.IsInvoice, added.IsPrimary, added.PortalAccessLevel });
            Assert.Equal(2, onProject.Count);
            var audits = kit.Resolve<ITableUnitOfWork>().CommunicationAudits.All(org, project.Id, created.Id);
            Assert.Contains(audits, a => a.Text.Contains("Communication " + created.Id + " was first added"));
        }

        /// <summary>
        /// Job: moving a project's portal announcements and chats into its feed keeps each one's
        /// likes on the feed item made from it.
        /// </summary>
        [Fact]
        public void MigrateData_KeepsTheLikesOfAnnouncementsAndChats()
        {
            var kit = Kit(out var project, out var contacts, out _);
            var org = project.OrganisationId;
            var notes = new[] { new NoteLink { OrganisationId = org, PortalId = project.Id }, new NoteLink { OrganisationId = org, ChatId = project.Id } }.Select(link =>
            {
                var note = new Note { OrganisationId = org, ContactId = contacts[0], Text = "Roof drawings are up", IsActive = true, NoteLikes = new List<NoteLike> { new NoteLike { OrganisationId = org, ContactId = contacts[0] } } };
                note.NoteLinks.Add(link);
                return (object)note;
            }).ToArray();
            PracticeDb.Add(notes);

            kit.Resolve<IPortalDataMigrationService>().MigrateData(org);

            Assert.Equal(new[] { "Announcement", "Chat" }, PracticeDb.Read(db => db.FeedItemLikes.Where(l => l.ProjectId == project.Id).Select(l => l.FeedItem.Type).OrderBy(t => t).ToList()));
        }

        /// <summary>
        /// A reply goes the other way from its parent as a saved draft of the replying contact:
        /// with no recipients given it goes to the parent's sender and the replying contact is
        /// taken off the copied list; given recipients are added once each.
        /// </summary>
        [Theory]
        [InlineData(null, "0,2")]
        [InlineData("1,2,3", "1,2,3")]
        public void GenerateCommunicationReply_AddressesTheReply(string given, string expected)
        {
            var kit = Kit(out var project, out var contacts, out var category);
            var org = project.OrganisationId;
            var parent = new Communication { OrganisationId = org, ProjectId = project.Id, FromContactId = contacts[0], CommunicationCategoryId = category, Subject = "RFI 4", IsInbound = true };
            parent.Recipients.Add(new CommunicationRecipient { ContactId = contacts[1] });
            parent.Recipients.Add(new CommunicationRecipient { ContactId = contacts[2] });
            PracticeDb.Add(parent);
            var recipients = given?.Split(',').Select(c => new CommunicationRecipient { ContactId = contacts[int.Parse(c)] }).ToList();
            var service = kit.Resolve<ICommunicationService>();

            service.GenerateCommunicationReply(org, project.Id, service.GetCommunicationById(org, project.Id, parent.Id), new Contact { Id = contacts[1] }, "Answered", recipients);

            var reply = PracticeDb.Read(db => db.Communications.Include("Recipients").Single(c => c.ParentCommunicationId == parent.Id));
            Assert.Equal(expected, string.Join(",", reply.Recipients.Select(r => System.Array.IndexOf(contacts, r.ContactId)).OrderBy(c => c)));
            Assert.Equal(new object[] { contacts[1], false, "Saved", "Answered", "INB0000001" }, new object[] { reply.FromContactId, reply.IsInbound, reply.Status, reply.Text, reply.Number });
        }
    }
}
