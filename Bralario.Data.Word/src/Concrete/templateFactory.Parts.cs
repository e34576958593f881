/*
 * Builds the XML content of each part of a fresh Word template with the Open XML SDK.
 * GenerateMainDocumentPart1Content lays out the body: a blank paragraph plus a bookmarked
 * paragraph per bookmark, then an empty paragraph plus a one-row table per table bookmark, all
 * sharing one running id. The other Generate methods fill the settings, web settings, styles,
 * theme and font table parts handed to them, and SetPackageProperties stamps the package metadata.
 * Each method assigns the root element of a part passed in, so the parts must already exist.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Bralario.Data.Word.Entities;
using A = global::DocumentFormat.OpenXml.Drawing;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;

namespace Bralario.Data.Word.Concrete
{
    /// <summary>
    /// Content of the parts of a new template: one placeholder paragraph per bookmark and one
    /// placeholder table per table bookmark, on an A4 page.
    /// </summary>
    internal partial class templateFactory
    {
        // Width of the text area of an A4 page with 1440 margins, in twentieths of a point; the
        // document factory shares the same figure.
        private const int textWidth = 9026;

        /// <summary>
        /// A paragraph with no runs, used as a spacer and as the content of every table cell after
        /// the first.
        /// </summary>
        private Paragraph emptyParagraph()
        {
            return new Paragraph();
        }

        /// <summary>
        /// Unlike emptyParagraph, this holds a run with an empty text whose spaces are preserved.
        /// </summary>
        private Paragraph addBlankParagraph()
        {
            return new Paragraph(new Run(new Text() { Text = "", Space = SpaceProcessingModeValues.Preserve }));
        }

        /// <summary>
        /// One bordered row of equal columns whose first cell carries the table's bookmark, so
        /// findTable can locate it by name and the document factory can fill it.
        /// </summary>
        private Table generateTable(TableBookmark tableBookmark, long id)
        {
            // Column counts below 1 are treated as 1, which also keeps the division below from
            // dividing by zero.
            int columns = Math.Max(1, tableBookmark.Columns);
            // Integer division drops the remainder: 3 columns give 9026 / 3 = 3008 each, 2 short
            // of the full text width.
            string width = (textWidth / columns).ToString();

            Table table = new Table();
            // The table width itself is left at Auto with autofit layout, and every outer and
            // inner border is a single line.
            table.Append(new TableProperties(
                new TableWidth() { Width = "0", Type = TableWidthUnitValues.Auto },
                new TableBorders(
                    new TopBorder() { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 0 },
                    new LeftBorder() { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 0 },
                    new BottomBorder() { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 0 },
                    new RightBorder() { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 0 },
                    new InsideHorizontalBorder() { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 0 },
                    new InsideVerticalBorder() { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 0 }),
                new TableLayout() { Type = TableLayoutValues.Autofit }));

            // One grid column per cell, each with the same width as the cells in the row below.
            TableGrid grid = new TableGrid();
            for (int i = 0; i < columns; i++)
            {
                grid.Append(new GridColumn() { Width = width });
            }
            table.Append(grid);

            TableRow row = new TableRow();
            for (int i = 0; i < columns; i++)
            {
                // Cell widths use Dxa, twentieths of a point, the same unit as textWidth.
                TableCell cell = new TableCell(new TableCellProperties(new TableCellWidth() { Width = width, Type = TableWidthUnitValues.Dxa }));
                // Only the first cell carries the bookmark, which is named after the table and
                // shows the source in brackets. For example, Source "Lines" gives the text
                // "[Lines]", and the bookmark uses the id passed in.
                cell.Append(i == 0 ? bookmarkInParagraph(tableBookmark.TableName, $"[{tableBookmark.Source}]", id.ToString()) : emptyParagraph());
                row.Append(cell);
            }
            table.Append(row);

            return table;
        }

        /// <summary>
        /// Bookmarks are written in the order the dictionary enumerates them, then tables in list
        /// order, each preceded by a spacer paragraph.
        /// </summary>
        private void GenerateMainDocumentPart1Content(MainDocumentPart mainDocumentPart1, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            Document document1 = new Document();
            Body body1 = new Body();

            // Ids count up from 0 across bookmarks and then tables.
            long id = 0;
            // With two bookmarks and one table, the bookmarks get ids 0 and 1 and the table gets
            // 2, so no two bookmarks share an id.
            foreach (var bookmark in bookmarks)
            {
                body1.Append(addBlankParagraph());
                body1.Append(bookmarkInParagraph(bookmark.Key, bookmark.Value, id.ToString()));
                id += 1;
            }
            foreach (var tableBookmark in tables)
            {
                body1.Append(emptyParagraph());
                body1.Append(generateTable(tableBookmark, id));
                id += 1;
            }
            // A body must not end with a table.
            body1.Append(emptyParagraph());

            // Section properties close the body. The page is 11906 by 16838 twentieths of a point,
            // and subtracting the 1440 left and right margins leaves 11906 - 2880 = 9026, the
            // textWidth used for tables. The header and footer sit 708 from the page edge.
            body1.Append(new SectionProperties(
                new PageSize() { Width = (UInt32Value)11906U, Height = (UInt32Value)16838U },
                new PageMargin() { Top = 1440, Right = (UInt32Value)1440U, Bottom = 1440, Left = (UInt32Value)1440U, Header = (UInt32Value)708U, Footer = (UInt32Value)708U, Gutter = (UInt32Value)0U }));

            document1.Append(body1);
            mainDocumentPart1.Document = document1;
        }

        private void GenerateWebSettingsPart1Content(WebSettingsPart webSettingsPart1)
        {
            webSettingsPart1.WebSettings = new WebSettings(new OptimizeForBrowser());
        }

        private void GenerateDocumentSettingsPart1Content(DocumentSettingsPart documentSettingsPart1)
        {
            // Sets zoom to 100 percent, a default tab stop of 720 twentieths of a point (36 pt),
            // and no compression of punctuation spacing.
            documentSettingsPart1.Settings = new Settings(
                new Zoom() { Percent = "100" },
                new DefaultTabStop() { Val = 720 },
                new CharacterSpacingControl() { Val = CharacterSpacingValues.DoNotCompress });
        }

        private void GenerateStyleDefinitionsPart1Content(StyleDefinitionsPart styleDefinitionsPart1)
        {
            // The document defaults are Calibri body text, with Times New Roman for complex
            // scripts, at size 22 in half-points (11 pt). Each paragraph has 200 twentieths (10
            // pt) after it and line spacing of 276/240 = 1.15 lines under the Auto rule. Normal
            // and TableNormal are the default styles, and TableNormal gives cells 108 left and
            // right margins.
            Styles styles1 = new Styles(
                new DocDefaults(
                    new RunPropertiesDefault(new RunPropertiesBaseStyle(
                        new RunFonts() { Ascii = "Calibri", HighAnsi = "Calibri", EastAsia = "Calibri", ComplexScript = "Times New Roman" },
                        new FontSize() { Val = "22" },
                        new FontSizeComplexScript() { Val = "22" })),
                    new ParagraphPropertiesDefault(new ParagraphPropertiesBaseStyle(
                        new SpacingBetweenLines() { After = "200", Line = "276", LineRule = LineSpacingRuleValues.Auto }))),
                new Style(new StyleName() { Val = "Normal" }, new PrimaryStyle()) { Type = StyleValues.Paragraph, StyleId = "Normal", Default = true },
                new Style(
                    new StyleName() { Val = "Normal Table" },
                    new UIPriority() { Val = 99 },
                    new SemiHidden(),
                    new StyleTableProperties(
                        new TableIndentation() { Width = 0, Type = TableWidthUnitValues.Dxa },
                        new TableCellMarginDefault(
                            new TopMargin() { Width = "0", Type = TableWidthUnitValues.Dxa },
                            new TableCellLeftMargin() { Width = 108, Type = TableWidthValues.Dxa },
                            new BottomMargin() { Width = "0", Type = TableWidthUnitValues.Dxa },
                            new TableCellRightMargin() { Width = 108, Type = TableWidthValues.Dxa })))
                { Type = StyleValues.Table, StyleId = "TableNormal", Default = true });

            styleDefinitionsPart1.Styles = styles1;
        }

        private void GenerateThemePart1Content(ThemePart themePart1)
        {
            // The theme is parsed from its XML text. Its major and minor Latin fonts, Cambria and
            // Calibri, are both listed in the font table part.
            themePart1.Theme = new A.Theme(
                "<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"Office Theme\"><a:themeElements>" +
                "<a:clrScheme name=\"Office\">" +
                "<a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1><a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/></a:lt1>" +
                "<a:dk2><a:srgbClr val=\"1F497D\"/></a:dk2><a:lt2><a:srgbClr val=\"EEECE1\"/></a:lt2>" +
                "<a:accent1><a:srgbClr val=\"4F81BD\"/></a:accent1><a:accent2><a:srgbClr val=\"C0504D\"/></a:accent2>" +
                "<a:accent3><a:srgbClr val=\"9BBB59\"/></a:accent3><a:accent4><a:srgbClr val=\"8064A2\"/></a:accent4>" +
                "<a:accent5><a:srgbClr val=\"4BACC6\"/></a:accent5><a:accent6><a:srgbClr val=\"F79646\"/></a:accent6>" +
                "<a:hlink><a:srgbClr val=\"0000FF\"/></a:hlink><a:folHlink><a:srgbClr val=\"800080\"/></a:folHlink>" +
                "</a:clrScheme>" +
                "<a:fontScheme name=\"Office\">" +
                "<a:majorFont><a:latin typeface=\"Cambria\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>" +
                "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont>" +
                "</a:fontScheme>" +
                "<a:fmtScheme name=\"Office\">" +
                "<a:fillStyleLst><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:fillStyleLst>" +
                "<a:lnStyleLst><a:ln w=\"9525\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln><a:ln w=\"25400\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln><a:ln w=\"38100\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln></a:lnStyleLst>" +
                "<a:effectStyleLst><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle></a:effectStyleLst>" +
                "<a:bgFillStyleLst><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:bgFillStyleLst>" +
                "</a:fmtScheme></a:themeElements></a:theme>");
        }

        private void GenerateFontTablePart1Content(FontTablePart fontTablePart1)
        {
            // Lists every font named by the styles and theme, each with its family and pitch.
            fontTablePart1.Fonts = new Fonts(
                new Font(new FontFamily() { Val = FontFamilyValues.Swiss }, new Pitch() { Val = FontPitchValues.Variable }) { Name = "Calibri" },
                new Font(new FontFamily() { Val = FontFamilyValues.Roman }, new Pitch() { Val = FontPitchValues.Variable }) { Name = "Times New Roman" },
                new Font(new FontFamily() { Val = FontFamilyValues.Roman }, new Pitch() { Val = FontPitchValues.Variable }) { Name = "Cambria" });
        }

        private void SetPackageProperties(OpenXmlPackage document)
        {
            // Creator and LastModifiedBy are set to empty strings, so no author is recorded.
            document.PackageProperties.Creator = "";
            // Formatting with "s" and appending Z gives an ISO 8601 UTC time to whole seconds,
            // which RoundtripKind parses back as a UTC DateTime. For example, 12:30:45.678 becomes
            // 12:30:45.
            document.PackageProperties.Created = XmlConvert.ToDateTime((DateTime.UtcNow.ToString("s") + "Z"), XmlDateTimeSerializationMode.RoundtripKind);
            // This reads the clock again, so Modified can be a second later than Created if a
            // second boundary passes between the two calls.
            document.PackageProperties.Modified = XmlConvert.ToDateTime((DateTime.UtcNow.ToString("s") + "Z"), XmlDateTimeSerializationMode.RoundtripKind);
            document.PackageProperties.LastModifiedBy = "";
        }
    }
}
