using System;
using System.Linq;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// 006's NumberingRepository through DatabaseUnitOfWork over the practice database: the
    /// numbers new invoices, purchase orders, bills and communications get from the
    /// organisation's numbering rules.
    /// </summary>
    public class NumberingTests
    {
        /// <summary>
        /// A practice whose project has the invoices INV00007 and INV00008, beside another
        /// practice's INV00009; each case adds its own rule to it.
        /// </summary>
        private static readonly Lazy<long> Invoiced = new Lazy<long>(() =>
        {
            var project = RepositoryKit.NewProject("Invoiced");
            var other = RepositoryKit.NewProject("Other");
            RepositoryKit.AddAsGiven(Invoice(project, "INV00007"), Invoice(project, "INV00008"), Invoice(other, "INV00009"));
            return project.OrganisationId;
        });

        private static Invoice Invoice(Project project, string number)
        {
            var contactId = PracticeDb.Read(db => db.Contacts.First(c => c.OrganisationId == project.OrganisationId).Id);
            var termId = PracticeDb.Read(db => db.InvoiceTerms.First(t => t.OrganisationId == project.OrganisationId).Id);
            return new Invoice { OrganisationId = project.OrganisationId, ProjectId = project.Id, OfficeId = project.OfficeId, CurrencyId = project.CurrencyId, ExchangeRate = 1, ContactId = contactId, AttentionId = contactId, InvoiceTermId = termId, InvoiceNumber = number, Date = DateTime.Today, From = DateTime.Today, To = DateTime.Today, DueDate = DateTime.Today };
        }

        /// <summary>
        /// Job: an invoice number is the rule's prefix (text, or a date pattern between dashes, or
        /// its prefix format) and its next counter, skipping numbers the organisation already used;
        /// the counter saved moves past it. A number given is formatted as it is and moves nothing.
        /// </summary>
        [Theory]
        [InlineData("INV", null, false, 7, 0, "INV00009", 10)]
        [InlineData("INV", null, false, 7, 42, "INV00042", 7)]
        [InlineData("-yyyy-", null, false, 1, 0, "202400001", 2)]
        [InlineData("-yyyy-", "yyMM", false, 3, 0, "240300003", 4)]
        [InlineData("-yyyy-", null, true, 3, 0, "00003", 4)]
        public void InvoiceNumber_IsThePrefixAndTheNextUnusedCounter(string prefix, string prefixFormat, bool noPrefix, long counter, long given, string number, long next)
        {
            var organisationId = Invoiced.Value;
            var rule = new Numbering { OrganisationId = organisationId, NumberingType = "Invoice", Prefix = prefix, PrefixFormat = prefixFormat, NoPrefix = noPrefix, Format = "00000", InvoiceMaxNumber = counter };
            PracticeDb.Add(rule);

            var result = RepositoryKit.Work(w => w.Numberings.GetInvoiceNumber(organisationId, rule.Id, given, new DateTime(2024, 3, 5, 10, 0, 0)));

            Assert.Equal(number, result.FullNumber);
            Assert.Equal(next, PracticeDb.Read(db => db.Numberings.Single(n => n.Id == rule.Id).InvoiceMaxNumber));
        }

        /// <summary>
        /// Purchase orders, bills and communications number from the type's default rule (or its
        /// first): a counter never used starts from the rule's start value, then counts up from
        /// what the save stored; bills are marked "B".
        /// </summary>
        [Theory]
        [InlineData("PurchaseOrder", "PO-", "PO-0100,PO-0101")]
        [InlineData("Bill", "BL", "BBL0100,BBL0101")]
        [InlineData("Communication", "OUT", "OUT0100,OUT0101")]
        public void DocumentNumbers_StartFromTheDefaultRulesStartValue(string type, string prefix, string numbers)
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            PracticeDb.Add(
                new Numbering { OrganisationId = organisationId, NumberingType = type, Prefix = "X", Format = "0000", StartFrom = 1 },
                new Numbering { OrganisationId = organisationId, NumberingType = type, Prefix = prefix, Format = "0000", StartFrom = 100, IsDefault = true },
                new Numbering { OrganisationId = PracticeDb.NewOrganisation(onboard: false).Id, NumberingType = type, Prefix = "Z", Format = "0000", StartFrom = 5, IsDefault = true });
            Func<string> next = () => RepositoryKit.Work(w => type == "PurchaseOrder" ? w.Numberings.GetPONumber(organisationId, type)
                : type == "Bill" ? w.Numberings.GetBillNumber(organisationId, type)
                : w.Numberings.GetCommunicationNumber(organisationId, type));

            Assert.Equal(numbers, next() + "," + next());
        }
    }
}
