using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Word.Concrete;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class TemplateJobTests
    {
        private const long From = 7501, To = 7502;

        /// <summary>
        /// Job: a document template moves to another organisation as a new, non-default
        /// template under a name unique there, with its layout, its bookmarks, the target's
        /// security level of the same name, and the stored layout of each table bookmark.
        /// </summary>
        [Fact]
        public void MoveTemplateToOrganisation_CopiesTheTemplateWithItsTables()
        {
            var kit = new PracticeKit();
            var stamp = new DateTime(2024, 3, 1, 14, 30, 5);
            kit.Db.Table<SecurityLevel>().Add(new SecurityLevel { Id = 1, OrganisationId = From, Name = "Partners", IsActive = true });
            kit.Db.Table<SecurityLevel>().Add(new SecurityLevel { Id = 2, OrganisationId = To, Name = "Partners", IsActive = true });
            kit.Db.Table<WordTemplate>().Add(new WordTemplate
            {
                Id = 40, OrganisationId = From, Name = "Fee Proposal", DocumentType = "proposal", SecurityLevelId = 1, IsDefault = true, FileName = "Fee.docx", LatestVersion = stamp,
                WordTemplateBookmarks = new List<WordTemplateBookmark>
                {
                    new WordTemplateBookmark { Id = 7, OrganisationId = From, WordTemplateId = 40, Name = "FEES_TABLE", Source = "FEES_TABLE" },
                    new WordTemplateBookmark { Id = 8, OrganisationId = From, WordTemplateId = 40, Name = "CLIENT", Source = "CLIENT" }
                }
            });
            kit.Db.Table<WordTemplate>().Add(new WordTemplate { Id = 41, OrganisationId = To, Name = "Fee Proposal", DocumentType = "proposal", SecurityLevelId = 2, FileName = "Other.docx", WordTemplateBookmarks = new List<WordTemplateBookmark>() });
            var blobs = kit.Resolve<IPracticeBlobContext>();
            var layout = new WordTemplateProxy().CreateTemplateAsByteArray("letter.docx", new Dictionary<string, string> { { "CLIENT", "Client" } }, new List<Bralario.Data.Word.Entities.TableBookmark>());
            blobs.WordTemplates(From).UploadFromBytes("40-20240301143005.docx", "40-20240301143005.docx", layout);
            var table = "{\"columns\":[\"Stage\",\"Fee\"],\"run\":\"" + Guid.NewGuid() + "\"}";
            blobs.WordTemplates(From).UploadText("40-7.json", "40-7.json", table);

            Assert.True(kit.Resolve<IDocumentTemplateMigrator>().MoveTemplateToOrganisation(From, To, 40));

            var moved = kit.Db.Table<WordTemplate>().Single(t => t.OrganisationId == To && t.Id != 41);
            Assert.Equal(new object[] { "Fee Proposal(2)", false, 2L, 2 }, new object[] { moved.Name, moved.IsDefault, moved.SecurityLevelId, moved.WordTemplateBookmarks.Count });
            var fees = moved.WordTemplateBookmarks.Single(b => b.Name == "FEES_TABLE");
            Assert.Equal(table, blobs.WordTemplates(To).GetText(moved.Id + "-" + fees.Id + ".json"));
            Assert.Contains(blobs.WordTemplates(To).GetContents(), name => name.StartsWith(moved.Id + "-") && name.EndsWith(".docx"));
        }
    }
}
