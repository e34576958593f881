using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Concrete;
using Bralario.Data.Word.Concrete;
using Bralario.Models;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Bralario.Tests.Data.Word
{
    /// <summary>
    /// 006's Word merge fields (bookmarksFor*): the fields a template offers, their values for a
    /// record, and a document filled with them through 016, as WordTemplateRepository and the
    /// template merge service join them.
    /// </summary>
    public class MergeFieldTests
    {
        private static readonly Organisation Practice = new Organisation { Name = "Bralario Architects" };

        private static Contact Person(string name, string email)
        {
            return new Contact { Name = name, Email = email };
        }

        /// <summary>
        /// A contact letter: the offered fields are put in a template, read back, valued for the
        /// contact, its attention-to person and the sender as the repository does (a field with
        /// no value is blanked), and merged.
        /// </summary>
        [Fact]
        public void ContactLetter_FieldsAreValuedAndMergedIntoTheTemplate()
        {
            var contact = Person("Acme Pty Ltd", "info@acme.test");
            contact.ContactAddress = new List<ContactAddress> { new ContactAddress { ContactAddressTypeId = 30, Address = new Address { Formatted = "PO Box 1, Newtown" } } };
            contact.Phones.Mobile = "0400 111 222";
            var fields = new bookmarksForContact();
            var sources = new[] { "Organisation_Name", "Contact|Name", "Contact|Postal_Address", "Contact|Mobile", "Contact|Email", "Attention To|Name", "Current User|Email", "Contact|Website" };
            var offered = fields.Available(1, false).Where(b => sources.Contains(b.Source)).ToList();
            Assert.Equal(sources.OrderBy(s => s), offered.Select(b => b.Source).OrderBy(s => s));
            var proxy = new WordTemplateProxy();
            var template = proxy.CreateTemplateAsByteArray("letter.docx", offered.ToDictionary(b => b.Name, b => "[" + b.Description + "]"), new List<Bralario.Data.Word.Entities.TableBookmark>());

            var values = proxy.ReadBookmarks(template).ToDictionary(b => b.Key, b =>
            {
                var result = fields.GetBookmarkValue(Practice, contact, offered.Single(o => o.Name == b.Key), new SecurityMatrix(), Person("Anna Lee", "anna@bralario.test"), new Dictionary<long, WordTable>(), Person("Tom Barnes", "tom@acme.test"));
                return result.WasFound ? result.Value ?? "" : "";
            });
            var merged = proxy.CreateDocumentAsByteArray(template, values, new List<Bralario.Data.Word.Entities.Table>(), null, false);

            var text = WordDocumentTests.Body(merged).Descendants<W.Text>().Select(t => t.Text).Where(t => t.Length > 0).ToList();
            var expected = new[] { "Bralario Architects", "Acme Pty Ltd", "PO Box 1, Newtown", "0400 111 222", "info@acme.test", "Tom Barnes", "anna@bralario.test" };
            Assert.Equal(expected, sources.Take(7).Select(s => values[offered.Single(o => o.Source == s).Name]));
            Assert.Equal(expected.OrderBy(t => t), text.OrderBy(t => t));
            Assert.Equal("", values[offered.Single(o => o.Source == "Contact|Website").Name]);
            Assert.Empty(WordDocumentTests.Body(merged).Descendants<W.BookmarkStart>());
        }

        /// <summary>
        /// A transmittal's distribution list table: the layout's header, then one details section
        /// per recipient other than the sender; a recipient who is a plain person (neither company
        /// nor staff) shows no contact name or email, only the personnel name.
        /// </summary>
        [Fact]
        public void TransmittalDistributionList_ListsRecipientsButTheSender()
        {
            ProjectContact Recipient(long id, string company, bool isCompany, string personnel, string email)
            {
                return new ProjectContact { Contact = new Contact { ContactTypeId = isCompany ? (long)Bralario.Infrastructure.Models.ContactTypeEnum.ContactCompany : (long)Bralario.Infrastructure.Models.ContactTypeEnum.ContactIndivisual }, PersonnelContact = new Contact { Id = id, Email = email }, ContactNameDisplay = company, PersonnelNameDisplay = personnel };
            }
            var transmittal = new Transmittal { ContactId = 5, FeedItem = new FeedItem { FeedContacts = new List<FeedContact>
            {
                new FeedContact { ProjectContact = Recipient(4, "Acme Pty Ltd", true, "Tom Barnes", "tom@acme.test") },
                new FeedContact { ProjectContact = Recipient(5, "Bralario Architects", true, "Anna Lee", "anna@bralario.test") },
                new FeedContact { ProjectContact = Recipient(6, "Jo Citizen", false, "Jo Citizen", "jo@home.test") },
            } } };
            var fields = new bookmarksForTransmittal();
            var bookmark = new WordTemplateBookmark { Id = 9, Name = "DISTRIBUTION_LIST_TABLE", Source = "DISTRIBUTION_LIST_TABLE" };
            var layouts = new Dictionary<long, WordTable> { { 9, fields.GetTableLayout(bookmark.Name, bookmark.Source, new SecurityMatrix()) } };

            var result = fields.GetBookmarkValue(Practice, transmittal, bookmark, null, new SecurityMatrix(), layouts, null);

            Assert.True(result.IsTable);
            Assert.Equal(new[] { "HEADER", "DETAILS0", "DETAILS2" }, result.Table.Sections.Select(s => s.SectionName));
            Assert.Equal(new[] { "Contact name", "Personnel name", "Email address" }, result.Table.Cells.Where(c => c.Section == "HEADER").OrderBy(c => c.Column).Select(c => c.Text));
            Assert.Equal(new[] { "Acme Pty Ltd", "Tom Barnes", "tom@acme.test" }, result.Table.Cells.Where(c => c.Section == "DETAILS0").OrderBy(c => c.Column).Select(c => c.Text));
            Assert.Equal(new[] { "", "Jo Citizen", "jo@home.test" }, result.Table.Cells.Where(c => c.Section == "DETAILS2").OrderBy(c => c.Column).Select(c => c.Text));
        }
    }
}
