/*
 * Fills the given worksheet part with a fixed sheet whose data occupies A22:C33. Row 22 holds one
 * shared-string cell in column B, and row 23 holds three shared-string cells in columns A to C.
 * Rows 24 to 32 each pair a column A value with two numbers in B and C. Row 33 pairs a shared
 * string in A with the column sums of those nine rows. The sheet also carries column widths, one
 * selected view, page margins and a drawing reference. Every shared-string and style index written
 * here must agree with the shared string table and stylesheet of the same package, or the cells
 * show the wrong text or formatting.
 */
namespace Bralario.Data.Excel.Concrete
{
    using System.Linq;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;

    internal partial class WorkbookWithPivot : WorkbookBase
    {
        // Generates content of worksheetPart1.
        private void GenerateWorksheetPart1Content(WorksheetPart worksheetPart1)
        {
            // The whole element tree is built in memory first and only assigned to the part at the
            // end, so a half-built sheet is never attached.
            Worksheet worksheet1 = new Worksheet();
            worksheet1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            // The dimension must cover every written cell, here columns A to C of rows 22 to 33;
            // if rows or columns are added below, this reference has to be widened to match.
            SheetDimension sheetDimension1 = new SheetDimension(){ Reference = "A22:C33" };

            SheetViews sheetViews1 = new SheetViews();

            // WorkbookViewId 0 points at the first workbook view, and TabSelected makes this
            // sheet's tab the selected one when the file opens.
            SheetView sheetView1 = new SheetView(){ TabSelected = true, WorkbookViewId = (UInt32Value)0U };

            // The active cell E30 lies outside the data block, and the reference list set below
            // has to contain that same cell, so both values change together.
            Selection selection1 = new Selection(){ ActiveCell = "E30" };
            ListValue<StringValue> sequenceOfReferences1 = new ListValue<StringValue>();
            sequenceOfReferences1.InnerText = "E30";

            selection1.SequenceOfReferences = sequenceOfReferences1;

            sheetView1.Append(selection1);

            sheetViews1.Append(sheetView1);
            // Rows without their own height use 15 points.
            SheetFormatProperties sheetFormatProperties1 = new SheetFormatProperties(){ DefaultRowHeight = 15D };

            Columns columns1 = new Columns();
            // Min and Max are 1-based and inclusive, so each Column entry covers exactly one
            // column, A, B or C; CustomWidth is set so the stored Width is applied instead of the
            // default width.
            Column column1 = new Column(){ Min = (UInt32Value)1U, Max = (UInt32Value)1U, Width = 13.140625D, BestFit = true, CustomWidth = true };
            Column column2 = new Column(){ Min = (UInt32Value)2U, Max = (UInt32Value)2U, Width = 15.28515625D, BestFit = true, CustomWidth = true };
            Column column3 = new Column(){ Min = (UInt32Value)3U, Max = (UInt32Value)3U, Width = 11.42578125D, BestFit = true, CustomWidth = true };

            columns1.Append(column1);
            columns1.Append(column2);
            columns1.Append(column3);

            SheetData sheetData1 = new SheetData();

            // RowIndex is 1-based and matches the row number in every CellReference of the row;
            // Spans 1:3 tells readers the row's cells fall within columns 1 to 3, even though this
            // row only fills column B.
            Row row1 = new Row(){ RowIndex = (UInt32Value)22U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            // With DataType SharedString the cell value is a zero-based index into the shared
            // string table, so 34 selects the 35th entry, not the number 34.
            Cell cell1 = new Cell(){ CellReference = "B22", StyleIndex = (UInt32Value)4U, DataType = CellValues.SharedString };
            CellValue cellValue1 = new CellValue();
            cellValue1.Text = "34";

            cell1.Append(cellValue1);

            row1.Append(cell1);

            Row row2 = new Row(){ RowIndex = (UInt32Value)23U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell2 = new Cell(){ CellReference = "A23", StyleIndex = (UInt32Value)4U, DataType = CellValues.SharedString };
            CellValue cellValue2 = new CellValue();
            cellValue2.Text = "31";

            cell2.Append(cellValue2);

            // No StyleIndex means style 0, the stylesheet's first cell format, so these two labels
            // are formatted differently from A23, which uses style 4.
            Cell cell3 = new Cell(){ CellReference = "B23", DataType = CellValues.SharedString };
            CellValue cellValue3 = new CellValue();
            cellValue3.Text = "33";

            cell3.Append(cellValue3);

            Cell cell4 = new Cell(){ CellReference = "C23", DataType = CellValues.SharedString };
            CellValue cellValue4 = new CellValue();
            cellValue4.Text = "35";

            cell4.Append(cellValue4);

            row2.Append(cell2);
            row2.Append(cell3);
            row2.Append(cell4);

            Row row3 = new Row(){ RowIndex = (UInt32Value)24U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            // With no DataType the value is read as a number, and style 5 decides how that number
            // is displayed; the same style is applied down column A through row 33.
            Cell cell5 = new Cell(){ CellReference = "A24", StyleIndex = (UInt32Value)5U };
            CellValue cellValue5 = new CellValue();
            cellValue5.Text = "40664";

            cell5.Append(cellValue5);

            Cell cell6 = new Cell(){ CellReference = "B24", StyleIndex = (UInt32Value)6U };
            CellValue cellValue6 = new CellValue();
            cellValue6.Text = "1221";

            cell6.Append(cellValue6);

            Cell cell7 = new Cell(){ CellReference = "C24", StyleIndex = (UInt32Value)6U };
            CellValue cellValue7 = new CellValue();
            cellValue7.Text = "1398";

            cell7.Append(cellValue7);

            row3.Append(cell5);
            row3.Append(cell6);
            row3.Append(cell7);

            Row row4 = new Row(){ RowIndex = (UInt32Value)25U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell8 = new Cell(){ CellReference = "A25", StyleIndex = (UInt32Value)5U };
            CellValue cellValue8 = new CellValue();
            cellValue8.Text = "40695";

            cell8.Append(cellValue8);

            Cell cell9 = new Cell(){ CellReference = "B25", StyleIndex = (UInt32Value)6U };
            CellValue cellValue9 = new CellValue();
            cellValue9.Text = "7842";

            cell9.Append(cellValue9);

            Cell cell10 = new Cell(){ CellReference = "C25", StyleIndex = (UInt32Value)6U };
            CellValue cellValue10 = new CellValue();
            // A zero is written as an explicit cell rather than leaving C25 out, so the row always
            // has all three cells.
            cellValue10.Text = "0";

            cell10.Append(cellValue10);

            row4.Append(cell8);
            row4.Append(cell9);
            row4.Append(cell10);

            Row row5 = new Row(){ RowIndex = (UInt32Value)26U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell11 = new Cell(){ CellReference = "A26", StyleIndex = (UInt32Value)5U };
            CellValue cellValue11 = new CellValue();
            cellValue11.Text = "40725";

            cell11.Append(cellValue11);

            Cell cell12 = new Cell(){ CellReference = "B26", StyleIndex = (UInt32Value)6U };
            CellValue cellValue12 = new CellValue();
            cellValue12.Text = "100";

            cell12.Append(cellValue12);

            Cell cell13 = new Cell(){ CellReference = "C26", StyleIndex = (UInt32Value)6U };
            CellValue cellValue13 = new CellValue();
            // CellValue.Text is written to the XML exactly as given, so the long fraction is
            // stored as this string and parsed as a double when the file is read.
            cellValue13.Text = "7736.8399999999956";

            cell13.Append(cellValue13);

            row5.Append(cell11);
            row5.Append(cell12);
            row5.Append(cell13);

            Row row6 = new Row(){ RowIndex = (UInt32Value)27U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell14 = new Cell(){ CellReference = "A27", StyleIndex = (UInt32Value)5U };
            CellValue cellValue14 = new CellValue();
            cellValue14.Text = "40756";

            cell14.Append(cellValue14);

            Cell cell15 = new Cell(){ CellReference = "B27", StyleIndex = (UInt32Value)6U };
            CellValue cellValue15 = new CellValue();
            cellValue15.Text = "0";

            cell15.Append(cellValue15);

            Cell cell16 = new Cell(){ CellReference = "C27", StyleIndex = (UInt32Value)6U };
            CellValue cellValue16 = new CellValue();
            cellValue16.Text = "189";

            cell16.Append(cellValue16);

            row6.Append(cell14);
            row6.Append(cell15);
            row6.Append(cell16);

            Row row7 = new Row(){ RowIndex = (UInt32Value)28U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell17 = new Cell(){ CellReference = "A28", StyleIndex = (UInt32Value)5U };
            CellValue cellValue17 = new CellValue();
            cellValue17.Text = "40817";

            cell17.Append(cellValue17);

            Cell cell18 = new Cell(){ CellReference = "B28", StyleIndex = (UInt32Value)6U };
            CellValue cellValue18 = new CellValue();
            cellValue18.Text = "0";

            cell18.Append(cellValue18);

            Cell cell19 = new Cell(){ CellReference = "C28", StyleIndex = (UInt32Value)6U };
            CellValue cellValue19 = new CellValue();
            cellValue19.Text = "3802";

            cell19.Append(cellValue19);

            row7.Append(cell17);
            row7.Append(cell18);
            row7.Append(cell19);

            Row row8 = new Row(){ RowIndex = (UInt32Value)29U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell20 = new Cell(){ CellReference = "A29", StyleIndex = (UInt32Value)5U };
            CellValue cellValue20 = new CellValue();
            cellValue20.Text = "40848";

            cell20.Append(cellValue20);

            Cell cell21 = new Cell(){ CellReference = "B29", StyleIndex = (UInt32Value)6U };
            CellValue cellValue21 = new CellValue();
            cellValue21.Text = "610";

            cell21.Append(cellValue21);

            Cell cell22 = new Cell(){ CellReference = "C29", StyleIndex = (UInt32Value)6U };
            CellValue cellValue22 = new CellValue();
            // Like C26, this value keeps the full digits of its stored text rather than a rounded
            // form.
            cellValue22.Text = "12118.720000000001";

            cell22.Append(cellValue22);

            row8.Append(cell20);
            row8.Append(cell21);
            row8.Append(cell22);

            Row row9 = new Row(){ RowIndex = (UInt32Value)30U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell23 = new Cell(){ CellReference = "A30", StyleIndex = (UInt32Value)5U };
            CellValue cellValue23 = new CellValue();
            cellValue23.Text = "40878";

            cell23.Append(cellValue23);

            Cell cell24 = new Cell(){ CellReference = "B30", StyleIndex = (UInt32Value)6U };
            CellValue cellValue24 = new CellValue();
            cellValue24.Text = "0";

            cell24.Append(cellValue24);

            Cell cell25 = new Cell(){ CellReference = "C30", StyleIndex = (UInt32Value)6U };
            CellValue cellValue25 = new CellValue();
            cellValue25.Text = "12913.32";

            cell25.Append(cellValue25);

            row9.Append(cell23);
            row9.Append(cell24);
            row9.Append(cell25);

            Row row10 = new Row(){ RowIndex = (UInt32Value)31U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell26 = new Cell(){ CellReference = "A31", StyleIndex = (UInt32Value)5U };
            CellValue cellValue26 = new CellValue();
            cellValue26.Text = "40909";

            cell26.Append(cellValue26);

            Cell cell27 = new Cell(){ CellReference = "B31", StyleIndex = (UInt32Value)6U };
            CellValue cellValue27 = new CellValue();
            cellValue27.Text = "3741.55";

            cell27.Append(cellValue27);

            Cell cell28 = new Cell(){ CellReference = "C31", StyleIndex = (UInt32Value)6U };
            CellValue cellValue28 = new CellValue();
            cellValue28.Text = "9790.5400000000009";

            cell28.Append(cellValue28);

            row10.Append(cell26);
            row10.Append(cell27);
            row10.Append(cell28);

            Row row11 = new Row(){ RowIndex = (UInt32Value)32U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            Cell cell29 = new Cell(){ CellReference = "A32", StyleIndex = (UInt32Value)5U };
            CellValue cellValue29 = new CellValue();
            cellValue29.Text = "40940";

            cell29.Append(cellValue29);

            Cell cell30 = new Cell(){ CellReference = "B32", StyleIndex = (UInt32Value)6U };
            CellValue cellValue30 = new CellValue();
            cellValue30.Text = "900";

            cell30.Append(cellValue30);

            Cell cell31 = new Cell(){ CellReference = "C32", StyleIndex = (UInt32Value)6U };
            CellValue cellValue31 = new CellValue();
            cellValue31.Text = "1567.3";

            cell31.Append(cellValue31);

            row11.Append(cell29);
            row11.Append(cell30);
            row11.Append(cell31);

            Row row12 = new Row(){ RowIndex = (UInt32Value)33U, Spans = new ListValue<StringValue>() { InnerText = "1:3" } };

            // Unlike A24 to A32, this cell is a shared string while keeping style 5.
            Cell cell32 = new Cell(){ CellReference = "A33", StyleIndex = (UInt32Value)5U, DataType = CellValues.SharedString };
            CellValue cellValue32 = new CellValue();
            cellValue32.Text = "32";

            cell32.Append(cellValue32);

            Cell cell33 = new Cell(){ CellReference = "B33", StyleIndex = (UInt32Value)6U };
            CellValue cellValue33 = new CellValue();
            // B33 is a literal, not a formula, and equals the sum of B24 to B32: 1221 + 7842 + 100
            // + 0 + 0 + 610 + 0 + 3741.55 + 900 = 14414.55. Changing a value above therefore
            // requires updating this total by hand.
            cellValue33.Text = "14414.55";

            cell33.Append(cellValue33);

            Cell cell34 = new Cell(){ CellReference = "C33", StyleIndex = (UInt32Value)6U };
            CellValue cellValue34 = new CellValue();
            // C33 is likewise a literal sum of C24 to C32: 1398 + 0 + 7736.84 + 189 + 3802 +
            // 12118.72 + 12913.32 + 9790.54 + 1567.3 = 49515.72.
            cellValue34.Text = "49515.72";

            cell34.Append(cellValue34);

            row12.Append(cell32);
            row12.Append(cell33);
            row12.Append(cell34);

            // Rows are appended in ascending RowIndex order, which the format requires within
            // sheetData; inserting a row means placing it at its sorted position, not at the end.
            sheetData1.Append(row1);
            sheetData1.Append(row2);
            sheetData1.Append(row3);
            sheetData1.Append(row4);
            sheetData1.Append(row5);
            sheetData1.Append(row6);
            sheetData1.Append(row7);
            sheetData1.Append(row8);
            sheetData1.Append(row9);
            sheetData1.Append(row10);
            sheetData1.Append(row11);
            sheetData1.Append(row12);
            // Page margins are in inches, 0.7 left and right, 0.75 top and bottom, and 0.3 for
            // header and footer.
            PageMargins pageMargins1 = new PageMargins(){ Left = 0.7D, Right = 0.7D, Top = 0.75D, Bottom = 0.75D, Header = 0.3D, Footer = 0.3D };
            // The Id rId2 is resolved against the relationships of worksheetPart1, so that part
            // needs a drawing relationship with exactly this id, or the reference is broken.
            Drawing drawing1 = new Drawing(){ Id = "rId2" };

            // The append order follows the schema sequence for worksheet children: dimension,
            // views, format properties, columns, data, margins, then drawing. Reordering them
            // produces XML that spreadsheet applications may reject or repair.
            worksheet1.Append(sheetDimension1);
            worksheet1.Append(sheetViews1);
            worksheet1.Append(sheetFormatProperties1);
            worksheet1.Append(columns1);
            worksheet1.Append(sheetData1);
            worksheet1.Append(pageMargins1);
            worksheet1.Append(drawing1);

            // Assigning the finished tree here makes it the part's root element, replacing any
            // worksheet the part already held.
            worksheetPart1.Worksheet = worksheet1;
        }
    }
}
