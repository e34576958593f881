/*
 * Builds the one worksheet of a landscape report from reportData. Row 1 holds the title, row 2 is
 * a thin spacer, and row 3 holds the filter text and grows to fit it. Row 5 holds one header per
 * report column, each DataTable row follows, and an optional totals row with SUM or COUNTA
 * formulas comes last. A report column can span several sheet columns (column.Width), so each row
 * pads the extra cells and queues a merge range in listMergeCell, which is written after the fixed
 * title and filter merges. It also updates the class fields rowcount, which ends as the last data
 * row number, and calculationCells, which gains the reference of each formula cell.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Infrastructure;
using Bralario.Data.Excel.Entities;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Data.Excel.Concrete
{
    public partial class ReportLandscapeTemplate
    {
        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            // Marking x14ac as ignorable lets readers that lack the 2009 extensions skip the
            // DyDescent attributes set on the rows below.
            Worksheet worksheet1 = new Worksheet() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "x14ac" } };
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            worksheet1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            worksheet1.AddNamespaceDeclaration("x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac");
            SheetDimension sheetDimension1 = new SheetDimension() { Reference = "A1:M43" };

            SheetViews sheetViews1 = new SheetViews();

            SheetView sheetView1 = new SheetView() { TabSelected = true, ZoomScaleNormal = (UInt32Value)100U, WorkbookViewId = (UInt32Value)0U };
            Selection selection1 = new Selection() { ActiveCell = "M5" };
            selection1.SequenceOfReferences = new ListValue<StringValue>() { InnerText = "M5" };

            sheetView1.Append(selection1);

            sheetViews1.Append(sheetView1);
            SheetFormatProperties sheetFormatProperties1 = new SheetFormatProperties() { DefaultRowHeight = 11.25D, DyDescent = 0.2D };

            Columns columns1 = new Columns();
            // Columns 1 to 23 get width 11, and the wrap estimates below use that same 11 as the
            // width of one sheet column, multiplying it by column.Width.
            Column column1 = new Column() { Min = (UInt32Value)1U, Max = (UInt32Value)23U, Width = 11D, Style = (UInt32Value)2U, CustomWidth = true };
            // 16384 is the last column a sheet allows, so every remaining column gets width
            // 9.140625 and style 2.
            Column column2 = new Column() { Min = (UInt32Value)24U, Max = (UInt32Value)16384U, Width = 9.140625D, Style = (UInt32Value)2U };

            columns1.Append(column1);
            columns1.Append(column2);

            SheetData sheetData1 = new SheetData();

            Row row1 = new Row() { RowIndex = (UInt32Value)1U, Spans = new ListValue<StringValue>() { InnerText = "1:13" }, Height = 18D, DyDescent = 0.25D, CustomHeight = true };

            // The title is written straight into the cell as a string value rather than through
            // the shared string table.
            Cell cell1 = new Cell() { CellReference = "A1", StyleIndex = (UInt32Value)1U, DataType = CellValues.String };
            CellValue cellValue1 = new CellValue();
            cellValue1.Text = reportData.Title;
            

            cell1.Append(cellValue1);
            // B1 to J1 carry no value; they exist so that style 1 covers the whole A1:J1 merge
            // added near the end.
            Cell cell2 = new Cell() { CellReference = "B1", StyleIndex = (UInt32Value)1U };
            Cell cell3 = new Cell() { CellReference = "C1", StyleIndex = (UInt32Value)1U };
            Cell cell4 = new Cell() { CellReference = "D1", StyleIndex = (UInt32Value)1U };
            Cell cell5 = new Cell() { CellReference = "E1", StyleIndex = (UInt32Value)1U };
            Cell cell6 = new Cell() { CellReference = "F1", StyleIndex = (UInt32Value)1U };
            Cell cell7 = new Cell() { CellReference = "G1", StyleIndex = (UInt32Value)1U };
            Cell cell8 = new Cell() { CellReference = "H1", StyleIndex = (UInt32Value)1U };
            Cell cell9 = new Cell() { CellReference = "I1", StyleIndex = (UInt32Value)1U };
            Cell cell10 = new Cell() { CellReference = "J1", StyleIndex = (UInt32Value)1U };
            // K to M use style 12 in rows 1 to 4, outside the merged title and filter areas.
            Cell cell11 = new Cell() { CellReference = "K1", StyleIndex = (UInt32Value)12U };
            Cell cell12 = new Cell() { CellReference = "L1", StyleIndex = (UInt32Value)12U };
            Cell cell13 = new Cell() { CellReference = "M1", StyleIndex = (UInt32Value)12U };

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

            // Row 2 is a 6-point spacer between the title and the filter line.
            Row row2 = new Row() { RowIndex = (UInt32Value)2U, Spans = new ListValue<StringValue>() { InnerText = "1:13" }, Height = 6D, CustomHeight = true, DyDescent = 0.2D };

            Cell cell14 = new Cell() { CellReference = "A2", StyleIndex = (UInt32Value)3U };
            Cell cell15 = new Cell() { CellReference = "B2", StyleIndex = (UInt32Value)3U };
            Cell cell16 = new Cell() { CellReference = "C2", StyleIndex = (UInt32Value)3U };
            Cell cell17 = new Cell() { CellReference = "D2", StyleIndex = (UInt32Value)3U };
            Cell cell18 = new Cell() { CellReference = "E2", StyleIndex = (UInt32Value)3U };
            Cell cell19 = new Cell() { CellReference = "F2", StyleIndex = (UInt32Value)3U };
            Cell cell20 = new Cell() { CellReference = "G2", StyleIndex = (UInt32Value)3U };
            Cell cell21 = new Cell() { CellReference = "H2", StyleIndex = (UInt32Value)3U };
            Cell cell22 = new Cell() { CellReference = "I2", StyleIndex = (UInt32Value)3U };
            Cell cell23 = new Cell() { CellReference = "J2", StyleIndex = (UInt32Value)3U };
            Cell cell24 = new Cell() { CellReference = "K2", StyleIndex = (UInt32Value)12U };
            Cell cell25 = new Cell() { CellReference = "L2", StyleIndex = (UInt32Value)12U };
            Cell cell26 = new Cell() { CellReference = "M2", StyleIndex = (UInt32Value)12U };

            row2.Append(cell14);
            row2.Append(cell15);
            row2.Append(cell16);
            row2.Append(cell17);
            row2.Append(cell18);
            row2.Append(cell19);
            row2.Append(cell20);
            row2.Append(cell21);
            row2.Append(cell22);
            row2.Append(cell23);
            row2.Append(cell24);
            row2.Append(cell25);
            row2.Append(cell26);

            Row row3 = new Row() { RowIndex = (UInt32Value)3U, Spans = new ListValue<StringValue>() { InnerText = "1:13" }, DyDescent = 0.2D };

            Cell cell27 = new Cell() { CellReference = "A3", StyleIndex = (UInt32Value)4U, DataType = CellValues.String };
            CellValue cellValue2 = new CellValue();
            cellValue2.Text = reportData.Filter;
            // The filter is measured as bold Arial 8, and the threshold 143 equals 13 × 11. For
            // example, a width of 300 gives (int)(300 / 143) = 2, so the height is 2 × 11.25 +
            // 11.25 = 33.75, three lines. A width of exactly 143 keeps the default height because
            // the test is strict.
            double width = cellValue2.Text.GetWidth("Arial", 8, true);
            if (width > 143)
            {
                double h = (int)(width / 143) * 11.25 + 11.25;
                if (h > 11.25)
                {
                    row3.Height = h;
                    row3.CustomHeight = true;
                }
            }

            cell27.Append(cellValue2);
            Cell cell28 = new Cell() { CellReference = "B3", StyleIndex = (UInt32Value)4U };
            Cell cell29 = new Cell() { CellReference = "C3", StyleIndex = (UInt32Value)4U };
            Cell cell30 = new Cell() { CellReference = "D3", StyleIndex = (UInt32Value)4U };
            Cell cell31 = new Cell() { CellReference = "E3", StyleIndex = (UInt32Value)4U };
            Cell cell32 = new Cell() { CellReference = "F3", StyleIndex = (UInt32Value)4U };
            Cell cell33 = new Cell() { CellReference = "G3", StyleIndex = (UInt32Value)4U };
            Cell cell34 = new Cell() { CellReference = "H3", StyleIndex = (UInt32Value)4U };
            Cell cell35 = new Cell() { CellReference = "I3", StyleIndex = (UInt32Value)4U };
            Cell cell36 = new Cell() { CellReference = "J3", StyleIndex = (UInt32Value)4U };
            Cell cell37 = new Cell() { CellReference = "K3", StyleIndex = (UInt32Value)12U };
            Cell cell38 = new Cell() { CellReference = "L3", StyleIndex = (UInt32Value)12U };
            Cell cell39 = new Cell() { CellReference = "M3", StyleIndex = (UInt32Value)12U };

            row3.Append(cell27);
            row3.Append(cell28);
            row3.Append(cell29);
            row3.Append(cell30);
            row3.Append(cell31);
            row3.Append(cell32);
            row3.Append(cell33);
            row3.Append(cell34);
            row3.Append(cell35);
            row3.Append(cell36);
            row3.Append(cell37);
            row3.Append(cell38);
            row3.Append(cell39);

            // Row 4 only styles K to M, so A4:J4 stay absent and show as an empty gap above the
            // headers.
            Row row4 = new Row() { RowIndex = (UInt32Value)4U, Spans = new ListValue<StringValue>() { InnerText = "1:13" }, DyDescent = 0.2D };
            Cell cell40 = new Cell() { CellReference = "K4", StyleIndex = (UInt32Value)12U };
            Cell cell41 = new Cell() { CellReference = "L4", StyleIndex = (UInt32Value)12U };
            Cell cell42 = new Cell() { CellReference = "M4", StyleIndex = (UInt32Value)12U };

            row4.Append(cell40);
            row4.Append(cell41);
            row4.Append(cell42);
            // Merge ranges from the header, data and totals rows go here, and they are added after
            // A1:J1 and A3:J3 at the end.
            List<MergeCell> listMergeCell = new List<MergeCell>();
            Row row5 = new Row() { RowIndex = (UInt32Value)5U, Spans = new ListValue<StringValue>() { InnerText = "1:13" }, DyDescent = 0.2D };
            // 11.25 matches DefaultRowHeight, so each extra wrapped line adds one default row
            // height.
            double rowHeigt = 11.25;
            // startColumn is the 1-based sheet column where the current report column starts, and
            // it advances by column.Width after each column.
            int startColumn = 1;
            foreach (ExcelReportColumn column in reportData.Columns)
            {
                uint colStyle;
                // Numeric and date formats get header style 22, and every other format gets style
                // 6.
                switch (column.Format)
                {
                    case ExcelReportColumnFormat.Amount:
                    case ExcelReportColumnFormat.Count:
                    case ExcelReportColumnFormat.Percentage:
                    case ExcelReportColumnFormat.AmountFourDecimalPlaces:
                    case ExcelReportColumnFormat.Date:
                        colStyle = 22;
                        break;
                    default:
                        colStyle = 6;
                        break;
                }
                // The cell reference is the column letters from Number2Alphabet followed by the
                // fixed row number 5.
                Cell cellcolumn = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}5", StyleIndex = colStyle, DataType = CellValues.String };
                CellValue headercell = new CellValue();
                headercell.Text = column.Title;
                double columnwidth = headercell.Text.GetWidth("Arial", 8, true);
                // The space for a header is 11 × column.Width. For example, Width 2 gives 22; a
                // header measuring 50 gives (int)(50 / 22) = 2, so the height is 33.75. The height
                // is assigned rather than maximised, so the last overflowing header decides it.
                if (columnwidth > (11 * column.Width))
                {
                    double h = (int)(columnwidth / (11 * column.Width)) * rowHeigt + rowHeigt;
                    if (h > rowHeigt)
                    {
                        row5.Height = h;
                        row5.CustomHeight = true;
                    }
                }

                cellcolumn.Append(headercell);
                row5.Append(cellcolumn);

                // Take a column at startColumn 3 with Width 2: D5 is added with style 7 and C5:D5
                // is queued for merging. A Width of 1 adds no padding and no merge.
                if (column.Width > 1)
                {
                    for (int i = (int)(startColumn + 1); i < (startColumn + column.Width); i++)
                    {
                        Cell cellnext = new Cell() { CellReference = $"{i.Number2Alphabet()}5", StyleIndex = 7 };
                        row5.Append(cellnext);
                    }
                    MergeCell mergeCell = new MergeCell() { Reference = $"{startColumn.Number2Alphabet()}5:{(startColumn + column.Width-1).Number2Alphabet()}5" };
                    listMergeCell.Add(mergeCell);
                }

                // Advancing by Width keeps the next report column from reusing a sheet column that
                // the merge already covers.
                startColumn += column.Width;


            }
            sheetData1.Append(row1);
            sheetData1.Append(row2);
            sheetData1.Append(row3);
            sheetData1.Append(row4);
            sheetData1.Append(row5);

            // rowcount is the class field. Setting it to 5 marks rows 1 to 5 as the header block,
            // and each data row then adds one.
            rowcount = 5;

            //Generate Data
            uint startingrow = (UInt32)rowcount;
            for (int r = 1; r <= reportData.ReportData.Rows.Count; r++)
            {
                startColumn = 1;
                DataRow datarow = reportData.ReportData.Rows[r - 1];
                Row rowData = new Row() { RowIndex = UInt32Value.FromUInt32((uint)(startingrow + r)), Spans = new ListValue<StringValue>() { InnerText = "1:13" }, DyDescent = 0.2D };
                double dataRowHeight = 11.25;
                foreach (ExcelReportColumn column in reportData.Columns)
                {
                    // Looking up a DataTable column by FieldName returns null when the table has
                    // no such column, and reading DataType on the next line then throws.
                    DataColumn dataColumn = reportData.ReportData.Columns[column.FieldName];
                    // Cell type and style are chosen by comparing the column's .NET type name as a
                    // string.
                    if (dataColumn.DataType.ToString() == "System.String")
                    {
                        Cell cellData = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}{(startingrow + r).ToString()}", DataType = CellValues.String, StyleIndex = 21 };
                        CellValue valueCell = new CellValue();
                        // Text goes through ToXMLSafeString before it is stored as the cell value.
                        valueCell.Text = datarow.StringValue(dataColumn.ColumnName).ToXMLSafeString();
                        cellData.Append(valueCell);
                        rowData.Append(cellData);
                        // Data text is measured as non-bold Arial 8, unlike the bold headers. As
                        // with the header row, the last overflowing column in the row sets
                        // rowData.Height.
                        double columnwidth = valueCell.Text.GetWidth("Arial", 8, false);
                        if (columnwidth > (11 * column.Width))
                        {
                            double h = (int)(columnwidth / (11 * column.Width)) * dataRowHeight + dataRowHeight;
                            if (h > dataRowHeight)
                            {
                                rowData.Height = h;
                                rowData.CustomHeight = true;
                            }
                        }
                    }
                    else if (dataColumn.DataType.ToString() == "System.DateTime")
                    {
                        Cell cellData = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}{(startingrow + r).ToString()}", StyleIndex = 18 };
                        CellValue valueCell = new CellValue();
                        // Dates are written as OLE Automation serial numbers of the date part
                        // only, so 14:30 on a day becomes that day's whole-number serial. Style 18
                        // controls how it is shown, and a null date leaves an empty value.
                        valueCell.Text = datarow.DateValue(dataColumn.ColumnName).HasValue ? datarow.DateValue(dataColumn.ColumnName).Value.Date.ToOADate().ToString() : "";
                        cellData.Append(valueCell);
                        rowData.Append(cellData);
                    }
                    else if (dataColumn.DataType.ToString() == "System.Bool" || dataColumn.DataType.ToString() == "System.Boolean")
                    {
                        // Booleans become the literal text TRUE or FALSE with no style index, so
                        // they get the workbook's default format.
                        Cell cellData = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}{(startingrow + r).ToString()}", DataType = CellValues.String };
                        CellValue valueCell = new CellValue();
                        if (datarow.BooleanValue(dataColumn.ColumnName))
                        {
                            valueCell.Text = "TRUE";
                        }
                        else
                        {
                            valueCell.Text = "FALSE";
                        }
                        cellData.Append(valueCell);
                        rowData.Append(cellData);
                    }
                    else if (dataColumn.DataType.ToString() == "System.Decimal" || dataColumn.DataType.ToString() == "System.Double" || dataColumn.DataType.ToString() == "System.Int32" || dataColumn.DataType.ToString() == "System.Int64")
                    {
                        uint colStyle;
                        switch (column.Format)
                        {
                            case ExcelReportColumnFormat.Amount:
                                colStyle = 13;
                                break;
                            case ExcelReportColumnFormat.Count:
                                colStyle = 11;
                                break;
                            case ExcelReportColumnFormat.Percentage:
                                colStyle = 15;
                                break;
                            case ExcelReportColumnFormat.AmountFourDecimalPlaces:
                                colStyle = 14;
                                break;
                            default:
                                colStyle = 11;
                                break;
                        }
                        decimal value = 0;
                        value = datarow.DecimalValue(dataColumn.ColumnName);
                        Cell cellData = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}{(startingrow + r).ToString()}", StyleIndex = colStyle };
                        CellValue valueCell = new CellValue();
                        // The invariant culture always writes '.' as the decimal separator, which
                        // the file format expects. 1234.5 stays "1234.5" even on a server whose
                        // culture would print "1234,5".
                        valueCell.Text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        cellData.Append(valueCell);
                        rowData.Append(cellData);
                    }
                    else
                    {
                        // Types not matched above are written as strings with style 2 and no
                        // height adjustment.
                        Cell cellData = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}{(startingrow + r).ToString()}", DataType = CellValues.String, StyleIndex = 2 };
                        CellValue valueCell = new CellValue();
                        valueCell.Text = datarow.StringValue(dataColumn.ColumnName).ToXMLSafeString();
                        cellData.Append(valueCell);
                        rowData.Append(cellData);
                    }
                    // Padding and merging work as in the header row, but use style 2 and the
                    // current data row number.
                    if (column.Width > 1)
                    {
                        for (int i = (int)(startColumn + 1); i < (startColumn + column.Width); i++)
                        {
                            Cell cellnext = new Cell() { CellReference = $"{i.Number2Alphabet()}{(startingrow + r).ToString()}", StyleIndex = 2 };
                            rowData.Append(cellnext);
                        }
                        MergeCell mergeCell = new MergeCell() { Reference = $"{startColumn.Number2Alphabet()}{(startingrow + r).ToString()}:{(startColumn + column.Width - 1).Number2Alphabet()}{(startingrow + r).ToString()}" };
                        listMergeCell.Add(mergeCell);
                    }
                    startColumn += column.Width;


                }
                // After the loop rowcount equals 5 + Rows.Count, the last data row, and the totals
                // formulas use it as the end of their ranges.
                rowcount = rowcount + 1;
                sheetData1.Append(rowData);
            }

            //Generate the total row
            startColumn = 1;
            // The totals row is written only when at least one report column has ShowTotal set.
            if (reportData.Columns.Where(c => c.ShowTotal).FirstOrDefault() != null)
            {
                // The totals row sits directly below the last data row, at rowcount + 1, with a
                // fixed height of 18.75.
                Row rowTotal = new Row() { RowIndex = UInt32Value.FromUInt32((uint)(rowcount + 1)), Spans = new ListValue<StringValue>() { InnerText = "1:13" }, Height = 18.75, CustomHeight = true, DyDescent = 0.2D };
                // Cell A carries the label "Totals", so the loop below adds no formula cell for
                // the report column that starts at column 1.
                Cell celltotal = new Cell() { CellReference = $"A{rowcount + 1}", StyleIndex = 9, DataType = CellValues.String };
                CellValue valuecell = new CellValue();
                valuecell.Text = "Totals";
                celltotal.Append(valuecell);
                rowTotal.Append(celltotal);
                foreach (var column in reportData.Columns)
                {
                    // This skips only the report column starting at sheet column 1. Its padding
                    // and merge are still added below when its Width is above 1.
                    if (startColumn != 1)
                    {
                        // The range covers every data row. For example, a column at C with data in
                        // rows 6 to 10 gets SUM(C6:C10), while non-numeric formats use COUNTA
                        // joined with " records", which shows for instance "5 records".
                        CellFormula totalcell = new CellFormula();
                        uint colStyle;
                        switch (column.Format)
                        {

                            case ExcelReportColumnFormat.Amount:
                                //formula
                                totalcell.Text = $"SUM({startColumn.Number2Alphabet()}{startingrow + 1}:{startColumn.Number2Alphabet()}{rowcount})";
                                colStyle = 19;
                                break;
                            case ExcelReportColumnFormat.Count:
                                totalcell.Text = $"SUM({startColumn.Number2Alphabet()}{startingrow + 1}:{startColumn.Number2Alphabet()}{rowcount})";
                                colStyle = 16;
                                break;
                            case ExcelReportColumnFormat.Percentage:
                                totalcell.Text = $"SUM({startColumn.Number2Alphabet()}{startingrow + 1}:{startColumn.Number2Alphabet()}{rowcount})";
                                colStyle = 20;
                                break;
                            case ExcelReportColumnFormat.AmountFourDecimalPlaces:
                                totalcell.Text = $"SUM({startColumn.Number2Alphabet()}{startingrow + 1}:{startColumn.Number2Alphabet()}{rowcount})";
                                colStyle = 17;
                                break;
                            default:
                                totalcell.Text = $"COUNTA({startColumn.Number2Alphabet()}{startingrow + 1}:{startColumn.Number2Alphabet()}{rowcount})&\" records\"";
                                colStyle = 9;
                                break;
                        }
                        // The cell gets the totals style for its format whether or not a formula
                        // is attached.
                        Cell cellData = new Cell() { CellReference = $"{startColumn.Number2Alphabet()}{(rowcount + 1).ToString()}", StyleIndex = colStyle };
                        // Only columns with ShowTotal get the formula, and their references are
                        // recorded in calculationCells. Other columns leave a styled empty cell so
                        // the totals row keeps its borders and layout.
                        if (column.ShowTotal)
                        {
                            cellData.Append(totalcell);
                            calculationCells.Add(cellData.CellReference);
                        }
                        rowTotal.Append(cellData);
                    }
                    if (column.Width > 1)
                    {
                        for (int i = (int)(startColumn + 1); i < (startColumn + column.Width); i++)
                        {
                            // Padding cells in the totals row use style 9, the same as the label
                            // and the COUNTA cells.
                            Cell cellnext = new Cell() { CellReference = $"{i.Number2Alphabet()}{(rowcount + 1).ToString()}", StyleIndex = 9 };
                            rowTotal.Append(cellnext);
                        }
                        MergeCell mergeCell = new MergeCell() { Reference = $"{startColumn.Number2Alphabet()}{(rowcount + 1).ToString()}:{(startColumn + column.Width - 1).Number2Alphabet()}{(rowcount + 1).ToString()}" };
                        listMergeCell.Add(mergeCell);
                    }
                    startColumn += column.Width;
                }
                sheetData1.Append(rowTotal);
            }

            MergeCells mergeCells1 = new MergeCells() { Count = 2U };
            // A1:J1 spans the title across ten columns, and A3:J3 does the same for the filter
            // text measured earlier.
            MergeCell mergeCell1 = new MergeCell() { Reference = "A1:J1" };
            MergeCell mergeCell2 = new MergeCell() { Reference = "A3:J3" };

            mergeCells1.Append(mergeCell1);
            mergeCells1.Append(mergeCell2);
            // Per-column merges from rows 5 and up follow the two fixed merges, in the order the
            // rows were built.
            foreach (var mergecell in listMergeCell)
            {
                mergeCells1.Append(mergecell);
            }

            // Margins are in inches: about 0.6 cm left and right, 1.9 cm top and bottom, and 0.8
            // cm for the header and footer.
            PageMargins pageMargins1 = new PageMargins() { Left = 0.2362204724409449D, Right = 0.2362204724409449D, Top = 0.7480314960629921D, Bottom = 0.7480314960629921D, Header = 0.31496062992125984D, Footer = 0.31496062992125984D };
            // PaperSize 9 is A4 in the SpreadsheetML enumeration, and the pages print across
            // first, then down. The rId1 relationship must exist on this worksheet part.
            PageSetup pageSetup1 = new PageSetup() { PaperSize = 9U, PageOrder = PageOrderValues.OverThenDown, Orientation = OrientationValues.Landscape, Id = "rId1" };
            // The Drawing element points at relationship rId2, which must resolve to a drawing
            // part on this worksheet.
            Drawing drawing1 = new Drawing() { Id = "rId2" };

            // Children are appended in the order the worksheet schema requires, from dimension
            // through drawing; Excel reports a file with these elements out of order as corrupt.
            worksheet1.Append(sheetDimension1);
            worksheet1.Append(sheetViews1);
            worksheet1.Append(sheetFormatProperties1);
            worksheet1.Append(columns1);
            worksheet1.Append(sheetData1);
            worksheet1.Append(mergeCells1);
            worksheet1.Append(pageMargins1);
            worksheet1.Append(pageSetup1);
            worksheet1.Append(drawing1);

            // Assigning the tree attaches it to the part, and it is written to the part's stream
            // when the package is saved.
            worksheetPart1.Worksheet = worksheet1;
        }
    }
}
