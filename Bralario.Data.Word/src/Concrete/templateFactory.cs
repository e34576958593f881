/*
 * Builds new Word packages and updates existing ones with the Open XML SDK, either on disk or in a
 * byte array. The create paths choose Document or Template from a ".dotx" suffix. CreateParts then
 * adds each package part and fills it through a matching generator method. The update paths open
 * an existing package and collect bookmark starts from the body, headers and footers to find the
 * next free numeric id. They append any missing named bookmarks, then replace or append the tables
 * described by TableBookmark entries. One id counter is shared by every insertion within a single
 * update call and is incremented after each bookmark or table it hands out.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Bralario.Data.Word.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using A = global::DocumentFormat.OpenXml.Drawing;
using DW = global::DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = global::DocumentFormat.OpenXml.Drawing.Pictures;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;

namespace Bralario.Data.Word.Concrete
{
    internal partial class templateFactory
    {
        // Creates a Document, or a TemplateFile (.dotx).
        public void CreatePackage(string filePath, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            // The suffix test is case-sensitive, so "report.DOTX" produces an ordinary Document
            // rather than a Template.
            WordprocessingDocumentType autoType = filePath.EndsWith(".dotx") ? WordprocessingDocumentType.Template : WordprocessingDocumentType.Document;

            // Disposing the package at the end of the using block writes the generated parts to
            // the file.
            using (WordprocessingDocument document = WordprocessingDocument.Create(filePath, autoType))
            {
                CreateParts(document, bookmarks, tables);
            }
        }

        /// <summary>
        /// The name only decides Document versus Template; it is not stored anywhere in the
        /// package.
        /// </summary>
        public byte[] CreatePackageAsBytes(string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            byte[] _file;

            using (var ms = new MemoryStream())
            {
                WordprocessingDocumentType autoType = name.EndsWith(".dotx") ? WordprocessingDocumentType.Template : WordprocessingDocumentType.Document;

                using (WordprocessingDocument document = WordprocessingDocument.Create(ms, autoType))
                {
                    CreateParts(document, bookmarks, tables);

                    // The package must be closed before ToArray, because the parts are only
                    // flushed into the stream on close; reading the stream earlier would yield an
                    // incomplete zip.
                    document.Close();

                    _file = ms.ToArray();
                }
            }
            return _file;
        }

        /// <summary>
        /// Edits the file in place; the changes are persisted when the document is disposed at the
        /// end of the using block.
        /// </summary>
        public void UpdatePackage(string filePath, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Open(filePath, true))
            {
                // This is null when the main part has no Body, and the appends below rely on it
                // being present.
                var body = document.MainDocumentPart.RootElement.Descendants<Body>().FirstOrDefault();
                // Header and footer bookmarks are added so that their names count as existing and
                // their ids take part in the maximum below.
                var documentBookmarks = document.MainDocumentPart.RootElement.Descendants<BookmarkStart>().ToList();
                if (document.MainDocumentPart.HeaderParts != null)
                {
                    foreach (HeaderPart part in document.MainDocumentPart.HeaderParts)
                    {
                        documentBookmarks.AddRange(part.RootElement.Descendants<BookmarkStart>().ToList());
                    }
                }
                if (document.MainDocumentPart.FooterParts != null)
                {
                    foreach (FooterPart part in document.MainDocumentPart.FooterParts)
                    {
                        documentBookmarks.AddRange(part.RootElement.Descendants<BookmarkStart>().ToList());
                    }
                }

                // Finds the highest numeric bookmark id and starts one past it. For example, ids
                // "0", "3" and "7" give 8; with no bookmarks, or only non-numeric ids, the counter
                // starts at 1.
                long id = 0;
                documentBookmarks
                    .ForEach(bk =>
                    {
                        long _id = 0;
                        if (long.TryParse(bk.Id, out _id) && _id > id)
                        {
                            id = _id;
                        }
                    });
                id += 1;

                // Bookmarks
                bookmarks.ToList()
                    .ForEach(bk =>
                    {
                        // A bookmark is added only when no existing BookmarkStart has exactly the
                        // same name (ordinal, case-sensitive). Existing bookmarks are left
                        // untouched even if their value differs.
                        if (documentBookmarks.Where(bk2 => bk.Key == bk2.Name).FirstOrDefault() == null)
                        {
                            body.Append(addBlankParagraph());
                            // Each new bookmark goes at the end of the body, after a blank
                            // paragraph. It takes the current counter value as its id, so ids stay
                            // unique across everything added in this call.
                            body.Append(bookmarkInParagraph(bk.Key, bk.Value, id.ToString()));
                            id += 1;
                        }
                    });

                // Tables
                var bookmarkTables = document.MainDocumentPart.RootElement.Descendants<Table>();
                foreach (var tableBookmark in tables)
                {
                    var correspondingTable = findTable(bookmarkTables, tableBookmark);

                    if (correspondingTable != null)
                    {
                        // A matching table is rebuilt only when its measured column count differs
                        // from the requested count; a table with the right count is kept as it is.
                        if (tableColumnWidths(tableBookmark, correspondingTable).Count() != tableBookmark.Columns)
                        {
                            // The replacement is inserted before the old table is removed, because
                            // InsertAfter needs the old table still in place as its reference
                            // point.
                            correspondingTable.Parent.InsertAfter(generateTable(tableBookmark, id), correspondingTable);
                            id += 1;
                            correspondingTable.Parent.RemoveChild(correspondingTable);
                        }
                    }
                    else
                    {
                        // When no table matches, an empty paragraph and then the new table are
                        // appended at the end of the body.
                        body.Append(emptyParagraph());
                        body.Append(generateTable(tableBookmark, id));
                        id += 1;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the input into an expandable MemoryStream so the package can grow as content is
        /// added; the caller's array is not modified.
        /// </summary>
        public byte[] UpdatePackageAsByteArray(byte[] file, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(file, 0, file.Length);

                using (WordprocessingDocument document = WordprocessingDocument.Open(ms, true))
                {
                    var body = document.MainDocumentPart.RootElement.Descendants<Body>().FirstOrDefault();
                    var documentBookmarks = document.MainDocumentPart.RootElement.Descendants<BookmarkStart>().ToList();
                    if (document.MainDocumentPart.HeaderParts != null)
                    {
                        foreach (HeaderPart part in document.MainDocumentPart.HeaderParts)
                        {
                            documentBookmarks.AddRange(part.RootElement.Descendants<BookmarkStart>().ToList());
                        }
                    }
                    if (document.MainDocumentPart.FooterParts != null)
                    {
                        foreach (FooterPart part in document.MainDocumentPart.FooterParts)
                        {
                            documentBookmarks.AddRange(part.RootElement.Descendants<BookmarkStart>().ToList());
                        }
                    }

                    long id = 0;
                    documentBookmarks
                        .ForEach(bk =>
                        {
                            // This path parses ids as int, so an id outside the int range is
                            // ignored here, whereas UpdatePackage parses ids as long.
                            int _id = 0;
                            if (int.TryParse(bk.Id, out _id) && _id > id)
                            {
                                id = _id;
                            }
                        });
                    id += 1;

                    // Bookmarks
                    bookmarks.ToList()
                        .ForEach(bk =>
                        {
                            if (documentBookmarks.Where(bk2 => bk.Key == bk2.Name).FirstOrDefault() == null)
                            {
                                body.Append(addBlankParagraph());
                                // Unlike UpdatePackage, the bookmark text is wrapped in brackets
                                // here; a value of "Name" is written as "[Name]".
                                body.Append(bookmarkInParagraph(bk.Key, $"[{bk.Value}]", id.ToString()));
                                id += 1;
                            }
                        });

                    // Tables
                    var bookmarkTables = document.MainDocumentPart.RootElement.Descendants<Table>();
                    foreach (var tableBookmark in tables)
                    {
                        var correspondingTable = findTable(bookmarkTables, tableBookmark);

                        if (correspondingTable != null)
                        {
                            if (tableColumnWidths(tableBookmark, correspondingTable).Count() != tableBookmark.Columns)
                            {
                                correspondingTable.Parent.InsertAfter(generateTable(tableBookmark, id), correspondingTable);
                                id += 1;
                                correspondingTable.Parent.RemoveChild(correspondingTable);
                            }
                        }
                        else
                        {
                            body.Append(emptyParagraph());
                            body.Append(generateTable(tableBookmark, id));
                            id += 1;
                        }
                    }

                    // The main document DOM is saved into its part first. The package is then
                    // closed so that everything is flushed into the stream before ToArray copies
                    // it.
                    document.MainDocumentPart.Document.Save();

                    document.Close();

                    return ms.ToArray();
                }
            }
        }

        // Add parts to the package.
        private void CreateParts(WordprocessingDocument document, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            // "rId3" appears both here and for the web settings part below. That causes no clash,
            // because the package and the main document part each keep their own relationship ids.
            ExtendedFilePropertiesPart extendedFilePropertiesPart1 = document.AddNewPart<ExtendedFilePropertiesPart>("rId3");
            GenerateExtendedFilePropertiesPart1Content(extendedFilePropertiesPart1);

            MainDocumentPart mainDocumentPart1 = document.AddMainDocumentPart();
            // The main document content is generated before its child parts are attached; each
            // generator fills only the part it is given.
            GenerateMainDocumentPart1Content(mainDocumentPart1, bookmarks, tables);

            // The fixed relationship ids given to the settings, styles, theme and font parts must
            // stay distinct within the main document part.
            WebSettingsPart webSettingsPart1 = mainDocumentPart1.AddNewPart<WebSettingsPart>("rId3");
            GenerateWebSettingsPart1Content(webSettingsPart1);

            DocumentSettingsPart documentSettingsPart1 = mainDocumentPart1.AddNewPart<DocumentSettingsPart>("rId2");
            GenerateDocumentSettingsPart1Content(documentSettingsPart1);

            StyleDefinitionsPart styleDefinitionsPart1 = mainDocumentPart1.AddNewPart<StyleDefinitionsPart>("rId1");
            GenerateStyleDefinitionsPart1Content(styleDefinitionsPart1);

            ThemePart themePart1 = mainDocumentPart1.AddNewPart<ThemePart>("rId5");
            GenerateThemePart1Content(themePart1);

            FontTablePart fontTablePart1 = mainDocumentPart1.AddNewPart<FontTablePart>("rId4");
            GenerateFontTablePart1Content(fontTablePart1);

            // Package-level properties are set last, once every part exists.
            SetPackageProperties(document);
        }

        // Generates content of extendedFilePropertiesPart1.
        private void GenerateExtendedFilePropertiesPart1Content(ExtendedFilePropertiesPart extendedFilePropertiesPart1)
        {
            // Every extended property here is a fixed literal, including the page, word and
            // character counts. None of them is derived from the bookmarks or tables written into
            // the document.
            DocumentFormat.OpenXml.ExtendedProperties.Properties properties1 = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
            properties1.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            DocumentFormat.OpenXml.ExtendedProperties.Template template1 = new DocumentFormat.OpenXml.ExtendedProperties.Template();
            template1.Text = "MyTemplate.dotx";
            DocumentFormat.OpenXml.ExtendedProperties.TotalTime totalTime1 = new DocumentFormat.OpenXml.ExtendedProperties.TotalTime();
            totalTime1.Text = "0";
            DocumentFormat.OpenXml.ExtendedProperties.Pages pages1 = new DocumentFormat.OpenXml.ExtendedProperties.Pages();
            pages1.Text = "1";
            DocumentFormat.OpenXml.ExtendedProperties.Words words1 = new DocumentFormat.OpenXml.ExtendedProperties.Words();
            words1.Text = "3";
            DocumentFormat.OpenXml.ExtendedProperties.Characters characters1 = new DocumentFormat.OpenXml.ExtendedProperties.Characters();
            characters1.Text = "23";
            DocumentFormat.OpenXml.ExtendedProperties.Application application1 = new DocumentFormat.OpenXml.ExtendedProperties.Application();
            application1.Text = "Microsoft Office Word";
            DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity documentSecurity1 = new DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity();
            documentSecurity1.Text = "0";
            DocumentFormat.OpenXml.ExtendedProperties.Lines lines1 = new DocumentFormat.OpenXml.ExtendedProperties.Lines();
            lines1.Text = "1";
            DocumentFormat.OpenXml.ExtendedProperties.Paragraphs paragraphs1 = new DocumentFormat.OpenXml.ExtendedProperties.Paragraphs();
            paragraphs1.Text = "1";
            DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop scaleCrop1 = new DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop();
            scaleCrop1.Text = "false";

            DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs headingPairs1 = new DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs();

            // The vector's Size must equal the number of child variants. Here two variants form
            // one pair: a "Title" label followed by a count of 1.
            DocumentFormat.OpenXml.VariantTypes.VTVector variantVTVector1 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Variant, Size = (UInt32Value)2U };

            DocumentFormat.OpenXml.VariantTypes.Variant variant1 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR1 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR1.Text = "Title";

            variant1.Append(vTLPSTR1);

            DocumentFormat.OpenXml.VariantTypes.Variant variant2 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTInt32 vTInt32_1 = new DocumentFormat.OpenXml.VariantTypes.VTInt32();
            vTInt32_1.Text = "1";

            variant2.Append(vTInt32_1);

            variantVTVector1.Append(variant1);
            variantVTVector1.Append(variant2);

            headingPairs1.Append(variantVTVector1);

            // TitlesOfParts lists one title per part counted in HeadingPairs. That is why this
            // vector has Size 1 and holds a single (empty) string, matching the count of 1 above.
            DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts titlesOfParts1 = new DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts();

            DocumentFormat.OpenXml.VariantTypes.VTVector variantVTVector2 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Lpstr, Size = (UInt32Value)1U };
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR2 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR2.Text = "";

            variantVTVector2.Append(vTLPSTR2);

            titlesOfParts1.Append(variantVTVector2);
            DocumentFormat.OpenXml.ExtendedProperties.Company company1 = new DocumentFormat.OpenXml.ExtendedProperties.Company();
            company1.Text = "";
            DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate linksUpToDate1 = new DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate();
            linksUpToDate1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces charactersWithSpaces1 = new DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces();
            charactersWithSpaces1.Text = "25";
            DocumentFormat.OpenXml.ExtendedProperties.SharedDocument sharedDocument1 = new DocumentFormat.OpenXml.ExtendedProperties.SharedDocument();
            sharedDocument1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged hyperlinksChanged1 = new DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged();
            hyperlinksChanged1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion applicationVersion1 = new DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion();
            applicationVersion1.Text = "15.0000";

            // The append order follows the element sequence required by the extended properties
            // schema; reordering these calls can make the part invalid for consumers that validate
            // it.
            properties1.Append(template1);
            properties1.Append(totalTime1);
            properties1.Append(pages1);
            properties1.Append(words1);
            properties1.Append(characters1);
            properties1.Append(application1);
            properties1.Append(documentSecurity1);
            properties1.Append(lines1);
            properties1.Append(paragraphs1);
            properties1.Append(scaleCrop1);
            properties1.Append(headingPairs1);
            properties1.Append(titlesOfParts1);
            properties1.Append(company1);
            properties1.Append(linksUpToDate1);
            properties1.Append(charactersWithSpaces1);
            properties1.Append(sharedDocument1);
            properties1.Append(hyperlinksChanged1);
            properties1.Append(applicationVersion1);

            // Assigning the root element attaches the whole tree to the part, so it is written out
            // when the package is saved or closed.
            extendedFilePropertiesPart1.Properties = properties1;
        }
    }
}
