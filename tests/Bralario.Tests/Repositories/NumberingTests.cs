using System;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// 006's NumberingRepository through DatabaseUnitOfWork over the in-memory practice context:
    /// the numbers new invoices, purchase orders, bills and communications get from the
    /// organisation's numbering rules.
    /// </summary>
    public class NumberingTests
    {
        private const long Org = 7;

        private static IDatabaseUnitOfWork Db(out InMemoryPracticeDb db, params Numbering[] rules)
        {
            db = new InMemoryPracticeDb();
            foreach (var rule in rules)
            {
                rule.OrganisationId = rule.OrganisationId == 0 ? Org : rule.OrganisationId;
                db.Table<Numbering>().Add(rule);
            }
            return db.UnitOfWork(new FakeCurrentUser { UserName = "ann@practice.test" });
        }

        /// <summary>
        /// An invoice number is the rule's prefix (text, or a date pattern between dashes, or its
        /// prefix format) and its next counter, skipping numbers the organisation already used;
        /// the counter then moves past it. A number given is formatted as it is and moves nothing.
        /// </summary>
        [Theory]
        [InlineData("INV", null, false, 7, 0, "INV00009", 10)]
        [InlineData("INV", null, false, 7, 42, "INV00042", 7)]
        [InlineData("-yyyy-", null, false, 1, 0, "202400001", 2)]
        [InlineData("-yyyy-", "yyMM", false, 3, 0, "240300003", 4)]
        [InlineData("-yyyy-", null, true, 3, 0, "00003", 4)]
        public void InvoiceNumber_IsThePrefixAndTheNextUnusedCounter(string prefix, string prefixFormat, bool noPrefix, long counter, long given, string number, long next)
        {
            var rule = new Numbering { Id = 3, NumberingType = "Invoice", Prefix = prefix, PrefixFormat = prefixFormat, NoPrefix = noPrefix, Format = "00000", InvoiceMaxNumber = counter };
            var uow = Db(out var db, rule);
            db.Table<Invoice>().Add(new Invoice { Id = 1, OrganisationId = Org, InvoiceNumber = "INV00007" });
            db.Table<Invoice>().Add(new Invoice { Id = 2, OrganisationId = Org, InvoiceNumber = "INV00008" });
            db.Table<Invoice>().Add(new Invoice { Id = 3, OrganisationId = 8, InvoiceNumber = "INV00009" });

            var result = uow.Numberings.GetInvoiceNumber(Org, 3, given, new DateTime(2024, 3, 5, 10, 0, 0));

            Assert.Equal(number, result.FullNumber);
            Assert.Equal(next, rule.InvoiceMaxNumber);
        }

        /// <summary>
        /// Purchase orders, bills and communications number from the type's default rule (or its
        /// first): a counter never used starts from the rule's start value, then counts up; bills
        /// are marked "B".
        /// </summary>
        [Theory]
        [InlineData("PurchaseOrder", "PO-", "PO-0100,PO-0101")]
        [InlineData("Bill", "BL", "BBL0100,BBL0101")]
        [InlineData("Communication", "OUT", "OUT0100,OUT0101")]
        public void DocumentNumbers_StartFromTheDefaultRulesStartValue(string type, string prefix, string numbers)
        {
            var uow = Db(out _,
                new Numbering { Id = 1, NumberingType = type, Prefix = "X", Format = "0000", StartFrom = 1 },
                new Numbering { Id = 2, NumberingType = type, Prefix = prefix, Format = "0000", StartFrom = 100, IsDefault = true },
                new Numbering { Id = 3, OrganisationId = 8, NumberingType = type, Prefix = "Z", Format = "0000", StartFrom = 5, IsDefault = true });
            Func<string> next = () => type == "PurchaseOrder" ? uow.Numberings.GetPONumber(Org, type)
                : type == "Bill" ? uow.Numberings.GetBillNumber(Org, type)
                : uow.Numberings.GetCommunicationNumber(Org, type);

            Assert.Equal(numbers, next() + "," + next());
        }
    }
}
