using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Utilities;
using Bralario.Models;
using JWT;
using Xunit;

namespace Bralario.Tests.Infrastructure
{
    public class InfrastructureRuleTests
    {
        /// <summary>
        /// Secrets kept encrypted (string.Encrypt) read back with Decrypt; text that is not such a
        /// value, or nothing, gives an empty string rather than an error.
        /// </summary>
        [Theory]
        [InlineData("p@ssw0rd")]
        [InlineData("Grüße – 東京 and a text longer than several cipher blocks of eight bytes")]
        public void EncryptedText_DecryptsToTheOriginal(string text)
        {
            var encrypted = text.Encrypt();
            Assert.NotEqual(text, encrypted);
            Assert.Equal(encrypted, new CryptographerService().Encrypt(text));
            Assert.Equal(text, encrypted.Decrypt());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("not base64 !")]
        [InlineData("AAAAAAAAAAA=")]
        public void DecryptingWhatEncryptDidNotWrite_GivesEmptyText(string text)
        {
            Assert.Equal("", text.Decrypt());
        }

        /// <summary>
        /// The token an API task carries (AccessToken of 019 over JWTHelper) is read back with its
        /// claims; one signed with another secret is refused.
        /// </summary>
        [Fact]
        public void AccessToken_ReadsBackWhatItWasCreatedWith()
        {
            var expires = new DateTime(2031, 5, 4, 3, 2, 1, DateTimeKind.Utc);
            var created = new AccessToken();
            created.CreateRefresh(12, "ann", "ann@acme.test", "s4lt", expires);

            var read = new AccessToken();
            read.Read(created.Value);
            Assert.Equal(new object[] { 12L, "ann", "ann@acme.test", "s4lt", "bralario-test", expires.Ticks },
                new object[] { read.ApplicationId, read.Username, read.Email, read.Salt, read.Tenant, read.Expires.Ticks });

            var developer = new AccessToken();
            developer.Create(0, "appdeveloper", expires);
            read.Read(developer.Value);
            Assert.Equal(new object[] { "appdeveloper", "", "" }, new object[] { read.Username, read.Tenant, read.Salt });

            var forged = JWTHelper.Encode(new Dictionary<string, object> { { "applicationid", 12 }, { "username", "ann" } }, "another secret");
            Assert.Throws<SignatureVerificationException>(() => new AccessToken().Read(forged));
        }

        /// <summary>
        /// Pages of a list: page 0 is the first page, a page past the end falls back to the first,
        /// a page size of 0 puts everything on one page.
        /// </summary>
        [Theory]
        [InlineData(2, 10, 2, "11-20", 3, true)]
        [InlineData(3, 10, 3, "21-25", 3, false)]
        [InlineData(0, 10, 1, "1-10", 3, true)]
        [InlineData(4, 10, 1, "1-10", 3, true)]
        [InlineData(1, 0, 1, "1-25", 1, false)]
        public void ToPagingList_PicksThePage(int page, int pageSize, int currentPage, string items, int totalPages, bool hasNext)
        {
            var list = Enumerable.Range(1, 25).ToList();
            var paged = list.ToPagingList(page, pageSize);
            Assert.Equal(currentPage, paged.CurrentPage);
            Assert.Equal(items, paged.Items.First() + "-" + paged.Items.Last());
            Assert.Equal(25, paged.TotalItems);
            Assert.Equal(totalPages, paged.TotalPages);
            Assert.Equal(hasNext, paged.HasNext);
        }

        [Fact]
        public void ToPagingListWithCriteria_TotalsTheWholeListAndWritesThePageBack()
        {
            var rows = Enumerable.Range(1, 25).Select(i => new ListItemAmount { Amount = i }).ToList();
            var criteria = new FilterCriteria { Page = 9, PageSize = 10 };
            criteria.SumTotals["Amount"] = 0m;

            var paged = rows.ToPagingListWithCriteria(criteria);
            Assert.Equal(325m, criteria.SumTotals["Amount"]);
            Assert.Equal(25, criteria.RecordCount);
            Assert.Equal(1, criteria.Page);
            Assert.Equal(10, paged.Items.Count);
        }

        public class ListItemAmount
        {
            public decimal Amount { get; set; }
        }

        /// <summary>
        /// The active choice of a list screen: unset or 1 is Active, 0 Inactive, 2 All; only the
        /// unfiltered state (Active, no search, no tags) is the default.
        /// </summary>
        [Theory]
        [InlineData(null, "", "Active", true)]
        [InlineData(1, "null", "Active", true)]
        [InlineData(0, "", "Inactive", false)]
        [InlineData(2, "", "All", false)]
        [InlineData(1, "smith", "Active", false)]
        public void FilterCriteria_SelectsTheActiveOptionAndKnowsTheDefault(int? activeId, string search, string selected, bool isDefault)
        {
            var criteria = new FilterCriteria { ActiveId = activeId, Search = search };
            Assert.Equal(selected, criteria.ActiveOptions.Single(o => o.Selected).Text);
            Assert.Equal(isDefault, criteria.IsDefault());
            Assert.Equal(!isDefault, criteria.IsFiltered);
        }

        /// <summary>
        /// A saved filter state (FilterOption.ConvertToString) reads back as options of the same
        /// kinds with the same choices.
        /// </summary>
        [Fact]
        public void SavedFilterState_ReadsBackWithItsKindsAndChoices()
        {
            var saved = FilterOption.ConvertToString(new List<FilterOption>
            {
                new BooleanFilterOption(23) { Value = false },
                new TextFilterOption { Value = "north" },
                new DateFilterOption { Date1 = new DateTime(2024, 3, 5) }
            });

            var read = FilterOption.ConvertToList(saved);
            Assert.False(((BooleanFilterOption)read[0]).Value);
            Assert.True(read[0].HasValue);
            Assert.Equal("north", ((TextFilterOption)read[1]).Value);
            Assert.Equal(new DateTime(2024, 3, 5), ((DateFilterOption)read[2]).Date1);
        }

        /// <summary>
        /// Times kept in UTC shown in an organisation's zone, stored as a Windows id (or an Olson
        /// id), daylight saving included, and back.
        /// </summary>
        [Theory]
        [InlineData("AUS Eastern Standard Time", 1, 11)]
        [InlineData("AUS Eastern Standard Time", 7, 10)]
        [InlineData("Australia/Sydney", 7, 10)]
        [InlineData("GMT Standard Time", 7, 1)]
        [InlineData("New Zealand Standard Time", 1, 13)]
        [InlineData("", 7, 0)]
        public void UtcTimes_AreShownInTheZonesLocalTime(string timeZoneId, int month, int hours)
        {
            var utc = new DateTime(2024, month, 15, 0, 0, 0, DateTimeKind.Utc);
            var local = utc.AsLocalTime(timeZoneId);
            Assert.Equal(utc.AddHours(hours).Ticks, local.Ticks);
            Assert.Equal(utc, local.ToUtcTime(timeZoneId));
        }

        [Fact]
        public void UnknownTimeZone_IsReported()
        {
            Assert.Equal("Australia/Sydney", OlsonTimeZoneConverter.TimeZoneInfoNameToOlsonTimeZone("AUS Eastern Standard Time"));
            Assert.Throws<TimeZoneNotFoundException>(() => DateTime.UtcNow.AsLocalTime("Mars Standard Time"));
        }

        /// <summary>
        /// The change note a service writes when an edited record is saved (new values against the
        /// stored ones): changed, newly set and cleared fields under their display names; amounts
        /// that differ only in trailing zeros are no change.
        /// </summary>
        [Fact]
        public void ObjectAuditer_DescribesTheChangedFields()
        {
            var audit = new ObjectAuditer();
            audit.Audit(new Stage { Name = "Design 2", Note = "n", Fee = 1000.00m, Color = "" },
                new Stage { Name = "Design", Note = null, Fee = 1000m, Color = "red" },
                new List<string> { "Name", "Note", "Fee", "Color" }, "Stage 'Design'");

            var nl = Environment.NewLine;
            Assert.Equal("Updates 3 Fields - " + nl + "Stage 'Design': Name Change From Design To Design 2" + nl
                + "- Scope Changed To n" + nl + "- Color Was Removed" + nl + nl, audit.ToString());
            audit = new ObjectAuditer();
            audit.Audit(new Stage { Fee = 5m }, new Stage { Fee = 5.000m }, new List<string> { "Fee" });
            Assert.Equal("", audit.ToString());
        }

        /// <summary>
        /// The invoice total in words (invoice bookmarks): converted to the invoice currency, then
        /// spelt in that currency's words; currencies without words show symbol, amount and code.
        /// </summary>
        [Theory]
        [InlineData(801234.45, 0, "AUD", "$", "Eight Hundred One Thousand Two Hundred Thirty Four Dollars and Forty Five Cents")]
        [InlineData(100, 0.65, "USD", "$", "Sixty Five Dollars and Zero Cents")]
        [InlineData(1.01, 0, "EUR", "€", "One Euro and One Cent")]
        [InlineData(2000000, 0, "GBP", "£", "Two Million Pounds and Zero Pence")]
        [InlineData(-5, 0, "NZD", "$", "negative Five Dollars and Zero Cents")]
        [InlineData(1234.5, 0, "JPY", "¥", "¥1,234.50 JPY")]
        public void InvoiceTotal_IsSpeltInTheInvoiceCurrency(decimal total, decimal rate, string code, string symbol, string words)
        {
            Assert.Equal(words, ForeignCurrencyConverter.BaseToForeign(total, rate).SpellNumber(code, symbol));
        }

        /// <summary>
        /// Short amounts (k, m, b) give a label for amounts with cents just below a band's start
        /// too.
        /// </summary>
        [Theory]
        [InlineData(999.5, "999.5")]
        [InlineData(9999.5, "10k")]
        public void ShortFormat_LabelsAmountsBetweenBands(decimal amount, string label)
        {
            Assert.Equal(label, amount.ToShortFormat());
        }

        /// <summary>
        /// Logging an error to abort on throws that error on to the caller.
        /// </summary>
        [Fact]
        public void LogErrorAndThrowException_ThrowsTheLoggedError()
        {
            var error = new InvalidOperationException("save refused");

            Assert.Same(error, Assert.Throws<InvalidOperationException>(() => new LoggerProvider().LogErrorAndThrowException(error)));
        }
    }
}
