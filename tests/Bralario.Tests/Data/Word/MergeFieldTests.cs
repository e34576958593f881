using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Concrete;
using Bralario.Data.Word.Concrete;
using Bralario.Models;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using TransactionType = Bralario.Infrastructure.WellKnownConstants.TransactionType;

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

        /// <summary>A table layout of the given section types, each one row holding its own name.</summary>
        private static WordTable Layout(string source, params string[] sectionTypes)
        {
            var layout = new WordTable(source, source, 1);
            foreach (var type in sectionTypes)
            {
                var section = new WordTableSection(type, type);
                section.Rows.Add(new WordTableRow());
                layout.Sections.Add(section);
                layout.Cells.Add(new WordTableCell { Section = type, Column = 1, Row = 1, Text = type });
            }
            return layout;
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
        /// A project letter's office fields: the project office's name, and the name it operates
        /// as, which is its organisation's trading name.
        /// </summary>
        [Fact]
        public void ProjectOffice_OfferedFieldsAreValued()
        {
            var practice = new Organisation { Name = "Bralario Architects", TradingAs = "Bralario Design" };
            var project = new Project { Office = new Bralario.Models.Office { Name = "Newtown Studio" }, ProjectContacts = new List<ProjectContact>() };
            var fields = new bookmarksForProject();
            var offered = fields.Available(1, false).Where(b => b.Source == "Project Office|Name" || b.Source == "Project Office|Operating As").ToList();

            var values = offered.Select(b => fields.GetBookmarkValue(practice, project, b, null, new SecurityMatrix(), new Dictionary<long, WordTable>(), null, null)).ToList();

            Assert.Equal(new[] { "Project Office|Name", "Project Office|Operating As" }, offered.Select(b => b.Source));
            Assert.All(values, v => Assert.True(v.WasFound));
            Assert.Equal(new[] { "Newtown Studio", "Bralario Design" }, values.Select(v => v.Value));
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

        /// <summary>
        /// A contact statement whose invoices bill in their project's currency (none of their
        /// own): one details row per invoice in that currency, then the footer's total owing.
        /// </summary>
        [Fact]
        public void ContactStatement_InvoicesInTheirProjectsCurrencyAreListed()
        {
            var project = new Project { Name = "Newtown Library", Currency = new Currency { Code = "AUD", Symbol = "$" } };
            var contact = Person("Acme Pty Ltd", "info@acme.test");
            contact.ContactInvoices = new List<Invoice>
            {
                new Invoice { Project = project, Date = new DateTime(2024, 3, 1), TotalIncTax = 1100m, OwingIncTax = 1100m, ExchangeRate = 1m },
                new Invoice { Project = project, Date = new DateTime(2024, 4, 1), TotalIncTax = 550m, OwingIncTax = 550m, ExchangeRate = 1m },
            };
            var fields = new bookmarksForContact();
            var bookmark = new WordTemplateBookmark { Id = 7, Name = "CONTACT_STATEMENT_TABLE", Source = "CONTACT_STATEMENT_TABLE" };
            var layouts = new Dictionary<long, WordTable> { { 7, fields.GetTableLayout(bookmark.Name, bookmark.Source, new SecurityMatrix()) } };

            var result = fields.GetBookmarkValue(Practice, contact, bookmark, new SecurityMatrix(), Person("Anna Lee", "anna@bralario.test"), layouts);

            Assert.Equal(new[] { "HEADER", "DETAILS0", "DETAILS1", "FOOTER" }, result.Table.Sections.Select(s => s.SectionName));
            Assert.Equal(new[] { "$1,100.00", "$550.00", "$1,650.00" }, new[] { "DETAILS0", "DETAILS1", "FOOTER" }.Select(s => result.Table.Cells.Single(c => c.Section == s && c.Column == 6).Text));
        }

        /// <summary>
        /// A credit's fee details table on a project with phases, where one credited stage is in
        /// no phase: that stage gets its details row without a phase heading, the phased stage
        /// gets its heading and row, and the summary closes the table.
        /// </summary>
        [Fact]
        public void CreditFeeDetails_StageWithoutAPhaseHasNoPhaseHeading()
        {
            var credit = new Invoice { InvoiceStages = new List<InvoiceStage>
            {
                new InvoiceStage { FeeTypeId = 50, Stage = new Stage { PhaseId = null } },
                new InvoiceStage { FeeTypeId = 50, Stage = new Stage { PhaseId = 3 } },
            } };
            var bookmark = new WordTemplateBookmark { Id = 8, Name = "FEE_DETAILS_TABLE", Source = "FEE_DETAILS_TABLE" };
            var layouts = new Dictionary<long, WordTable> { { 8, Layout("FEE_DETAILS_TABLE", "HEADER", "FIXED_PHASE", "FIXED_DETAILS", "SUMMARY") } };

            var result = new bookmarksForCredit().GetBookmarkValue(Practice, credit, bookmark, null, new SecurityMatrix { ProjectPhases = true }, layouts, null);

            Assert.Equal(new[] { "HEADER", "FIXED_DETAILS0", "FIXED_PHASE1", "FIXED_DETAILS1", "SUMMARY" }, result.Table.Sections.Select(s => s.SectionName));
        }

        /// <summary>
        /// An invoice's fee details layout on a project with phases: the hourly-rates phase offers
        /// the foreign-currency phase tax fields under the names the capped phase offers.
        /// </summary>
        [Fact]
        public void InvoiceFeeDetailsLayout_RatesPhaseOffersTheForeignCurrencyPhaseTaxFields()
        {
            var layout = new bookmarksForInvoice().GetTableLayout("FEE_DETAILS_TABLE", "FEE_DETAILS_TABLE", new SecurityMatrix { ProjectPhases = true });
            var offered = layout.Sections.ToDictionary(s => s.SectionType, s => s.Bookmarks.Select(b => b.Id).Where(id => id.StartsWith("<PHASE_") && id.EndsWith("_FOREIGN_CURRENCY>")).ToList());

            Assert.Equal(new[] { "<PHASE_CHARGE_FOREIGN_CURRENCY>", "<PHASE_TAX_FOREIGN_CURRENCY>", "<PHASE_CHARGE_INC_TAX_FOREIGN_CURRENCY>" }, offered["RATES_PHASE"]);
            Assert.Empty(offered["RATES_PHASE"].Except(offered["CAPPED_PHASE"]));
        }

        /// <summary>
        /// An invoice's transaction table on a project with phases: within each transaction
        /// group, a phase with several entries gets its heading before them and one footer after
        /// the last.
        /// </summary>
        [Fact]
        public void InvoiceTransactions_EachPhaseHasOneFooterAfterItsEntries()
        {
            var stage = new InvoiceStage { Stage = new Stage { PhaseId = 3 }, Transactions = new List<Transaction>() };
            foreach (var type in new[] { TransactionType.Time, TransactionType.Time, TransactionType.Travel, TransactionType.Travel })
            {
                stage.Transactions.Add(new Transaction { TransactionTypeId = (int)type, InvoiceStage = stage });
            }
            var invoice = new Invoice { Project = new Project { EnablePhases = true }, InvoiceStages = new List<InvoiceStage> { stage } };
            var bookmark = new WordTemplateBookmark { Id = 9, Name = "TRANSACTION_TABLE", Source = "TRANSACTION_TABLE" };
            var layouts = new Dictionary<long, WordTable> { { 9, Layout("TRANSACTION_TABLE", "HEADER",
                "STAFF_HEADER", "STAFF_PHASE_HEADER", "STAFF_DETAILS", "STAFF_PHASE_FOOTER", "STAFF_FOOTER",
                "TRAVEL_HEADER", "TRAVEL_PHASE_HEADER", "TRAVEL_DETAILS", "TRAVEL_PHASE_FOOTER", "TRAVEL_FOOTER", "SUMMARY") } };

            var result = new bookmarksForInvoice().GetBookmarkValue(Practice, invoice, bookmark, null, new SecurityMatrix { ProjectPhases = true }, layouts, null);

            Assert.Equal(new[] { "HEADER",
                "STAFF_HEADER", "STAFF_PHASE_HEADER-3", "STAFF_DETAILS0", "STAFF_DETAILS1", "STAFF_PHASE_FOOTER-3", "STAFF_FOOTER",
                "TRAVEL_HEADER", "TRAVEL_PHASE_HEADER-3", "TRAVEL_DETAILS0", "TRAVEL_DETAILS1", "TRAVEL_PHASE_FOOTER-3", "TRAVEL_FOOTER", "SUMMARY" },
                result.Table.Sections.Select(s => s.SectionName));
        }
    }
}
