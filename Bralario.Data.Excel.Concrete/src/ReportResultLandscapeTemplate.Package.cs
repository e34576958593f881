/*
 * Produces the bytes of a one-sheet workbook. CreatePackage opens a spreadsheet document over a
 * memory stream, and CreateParts adds the workbook and sheet and lets
 * GenerateWorksheetPart1Content write the rows. It then adds the printer settings, drawing, image
 * and stylesheet, and the document is closed before its bytes are read. The row generators share
 * rowcount with InsertPageBreak, which appends manual breaks at the end of the worksheet;
 * CreateParts moves those breaks once the rows are done. The relationship id given to each part
 * must match the id the generated content uses for it.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace Bralario.Data.Excel.Concrete
{
    /// <summary>
    /// Builds the workbook around the report result sheet: the sheet, its printer settings, the
    /// drawing with the logo (a blank picture when there is no logo) and the styles its cells name.
    /// </summary>
    public partial class ReportResultLandscapeTemplate
    {
        public Report report;
        public ReportResult reportData;
        /// <summary>
        /// When null, the image part is stored as image/png. When set, the content type comes from
        /// the logo's bytes through ToArray, which reads the whole buffer whatever the stream's
        /// position.
        /// </summary>
        public MemoryStream ReportLogo { get; set; }
        public WellKnownConstants.ReportPaperSize pageSize;

        /// <summary>
        /// Row of the last row written; the row generators advance it.
        /// </summary>
        private int rowcount;

        /// <summary>
        /// Holds Base64 text; GetBinaryDataStream turns text like this into bytes, and text that is
        /// not valid Base64 makes Convert.FromBase64String throw a FormatException.
        /// </summary>
        private string imagePart1Data = SpreadsheetParts.BlankImageData;
        private string spreadsheetPrinterSettingsPart1Data = SpreadsheetParts.PrinterSettingsData;

        public Byte[] CreatePackage()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(memoryStream, SpreadsheetDocumentType.Workbook))
                {
                    CreateParts(document);
                }

                // The stream is read only after the document's using block ends, because disposing
                // the SpreadsheetDocument saves its parts into the stream; reading earlier would
                // give an incomplete package.
                return memoryStream.ToArray();
            }
        }

        private void CreateParts(SpreadsheetDocument document)
        {
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            // The sheet's Id must equal the relationship id the worksheet part is added under just
            // below, or the sheet points at no part.
            workbookPart1.Workbook = new Workbook(new Sheets(new Sheet() { Name = "Report", SheetId = 1U, Id = "rId1" }));

            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            // The worksheet content, including any RowBreaks added by InsertPageBreak, exists only
            // after this call, so the move below must follow it.
            GenerateWorksheetPart1Content(worksheetPart1);

            // Page breaks gathered while the rows were written go after the header and footer, as
            // the worksheet's element order requires.
            RowBreaks rowBreaks = worksheetPart1.Worksheet.GetFirstChild<RowBreaks>();
            if (rowBreaks != null)
            {
                // The break list is detached before it is inserted again, because the OpenXml SDK
                // refuses to insert an element that still has a parent.
                rowBreaks.Remove();
                worksheetPart1.Worksheet.InsertAfter(rowBreaks, worksheetPart1.Worksheet.GetFirstChild<HeaderFooter>());
            }

            // The worksheet names its printer settings rId1 and its drawing rId2; the drawing names
            // its picture rId1.
            SpreadsheetPrinterSettingsPart spreadsheetPrinterSettingsPart1 = worksheetPart1.AddNewPart<SpreadsheetPrinterSettingsPart>("rId1");
            GenerateSpreadsheetPrinterSettingsPart1Content(spreadsheetPrinterSettingsPart1);

            DrawingsPart drawingsPart1 = worksheetPart1.AddNewPart<DrawingsPart>("rId2");
            GenerateDrawingsPart1Content(drawingsPart1);

            string imageContentType = ReportLogo != null ? SpreadsheetParts.ImageContentType(ReportLogo.ToArray()) : "image/png";
            ImagePart imagePart1 = drawingsPart1.AddNewPart<ImagePart>(imageContentType, "rId1");
            GenerateImagePart1Content(imagePart1);

            // Reusing rId2 here causes no clash, because relationship ids are scoped to the part
            // that owns them and this one belongs to the workbook part.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId2");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);
        }

        /// <summary>
        /// The style indices the row generators use: 21 title, 22 filter, 12/34/13 column headers
        /// (left, centre, right), 6/37/38 values, 59/60/61 and 62/63/64 first- and second-level
        /// group rows, 33/58/57 totals; the edge and spacer cells are plain.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            // Each entry sets the font, border, number format and horizontal alignment of one
            // style index, so moving a format to another index restyles every cell that names that
            // index.
            workbookStylesPart1.Stylesheet = SpreadsheetParts.CreateStylesheet(65, new Dictionary<uint, CellFormat>
            {
                { 6U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 12U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 13U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Right) },
                { 21U, SpreadsheetParts.Format(SpreadsheetParts.TitleFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 22U, SpreadsheetParts.Format(SpreadsheetParts.ItalicFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 33U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 34U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Center) },
                { 37U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Center) },
                { 38U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Right) },
                { 57U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Right) },
                { 58U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Center) },
                { 59U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 60U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Right) },
                { 61U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Center) },
                { 62U, SpreadsheetParts.Format(SpreadsheetParts.BoldItalicFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 63U, SpreadsheetParts.Format(SpreadsheetParts.BoldItalicFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Right) },
                { 64U, SpreadsheetParts.Format(SpreadsheetParts.BoldItalicFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Center) }
            });
        }

        /// <summary>
        /// Starts a new printed page below the last row written.
        /// </summary>
        private void InsertPageBreak(Worksheet worksheet)
        {
            RowBreaks rowBreaks = worksheet.GetFirstChild<RowBreaks>();
            if (rowBreaks == null)
            {
                rowBreaks = new RowBreaks();
                // Append puts the new list at the end of the worksheet, which is why CreateParts
                // later moves it.
                worksheet.Append(rowBreaks);
            }

            // The break goes at rowcount, so this must be called after the last row of a page is
            // written and before rowcount advances; with rowcount 40, the next printed page starts
            // at row 41. Two calls at the same rowcount append two breaks with the same Id.
            rowBreaks.Append(new Break() { Id = (uint)rowcount, Max = 16383U, ManualPageBreak = true });
            // Both counts are recomputed from the children on every call, so they always equal the
            // number of breaks, all of which are manual.
            rowBreaks.Count = (uint)rowBreaks.ChildElements.Count;
            rowBreaks.ManualBreakCount = (uint)rowBreaks.ChildElements.Count;
        }

        /// <summary>
        /// Returns a new stream positioned at the start of the decoded bytes, which the caller owns
        /// and disposes.
        /// </summary>
        private Stream GetBinaryDataStream(string base64String)
        {
            return new MemoryStream(Convert.FromBase64String(base64String));
        }
    }
}
