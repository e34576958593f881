/*
 * Builds a one-sheet .xlsx workbook in memory and returns its bytes. CreatePackage opens a
 * spreadsheet document over a memory stream. CreateParts then adds the workbook, the Report
 * worksheet, its printer settings, an empty drawing, the stylesheet and, when needed, a
 * calculation chain. The worksheet generator runs before the chain is built, so calculationCells
 * is state shared between that generator and this file. Relationship ids tie the parts together
 * and must match the ids that the workbook and worksheet markup refer to.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Data.Excel.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xdr = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace Bralario.Data.Excel.Concrete
{
    /// <summary>
    /// Builds the workbook around the report sheet: the sheet itself, its printer settings, an
    /// empty drawing, the styles its cells name and the calculation chain of its total formulas.
    /// </summary>
    public partial class ReportLandscapeTemplate
    {
        public ExcelReport reportData;

        /// <summary>
        /// Row of the last row written; the worksheet generator advances it.
        /// </summary>
        private int rowcount;

        /// <summary>
        /// Cell references of formula cells, each turned into one calculation chain entry on sheet
        /// 1; the chain part is added only when this list has entries.
        /// </summary>
        private List<string> calculationCells = new List<string>();

        public Byte[] CreatePackage()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The document must be disposed before ToArray runs, because disposal is what
                // writes the parts into the stream; reading the bytes inside this block would give
                // an incomplete package.
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(memoryStream, SpreadsheetDocumentType.Workbook))
                {
                    CreateParts(document);
                }

                return memoryStream.ToArray();
            }
        }

        private void CreateParts(SpreadsheetDocument document)
        {
            // The sheet's Id must equal the relationship id given to the worksheet part below, and
            // its SheetId of 1 is the id the calculation chain entries point at.
            WorkbookPart workbookPart1 = document.AddWorkbookPart();
            // Formulas carry no cached values, so they are calculated when the workbook opens.
            workbookPart1.Workbook = new Workbook(
                new Sheets(new Sheet() { Name = "Report", SheetId = 1U, Id = "rId1" }),
                new CalculationProperties() { CalculationId = 0U, FullCalculationOnLoad = true });

            WorksheetPart worksheetPart1 = workbookPart1.AddNewPart<WorksheetPart>("rId1");
            // Runs before the calculation chain is built, so any references added to
            // calculationCells while the sheet is generated are included in the chain.
            GenerateWorksheetPart1Content(worksheetPart1);

            // The worksheet names its printer settings rId1 and its drawing rId2.
            SpreadsheetPrinterSettingsPart spreadsheetPrinterSettingsPart1 = worksheetPart1.AddNewPart<SpreadsheetPrinterSettingsPart>("rId1");
            // The printer settings are kept as a base64 string and decoded to the raw bytes the
            // part stores.
            using (Stream data = new MemoryStream(Convert.FromBase64String(SpreadsheetParts.PrinterSettingsData)))
            {
                spreadsheetPrinterSettingsPart1.FeedData(data);
            }

            DrawingsPart drawingsPart1 = worksheetPart1.AddNewPart<DrawingsPart>("rId2");
            Xdr.WorksheetDrawing worksheetDrawing1 = new Xdr.WorksheetDrawing();
            // The drawing holds no anchors; it only declares the spreadsheet drawing and DrawingML
            // prefixes, giving the worksheet an empty drawing to reference as rId2.
            worksheetDrawing1.AddNamespaceDeclaration("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
            worksheetDrawing1.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            drawingsPart1.WorksheetDrawing = worksheetDrawing1;

            // Relationship ids on the workbook part are scoped separately from the worksheet's, so
            // rId2 and rId3 here do not clash with the worksheet's own rId1 and rId2.
            WorkbookStylesPart workbookStylesPart1 = workbookPart1.AddNewPart<WorkbookStylesPart>("rId2");
            GenerateWorkbookStylesPart1Content(workbookStylesPart1);

            // With no formula cells, the chain part is left out entirely rather than written
            // empty.
            if (calculationCells.Any())
            {
                CalculationChainPart calculationChainPart1 = workbookPart1.AddNewPart<CalculationChainPart>("rId3");
                // Every entry uses SheetId 1, which is the SheetId of the only sheet, so all
                // entries point at the Report sheet.
                calculationChainPart1.CalculationChain = new CalculationChain(calculationCells.Select(c => new CalculationCell() { CellReference = c, SheetId = 1 }));
            }
        }

        /// <summary>
        /// The style indices the worksheet generator uses: 1 title, 4 filter, 6/7/22 headers (22
        /// for numbers), 2/21 text, 18 dates, 11/13/14/15 counts, amounts, four-place amounts and
        /// percentages, and 9/16/17/19/20 the same in the totals row.
        /// </summary>
        private void GenerateWorkbookStylesPart1Content(WorkbookStylesPart workbookStylesPart1)
        {
            // Keys are the style indices that cells refer to, so renumbering one restyles every
            // cell that uses it. Indices 2 and 21 build identical formats, and 6 and 22 differ
            // only in alignment, while 7 passes no alignment at all.
            workbookStylesPart1.Stylesheet = SpreadsheetParts.CreateStylesheet(23, new Dictionary<uint, CellFormat>
            {
                { 1U, SpreadsheetParts.Format(SpreadsheetParts.TitleFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 2U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 4U, SpreadsheetParts.Format(SpreadsheetParts.ItalicFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 6U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 7U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat) },
                { 9U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 11U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.CountFormat) },
                { 13U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.AmountFormat) },
                { 14U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.AmountFourDecimalPlacesFormat) },
                { 15U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.PercentageFormat) },
                { 16U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.CountFormat) },
                { 17U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.AmountFourDecimalPlacesFormat) },
                { 18U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.DateFormat) },
                { 19U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.AmountFormat) },
                { 20U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.TopBorder, SpreadsheetParts.PercentageFormat) },
                { 21U, SpreadsheetParts.Format(SpreadsheetParts.RegularFont, SpreadsheetParts.NoBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Left) },
                { 22U, SpreadsheetParts.Format(SpreadsheetParts.BoldFont, SpreadsheetParts.BottomBorder, SpreadsheetParts.GeneralFormat, HorizontalAlignmentValues.Right) }
            });
        }
    }
}
