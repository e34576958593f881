/*
 * Tests document-template jobs against the practice database and blob store. The move test seeds
 * two organisations, a template with a stored layout and a table definition, and a name clash in
 * the target. It then checks the copied row, its bookmarks and the re-keyed blobs. The folder test
 * seeds a parent and a child folder and checks that only top-level folders are listed.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Word.Concrete;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class TemplateJobTests
    {
        /// <summary>
        /// Job: a document template moves to another organisation as a new, non-default
        /// template under a name unique there, with its layout, its bookmarks, the target's
        /// security level of the same name, and the stored layout of each table bookmark.
        /// </summary>
        [Fact]
        public void MoveTemplateToOrganisation_CopiesTheTemplateWithItsTables()
        {
            // Both organisations get a level named "Partners", so the move must map the level by
            // name, not by id.
            var levels = new[] { "From", "To" }.Select(name => new SecurityLevel { OrganisationId = PracticeDb.NewOrganisation(name, onboard: false).Id, Name = "Partners", IsActive = true }).ToArray();
            PracticeDb.Add(levels);
            long from = levels[0].OrganisationId, to = levels[1].OrganisationId;
            // LatestVersion 2024-03-01 14:30:05 is the stamp that makes up the layout blob name,
            // {id}-20240301143005.docx.
            var template = new WordTemplate
            {
                OrganisationId = from, Name = "Fee Proposal", DocumentType = "proposal", SecurityLevelId = levels[0].Id, IsDefault = true, FileName = "Fee.docx", LatestVersion = new DateTime(2024, 3, 1, 14, 30, 5),
                WordTemplateBookmarks = new List<WordTemplateBookmark>
                {
                    new WordTemplateBookmark { OrganisationId = from, Name = "FEES_TABLE", Source = "FEES_TABLE" },
                    new WordTemplateBookmark { OrganisationId = from, Name = "CLIENT", Source = "CLIENT" }
                }
            };
            // The target already holds a "Fee Proposal", which forces the moved copy to take a
            // suffixed name.
            PracticeDb.Add(template, new WordTemplate { OrganisationId = to, Name = "Fee Proposal", DocumentType = "proposal", SecurityLevelId = levels[1].Id, FileName = "Other.docx" });
            var kit = new PracticeKit();
            var blobs = kit.Resolve<IPracticeBlobContext>();
            // A real .docx containing a CLIENT bookmark, so the move has a valid layout to copy.
            var layout = new WordTemplateProxy().CreateTemplateAsByteArray("letter.docx", new Dictionary<string, string> { { "CLIENT", "Client" } }, new List<Bralario.Data.Word.Entities.TableBookmark>());
            blobs.WordTemplates(from).UploadFromBytes(template.Id + "-20240301143005.docx", template.Id + "-20240301143005.docx", layout);
            // The fresh Guid makes the table text unique, so finding it in the target proves it
            // was copied.
            var table = "{\"columns\":[\"Stage\",\"Fee\"],\"run\":\"" + Guid.NewGuid() + "\"}";
            // Ids exist only after the Add above. Table blobs are keyed by template id and
            // bookmark id, and the first bookmark is FEES_TABLE.
            var tableBlob = template.Id + "-" + template.WordTemplateBookmarks.First().Id + ".json";
            blobs.WordTemplates(from).UploadText(tableBlob, tableBlob, table);

            Assert.True(kit.Resolve<IDocumentTemplateMigrator>().MoveTemplateToOrganisation(from, to, template.Id));

            // The row is found by file name because the move renames the template.
            var moved = PracticeDb.Read(db => db.WordTemplates.Include("WordTemplateBookmarks").Single(t => t.OrganisationId == to && t.FileName == "Fee.docx"));
            Assert.Equal(new object[] { "Fee Proposal(2)", false, levels[1].Id, 2 }, new object[] { moved.Name, moved.IsDefault, moved.SecurityLevelId, moved.WordTemplateBookmarks.Count });
            var fees = moved.WordTemplateBookmarks.Single(b => b.Name == "FEES_TABLE");
            // The table blob must be re-keyed to the new template and bookmark ids.
            Assert.Equal(table, blobs.WordTemplates(to).GetText(moved.Id + "-" + fees.Id + ".json"));
            // Only the prefix and extension are checked, because the copied layout's stamp is not
            // fixed by the test.
            Assert.Contains(blobs.WordTemplates(to).GetContents(), name => name.StartsWith(moved.Id + "-") && name.EndsWith(".docx"));
        }

        /// <summary>
        /// Job: the organisation's document folders listed without a folder are its top-level
        /// folders (those with no parent), not the folders inside them.
        /// </summary>
        [Fact]
        public void FindAllForOrgansiation_ListsTheTopLevelFolders()
        {
            // onboard: false keeps the new organisation free of any folders other than those added
            // here.
            var org = PracticeDb.NewOrganisation("Folders", onboard: false).Id;
            var letters = new Folder { OrganisationsId = org, Name = "Letters" };
            PracticeDb.Add(letters, new Folder { OrganisationsId = org, Name = "Admin" });
            // Added in a second step so that letters.Id is already assigned.
            PracticeDb.Add(new Folder { OrganisationsId = org, Name = "Sent", ParentFolderId = letters.Id });

            // A null folder asks for the organisation's top level.
            var contents = new PracticeKit().Resolve<IDocumentsAndFoldersService>().FindAllForOrgansiation(org, null);

            // The order is exact: Admin comes before Letters even though Letters was added first,
            // and Sent is absent.
            Assert.Equal(new[] { "Admin", "Letters" }, contents.SubFolders.Select(f => f.Name));
        }
    }
}
