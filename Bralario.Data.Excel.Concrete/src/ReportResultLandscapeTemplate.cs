/*
 * Builds a landscape report's worksheet XML in memory and sets it as the root of the given
 * worksheet part. The layout starts from the design's column widths, where each design column can
 * span several spreadsheet columns and a narrow margin column sits on each side. The sheet is
 * written top to bottom: a title row, a header row, the body rows (from CreateGroupRows or
 * CreateDataRows), then an optional totals row and an optional filter row. Merge ranges are
 * collected along the way and written after the rows, followed by page setup, header and footer.
 * The class fields report, reportData, pageSize and rowcount carry the inputs and the last written
 * row number between these steps.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Excel.Concrete
{
    public partial class ReportResultLandscapeTemplate
    {
        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            // The x14ac prefix is declared and marked ignorable because the rows below set
            // DyDescent, an attribute in that namespace; a reader that doesn't know it can skip it
            // instead of rejecting the file.
            Worksheet worksheet1 = new Worksheet(){ MCAttributes = new MarkupCompatibilityAttributes(){ Ignorable = "x14ac" } };
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            SheetDimension sheetDimension1 = new SheetDimension(){ Reference = "A1:P25" };

            SheetViews sheetViews1 = new SheetViews();
            SheetView sheetView1 = new SheetView(){ TabSelected = true, ZoomScaleNormal = (UInt32Value)100U, ZoomScaleSheetLayoutView = (UInt32Value)167U, ZoomScalePageLayoutView = (UInt32Value)191U, WorkbookViewId = (UInt32Value)0U };
            Selection selection1 = new Selection(){ ActiveCell = "Q3" };
            selection1.SequenceOfReferences = new ListValue<StringValue>() { InnerText = "Q3" };

            sheetView1.Append(selection1);

            sheetViews1.Append(sheetView1);
            SheetFormatProperties sheetFormatProperties1 = new SheetFormatProperties(){ DefaultColumnWidth = 8.85546875D, DefaultRowHeight = 11.25D, DyDescent = 0.2D };

            //Columns
            #region placeholder
            int totalColWidth = 0;
            // Each design column's Width is the number of spreadsheet columns it spans, so widths
            // 2, 3 and 1 add up to 6.
            foreach (var item in report.CurrentDesign.Columns)
                totalColWidth += item.Width;

            uint ColMaxWidth = (uint)totalColWidth;

            // A floor of 13 keeps the data area at least 13 columns wide; with a total of 6,
            // ColMaxWidth becomes 13 and the header and totals rows pad the gap with empty cells.
            if (ColMaxWidth < 13)
                ColMaxWidth = 13;

            Columns columns1 = new Columns();
            // Column 1 (A) is the narrow left margin and the data area runs from column 2 to
            // ColMaxWidth + 1; with ColMaxWidth 13 that is B..N.
            Column column1 = new Column(){ Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 1.140625D, Style = (UInt32Value)11U, CustomWidth = true };
            Column column2 = new Column(){ Min = (UInt32Value)2U, Max = (UInt32Value)(ColMaxWidth + 1), Width = 10.42578125D, Style = (UInt32Value)11U, CustomWidth = true };
            // The right margin is column ColMaxWidth + 2, so column O when ColMaxWidth is 13; the
            // header and totals rows end with a cell in this same column.
            Column column3 = new Column(){ Min = (UInt32Value)(ColMaxWidth + 2), Max = (UInt32Value)(ColMaxWidth + 2), Width = 1.140625D, Style = (UInt32Value)11U, CustomWidth = true };

            columns1.Append(column1);
            columns1.Append(column2);
            columns1.Append(column3);
            #endregion

            // Sheet Data
            SheetData sheetData1 = new SheetData();
            // The title row writes A1..O1 by fixed reference, and B1:N1 is merged further down, so
            // the title area stays that range whatever ColMaxWidth is.
            Row row1 = new Row() { RowIndex = (UInt32Value)1U, Spans = new ListValue<StringValue>() { InnerText = "1:15" }, StyleIndex = (UInt32Value)4U, CustomFormat = true, Height = 35.1D, CustomHeight = true, DyDescent = 0.25D };

            Cell cell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)1U };
            Cell cell2 = new Cell() { CellReference = "B1", StyleIndex = (UInt32Value)21U, DataType = CellValues.String };

            CellValue cellValue1 = new CellValue();
            // Only B1 holds the title; C1..N1 are empty cells with the same style so the merged
            // range is formatted as one block.
            cellValue1.Text = report.Title;

            cell2.Append(cellValue1);
            Cell cell3 = new Cell() { CellReference = "C1", StyleIndex = (UInt32Value)21U };
            Cell cell4 = new Cell() { CellReference = "D1", StyleIndex = (UInt32Value)21U };
            Cell cell5 = new Cell() { CellReference = "E1", StyleIndex = (UInt32Value)21U };
            Cell cell6 = new Cell() { CellReference = "F1", StyleIndex = (UInt32Value)21U };
            Cell cell7 = new Cell() { CellReference = "G1", StyleIndex = (UInt32Value)21U };
            Cell cell8 = new Cell() { CellReference = "H1", StyleIndex = (UInt32Value)21U };
            Cell cell9 = new Cell() { CellReference = "I1", StyleIndex = (UInt32Value)21U };
            Cell cell10 = new Cell() { CellReference = "J1", StyleIndex = (UInt32Value)21U };
            Cell cell11 = new Cell() { CellReference = "K1", StyleIndex = (UInt32Value)21U };
            Cell cell12 = new Cell() { CellReference = "L1", StyleIndex = (UInt32Value)21U };
            Cell cell13 = new Cell() { CellReference = "M1", StyleIndex = (UInt32Value)21U };
            Cell cell14 = new Cell() { CellReference = "N1", StyleIndex = (UInt32Value)21U };
            Cell cell15 = new Cell() { CellReference = "O1", StyleIndex = (UInt32Value)2U };

            row1.Append(cell1);
            row1.Append(cell2);
            row1.Append(cell3);
            row1.Append(cell4);
            row1.Append(cell5);
            row1.Append(cell6);
            row1.Append(cell7);
            row1.Append(cell8);
            row1.Append(cell9);
            row1.Append(cell10);
            row1.Append(cell11);
            row1.Append(cell12);
            row1.Append(cell13);
            row1.Append(cell14);
            row1.Append(cell15);

            // Empty cell for align print area.
            Row row2 = new Row() { RowIndex = (UInt32Value)2U, Spans = new ListValue<StringValue>() { InnerText = string.Format("1:{0}", ColMaxWidth + 2) }, StyleIndex = (UInt32Value)5U, CustomFormat = true, Height = 30D, CustomHeight = true, DyDescent = 0.25D };

            // Merge ranges from the header, body, totals and filter rows are gathered here,
            // because merges are written as a separate MergeCells element after SheetData.
            List<MergeCell> lstMergeCell = new List<MergeCell>();
            Cell emptyCell = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)1U };
            row2.Append(emptyCell);

            // cellIndex is a 1-based column number that Number2Alphabet turns into letters to
            // build references such as "B2".
            int cellIndex = 2;//巡航格子指針 (A2的空格後從B開始)
            foreach (var item in report.CurrentDesign.Columns)
            {
                uint cellStyleIndex;

                // Any alignment other than "left", "center" or "right" gets the same style as
                // "left".
                switch (item.Alignment)
                { 
                    case "left":
                        cellStyleIndex = 12;
                        break;
                    case "center":
                        cellStyleIndex = 34;
                        break;
                    case "right":
                        cellStyleIndex = 13;
                        break;
                    default:
                        cellStyleIndex = 12;
                        break;
                }

                Cell cell = new Cell() { CellReference = cellIndex.Number2Alphabet() + "2", StyleIndex = cellStyleIndex, DataType = CellValues.String };
                CellValue cellValue = new CellValue();
                cellValue.Text = item.Header;
                cell.Append(cellValue);
                row2.Append(cell);

                // A design column of width 3 that starts at D adds empty cells E2 and F2 and
                // merges D2:F2; a width of 1 adds no filler cells and no merge.
                if (item.Width > 1)
                {
                    for (int i = cellIndex + 1; i < cellIndex + item.Width; i++)
                    {
                        Cell emptyCell_2 = new Cell() { CellReference = i.Number2Alphabet() + "2", StyleIndex = (UInt32Value)1U };
                        row2.Append(emptyCell_2);
                    }
                    MergeCell mergeCell = new MergeCell() { Reference = cellIndex.Number2Alphabet() + "2" + ":" + (cellIndex + item.Width - 1).Number2Alphabet() + "2" };
                    lstMergeCell.Add(mergeCell);
                }

                // Moving by the width puts the next header in the first column after the merged
                // span; widths 2, 3 and 1 starting at B place headers at B, D and G and leave
                // cellIndex at 8.
                cellIndex += item.Width;
            }

            // Padding continues the example: 13 - 6 = 7 cells fill H2..N2 and cellIndex ends at
            // 15, the same column that ColMaxWidth + 2 gives for the closing cell.
            if (totalColWidth < 13)
            {
                for (int i = 0; i < 13 - totalColWidth; i++)
                {
                    Cell cell = new Cell() { CellReference = cellIndex.Number2Alphabet() + "2", StyleIndex = (UInt32Value)12U, DataType = CellValues.String };
                    cellIndex++;
                    row2.Append(cell);
                }
            }

            Cell emptyCell_3 = new Cell() { CellReference = ((int)ColMaxWidth + 2).Number2Alphabet() + "2", StyleIndex = (UInt32Value)1U };
            row2.Append(emptyCell_3);

            sheetData1.Append(row1);
            sheetData1.Append(row2);
            // rowcount holds the last row number written, and each later row is placed at rowcount
            // + 1.
            rowcount = 2;

            // cellIndex is reused here as a row number and passed to the body helpers as the
            // starting row.
            cellIndex = rowcount; // 巡航指針 (第三行開始)
            // Only the first entry of reportData.Data is rendered. If it has groups, each group
            // goes through CreateGroupRows; otherwise its plain rows go through CreateDataRows.
            // Both get the shared merge list so their ranges end up in the sheet's MergeCells.
            if (reportData.Data[0].Groups != null && reportData.Data[0].Groups.Count > 0)
            {
                // 是分區結果
                for (int i = 0; i < reportData.Data[0].Groups.Count; i++)
                {
                    //分區結果,如果IsPageBreak=true,結果請分頁(從第2分區開始)
                    if (reportData.IsPageBreak && i>0)
                        InsertPageBreak(worksheet1);

                    // Each group is passed its 1-based position (i + 1) along with the layout
                    // widths used by the header row.
                    CreateGroupRows(sheetData1, 1, reportData.Data[0].Groups[i], cellIndex, ColMaxWidth, lstMergeCell, i + 1, totalColWidth);
                }
            }
            else
            {
                CreateDataRows(sheetData1, reportData.Data[0].Rows, cellIndex, ColMaxWidth, lstMergeCell);
            }

            #region Total/Subtotal rows OR Filter row
            // Resets to column B so the totals cells line up under the header cells.
            cellIndex = 2;
            if (reportData.Data[0].HasTotals)
            {
                // The totals row goes right after the body. rowcount is increased only after the
                // row is built, so every reference inside uses rowcount + 1.
                Row row3 = new Row() { RowIndex = (UInt32)rowcount + 1, Spans = new ListValue<StringValue>() { InnerText = string.Format("1:{0}", ColMaxWidth+2) }, StyleIndex = (UInt32Value)5U, CustomFormat = true, Height = 40D, CustomHeight = true, DyDescent = 0.25D };

                Cell RowOtalCell = new Cell() { CellReference = string.Format("A{0}", rowcount + 1), StyleIndex = (UInt32Value)33U };
                row3.Append(RowOtalCell);

                for (int i = 0; i < report.CurrentDesign.Columns.Count; i++)
                {
                    var col = report.CurrentDesign.Columns[i];
                    // Totals come from Data[0].Row.Cells by design-column position, so that list
                    // needs at least as many entries as there are design columns.
                    var cell = reportData.Data[0].Row.Cells[i];
                    Cell totalcell = new Cell() { CellReference = cellIndex.Number2Alphabet() + (rowcount + 1).ToString(), DataType = CellValues.String, StyleIndex = (UInt32Value)33U };

                    // Style 33 stays for "left" and any other alignment; only "right" and "center"
                    // switch to their own styles.
                    switch (col.Alignment)
                    {
                        case "right":
                            totalcell.StyleIndex = (UInt32Value)57U;
                            break;
                        case "center":
                            totalcell.StyleIndex = (UInt32Value)58U;
                            break;
                    }

                    CellValue totalValue = new CellValue();
                    totalValue.Text = cell.Display;

                    totalcell.Append(totalValue);
                    row3.Append(totalcell);

                    if (col.Width > 1)
                    {
                        // Unlike the header row, the filler cells here carry an empty string value
                        // and the totals style, matching the cell they are merged into.
                        for (int i2 = cellIndex + 1; i2 < cellIndex + col.Width; i2++)
                        {
                            Cell emptyTotalCell = new Cell() { CellReference = string.Format("{0}{1}", i2.Number2Alphabet(), rowcount + 1), StyleIndex = (UInt32Value)33U, DataType = CellValues.String };
                            CellValue emptyValue = new CellValue();
                            emptyValue.Text = "";
                            emptyTotalCell.Append(emptyValue);
                            row3.Append(emptyTotalCell);
                        }
                        MergeCell mergeCell = new MergeCell() { Reference = string.Format("{0}{1}:{2}{1}", cellIndex.Number2Alphabet(), rowcount + 1, (cellIndex + col.Width - 1).Number2Alphabet()) };
                        lstMergeCell.Add(mergeCell);
                    }

                    cellIndex += col.Width;
                }

                // This padding works the same way as in the header row, so the totals row reaches
                // column ColMaxWidth + 1 before its right margin cell.
                if (totalColWidth < 13)
                {
                    for (int i = 0; i < 13 - totalColWidth; i++)
                    {
                        Cell cell = new Cell() { CellReference = string.Format("{0}{1}", cellIndex.Number2Alphabet(), rowcount + 1), StyleIndex = (UInt32Value)33U, DataType = CellValues.String };
                        row3.Append(cell);
                        cellIndex++;
                    }
                }

                Cell RowOtalCell2 = new Cell() { CellReference = string.Format("{0}{1}", ((int)ColMaxWidth + 2).Number2Alphabet(), rowcount + 1), StyleIndex = (UInt32Value)33U };
                row3.Append(RowOtalCell2);

                // Increasing rowcount here places the filter row below the totals row; without
                // totals it goes directly below the body.
                rowcount++;

                sheetData1.Append(row3);
            }

            // The filter row is added only when FilterDisplay has text other than whitespace.
            if (string.IsNullOrWhiteSpace(report.FilterDisplay) == false)
            {
                // Like the title row, the filter row uses fixed columns A..O and merges B:N,
                // whatever ColMaxWidth is.
                Row row4 = new Row() { RowIndex = (UInt32)rowcount + 1, Spans = new ListValue<StringValue>() { InnerText = "1:15" }, Height = 40D, CustomHeight = true, DyDescent = 0.2D };

                Cell row4Cell1 = new Cell() { CellReference = string.Format("A{0}", rowcount + 1), StyleIndex = (UInt32Value)20U };
                Cell row4Cell2 = new Cell() { CellReference = string.Format("B{0}", rowcount + 1), StyleIndex = (UInt32Value)22U, DataType = CellValues.String };
                CellValue row4Cell2Value = new CellValue();
                row4Cell2Value.Text = "Filter: " + report.FilterDisplay;
                row4Cell2.Append(row4Cell2Value);

                Cell row4Cell4 = new Cell() { CellReference = string.Format("D{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell5 = new Cell() { CellReference = string.Format("E{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell6 = new Cell() { CellReference = string.Format("F{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell3 = new Cell() { CellReference = string.Format("C{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell7 = new Cell() { CellReference = string.Format("G{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell8 = new Cell() { CellReference = string.Format("H{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell9 = new Cell() { CellReference = string.Format("I{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell10 = new Cell() { CellReference = string.Format("J{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell11 = new Cell() { CellReference = string.Format("K{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell12 = new Cell() { CellReference = string.Format("L{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell13 = new Cell() { CellReference = string.Format("M{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell14 = new Cell() { CellReference = string.Format("N{0}", rowcount + 1), StyleIndex = (UInt32Value)22U };
                Cell row4Cell15 = new Cell() { CellReference = string.Format("O{0}", rowcount + 1), StyleIndex = (UInt32Value)20U };

                row4.Append(row4Cell1);
                row4.Append(row4Cell2);
                row4.Append(row4Cell3);
                row4.Append(row4Cell4);
                row4.Append(row4Cell5);
                row4.Append(row4Cell6);
                row4.Append(row4Cell7);
                row4.Append(row4Cell8);
                row4.Append(row4Cell9);
                row4.Append(row4Cell10);
                row4.Append(row4Cell11);
                row4.Append(row4Cell12);
                row4.Append(row4Cell13);
                row4.Append(row4Cell14);
                row4.Append(row4Cell15);

                sheetData1.Append(row4);

                MergeCell mc = new MergeCell() { Reference = string.Format("B{0}:N{0}", rowcount + 1) };
                lstMergeCell.Add(mc);
            }
            #endregion

            // B1:N1 is appended first, then every collected range in the order it was gathered.
            MergeCells mergeCells1 = new MergeCells() { Count = (UInt32Value)2U };
            MergeCell mergeCell0 = new MergeCell() { Reference = "B1:N1" };

            mergeCells1.Append(mergeCell0);

            foreach (var item in lstMergeCell)
                mergeCells1.Append(item);

            // The paper size code is 8 when A3 is requested and 9 for any other value of pageSize.
            UInt32Value pagesize = 0;
            if (pageSize == WellKnownConstants.ReportPaperSize.A3)
                pagesize = 8;
            else
                pagesize = 9;

            // Margins are kept narrow so more of each row fits across the landscape page.
            PhoneticProperties phoneticProperties1 = new PhoneticProperties(){ FontId = (UInt32Value)4U, Type = PhoneticValues.NoConversion };
            // Override to resolve the rows can't fit to a page.
            PageMargins pageMargins1 = new PageMargins() {
                Left = 0.24D,
                Right = 0.24D,
                Top = 0.4D,
                Bottom = 0.75D,
                Header = 0.31D,
                Footer = 0.31D
            };

            // The page setup relationship id rId1, and rId2 on the drawing below, must match
            // relationships that exist on the worksheet part.
            PageSetup pageSetup1 = new PageSetup(){ PaperSize = pagesize, PageOrder = PageOrderValues.OverThenDown, Orientation = OrientationValues.Landscape, Id = "rId1" };
            HeaderFooter headerFooter1 = new HeaderFooter();
            OddFooter oddFooter1 = new OddFooter();

            // In header and footer codes, &L, &C and &R start the left, center and right sections,
            // &"Arial,Regular" and &8 set the font and size, &D and &T insert the print date and
            // time, and &P and &N insert the page number and page count.
            oddFooter1.Text = "&L&\"Arial,Regular\"&8Example Company&C&\"Arial,Regular\"&8Printed on &D &T&R&\"Arial,Regular\"&8Page &P of &N";
            headerFooter1.Append(oddFooter1);

            // When the result count was limited, the warning is shown as a centered page header.
            // PrependChild is used because the schema requires oddHeader to come before oddFooter.
            if (reportData.IsResultCountLimited)
            { 
                OddHeader oddHeader1 = new OddHeader();

                oddHeader1.Text = "&C&\"Arial,Regular\"&8" + reportData.WarningMessage;
                headerFooter1.PrependChild(oddHeader1);
            }
     
            Drawing drawing1 = new Drawing() { Id = "rId2" };

            // The appends follow the child order that the SpreadsheetML schema fixes for a
            // worksheet; changing their order produces a file that spreadsheet applications may
            // refuse or repair.
            worksheet1.Append(sheetDimension1);
            worksheet1.Append(sheetViews1);
            worksheet1.Append(sheetFormatProperties1);
            worksheet1.Append(columns1);
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);
            worksheet1.Append(phoneticProperties1);
            worksheet1.Append(pageMargins1);
            worksheet1.Append(pageSetup1);
            worksheet1.Append(headerFooter1);
            worksheet1.Append(drawing1);

            // Assigning the root element puts the whole tree built above into the worksheet part.
            worksheetPart1.Worksheet = worksheet1;
        }
    }
}
