using System;
using System.IO;
using System.Linq;
using System.Text;
using Bralario.Data.Office;
using Bralario.Data.Office.Entities;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Data.Office
{
    /// <summary>
    /// 013's reading of saved Outlook messages (.msg), as the documents and communications
    /// services call it; each message is built here with MsgKit.
    /// </summary>
    public class OutlookMessageTests
    {
        private static byte[] Msg(Action<MsgKit.Email> fill = null)
        {
            using (var email = new MsgKit.Email(new MsgKit.Sender("anna@example.com", "Anna Lee"), "Roof drawings for review"))
            using (var stream = new MemoryStream())
            {
                email.Recipients.AddTo("tom@example.com", "Tom Barnes");
                email.Recipients.AddTo("site@example.com", "Site Office");
                email.BodyText = "Hi Tom, the revised drawings are attached. Thanks!";
                email.SentOn = new DateTime(2023, 5, 17, 9, 30, 0, DateTimeKind.Utc);
                fill?.Invoke(email);
                email.Save(stream);
                return stream.ToArray();
            }
        }

        private static void Attach(MsgKit.Email email, string name, string text)
        {
            email.Attachments.Add(new MemoryStream(Encoding.UTF8.GetBytes(text)), name);
        }

        /// <summary>
        /// An uploaded message gives the communication its subject, text, sender, recipients (one
        /// with a display name and no address keeps its name), sent date and search
        /// keywords.
        /// </summary>
        [Fact]
        public void DetailsFromBytes_GiveSubjectBodySenderRecipientsDateAndKeywords()
        {
            var details = new OutlookMessageProxy().ExtractEmailDetailsFromBytes(Msg(e => e.Recipients.AddTo("", "Front Desk")));

            Assert.Equal("Roof drawings for review", details.Subject);
            Assert.Contains("revised drawings are attached", details.Body);
            Assert.Equal("Anna Lee", details.Sender.FullName);
            Assert.Equal(new[] { "tom@example.com", "site@example.com", "" }, details.Recipients.Select(r => r.Email));
            Assert.Equal(new[] { "Tom Barnes", "Site Office", "Front Desk" }, details.Recipients.Select(r => r.FullName));
            Assert.Equal(new[] { "Tom", "Site", "Front" }, details.Recipients.Select(r => r.FirstName));
            Assert.Equal("Barnes", details.Recipients[0].LastName);
            Assert.Equal("tom@example.com,site@example.com,", details.RecipientCSV);
            Assert.Equal(new DateTime(2023, 5, 17, 9, 30, 0), details.SendDate.ToUniversalTime());
            Assert.Equal("roof drawings for review tom revised attached", details.KeyWords);
        }

        /// <summary>
        /// The attachments are counted from their contents, in the message's order.
        /// </summary>
        [Fact]
        public void AttachmentsFromBytes_AreTheFilesContents()
        {
            var msg = Msg(e => { Attach(e, "plan.txt", "plan A"); Attach(e, "notes.txt", "call the engineer"); });

            var attachments = new OutlookMessageProxy().ExtractEmailAttachments(msg);

            Assert.Equal(new[] { "plan A", "call the engineer" }, attachments.Select(a => Encoding.UTF8.GetString(a)));
        }

        /// <summary>
        /// From a saved file: only the named attachment is written into the folder, and the message
        /// reports its recipients; a file that is no message gives an empty model and no recipients.
        /// </summary>
        [Fact]
        public void SavedFile_NamedAttachmentIsWrittenAndAnUnreadableFileGivesNothing()
        {
            var folder = Path.Combine(Path.GetTempPath(), "tdata-msg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var path = Path.Combine(folder, "mail.msg");
                File.WriteAllBytes(path, Msg(e => { Attach(e, "plan.txt", "plan A"); Attach(e, "notes.txt", "notes"); }));
                var output = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
                var proxy = new OutlookMessageProxy();

                proxy.ExtractEmailAttachment(path, output, "notes.txt");
                Assert.Equal(new[] { "notes.txt" }, Directory.GetFiles(output).Select(Path.GetFileName));
                Assert.Equal("notes", File.ReadAllText(Path.Combine(output, "notes.txt")));
                Assert.True(proxy.EmailHasRecipients(path));

                var junk = Path.Combine(folder, "junk.msg");
                File.WriteAllText(junk, "not a message");
                Assert.False(proxy.EmailHasRecipients(junk));
                Assert.Null(proxy.ExtractEmailDetails(junk).Subject);
                Assert.ThrowsAny<Exception>(() => proxy.ExtractEmailAttachments(junk, output));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private const string AttachmentResponse = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
            "<m:GetAttachmentResponse xmlns:m=\"http://schemas.microsoft.com/exchange/services/2006/messages\" xmlns:t=\"http://schemas.microsoft.com/exchange/services/2006/types\">" +
            "<m:ResponseMessages><m:GetAttachmentResponseMessage ResponseClass=\"{0}\">{1}</m:GetAttachmentResponseMessage></m:ResponseMessages></m:GetAttachmentResponse></s:Body></s:Envelope>";

        /// <summary>
        /// An attachment of the mail open in the Outlook add-in is fetched from the mail server's
        /// EWS address with the add-in's token: a file comes back with its name and content, a
        /// refusal, a non-file item or an unreachable server comes back as an error.
        /// </summary>
        [Theory]
        [InlineData("Success", "<m:Attachments><t:FileAttachment><t:Name>plan.pdf</t:Name><t:Content>cGxhbiBB</t:Content></t:FileAttachment></m:Attachments>", "plan.pdf", "plan A", "")]
        [InlineData("Error", "<m:MessageText>The specified object was not found in the store.</m:MessageText>", "a&b.pdf", null, "The specified object was not found in the store.")]
        [InlineData("Success", "<m:Attachments><t:ItemAttachment><t:Name>Fwd</t:Name></t:ItemAttachment></m:Attachments>", "a&b.pdf", null, "The attachment is not a file")]
        public void ExchangeAttachment_IsFetchedWithTheAddInsToken(string responseClass, string content, string name, string text, string error)
        {
            using (var ews = new LocalHttpServer(r => new LocalHttpServer.Answer { ContentType = "text/xml", Body = string.Format(AttachmentResponse, responseClass, content) }))
            {
                var result = new ExchangeDataProxy().GetAtttachmentFromExchangeServer(new AttachmentRequest { EwsUrl = ews.BaseUrl + "EWS/Exchange.asmx", RequestToken = "tok", Id = "AAM<1>", Name = "a&b.pdf" });

                Assert.Equal(name, result.Name);
                Assert.Equal(text, result.Attachment == null ? null : Encoding.UTF8.GetString(result.Attachment));
                Assert.Equal(error, result.Error);
                Assert.True(ews.Requests.TryDequeue(out var request));
                Assert.Equal("Bearer tok", request.Headers["Authorization"]);
                Assert.Contains("<t:AttachmentId Id=\"AAM&lt;1&gt;\" />", request.Body);
            }
            var down = new ExchangeDataProxy().GetAtttachmentFromExchangeServer(new AttachmentRequest { EwsUrl = "http://127.0.0.1:9/EWS", Id = "x", Name = "n" });
            Assert.NotEmpty(down.Error);
        }

        /// <summary>
        /// Keywords: distinct lower-cased words of three or more letters, punctuation and dots
        /// splitting words, the ignore list and short words dropped.
        /// </summary>
        [Theory]
        [InlineData("Hi Tom, the Report is late!", "tom report late")]
        [InlineData("end.next (report) REPORT report", "end next report")]
        [InlineData("Please call me, thanks", "")]
        [InlineData(null, null)]
        public void Keywords_FollowTheExtractionRules(string text, string expected)
        {
            Assert.Equal(expected, new KeywordsHelper().ExtractKeyWords(text));
        }
    }
}
