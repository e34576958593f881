using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bralario.Business.Common;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Common.Concrete;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources.EmailTemplates;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Xunit;
using static Bralario.Infrastructure.WellKnownConstants;
using Announcement = Bralario.Models.Announcements.Announcement;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Tests.Business
{
    /// <summary>
    /// 002's jobs as the hosts resolve them, over the practice database. Outside services are
    /// local, on the ports their settings name: the currency converter on 18772, the IP lookups on
    /// 18773.
    /// </summary>
    [Collection("Storage queues, alone")]
    public class CommonJobTests
    {
        private static Notification Note(long orgId, string parent, string type, long contact, int hoursAgo)
        {
            var note = new Notification
            {
                OrganisationId = orgId, ParentEntityType = parent, ParentEntityId = "15", EntityType = parent, NotificationType = type, NotificationFamily = "TODO", Text = parent,
                ContactId = contact, CreatedDate = DateTime.UtcNow.AddHours(-hoursAgo), StartDate = DateTime.UtcNow.AddHours(-hoursAgo),
                NotificationRecipients = new List<NotificationRecipient> { new NotificationRecipient { OrganisationId = orgId, Username = "ann@practice.test" } }
            };
            note.SetParameters(new Dictionary<string, object> { { "ToDo.Subject", "Roof" }, { "Note.Subject", "Site" }, { "Contact.Name", "Cat" } });
            return note;
        }

        /// <summary>
        /// Dismissing marks the reader's own recipient rows of the notifications read (the unread
        /// list, GetGrouped, needs SQL Server); other notifications and readers stay unread.
        /// </summary>
        [Fact]
        public void Dismiss_MarksTheReadersRecipientRowsRead()
        {
            var org = BizDb.NewOrg();
            var contact = PracticeDb.NewStaff(org.Id, PracticeDb.Unique("cat"), "Cat").Id;
            var notes = new[] { Note(org.Id, "TODO", "TODO_CREATED", contact, 2), Note(org.Id, "TODO", "TODO_REPLIED", contact, 1) };
            notes[0].NotificationRecipients.Add(new NotificationRecipient { OrganisationId = org.Id, Username = "bob@practice.test" });
            PracticeDb.Add(notes);
            var ids = notes.Select(n => n.Id).ToList();

            new BizDb().Resolve<INotificationService>().Dismiss(new[] { ids[0] });

            var recipients = PracticeDb.Read(db => db.NotificationRecipients.Where(r => ids.Contains(r.NotificationId)).ToList()).OrderBy(r => ids.IndexOf(r.NotificationId)).ThenBy(r => r.Username).ToList();
            Assert.Equal(new[] { "0 ann@practice.test True", "0 bob@practice.test False", "1 ann@practice.test False" }, recipients.Select(r => ids.IndexOf(r.NotificationId) + " " + r.Username + " " + r.IsRead));
            Assert.NotNull(recipients[0].ReadDate);
        }

        /// <summary>
        /// A reader who unfollows a note and follows it again is back on the note's notification
        /// list.
        /// </summary>
        [Fact]
        public void Follow_AfterUnfollowPutsTheReaderBackOnTheNotesList()
        {
            var org = BizDb.NewOrg();
            var contact = PracticeDb.NewStaff(org.Id, "ann@practice.test").Id;
            var note = new Bralario.Models.Note { OrganisationId = org.Id, ContactId = contact, Subject = "Site", IsActive = true };
            note.NoteNotifications = new List<NoteNotification> { new NoteNotification { OrganisationId = org.Id, ContactId = contact, IsActive = true } };
            PracticeDb.Add(note);

            new BizDb().Resolve<IEntityNonFollowerService>().UnFollow(7, note.Id);
            new BizDb().Resolve<IEntityNonFollowerService>().Follow(7, note.Id);

            Assert.True(PracticeDb.Read(db => db.NoteNotifications.Single(n => n.NoteId == note.Id && n.ContactId == contact).IsActive));
            Assert.Empty(PracticeDb.Read(db => db.EntityNonFollowers.Where(f => f.ParentEntityId == note.Id).ToList()));
        }

        /// <summary>
        /// The template follows the group (once per person and type): created, updated, one reply
        /// or several, assigned to the reader; leave notices by type.
        /// </summary>
        [Theory]
        [InlineData("TODO", "TODO_UPDATED", null, null, "Notification_Object_Created_Updated")]
        [InlineData("TODO", "TODO_CREATED", "TODO_REPLIED", null, "Notification_Object_Created_Replied")]
        [InlineData("TODO", "TODO_CREATED", null, "ann@practice.test", "Notification_Object_Created_Assignee")]
        [InlineData("TODO", "TODO_CREATED", null, "bob@practice.test", "Notification_Object_Created")]
        [InlineData("NOTE", "NOTE_REPLIED", "NOTE_REPLIED", null, "Notification_Object_Multiple_Replies")]
        [InlineData("NOTE", "NOTE_REPLIED", "NOTE_REPLIED!", null, "Notification_Object_Created_Replied")]
        [InlineData("LEAVE", "LEAVE_REQUESTED", null, null, "Notification_Leave_Requested")]
        public void Map_PicksTheTemplateForWhatHappened(string parent, string first, string second, string assignee, string template)
        {
            var notes = new List<Notification> { Note(9, parent, first, 1, 2) };
            if (second != null)
            {
                // "!" marks a second notice of the same type from the same person.
                notes.Add(Note(9, parent, second.TrimEnd('!'), second.EndsWith("!") ? 1 : 2, 1));
            }
            var parameters = new Dictionary<string, object> { { "ToDo.Subject", "Roof" }, { "Note.Subject", "Site" }, { "Contact.Name", "Cat" }, { "Leave.Subject", "Away" }, { "Leave.StartDate", null }, { "Leave.EndDate", null }, { "ToDo.AssignedContact.Username", assignee } };
            notes.ForEach(n => n.SetParameters(parameters));

            var grouped = new GroupedNotification();
            grouped.Map(notes, "ann@practice.test", new Contact());

            Assert.Equal(Strings.ResourceManager.GetString(template), grouped.SelectedResxTemplate);
        }

        /// <summary>
        /// An amount in another billing currency is converted at the converter's rate for the
        /// pair (asked once, with the key) and rounded to a whole number.
        /// </summary>
        [Fact]
        public void ConvertRate_ConvertsAtTheServicesRate()
        {
            ApplicationDataCache.Clear("exchange_rate_from_AUD_to_NZD");
            using (var converter = new LocalHttpServer(r => IntegKit.Json("{\"AUD_NZD\":1.25}"), 18772))
            {
                var service = new BizDb().Resolve<IBillingCurrencyService>();

                Assert.Equal(13d, service.ConvertRate(10.3m, "AUD", "NZD"));
                Assert.Equal(25d, service.ConvertRate(20m, "AUD", "NZD"));

                var asked = converter.Requests.Single();
                Assert.Equal("/api/v7/convert", asked.Path);
                Assert.Equal("?q=AUD_NZD&compact=ultra&apiKey=test-currency-key", asked.Query);
            }
        }

        /// <summary>
        /// Without a rate (no rate in the answer, the service failing, or the same currency, which
        /// asks nothing) the amount passes unconverted.
        /// </summary>
        [Theory]
        [InlineData("GBP", "USD", "{}", 200, 1)]
        [InlineData("GBP", "EUR", "down", 500, 1)]
        [InlineData("AUD", "aud", "{\"AUD_AUD\":3}", 200, 0)]
        public void ConvertRate_WithoutARatePassesTheAmountThrough(string from, string to, string answer, int status, int asks)
        {
            ApplicationDataCache.Clear($"exchange_rate_from_{from}_to_{to}");
            using (var converter = new LocalHttpServer(r => IntegKit.Json(answer, status), 18772))
            {
                Assert.Equal(10d, new BizDb().Resolve<IBillingCurrencyService>().ConvertRate(10m, from, to));
                Assert.Equal(asks, converter.Requests.Count);
            }
        }

        /// <summary>
        /// Sign-up: the machine's public address, its country from the IP lookup, and the billing
        /// currency for that country.
        /// </summary>
        [Fact]
        public void Location_ResolvesAddressCountryAndBillingCurrency()
        {
            PracticeDb.Add(new BillingCurrency { Name = "Australia", Currency = "AUD" }, new BillingCurrency { Name = "New Zealand", Currency = "NZD" });
            Func<long, string> currency = id => PracticeDb.Read(db => db.BillingCurrencies.Single(c => c.Id == id).Currency);
            using (var lookup = new LocalHttpServer(r => r.Path == "/"
                ? new LocalHttpServer.Answer { ContentType = "text/html", Body = "<html><body>Current IP Address: 203.0.113.7</body></html>" }
                : IntegKit.Json(new { ip = "203.0.113.7", country_code = "NZ", country_name = "New Zealand", city = "Auckland", latitude = -36.8, longitude = 174.7, time_zone = new { id = "Pacific/Auckland" } }), 18773))
            {
                var service = new BizDb().Resolve<ILocationService>();

                var ip = service.GetIPaddress();
                var location = service.GetLocationFromFreeGeoIP(ip);

                Assert.Equal("203.0.113.7", ip);
                Assert.Equal("?access_key=test-ipstack-key&output=json", lookup.Sent("GET", "/203.0.113.7").Single().Query);
                Assert.Equal(new[] { "NZ", "New Zealand", "Auckland", "Pacific/Auckland" }, new[] { location.CountryCode, location.CountryName, location.City, location.TimeZone });
                Assert.Equal("NZD", currency(service.ResolveBillingCurrencyForCountry(location.CountryCode, "AUD")));
                Assert.Equal("AUD", currency(service.ResolveBillingCurrencyForCountry("JP", "AUD")));
            }
        }

        /// <summary>
        /// A lookup that fails or names no country falls back to the United States; a reserved
        /// address reads as Australia.
        /// </summary>
        [Theory]
        [InlineData(500, "{}", "US", "United States")]
        [InlineData(200, "{\"country_code\":null,\"country_name\":\"\",\"time_zone\":{\"id\":\"UTC\"}}", "US", "United States")]
        [InlineData(200, "{\"country_code\":\"\",\"country_name\":\"Reserved\",\"time_zone\":{\"id\":\"UTC\"}}", "", "Australia")]
        public void Location_FallsBackWhenTheLookupGivesNoCountry(int status, string answer, string code, string name)
        {
            using (new LocalHttpServer(r => IntegKit.Json(answer, status), 18773))
            {
                var location = new BizDb().Resolve<ILocationService>().GetLocationFromFreeGeoIP("10.0.0.1");

                Assert.Equal(new[] { code, name }, new[] { location.CountryCode, location.CountryName });
            }
        }

        /// <summary>
        /// Unpaid invoices band by whole days past due (not yet due is 0, 29.6 is 30; none past
        /// 1000); a paid one shows its payment date.
        /// </summary>
        [Theory]
        [InlineData(-5.0, "Overdue")]
        [InlineData(29.4, "Overdue")]
        [InlineData(29.6, "30+ Days")]
        [InlineData(60.0, "60+ Days")]
        [InlineData(95.0, "90+ Days")]
        [InlineData(1001.0, null)]
        public void InvoiceTerm_BandsUnpaidInvoicesByDaysPastDue(double daysPastDue, string status)
        {
            var service = new BizDb().Resolve<IInvoiceStatusService>();

            var term = service.GetInvoiceTerm(new SubscriptionPaymentHeader { DueDate = DateTime.UtcNow.AddDays(-daysPastDue) });

            Assert.Equal(status, term?.Status);
            var paid = service.GetInvoiceTerm(new SubscriptionPaymentHeader { IsPaid = true, PaymentDate = new DateTime(2024, 3, 5) });
            Assert.Equal(new[] { "Paid", new DateTime(2024, 3, 5).ToString("MMMM dd, yyyy") }, new[] { paid.Description, paid.Status });
        }

        /// <summary>
        /// The opening of the daily notification e-mail reads as one sentence from the counts of
        /// mentions, announcements and missed conversations.
        /// </summary>
        [Theory]
        [InlineData(1, 0, 0, 0, "It's all happening, you were mentioned in a recent conversation. Check it")]
        [InlineData(1, 2, 0, 1, "It's all happening, you were mentioned in a recent conversation, there are 2 new Synergy announcements and there is a conversation you may have missed. Check them")]
        [InlineData(0, 0, 1, 0, "No new notifications yesterday but there is a conversation you may have missed. Check it")]
        [InlineData(0, 1, 0, 2, "No new notifications recently but there is a new Synergy announcement and there are 2 conversations you may have missed. Check them")]
        public void DailyEmailHeader_ReadsAsOneSentence(int mentions, int announcements, int recent, int old, string expected)
        {
            var statistics = new NotificationStatistics { New = mentions, RecentAnnouncementCount = announcements, Recent = recent, Old = old };

            Assert.Equal(expected + " out to ensure you aren't missing anything important. ", DailyNotificationEmailMessageBuilder.Build(statistics));
        }

        /// <summary>
        /// An announcement runs over whole office days (Sydney): from local midnight to 23:59 on
        /// its last day, stored in UTC and read back in office time.
        /// </summary>
        [Fact]
        public void Announcement_IsStoredInUtcOverWholeOfficeDays()
        {
            var draft = new Announcement { Subject = "Draft", Text = "Soon" };
            PracticeDb.Add(draft);

            new BizDb().Resolve<IAnnouncementService>().Upsert(new Announcement { Id = draft.Id, Subject = "Upgrade", Text = "Tonight", StartDate = new DateTime(2026, 3, 5, 14, 30, 0), ExpiryDate = new DateTime(2026, 7, 10) });

            var stored = PracticeDb.Read(db => db.Announcements.Single(a => a.Id == draft.Id));
            Assert.Equal(new object[] { "Upgrade", new DateTime(2026, 3, 4, 13, 0, 0), new DateTime(2026, 7, 10, 13, 59, 0) }, new object[] { stored.Subject, stored.StartDate, stored.ExpiryDate });
            var read = new BizDb().Resolve<IAnnouncementService>().FindById(draft.Id);
            Assert.Equal(new DateTime?[] { new DateTime(2026, 3, 5), new DateTime(2026, 7, 10, 23, 59, 0) }, new[] { read.StartDate, read.ExpiryDate });
        }

        /// <summary>
        /// A background task's progress (table storage, Azurite) keeps a cancel request for the
        /// worker to see until the record is deleted.
        /// </summary>
        [Fact]
        public void BackgroundTask_ProgressCarriesTheCancelRequestUntilDeleted()
        {
            var slug = "practice" + Guid.NewGuid().ToString("N");
            var service = new BizDb().Resolve<IBackgroundProcessorNotificationService>();

            service.Add(new BackgroundProcessorNotification { Slug = slug, Task = "Import", ParentId = "7", Text = "Importing", Percent = 40 });
            service.RequestCancel(slug, "Import", "7");
            var running = service.Get(slug, "Import", "7");
            service.Delete(slug, "Import", "7");

            Assert.Equal(new object[] { 40, true }, new object[] { running.Percent, running.IsCancelRequested });
            Assert.Null(service.Get(slug, "Import", "7"));
        }

        /// <summary>
        /// Puts a file named blob in blob storage (Azurite), queues a share e-mail of the type for
        /// the organisation, runs the e-mail worker on that queue and returns the mail to
        /// blob@client.test as the SMTP server received it.
        /// </summary>
        private static LocalSmtpServer.Mail Share(Organisation org, JobQueueType type, string blob, Dictionary<string, object> attributes)
        {
            var db = new BizDb();
            db.Resolve<IPracticeBlobContext>().BlobSet("shared").UploadText(blob, blob, "file " + blob);
            var queue = db.Resolve<IEmailQueueService>();
            attributes["OrganisationId"] = org.Id;
            attributes["SenderEmail"] = "ann@practice.test";
            using (var smtp = BizDb.Smtp())
            {
                queue.SendQueueEmail(type, attributes, db.User);
                queue.ProcessQueue(type.ToString());
                return smtp.Mails.Single(m => m.Recipients.Contains(blob + "@client.test"));
            }
        }

        /// <summary>
        /// Staff invitations (the e-mail worker): each invited staff member gets a mail with a
        /// token of their own, stored as a profile token of their e-mail.
        /// </summary>
        [Fact]
        public void StaffInvitation_SendsEachInvitedStaffMemberATokenOfTheirOwn()
        {
            var org = BizDb.NewOrg();
            PracticeDb.NewStaff(org.Id, "ann@practice.test");
            var invited = new[] { "cat", "dan" }.Select(name => new Contact { OrganisationId = org.Id, UserName = PracticeDb.Unique(name), Email = PracticeDb.Unique(name) + "@client.test", FirstName = name, LastName = "Staff", IsStaff = true, Phones = new Phones() }).ToList();
            PracticeDb.Add(invited.ToArray());
            var db = new BizDb();
            var queue = db.Resolve<IEmailQueueService>();

            using (var smtp = BizDb.Smtp())
            {
                invited.ForEach(c => queue.SendQueueEmail(JobQueueType.StaffInvitation, new Dictionary<string, object> { { "OrganisationId", org.Id }, { "ContactId", c.Id }, { "BaseUrl", "http://127.0.0.1" } }, db.User));
                queue.ProcessQueue(JobQueueType.StaffInvitation.ToString());

                var emails = invited.Select(c => c.Email).ToList();
                var sent = emails.Select(e => e + " " + Regex.Match(smtp.Mails.Single(m => m.Recipients.Contains(e)).Data, "ConfirmInvitation/([0-9a-f-]{36})").Groups[1].Value).ToList();
                var stored = PracticeDb.Read(context => context.ProfileTokens.Where(t => emails.Contains(t.Email)).ToList());
                Assert.Equal(sent, stored.OrderBy(t => emails.IndexOf(t.Email)).Select(t => t.Email + " " + t.Id));
            }
        }

        /// <summary>
        /// Sharing documents: the mail goes to the recipients and the sender, with copy and
        /// reply-to addresses, each document attached under its file name.
        /// </summary>
        [Fact]
        public void QuickShare_AttachesTheDocumentsFromBlobStorage()
        {
            var blob = Guid.NewGuid().ToString("N");
            var documents = new[] { new DocumentSummary { Name = "plan", Extension = ".txt", Container = "shared", UniqueName = blob } };

            var mail = Share(BizDb.NewOrg(), JobQueueType.QuickShare, blob, new Dictionary<string, object> { { "Documents", JsonConvert.SerializeObject(documents) }, { "SenderName", "Ann" }, { "Subject", "Plans" }, { "Message", null }, { "RecipientEmails", blob + "@client.test" }, { "Cc", "bob@practice.test" }, { "ReplyTo", "office@practice.test" } });

            Assert.Equal(new[] { blob + "@client.test, ann@practice.test", "bob@practice.test", "office@practice.test" }, new[] { "To", "Cc", "Reply-To" }.Select(mail.Header));
            Assert.Equal(new Dictionary<string, string> { { "plan.txt", "file " + blob } }, mail.Attachments);
        }

        /// <summary>
        /// An invoice as PDF: subject and sender name from the organisation's default template with
        /// its tokens filled in, the PDF attached, replies to the sender.
        /// </summary>
        [Fact]
        public void InvoicePdfShare_UsesTheDefaultTemplateAndAttachesThePdf()
        {
            var blob = Guid.NewGuid().ToString("N");
            var org = BizDb.NewOrg();
            PracticeDb.Add(new EmailTemplate { OrganisationId = org.Id, TypeId = 1, IsDefault = true, Subject = "Invoice [InvoiceNumber] for [ProjectName]", From = "[OrganisationName] accounts" });
            var attributes = new Dictionary<string, object> { { "DocumentBlobContainerName", "shared" }, { "PdfDocumentUniqueName", blob }, { "DocumentFileNameWithExtn", "INV-42.pdf" }, { "RecipientEmail", blob + "@client.test" }, { "EmailOption", "1" } };
            foreach (var key in new[] { "BaseUrl", "SenderName", "SenderFirstName", "SenderLastName", "ProjectName", "ProjectNumber", "InvoiceTotalIncTax" })
            {
                attributes[key] = key + "!";
            }
            attributes["InvoiceNumber"] = "INV-42";
            attributes["ProjectId"] = 3;

            var mail = Share(org, JobQueueType.InvoiceShareAsPdf, blob, attributes);

            Assert.Equal(new[] { "{\"organisation_id\":" + org.Id + ",\"slug\":\"" + org.Slug + "\"}", "Invoice INV-42 for ProjectName!", "\"Practice accounts\" <mailer@notifications.example>" }, new[] { "X-MC-Metadata", "Subject", "From" }.Select(mail.Header));
            Assert.Equal(new[] { blob + "@client.test, ann@practice.test", "ann@practice.test" }, new[] { "To", "Reply-To" }.Select(mail.Header));
            Assert.Equal(new[] { "INV-42.pdf" }, mail.Attachments.Keys);
        }
    }
}
