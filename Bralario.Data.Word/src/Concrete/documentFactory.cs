/*
 * Reads and fills named bookmarks in Word templates with the Open XML SDK, and rebuilds bookmarked
 * tables from Entities.Table layouts. Callers pass either a byte array, which is copied into a
 * MemoryStream, or a file path. Bookmarks are gathered from the body, headers and footers, and the
 * code either reads the first text after each one or replaces that text with supplied values.
 * Bookmarks named "Report_Logo…" go to ReplaceLogo, and tables whose first bookmark matches a
 * table name are replaced by new tables that borrow formatting from the template table. When
 * keepBookmarks is false, text bookmarks are removed as they are filled and "_TABLE" bookmarks are
 * removed after every table is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Bralario.Data.Word.Entities;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;

namespace Bralario.Data.Word.Concrete
{
    internal partial class documentFactory
    {
        public MemoryStream ReportLogo { get; set; }

        /// <summary>
        /// Treats a byte array as openable when a full bookmark read succeeds. Any exception gives
        /// false, including a null array or bytes that are not a valid package.
        /// </summary>
        public bool CanOpen(byte[] file)
        {
            try
            {
                ReadBookmarks(file);
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Copies the bytes into a growable MemoryStream and opens that copy, so the caller's array
        /// is not modified. Hidden bookmarks (names starting with "_") are included, but "_GoBack"
        /// is still skipped.
        /// </summary>
        public IDictionary<string, string> ReadBookmarks(byte[] file)
        {
            IDictionary<string, string> bookmarks = null;

            using (MemoryStream stream = new MemoryStream())
            {
                // Writing the bytes into a new MemoryStream makes a resizable copy. A stream built
                // directly over the array could not grow if the package were written back.
                stream.Write(file, 0, file.Length);

                using (WordprocessingDocument document =
                    WordprocessingDocument.Open(stream, true))
                {
                    bookmarks = GetDocumentBookmarkValues(document, true);
                }
            }

            return bookmarks;
        }

        /// <summary>
        /// Works like the byte-array overload but opens the file on disk directly. The document is
        /// opened for editing even though this path only reads it.
        /// </summary>
        public IDictionary<string, string> ReadBookmarks(string templatePath)
        {
            IDictionary<string, string> bookmarks = null;

            using (WordprocessingDocument document =
                WordprocessingDocument.Open(templatePath, true))
            {
                bookmarks = GetDocumentBookmarkValues(document, true);
            }

            return bookmarks;
        }

        /// <summary>
        /// Copies in 32 KB blocks from the source's current position until Read returns 0. The last
        /// pass writes a zero-length block, which adds nothing.
        /// </summary>
        private void CopyStream(Stream source, Stream destination)
        {
            byte[] buffer = new byte[32768];
            int bytesRead;
            do
            {
                bytesRead = source.Read(buffer, 0, buffer.Length);
                destination.Write(buffer, 0, bytesRead);
            } while (bytesRead != 0);
        }

        /// <summary>
        /// Fills text bookmarks and then rebuilds tables on an in-memory copy of the template, and
        /// returns the new package bytes. The template array itself is left unchanged.
        /// </summary>
        public byte[] UpdateBookmarks(
            byte[] template,
            IDictionary<string, string> bookmarks, 
            IList<Entities.Table> tables,
            bool keepBookmarks)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(template, 0, template.Length);

                using (WordprocessingDocument document =
                    WordprocessingDocument.Open(stream, true))
                {
                    // Text bookmarks are set before tables are rebuilt. setTables replaces whole
                    // template tables, so any values written inside them are discarded along with
                    // the old table.
                    SetDocumentBookmarkValues(document, bookmarks, keepBookmarks);
                    setTables(document, tables, keepBookmarks);
                    // Close writes the edited package back into the stream. ToArray is called
                    // after it, inside the using, so the returned bytes contain the changes.
                    document.Close();
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Path overload: edits the file in place. Changes are written when the document is
        /// disposed at the end of the using block.
        /// </summary>
        public void UpdateBookmarks(
            string documentPath,
            IDictionary<string, string> bookmarks,
            IList<Entities.Table> tables,
            bool keepBookmarks)
        {
            // The document must open for editing, so a read-only or locked file makes this call
            // throw.
            using (WordprocessingDocument document = WordprocessingDocument.Open(documentPath, true))
            {
                SetDocumentBookmarkValues(document, bookmarks, keepBookmarks);
                setTables(document, tables, keepBookmarks);
            }
        }

        /// <summary>
        /// Builds a name-to-text map from every bookmark start in the body, headers and footers.
        /// "_GoBack" is always left out, in any letter case. Other names starting with "_" are left
        /// out unless includeHiddenBookmarks is set.
        /// </summary>
        public IDictionary<string, string> GetDocumentBookmarkValues(
            WordprocessingDocument _document,
            bool includeHiddenBookmarks = false)
        {
            IDictionary<string, string> bookmarks = new Dictionary<string, string>();

            foreach (BookmarkStart _bookmark in GetAllBookmarks(_document))
            {
                if (!IsGoBackBookmark(_bookmark.Name))
                {
                    if (includeHiddenBookmarks || !IsHiddenBookmark(_bookmark.Name))
                    {
                        // Uses the indexer, not Add, so a name that repeats does not throw: the
                        // later occurrence wins. GetAllBookmarks lists the body, then headers,
                        // then footers, so a footer value overrides a body value with the same
                        // name.
                        bookmarks[_bookmark.Name] = GetText(_bookmark);
                    }
                }
            }

            return bookmarks;
        }

        /// <summary>
        /// Walks every bookmark and either hands it to ReplaceLogo or replaces its text from
        /// bookmarkValues. GetAllBookmarks returns a finished list, so removing bookmarks inside
        /// this loop does not disturb the iteration.
        /// </summary>
        public void SetDocumentBookmarkValues(
            WordprocessingDocument _document, 
            IDictionary<string, string> bookmarkValues, 
            bool keepBookmarks)
        {
            foreach (BookmarkStart _bookmark in GetAllBookmarks(_document))
            {
                // Any name starting with "Report_Logo" is handled here, for example
                // "Report_Logo_Header". Such bookmarks never take a text value, even if
                // bookmarkValues has an entry for them.
                if (_bookmark.Name.ToString().StartsWith("Report_Logo"))
                {
                    ReplaceLogo(_bookmark, _document);
                    // ClearBookmark does not remove names containing "_TABLE" or starting with
                    // "_", so those logo bookmarks stay in place even when keepBookmarks is false.
                    if (!keepBookmarks)
                    {
                        ClearBookmark(_bookmark,"");
                    }
                        
                }
                else
                {
                    // bookmarkValues must not be null once any non-logo bookmark exists, because
                    // SetBookmarkValue calls TryGetValue on it.
                    SetBookmarkValue(_bookmark, bookmarkValues, keepBookmarks);
                }
            }
        }

        /// <summary>
        /// Gathers bookmark starts into a list in this order: main body, each header part, then
        /// each footer part. Only these three kinds of part are searched.
        /// </summary>
        private IEnumerable<BookmarkStart> GetAllBookmarks(WordprocessingDocument _document)
        {
            List<BookmarkStart> bookmarks = new List<BookmarkStart>();

            // All bookmarks within the main document part
            bookmarks.AddRange(_document.MainDocumentPart.RootElement.Descendants<BookmarkStart>());

            // All bookmarks within the headers in the document
            if (_document.MainDocumentPart.HeaderParts != null)
            {
                foreach (HeaderPart header in _document.MainDocumentPart.HeaderParts)
                {
                    bookmarks.AddRange(header.RootElement.Descendants<BookmarkStart>());
                }
            }

            // All bookmarks within the footers in the document
            if (_document.MainDocumentPart.FooterParts != null)
            {
                foreach (FooterPart footer in _document.MainDocumentPart.FooterParts)
                {
                    bookmarks.AddRange(footer.RootElement.Descendants<BookmarkStart>());
                }
            }

            // The list is filled before it is returned, so callers may remove bookmark elements
            // while they loop over it.
            return bookmarks;
        }

        /// <summary>
        /// A leading underscore marks a bookmark as hidden, for example "_Ref123". The test is
        /// case-sensitive only in the trivial sense that "_" has no case.
        /// </summary>
        private bool IsHiddenBookmark(string bookmarkName)
        {
            return bookmarkName.StartsWith("_");
        }

        private bool IsGoBackBookmark(string bookmarkName)
        {
            // Lower-casing before comparing matches "_GoBack", "_GOBACK" and so on.
            return bookmarkName.ToLower().Equals("_goback");
        }

        /// <summary>
        /// Returns only the first Text element found after the bookmark start, not the whole
        /// bookmarked range. Over runs "Hello " and "World" it returns "Hello ". An empty bookmark
        /// gives string.Empty.
        /// </summary>
        public string GetText(BookmarkStart bookmark)
        {
            Text _text = FindBookmarkText(bookmark);

            if (_text != null)
            {
                return _text.Text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only names present in bookmarkValues are touched. A bookmark with no entry keeps its
        /// text and its markers, even when keepBookmarks is false.
        /// </summary>
        private void SetBookmarkValue(BookmarkStart bookmark, IDictionary<string, string> bookmarkValues, bool keepBookmarks)
        {
            if (bookmarkValues.TryGetValue(bookmark.Name, out var value))
            {

                SetText(bookmark, value);

                // The text is set first, while the bookmark start is still in the tree.
                // FindBookmarkText walks from the start element, so removing it first would leave
                // nothing to walk from.
                if (!keepBookmarks)
                {
                    ClearBookmark(bookmark, value);
                }

            }
        }

        /// <summary>
        /// Replaces the bookmarked text. The first Text element found takes the new value, and
        /// other Text and Break elements in the range are removed. When no Text exists, a new run
        /// holding the value is inserted after the bookmark start.
        /// </summary>
        public void SetText(BookmarkStart bookmark, string value)
        {
            Text _text = FindBookmarkText(bookmark);

            if (_text != null)
            {
                // Line breaks can only be added when the found Text sits directly in a Run.
                // Otherwise the multi-line branch is skipped and the whole value, newlines
                // included, goes into one Text.
                Run parentRun = _text.Parent as Run;

                // Splits only on Environment.NewLine. On Windows "A\r\nB" becomes ["A","B"], but
                // "A\nB" stays a single piece.
                string[] seps = new string[] { Environment.NewLine };
                if (value != null)
                {
                    string[] words = value.Split(seps, StringSplitOptions.None);

                    // For "A\r\nB\r\nC" the run ends up holding Text "A", Break, Text "B", Break,
                    // Text "C".
                    if (words.Count() > 1 && parentRun != null)
                    {
                        _text.Text = words[0];

                        // Old texts are cleared before the new Break and Text elements are
                        // appended. Reversing the order would let RemoveOtherTexts delete the
                        // lines just added to the same run.
                        RemoveOtherTexts(bookmark, _text);

                        for (int i = 1; i < words.Count(); i++)
                        {
                            parentRun.Append(new Break());

                            Text _extraText = new Text();
                            _extraText.Text = words[i];
                            parentRun.Append(_extraText);
                        }

                        return;
                    }
                    else
                    {
                        // A single-line value overwrites the first Text, and any extra text in the
                        // range is removed so only the new value remains.
                        _text.Text = value;
                        RemoveOtherTexts(bookmark, _text);
                    }
                }
                else
                {
                    // A null value empties the text rather than removing the run, so the run's
                    // formatting stays behind.
                    _text.Text = "";
                    RemoveOtherTexts(bookmark, _text);
                }
                   
            }
            else
            {
                // Only reached when the bookmark encloses no Text. The new run carries no
                // formatting and is placed straight after the bookmark start.
                InsertBookmarkText(bookmark, value);
            }
        }

        /// <summary>
        /// Removes the bookmark markers but keeps the content between them. Names containing
        /// "_TABLE" and names starting with "_" are left untouched.
        /// </summary>
        public void ClearBookmark(BookmarkStart bookmark, string value)
        {
            // Table bookmarks must survive this step because setTables looks tables up by bookmark
            // name. They are removed later by ClearTableBookmarks.
            if (bookmark.Name.ToString().Contains("_TABLE"))
                return;

            if (!IsHiddenBookmark(bookmark.Name))
            {

                // Searches the following siblings for the first BookmarkEnd. Only ends in the same
                // parent element are found, and the end's Id is not compared.
                OpenXmlElement _end = bookmark.NextSibling();
                while (_end != null && !(_end is BookmarkEnd))
                {
                    _end = _end.NextSibling();
                }

                // If no end is found among the siblings, only the start is removed.
                if (_end is BookmarkEnd)
                {
                    bookmark.Parent.RemoveChild(_end);
                }

                bookmark.Parent.RemoveChild(bookmark);
            }
        }

        /// <summary>
        /// Removes the start and the first following sibling end of every bookmark whose name
        /// contains "_TABLE", across body, headers and footers. Unlike ClearBookmark, hidden names
        /// are not exempt.
        /// </summary>
        public void ClearTableBookmarks(WordprocessingDocument doc)
        {

            foreach (BookmarkStart bookmark in GetAllBookmarks(doc))
            {

                if (bookmark.Name.ToString().Contains("_TABLE"))
                {

                    OpenXmlElement _end = bookmark.NextSibling();
                    while (_end != null && !(_end is BookmarkEnd))
                    {
                        _end = _end.NextSibling();
                    }

                    if (_end is BookmarkEnd)
                    {
                        bookmark.Parent.RemoveChild(_end);
                    }

                    bookmark.Parent.RemoveChild(bookmark);
                }
            }
        }

        /// <summary>
        /// Reports whether two packages have byte-identical XML, comparing header parts, then
        /// footer parts, then the main body. Both are opened read-only. Any exception, such as a
        /// null or invalid array, returns false.
        /// </summary>
        public bool AreDocumentContentsEqual(byte[] document1,byte[] document2)
        {

            try
            {
                using (MemoryStream stream1 = new MemoryStream(document1))
                using (WordprocessingDocument doc1 = WordprocessingDocument.Open(stream1, false))
                using (MemoryStream stream2 = new MemoryStream(document2))
                using (WordprocessingDocument doc2 = WordprocessingDocument.Open(stream2, false))
                {

                    // The same flag carries over from the header check to the footer check. It is
                    // only false when it reaches the footers, because a true value has already
                    // returned.
                    bool differences = false;

                    // The header count must match, then each header is compared by position in
                    // enumeration order. The check runs only when doc1 reports header parts.
                    if (doc1.MainDocumentPart.HeaderParts != null)
                    {
                        if (doc2.MainDocumentPart.HeaderParts == null || doc1.MainDocumentPart.HeaderParts.Count() != doc2.MainDocumentPart.HeaderParts.Count())
                        {
                            differences = true;
                        }

                        if (!differences)
                        {
                            for (int i = 0; i < doc1.MainDocumentPart.HeaderParts.Count(); i++)
                            {
                                using (MemoryStream stream1a = new MemoryStream())
                                using (MemoryStream stream2a = new MemoryStream())
                                {
                                    byte[] f2 = null;

                                    // Each root element is saved to bytes and compared with
                                    // SequenceEqual. Any difference in attribute order or revision
                                    // ids counts as unequal, even when the visible text is the
                                    // same.
                                    doc1.MainDocumentPart.HeaderParts.ToList()[i].RootElement.Save(stream1a);
                                    var f1 = stream1a.ToArray();
                                    doc2.MainDocumentPart.HeaderParts.ToList()[i].RootElement.Save(stream2a);
                                    f2 = stream2a.ToArray();

                                    differences = !f1.SequenceEqual(f2);

                                    if (differences)
                                    {
                                        break;
                                    }

                                }
                            }
                        }

                        if (differences)
                        {
                            return false;
                        }
                    }

                    // Footers are compared the same way as headers: equal counts first, then
                    // byte-for-byte by position.
                    if (doc1.MainDocumentPart.FooterParts != null)
                    {
                        if (doc2.MainDocumentPart.FooterParts == null || doc1.MainDocumentPart.FooterParts.Count() != doc2.MainDocumentPart.FooterParts.Count())
                        {
                            differences = true;
                        }

                        if (!differences)
                        {
                            for (int i = 0; i < doc1.MainDocumentPart.FooterParts.Count(); i++)
                            {
                                using (MemoryStream stream1a = new MemoryStream())
                                using (MemoryStream stream2a = new MemoryStream())
                                {
                                    byte[] f1 = null;
                                    byte[] f2 = null;

                                    doc1.MainDocumentPart.FooterParts.ToList()[i].RootElement.Save(stream1a);
                                    f1 = stream1a.ToArray();
                                    doc2.MainDocumentPart.FooterParts.ToList()[i].RootElement.Save(stream2a);
                                    f2 = stream2a.ToArray();

                                    differences = !f1.SequenceEqual(f2);

                                    if (differences)
                                    {
                                        break;
                                    }

                                }
                            }
                        }

                        if (differences)
                        {
                            return false;
                        }
                    }

                    // The main document part is compared last, and its result alone decides the
                    // return value once headers and footers match.
                    using (MemoryStream stream1a = new MemoryStream())
                    using (MemoryStream stream2a = new MemoryStream())
                    {
                        byte[] f1 = null;
                        byte[] f2 = null;

                        doc1.MainDocumentPart.RootElement.Save(stream1a);
                        f1 = stream1a.ToArray();
                        doc2.MainDocumentPart.RootElement.Save(stream2a);
                        f2 = stream2a.ToArray();

                        differences = !f1.SequenceEqual(f2);
                    }

                    return !differences;
                }
            }
            catch (Exception)
            {
                // Open and save failures are all treated as "not equal" rather than passed on to
                // the caller.
                return false;
            }
        }

        /// <summary>
        /// Finds the first Text in a bookmark. A start with ColumnFirst set marks a column-range
        /// bookmark inside a table, so it is resolved by cell position. Otherwise the following
        /// siblings are scanned.
        /// </summary>
        private Text FindBookmarkText(BookmarkStart bookmark)
        {

            if (bookmark.ColumnFirst != null)
            {
                return FindTextInColumn(bookmark);
            }

            Text _text = null;
            OpenXmlElement _node = bookmark.NextSibling();

            // Each sibling is searched in depth, and the first Text found wins. Reaching the node
            // that IsEndBookmark matches first returns null, meaning the bookmark is empty.
            // Running out of siblings also returns null.
            while (_text == null && _node != null)
            {
                if (_node.IsEndBookmark(bookmark))
                {
                    return null;
                }

                _text = _node.GetFirstDescendant<Text>();
                _node = _node.NextSibling();
            }

            return _text;
        }

        /// <summary>
        /// Starts at the first cell of the row holding the bookmark and steps right ColumnFirst
        /// times. ColumnFirst = 2 selects the third cell. Its first Text is returned, or null when
        /// the cell has none.
        /// </summary>
        private Text FindTextInColumn(BookmarkStart bookmark)
        {

            TableCell col = bookmark.GetParent<TableRow>().GetFirstChild<TableCell>();

            // The row must have more than ColumnFirst cells. Otherwise col becomes null and the
            // next step throws.
            for (int i = 0; i < (int)bookmark.ColumnFirst; i++)
            {
                col = (TableCell)col.NextSibling<TableCell>();
            }

            return col.GetFirstDescendant<Text>();

        }

        /// <summary>
        /// Deletes every Text and Break that is a direct child of the siblings between the bookmark
        /// start and its end, except keep. Deeper Texts, such as those inside a hyperlink, are not
        /// visited.
        /// </summary>
        private void RemoveOtherTexts(BookmarkStart bookmark, Text keep)
        {

            // Column bookmarks are skipped, so for them only the Text set by SetText changes.
            if (bookmark.ColumnFirst != null)
            {
                return;
            }

            Text _text = null;
            OpenXmlElement _node = bookmark.NextSibling();

            // _text is never assigned in this loop. The walk therefore continues until
            // IsEndBookmark matches or the siblings run out.
            while (_text == null && _node != null)
            {
                if (_node.IsEndBookmark(bookmark))
                {
                    break;
                }

                // Counting down means removing a child does not shift the indexes still to be
                // visited.
                for (int i = _node.ChildElements.Count - 1; i >= 0; i--)
                {
                    if (_node.ChildElements[i] is Text || _node.ChildElements[i] is Break)
                    {
                        if (_node.ChildElements[i] != keep)
                            _node.ChildElements[i].Remove();
                    }
                }

                _node = _node.NextSibling();
            }
        }

        /// <summary>
        /// The inserted run has no properties, so it uses the paragraph's default formatting.
        /// </summary>
        private void InsertBookmarkText(BookmarkStart bookmark, string value)
        {
            bookmark.Parent.InsertAfter(new Run(new Text(value)), bookmark);
        }

        /// <summary>
        /// Each Entities.Table is matched to a body table by bookmark name. The matched table is
        /// replaced with a new table built from the entity's sections, rows and cells, copying
        /// spacing, fonts, style, row properties and vertical alignment from the template. tables
        /// must not be null. An empty list only triggers the final bookmark cleanup.
        /// </summary>
        private void setTables(WordprocessingDocument _document, IList<Entities.Table> tables, bool keepBookmarks)
        {

            // Only tables in the main body are candidates. Nested tables are listed too, because
            // Descendants goes to every depth.
            List<DocumentFormat.OpenXml.Wordprocessing.Table> documentTables = _document.MainDocumentPart.RootElement.Descendants<DocumentFormat.OpenXml.Wordprocessing.Table>().ToList();

            foreach (Bralario.Data.Word.Entities.Table table in tables)
            {

                // Entity tables with no matching template table are skipped without error.
                DocumentFormat.OpenXml.Wordprocessing.Table documentTable = findTable(documentTables, table);
                if (documentTable != null)
                {
                    bool firstParagraph = true;
                    // Widths come from the template grid unless its column count differs from
                    // table.Columns, in which case equal widths are used.
                    List<string> columnWidths = tableColumnWidths(table, documentTable);

                    // paragraph formatting
                    var spacing = documentTable.GetFirstDescendant<SpacingBetweenLines>();
                    // The first occurrence of each formatting element anywhere in the template
                    // table is captured. It is cloned into every new paragraph, run and cell
                    // below, so one template cell sets the look of all cells.
                    var fontsize = documentTable.GetFirstDescendant<FontSize>();
                    var font = documentTable.GetFirstDescendant<RunFonts>();
                    var fontsizeComplex = documentTable.GetFirstDescendant<FontSizeComplexScript>();
                    var style = documentTable.GetFirstDescendant<ParagraphStyleId>();
                    var trPr = documentTable.GetFirstDescendant<TableRowProperties>();
                    var cellVerticalAlignment = documentTable.GetFirstDescendant<TableCellVerticalAlignment>();

                    // The new table gets its properties and grid from the layout before any rows
                    // are appended.
                    DocumentFormat.OpenXml.Wordprocessing.Table newTable = prepareTable(table, columnWidths, documentTable);

                    foreach (var section in table.Sections)
                    {

                        foreach (var row in section.Rows)
                        {
                            TableRow newRow = new TableRow()
                            {
                                RsidTableRowAddition = "00E9638C",
                                RsidTableRowProperties = "00065DE5"
                            };

                            // The same template property exceptions and row properties are cloned
                            // into every new row. Each row needs its own clone because an element
                            // can have only one parent.
                            var trPar = documentTable.GetFirstDescendant<TablePropertyExceptions>();
                            if (trPar != null)
                            {
                                newRow.Append(trPar.CloneNode(true));
                            }

                            if (trPr != null)
                            {
                                newRow.Append(trPr.CloneNode(true));
                            }

                            // Row edges combine with section edges. Left and right apply on every
                            // row, while the section's top applies only to its first row and the
                            // section's bottom only to its last row.
                            bool top = row.Border.Top;
                            bool bottom = row.Border.Bottom;
                            bool left = section.Border.Left || row.Border.Left;
                            bool right = section.Border.Right || row.Border.Right;
                            
                            // IndexOf compares by reference, so a row's position comes from its
                            // first match in section.Rows.
                            if (section.Rows.IndexOf(row) == 0)
                            {
                                top=top||section.Border.Top;
                            }
                            if (section.Rows.IndexOf(row) == section.Rows.Count()-1)
                            {
                                bottom = bottom||section.Border.Bottom;
                            }

                            int colno = 0;
                            // A row with no cells is left out entirely. The append to newTable
                            // sits inside this branch.
                            if (row.Cells.Count > 0)
                            {
                                foreach (var cell in row.Cells)
                                {
                                    TableCell newCell = new TableCell();

                                    TableCellProperties newCellProp = new TableCellProperties();
                                    string colwidth = "0";
                                    // Falls back to width "0" when the cell's start column is past
                                    // the end of columnWidths.
                                    try
                                    {
                                        colwidth = columnWidths[colno];
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    TableCellWidth tcw = new TableCellWidth()
                                    {
                                        Width = colwidth,
                                        Type = TableWidthUnitValues.Dxa
                                    };
                                    // Table Cell Borders, if there is any
                                    cell.Border.Top=cell.Border.Top||top;
                                    // The merged border flags are written back into the caller's
                                    // cell objects. Building again from the same entities keeps
                                    // the borders added the first time.
                                    cell.Border.Bottom=cell.Border.Bottom||bottom;
                                    // The left row or section edge goes only to the cell starting
                                    // at grid column 0.
                                    if(colno==0){
                                        cell.Border.Left=cell.Border.Left||left;
                                    }
                                    
                                    // The right edge applies when the cell's span reaches the last
                                    // column. With table.Columns = 4, a cell starting at column 2
                                    // with Columns = 2 gives 2 + 2 = 4 and gets it.
                                    if((colno+cell.Columns)==table.Columns){
                                        cell.Border.Right=cell.Border.Right||right;
                                    }

                                    // Column borders are looked up by the cell's starting column.
                                    // ColumnBorders must have an entry for every start column
                                    // reached, since this lookup has no fallback.
                                    cell.Border.Left=cell.Border.Left||table.ColumnBorders[colno].Left;
                                    cell.Border.Right=cell.Border.Right||table.ColumnBorders[colno].Right;

                                    // A column's top border is applied only to the first row of
                                    // the first section, and its bottom border only to the last
                                    // row of the last section.
                                    if(table.Sections.IndexOf(section)==0 && section.Rows.IndexOf(row)==0)
                                    {
                                        cell.Border.Top=cell.Border.Top||table.ColumnBorders[colno].Top;
                                    }

                                    if(table.Sections.IndexOf(section)==table.Sections.Count()-1 && section.Rows.IndexOf(row)== section.Rows.Count()-1)
                                    {
                                        cell.Border.Bottom=cell.Border.Bottom||table.ColumnBorders[colno].Bottom;
                                    }
                                    
                                    newCellProp.Append(tcw);

                                    // GridSpan is always written, including Val = 1 for an
                                    // ordinary cell.
                                    GridSpan gridSpan = new GridSpan()
                                    {
                                        Val = cell.Columns
                                    };

                                    // The widths added here come from the grid strings, so they
                                    // must parse as integers.
                                    if(cell.Columns!=1){
                                        for(int i=1;i<cell.Columns;i++){
                                            if(colno+1<columnWidths.Count){
                                                colno++;
                                                // Spanned cells absorb the widths of the grid
                                                // columns they cover, and colno moves past them. For
                                                // example, widths ["2000","3000","4000"] with
                                                // Columns = 2 starting at column 0 give 2000 + 3000
                                                // = "5000", and colno ends at 1. The loop stops
                                                // growing once colno reaches the last grid column, so a
                                                // span beyond the grid keeps the width gathered so
                                                // far.
                                                tcw.Width=(int.Parse(tcw.Width)+int.Parse(columnWidths[colno])).ToString();
                                            }
                                        }
                                    }

                                    newCellProp.Append(gridSpan);

                                    // Cell borders are single lines, size 4, with automatic
                                    // colour. Sides that are not set fall back to whatever the
                                    // table-level borders provide.
                                    if (cell.Border.Any)
                                    {
                                        TableCellBorders borders = new TableCellBorders();

                                        if (cell.Border.Top)
                                        {
                                            borders.Append(new TopBorder()
                                            {
                                                Val = BorderValues.Single,
                                                Color = "auto",
                                                Size = 4,
                                                Space = 0
                                            });
                                        }
                                        if (cell.Border.Left)
                                        {
                                            borders.Append(new LeftBorder()
                                            {
                                                Val = BorderValues.Single,
                                                Color = "auto",
                                                Size = 4,
                                                Space = 0
                                            });
                                        }
                                        if (cell.Border.Bottom)
                                        {
                                            borders.Append(new BottomBorder()
                                            {
                                                Val = BorderValues.Single,
                                                Color = "auto",
                                                Size = 4,
                                                Space = 0
                                            });
                                        }
                                        if (cell.Border.Right)
                                        {
                                            borders.Append(new RightBorder()
                                            {
                                                Val = BorderValues.Single,
                                                Color = "auto",
                                                Size = 4,
                                                Space = 0
                                            });
                                        }

                                        newCellProp.Append(borders);
                                    }

                                    // Table Cell Shading, if there is any
                                    string colour = "auto";
                                    // A null or -1 colour gives Fill "auto". Other values are
                                    // written as six hex digits, so 255 becomes "0000FF" and
                                    // 16711680 becomes "FF0000".
                                    if (cell.BackgroundColour != null && cell.BackgroundColour != -1)
                                    {
                                        var colourValue = Convert.ToInt32(cell.BackgroundColour);
                                        colour = colourValue.ToString("X6");
                                    }

                                    Shading _shading = new Shading
                                    {
                                        Val = ShadingPatternValues.Clear,
                                        Color = "auto",
                                        Fill = colour
                                    };

                                    newCellProp.Append(_shading);

                                    // The template's first vertical alignment goes into every
                                    // cell, whatever the entity cell holds.
                                    if (cellVerticalAlignment != null)
                                    {
                                        newCellProp.Append(cellVerticalAlignment.CloneNode(true));
                                    }

                                    // Table Paragraph
                                    Paragraph newParagraph = new Paragraph()
                                    {
                                        RsidParagraphAddition = "00E9638C",
                                        RsidParagraphProperties = "00065DE5",
                                        RsidRunAdditionDefault = "00E9638C",
                                    };

                                    ParagraphProperties newParagraphProp = new ParagraphProperties();

                                    // TextAlignment maps to paragraph justification. Any other
                                    // value falls back to Left.
                                    switch (cell.TextAlignment)
                                    {
                                        case TableCellJustification.Left:
                                            newParagraphProp.Append(new Justification() { Val = JustificationValues.Left });
                                            break;
                                        case TableCellJustification.Right:
                                            newParagraphProp.Append(new Justification() { Val = JustificationValues.Right });
                                            break;
                                        case TableCellJustification.Center:
                                            newParagraphProp.Append(new Justification() { Val = JustificationValues.Center });
                                            break;

                                        default:
                                            newParagraphProp.Append(new Justification() { Val = JustificationValues.Left });
                                            break;
                                    }
                                    // Paragraph spacing and style are copied from the template
                                    // after the justification.
                                    if (spacing != null)
                                        newParagraphProp.Append(spacing.CloneNode(true));
                                    if (style != null)
                                        newParagraphProp.Append(style.CloneNode(true));

                                    newParagraph.Append(newParagraphProp);

                                    Run _paragraphRun = new Run();

                                    // Run Formatting
                                    if (cell.IsBold || cell.IsItalic || cell.ForegroundColour != null || cell.FontSize != null || font != null)
                                    {
                                        // Properties are only created when the cell or template
                                        // gives a reason. A cell with a ForegroundColour of -1
                                        // still creates them, but no colour is added.
                                        RunProperties run = new RunProperties();

                                        if (cell.IsBold)
                                        {
                                            run.Append(new Bold());
                                        }

                                        if (cell.IsItalic)
                                        {
                                            run.Append(new Italic());
                                        }

                                        if (cell.ForegroundColour != null && cell.ForegroundColour != -1)
                                        {
                                            var _color = new Color();
                                            var colourValue = Convert.ToInt32(cell.ForegroundColour);
                                            _color.Val = colourValue.ToString("X6");
                                            run.Append(_color);
                                        }

                                        // The cell's own size, written in half-points as Open XML
                                        // expects, replaces the template size. A value of 20 gives
                                        // 10 pt. Null, -1 and 0 fall back to the template's sizes.
                                        if (cell.FontSize != null && cell.FontSize != -1 && cell.FontSize != 0)
                                        {
                                            FontSize fs = new FontSize() { Val = cell.FontSize.ToString() };
                                            FontSizeComplexScript fsc = new FontSizeComplexScript() { Val = cell.FontSize.ToString() };
                                            run.Append(fs);
                                            run.Append(fsc);
                                        }
                                        else
                                        {
                                            // The template sizes are applied only inside this
                                            // properties block. A cell with no bold, italic,
                                            // colour or size in a template without RunFonts gets
                                            // no size at all.
                                            if (fontsize != null)
                                                run.Append(fontsize.CloneNode(true));
                                            if (fontsizeComplex != null)
                                                run.Append(fontsizeComplex.CloneNode(true));
                                        }

                                        if (font != null)
                                        {
                                            run.Append(font.CloneNode(true));
                                        }

                                        _paragraphRun.Append(run);
                                    }

                                    // Empty or whitespace text becomes a single space, which is
                                    // also written back to the caller's cell, so every cell has a
                                    // Text element.
                                    if (String.IsNullOrWhiteSpace(cell.Text))
                                    {
                                        cell.Text = " ";
                                    }

                                    // Space preservation keeps the single-space placeholder and
                                    // any leading or trailing blanks on the first line. Later
                                    // lines' Text elements do not set it.
                                    Text _paragraphRunText = new Text() { Space = SpaceProcessingModeValues.Preserve };

                                    string[] seps = new string[] { Environment.NewLine };
                                    // Multi-line text is split the same way as SetText: on
                                    // Environment.NewLine, with a Break before each later line.
                                    string[] words = cell.Text.Split(seps, StringSplitOptions.None);

                                    if (words.Count() > 1 && _paragraphRun != null)
                                    {
                                        _paragraphRunText.Text = words[0];

                                        _paragraphRun.Append(_paragraphRunText);

                                        for (int i = 1; i < words.Count(); i++)
                                        {
                                            _paragraphRun.Append(new Break());

                                            Text _extraText = new Text();
                                            _extraText.Text = words[i];
                                            _paragraphRun.Append(_extraText);
                                        }
                                    }
                                    else
                                    {
                                        _paragraphRunText.Text = cell.Text;
                                        _paragraphRun.Append(_paragraphRunText);
                                    }

                                    // Only the first cell of the new table gets a bookmark, named
                                    // after the table. This keeps the name that findTable matches
                                    // on, and gives ClearTableBookmarks something to remove.
                                    if (firstParagraph)
                                    {
                                        // The new bookmark reuses the template table's first
                                        // bookmark Id, or "9999" when it has none. The start and
                                        // end share that Id so they pair up.
                                        var bookmark = documentTable.GetFirstDescendant<BookmarkStart>();
                                        string id = "9999";
                                        if (bookmark != null)
                                        {
                                            id = bookmark.Id;
                                        }
                                        BookmarkStart bs = new BookmarkStart()
                                        {
                                            Name = table.TableName,
                                            Id = id
                                        };
                                        newParagraph.Append(bs);
                                        newParagraph.Append(_paragraphRun);
                                        BookmarkEnd be = new BookmarkEnd()
                                        {
                                            Id = id
                                        };
                                        newParagraph.Append(be);
                                        firstParagraph = false;
                                    }
                                    else
                                    {
                                        newParagraph.Append(_paragraphRun);
                                    }

                                    newCell.Append(newCellProp);
                                    newCell.Append(newParagraph);
                                    newRow.Append(newCell);
                                    colno++;
                                }
                                newTable.Append(newRow);
                            }

                        }
                    }
                    // Inserting before removing keeps the new table in the old one's place among
                    // its siblings. Reversing the order would leave no anchor to insert after.
                    documentTable.Parent.InsertAfter(newTable, documentTable);
                    documentTable.Parent.RemoveChild(documentTable);
                }
            }
            // Table bookmarks are removed only after all tables are built, because findTable
            // locates each template table by its bookmark.
            if (!keepBookmarks)
            {
                ClearTableBookmarks(_document);
            }
        }

        /// <summary>
        /// Returns one width string per column. The template grid is used when it has exactly
        /// table.Columns entries. Otherwise every column gets 9026 / table.Columns with integer
        /// division, so 3 columns give "3008" each and 4 give "2256".
        /// </summary>
        private List<string> tableColumnWidths(Entities.Table table, DocumentFormat.OpenXml.Wordprocessing.Table documentTable)
        {

            List<string> columnWidths = new List<string>();
            // GridColumn elements of nested tables are counted too, because Descendants goes to
            // every depth.
            documentTable.Descendants<GridColumn>().ToList().ForEach(c =>
            {
                columnWidths.Add(c.Width);
            });

            if (columnWidths.Count() != table.Columns)
            {
                // The division happens on integers before the decimal cast, so Math.Floor has
                // nothing left to round. A table.Columns of 0 reaches this line only when the
                // template grid is non-empty, and then the division throws.
                var width = Math.Floor((decimal)(9026 / table.Columns)).ToString();

                columnWidths.Clear();
                for (int i = 0; i < table.Columns; i++)
                {
                    columnWidths.Add(width);
                }
            }

            return columnWidths;
        }

        /// <summary>
        /// Matches a template table whose first bookmark, at any depth, has exactly the entity's
        /// TableName. Every table is checked and the last match wins. Null means no match.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Table findTable(List<DocumentFormat.OpenXml.Wordprocessing.Table> documentTables, Entities.Table table)
        {
            DocumentFormat.OpenXml.Wordprocessing.Table documentTable = null;
            documentTables.ForEach(t =>
            {
                BookmarkStart b = t.GetFirstDescendant<BookmarkStart>();
                if (b != null && b.Name == table.TableName)
                {
                    documentTable = t;
                }
            });

            return documentTable;
        }

        /// <summary>
        /// Builds an empty table holding only properties and a grid. Indentation and default cell
        /// margins are copied from the template. Width is auto, layout is autofit, the table look
        /// is all off, and borders come from the layout.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Table prepareTable(Entities.Table layout, List<string> columnWidths, DocumentFormat.OpenXml.Wordprocessing.Table documentTable)
        {
            DocumentFormat.OpenXml.Wordprocessing.Table newTable = new DocumentFormat.OpenXml.Wordprocessing.Table();

            // Table Properties
            TableProperties tableProperties = new TableProperties();

            TableWidth _width = new TableWidth()
            {
                Width = "0",
                Type = TableWidthUnitValues.Auto
            };
            TableWidth tableWidth = _width;

            // Only the first indentation and cell-margin elements in the template are used, and
            // they are cloned so the template table can be removed afterwards.
            TableIndentation tableIndent = documentTable.GetFirstDescendant<TableIndentation>();

            TableLayout _layout = new TableLayout()
            {
                Type = TableLayoutValues.Autofit
            };
            TableLayout tableLayout = _layout;
            TableLook _look = new TableLook()
            {
                Val = "0000",
                FirstRow = false,
                LastRow = false,
                FirstColumn = false,
                LastColumn = false,
                NoHorizontalBand = false,
                NoVerticalBand = false
            };
            TableLook tableLook = _look;

            if (tableIndent != null)
            {
                tableProperties.Append(tableIndent.CloneNode(true));
            }

            var tableCDF = documentTable.GetFirstDescendant<TableCellMarginDefault>();
            if (tableCDF != null)
            {
                tableProperties.Append(tableCDF.CloneNode(true));
            }

            tableProperties.Append(tableWidth);

            // Table-level borders are single lines, size 4, automatic colour, and added only for
            // the sides set in layout.Border.
            if (layout.Border.Any)
            {
                TableBorders _border = new TableBorders();
                if (layout.Border.Top)
                {
                    TopBorder _top = new TopBorder
                    {
                        Val = BorderValues.Single,
                        Color = "auto",
                        Size = 4,
                        Space = 0
                    };
                    TopBorder topBorder = _top;

                    _border.Append(topBorder);
                }
                if (layout.Border.Left)
                {
                    LeftBorder _left = new LeftBorder
                    {
                        Val = BorderValues.Single,
                        Color = "auto",
                        Size = 4,
                        Space = 0
                    };
                    LeftBorder leftBorder = _left;

                    _border.Append(leftBorder);
                }
                if (layout.Border.Bottom)
                {
                    BottomBorder _bottom = new BottomBorder
                    {
                        Val = BorderValues.Single,
                        Color = "auto",
                        Size = 4,
                        Space = 0
                    };
                    BottomBorder bottomBorder = _bottom;

                    _border.Append(bottomBorder);
                }
                if (layout.Border.Right)
                {
                    RightBorder _right = new RightBorder
                    {
                        Val = BorderValues.Single,
                        Color = "auto",
                        Size = 4,
                        Space = 0
                    };
                    RightBorder rightBorder = _right;


                    _border.Append(rightBorder);
                }

                tableProperties.Append(_border);
            }

            tableProperties.Append(tableLayout);
            tableProperties.Append(tableLook);

            // Table Grid
            TableGrid _grid = new TableGrid();

            // One GridColumn is added per width string, in order. The spans in setTables are
            // counted against this grid.
            foreach (string width in columnWidths)
            {
                GridColumn _col = new GridColumn()
                {
                    Width = width
                };

                _grid.Append(_col);
            }

            newTable.Append(tableProperties);
            newTable.Append(_grid);

            return newTable;

        }

    }
}
