/*
 * Bookmark helpers for the template factory: one builds a paragraph whose placeholder text sits
 * inside a named bookmark, one finds a document table by the name of its first bookmark, and one
 * reads that table's grid column widths.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Word.Entities;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;

namespace Bralario.Data.Word.Concrete
{
    internal partial class templateFactory
    {
        /// <summary>
        /// The start and end markers share id, which pairs them, and appending start, run, end in
        /// that order places the placeholder text inside the bookmark range.
        /// </summary>
        private Paragraph bookmarkInParagraph(string bookmark, string placeHolder, string id)
        {
            Paragraph paragraph1 = new Paragraph() { RsidParagraphAddition = "006E0466", RsidRunAdditionDefault = "006E0466" };
            BookmarkStart bookmarkStart1 = new BookmarkStart() { Name = bookmark, Id = id };

            Run run1 = new Run();

            Text text1 = new Text
            {
                Text = placeHolder
            };


            run1.Append(text1);

            BookmarkEnd bookmarkEnd1 = new BookmarkEnd() { Id = id };

            paragraph1.Append(bookmarkStart1);
            paragraph1.Append(run1);
            paragraph1.Append(bookmarkEnd1);

            return paragraph1;
        }



        /// <summary>
        /// Only each table's first BookmarkStart is compared with TableName; when several tables
        /// match, the last one wins because the loop keeps overwriting, and null comes back when
        /// none match.
        /// </summary>
        private Table findTable(IEnumerable<Table> documentTables, TableBookmark table)
        {
            Table documentTable = null;
            documentTables.ToList().ForEach(t =>
            {
                BookmarkStart bookmarkStart = t.GetFirstDescendant<BookmarkStart>();
                if (bookmarkStart != null && bookmarkStart.Name == table.TableName)
                {
                    documentTable = t;
                }
            });
            return documentTable;
        }
        /// <summary>
        /// Widths stay raw strings in document order and include grid columns of any nested tables.
        /// </summary>
        private List<string> tableColumnWidths(TableBookmark table, Table documentTable)
        {
            List<string> columnWidths = new List<string>();
            documentTable.Descendants<GridColumn>().ToList().ForEach(c =>
            {
                columnWidths.Add(c.Width);
            });
            return columnWidths;
        }
    }
}
