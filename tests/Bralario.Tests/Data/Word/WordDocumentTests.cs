using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bralario.Data.Word.Concrete;
using Bralario.Data.Word.Entities;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Bralario.Tests.Data.Word
{
    /// <summary>
    /// 016's Word templates and merged documents, as 003's template services call them: a new
    /// template with its placeholders, its bookmarks read back, a merge of values, a table and
    /// the report logo, and a template update.
    /// </summary>
    public class WordDocumentTests
    {
        internal const string Png1x1 = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==";

        internal static byte[] Template(IDictionary<string, string> bookmarks, params TableBookmark[] tables)
        {
            return new WordTemplateProxy().CreateTemplateAsByteArray("letter.docx", bookmarks, tables);
        }

        internal static W.Body Body(byte[] document, Action<WordprocessingDocument> also = null)
        {
            using (var doc = WordprocessingDocument.Open(new MemoryStream(document), false))
            {
                also?.Invoke(doc);
                return (W.Body)doc.MainDocumentPart.Document.Body.CloneNode(true);
            }
        }

        /// <summary>
        /// A new template holds one placeholder per bookmark and one bordered placeholder table per
        /// table bookmark, and its bookmarks read back with their placeholder text.
        /// </summary>
        [Fact]
        public void NewTemplate_HoldsPlaceholdersAndReadsBack()
        {
            var proxy = new WordTemplateProxy();
            var template = Template(new Dictionary<string, string> { { "Contact_Name", "[Contact Name]" }, { "Report_Logo", "[Logo]" } },
                new TableBookmark { TableName = "FEES_TABLE", Source = "Fees", Columns = 3 });

            Assert.True(proxy.TestCanOpen(template));
            Assert.Equal(new Dictionary<string, string> { { "Contact_Name", "[Contact Name]" }, { "Report_Logo", "[Logo]" }, { "FEES_TABLE", "[Fees]" } }, proxy.ReadBookmarks(template));
            var table = Body(template).Descendants<W.Table>().Single();
            Assert.Equal(3, table.Descendants<W.GridColumn>().Count());
            Assert.False(proxy.TestCanOpen(new byte[] { 1, 2, 3 }));
        }

        /// <summary>
        /// The merge fills the bookmarks (a multi-line value as lines), replaces the placeholder
        /// table with the given rows, puts the logo at Report_Logo and, without keepBookmarks,
        /// leaves no bookmark behind; a bookmark with no value keeps its text.
        /// </summary>
        [Fact]
        public void Merge_FillsValuesTableAndLogo()
        {
            var template = Template(new Dictionary<string, string> { { "Contact_Name", "[Name]" }, { "Contact_Address", "[Address]" }, { "Other", "[Other]" }, { "Report_Logo", "[Logo]" } },
                new TableBookmark { TableName = "FEES_TABLE", Source = "Fees", Columns = 3 });
            var fees = new Table { TableName = "FEES_TABLE", Columns = 3, ColumnBorders = { new Border(), new Border(), new Border() } };
            fees.Sections.Add(new TableSection { Border = new Border { Top = true }, Rows =
            {
                new TableRow { Cells = { new TableCell { Text = "Stage", IsBold = true, BackgroundColour = 0xDDDDDD }, new TableCell { Text = "Fee", Columns = 2, TextAlignment = TableCellJustification.Right } } },
                new TableRow { Cells = { new TableCell { Text = "Design" }, new TableCell { Text = "" }, new TableCell { Text = "1,200.00" } } },
            } });
            var values = new Dictionary<string, string> { { "Contact_Name", "Ada Lovelace" }, { "Contact_Address", "1 Main St" + Environment.NewLine + "Newtown" } };

            var merged = new WordTemplateProxy().CreateDocumentAsByteArray(template, values, new List<Table> { fees }, new MemoryStream(Convert.FromBase64String(Png1x1)), false);

            var images = 0;
            var body = Body(merged, d => images = d.MainDocumentPart.ImageParts.Count());
            var text = body.Descendants<W.Paragraph>().Select(p => string.Join("|", p.Descendants<W.Text>().Select(t => t.Text))).ToList();
            Assert.Contains("Ada Lovelace", text);
            Assert.Contains("1 Main St|Newtown", text);
            Assert.Contains("[Other]", text);
            Assert.Single(body.Descendants<W.Drawing>());
            Assert.Equal(1, images);
            Assert.Equal(new[] { "Other" }, body.Descendants<W.BookmarkStart>().Select(b => b.Name.Value));
            var rows = body.Descendants<W.Table>().Single().Elements<W.TableRow>().ToList();
            Assert.Equal(new[] { "Stage", "Fee" }, rows[0].Elements<W.TableCell>().Select(c => c.InnerText));
            Assert.Equal(2, rows[0].Elements<W.TableCell>().ElementAt(1).Descendants<W.GridSpan>().Single().Val.Value);
            Assert.Equal("DDDDDD", rows[0].Descendants<W.Shading>().First().Fill.Value);
            Assert.NotNull(rows[0].Descendants<W.Bold>().FirstOrDefault());
            Assert.NotNull(rows[0].Descendants<W.TopBorder>().FirstOrDefault());
            Assert.Null(rows[1].Descendants<W.TopBorder>().FirstOrDefault());
            Assert.Equal(new[] { "Design", " ", "1,200.00" }, rows[1].Elements<W.TableCell>().Select(c => c.InnerText));
        }

        /// <summary>
        /// With keepBookmarks the merged document can be merged again (re-merge of a stored
        /// document): the bookmarks, the table's one included, read back with the merged values;
        /// the two documents then differ, and a document equals itself.
        /// </summary>
        [Fact]
        public void MergeKeepingBookmarks_CanBeReadAndComparedAgain()
        {
            var proxy = new WordTemplateProxy();
            var template = Template(new Dictionary<string, string> { { "Contact_Name", "[Name]" } }, new TableBookmark { TableName = "FEES_TABLE", Source = "Fees", Columns = 1 });
            var fees = new Table { TableName = "FEES_TABLE", Columns = 1, ColumnBorders = { new Border() }, Sections = { new TableSection { Rows = { new TableRow { Cells = { new TableCell { Text = "Design" } } } } } } };

            var merged = proxy.CreateDocumentAsByteArray(template, new Dictionary<string, string> { { "Contact_Name", "Ada" } }, new List<Table> { fees }, null, true);

            Assert.Equal(new Dictionary<string, string> { { "Contact_Name", "Ada" }, { "FEES_TABLE", "Design" } }, proxy.ReadBookmarks(merged));
            Assert.True(proxy.AreDocumentContentsEqual(merged, merged.ToArray()));
            Assert.False(proxy.AreDocumentContentsEqual(template, merged));
            Assert.False(proxy.AreDocumentContentsEqual(template, new byte[] { 1 }));
        }

        /// <summary>
        /// Updating a template adds the bookmarks it lacks (placeholder in brackets, ids above the
        /// existing ones), keeps those it has with their text, and rebuilds a table whose column
        /// count changed.
        /// </summary>
        [Fact]
        public void TemplateUpdate_AddsMissingBookmarksAndRebuildsResizedTables()
        {
            var proxy = new WordTemplateProxy();
            var template = Template(new Dictionary<string, string> { { "Contact_Name", "Dear Ada" } }, new TableBookmark { TableName = "FEES_TABLE", Source = "Fees", Columns = 2 });

            var updated = proxy.UpdateTemplateAsByteArray(template,
                new Dictionary<string, string> { { "Contact_Name", "Contact Name" }, { "Project_Name", "Project Name" } },
                new List<TableBookmark> { new TableBookmark { TableName = "FEES_TABLE", Source = "Fees", Columns = 4 } });

            Assert.Equal(new Dictionary<string, string> { { "Contact_Name", "Dear Ada" }, { "FEES_TABLE", "[Fees]" }, { "Project_Name", "[Project Name]" } }, proxy.ReadBookmarks(updated));
            var body = Body(updated);
            Assert.Equal(4, body.Descendants<W.Table>().Single().Descendants<W.GridColumn>().Count());
            var ids = body.Descendants<W.BookmarkStart>().Select(b => int.Parse(b.Id.Value)).ToList();
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }
    }
}
