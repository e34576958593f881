/*
 * Turns a grouped report into spreadsheet rows, and fills the fixed drawing, logo image and
 * printer-settings parts of the workbook package. CreateGroupRows writes one header row per group
 * and then recurses into the group's subgroups. Only a group without subgroups hands its own rows
 * to CreateDataRows. Both methods lay cells out from the current design's columns, fill merged
 * spans and raise the row height when the estimated text width overflows a column. They share the
 * rowcount field, the number of rows already written: each new row takes rowcount + 1 as its index
 * and then increments it, so rows reach the sheet in ascending order.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Office2010.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;

using A = DocumentFormat.OpenXml.Drawing;

namespace Bralario.Data.Excel.Concrete
{
    public partial class ReportResultLandscapeTemplate
    {
        /// <summary>
        /// Writes one header row for a group, then either recurses into its subgroups or writes its
        /// data rows. Merge ranges are added to mergedCells rather than to the sheet. groupLevel 1
        /// selects styles 59 to 61 and level 2 selects styles 62 to 64.
        /// </summary>
        private void CreateGroupRows(SheetData excelSheet, int groupLevel, ReportGroup group, int startRow, uint excelColumns, List<MergeCell> mergedCells, int rowIndex, int reportColumns)
        {
            // Report columns start at the second sheet column, because the first column holds only
            // a styled empty cell.
            int startColumn = 2;
            ReportRow row = group.Row;
            double rowHeight = 20;
            // The row index is rowcount + 1 because rowcount counts the rows already written.
            // Spans covers column 1 through excelColumns + 2, so it includes the summary cell at
            // the far end.
            Row excelRow = new Row() { RowIndex = (UInt32Value)(uint)(rowcount + 1), Spans = new ListValue<StringValue>() { InnerText = string.Format("1:{0}", excelColumns + 2) }, StyleIndex = 5, CustomFormat = true, Height = rowHeight, CustomHeight = true, DyDescent = 0.25 };

            //render group data columns
            uint styleid = (uint)(groupLevel == 1 ? 59 : 62);
            // The leading cell stays empty and its style follows the level: 59 for level 1 and 62
            // for any other level.
            Cell excelCell = new Cell() { CellReference = string.Format("A{0}", rowcount + 1), StyleIndex = styleid };
            excelRow.Append(
                    excelCell
                );
            
            for (int j = 0; j < report.CurrentDesign.Columns.Count; j++)
            {
                ReportDesignColumn column = report.CurrentDesign.Columns[j];
                // Cells are read by design-column index, so each row is expected to carry one cell
                // per design column, in the same order.
                ReportCell cell = row.Cells[j];
                uint columnStyle = 59;
                // Alignment picks a style within the level's set. An unlisted alignment, or a
                // level other than 1 or 2, keeps the default 59.
                switch (groupLevel)
                {
                    case 1:
                        switch (column.Alignment)
                        { 
                            case "left":
                                columnStyle = 59;
                                break;
                            case "right":
                                columnStyle = 60;
                                break;
                            case "center":
                                columnStyle = 61;
                                break;
                        }
                        break;
                    case 2:
                        switch (column.Alignment)
                        {
                            case "left":
                                columnStyle = 62;
                                break;
                            case "right":
                                columnStyle = 63;
                                break;
                            case "center":
                                columnStyle = 64;
                                break;
                        }
                        break;
                }

                // The cell sits at the current startColumn, which advances by each column's Width.
                // A column of Width 3 placed at position 2 leaves the next column at position 5.
                excelCell = new Cell() { CellReference = (startColumn).Number2Alphabet() + (rowcount + 1).ToString(), DataType = CellValues.String, StyleIndex = columnStyle };

                excelCell.Append(
                    new CellValue(cell.Display)
                );
                excelRow.Append(
                        excelCell
                    );

                // Text width is estimated for bold 8-point Arial and compared against 11 units per
                // spanned column.
                double lineWidth = cell.Display.GetWidth("Arial", 8, true);
                if (lineWidth > 11 * column.Width)
                {
                    // Whenever the outer test passes, neededHeight is at least two rows' worth, so
                    // the inner test always succeeds. For example, Width 2 gives a limit of 22,
                    // and a text width of 50 gives (2 + 1) * 20 = 60.
                    double neededHeight = ((int)(lineWidth / (11 * column.Width)) + 1) * rowHeight;
                    if (neededHeight > rowHeight)
                    {
                        // The height is fixed at 1.5 times 20, that is 30, however many lines the
                        // text would need.
                        excelRow.Height = rowHeight * 1.5;
                        excelRow.CustomHeight = true;
                    }
                }
                //render merged group data column
                if (column.Width > 1)
                {
                    //create empty cells for columnspan

                    for (int k = startColumn + 1; k < startColumn + column.Width; k++)
                    {
                        // Filler cells cover the rest of the span, so cells stay in ascending
                        // column order within the row, as the sheet format expects. With
                        // startColumn 2 and Width 3 they land in columns 3 and 4.
                        excelCell = new Cell() { CellReference = k.Number2Alphabet() + (rowcount + 1).ToString(), StyleIndex = styleid };
                        excelRow.Append(
                                excelCell
                            );
                    }

                    //set merged cell
                    MergeCell mergedCell = new MergeCell() { Reference = startColumn.Number2Alphabet() + (rowcount + 1).ToString() + ":" + (startColumn + column.Width - 1).Number2Alphabet() + (rowcount + 1).ToString() };
                    // The merge range runs from startColumn to startColumn + Width - 1 on the same
                    // row, which is columns 2 to 4 in that example.
                    mergedCells.Add(mergedCell);
                }
                startColumn += column.Width;
            }
            // Pads narrow reports out to thirteen columns. With reportColumns 10, three styled
            // blank cells are added before the summary cell.
            if (reportColumns < 13)
            {
                for (int i = 0; i < (13 - reportColumns); i++)
                {
                    excelCell = new Cell() { CellReference = string.Format("{0}{1}", startColumn.Number2Alphabet(), rowcount + 1), StyleIndex = styleid, DataType = CellValues.String };
                    startColumn += 1;
                    excelRow.Append(
                            excelCell
                        );
                }
            }
            
            //render group summary column
            excelCell = new Cell() { CellReference = string.Format("{0}{1}", ((int)excelColumns+2).Number2Alphabet(), rowcount + 1), StyleIndex = styleid };
            // The summary cell at column excelColumns + 2 closes the row and is left empty.
            excelRow.Append(
                    excelCell
                );

            // rowcount must advance before recursing or writing data rows, so that children land
            // on the rows that follow this header.
            rowcount = rowcount + 1;
            excelSheet.Append(
                excelRow
            );
            // startRow is reassigned here only to hand the new count down to the calls below.
            startRow = rowcount;
            // Subgroups take the place of data rows. A group that has subgroups returns after
            // rendering them, and its own Rows are not written.
            if (group.Groups != null && group.Groups.Count > 0)
            {
                for (int i = 0; i < group.Groups.Count; i++)
                {
                    // Every nested call passes level 2, so groups below the second level reuse the
                    // level-2 styles.
                    CreateGroupRows(excelSheet, 2, group.Groups[i], startRow, excelColumns, mergedCells, i + 1, reportColumns);
                }
                return;
            }
            // Reached only for a group whose Groups is null or empty.
            CreateDataRows(excelSheet, group.Rows, startRow, excelColumns, mergedCells);
        }

        /// <summary>
        /// Writes one sheet row per report row at a fixed height of 15 points, with no padding
        /// cells and no summary cell. An empty list writes nothing and leaves rowcount unchanged.
        /// </summary>
        private void CreateDataRows(SheetData excelSheet, List<ReportRow> rows, int startRow, uint excelColumns, List<MergeCell> mergedCells)
        {
            // i counts from 1, so each row is read at index i - 1.
            for (int i = 1; i <= rows.Count; i++)
            {
                int startColumn = 2;
                ReportRow row = rows[i - 1];
                Row excelRow = new Row() { RowIndex = (UInt32Value)(uint)(rowcount + 1), Spans = new ListValue<StringValue>() { InnerText = string.Format("1:{0}", excelColumns + 2) }, StyleIndex = 5, CustomFormat = true, Height = 15.0D, CustomHeight = true, DyDescent = 0.25 };
                for (int j = 0; j < report.CurrentDesign.Columns.Count; j++)
                {
                    ReportDesignColumn column = report.CurrentDesign.Columns[j];
                    ReportCell cell = row.Cells[j];

                    Cell excelCell = new Cell() { CellReference = startColumn.Number2Alphabet() + (rowcount + 1).ToString(), DataType = CellValues.String, StyleIndex = 6 };

                    // Data cells default to style 6. Center maps to 37 and right maps to 38, while
                    // left or any other value keeps 6.
                    switch (column.Alignment)
                    {
                        case "center":
                            excelCell.StyleIndex = 37;
                            break;
                        case "right":
                            excelCell.StyleIndex = 38;
                            break;
                    }

                    excelCell.Append(
                        new CellValue(cell.Display)
                    );
                    excelRow.Append(
                            excelCell
                        );

                    // Unlike in group rows, the width estimate here uses non-bold text.
                    double lineWidth = cell.Display.GetWidth("Arial", 8, false);
                    if (lineWidth > 11 * column.Width)
                    {
                        // As in group rows, a passing outer test always yields at least 30. Any
                        // overflow therefore sets the row to 30, regardless of how many lines the
                        // text would need.
                        double neededHeight = ((int)(lineWidth / (11 * column.Width)) + 1) * 15;
                        if (neededHeight > 15)
                        {
                            excelRow.Height = 15 * 2;
                            excelRow.CustomHeight = true;
                        }
                    }
                    //render merged group data column
                    if (column.Width > 1)
                    {
                        //create empty cells for columnspan

                        for (int k = startColumn + 1; k < startColumn + column.Width; k++)
                        {
                            // Filler cells use style 6 even when the value cell is centered or
                            // right-aligned.
                            excelCell = new Cell() { CellReference = k.Number2Alphabet() + (rowcount + 1).ToString(), StyleIndex = 6 };
                            excelRow.Append(
                                    excelCell
                                );
                        }

                        //set merged cell
                        MergeCell mergedCell = new MergeCell() { Reference = startColumn.Number2Alphabet() + (rowcount + 1).ToString() + ":" + (startColumn + column.Width - 1).Number2Alphabet() + (rowcount + 1).ToString() };
                        mergedCells.Add(mergedCell);
                    }
                    startColumn += column.Width;
                }


                // Incrementing after each row keeps the next row's index one higher than this one.
                rowcount = rowcount + 1;
                excelSheet.Append(
                    excelRow
                );
            }


        }



        // Generates content of the specified part.
        private void GenerateDrawingsPart1Content(DrawingsPart drawingsPart1)
        {
            // Builds a spreadsheet drawing that holds a single picture. The namespace declarations
            // give the xdr and a prefixes to the serialized XML.
            DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing worksheetDrawing1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing();
            worksheetDrawing1.AddNamespaceDeclaration("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
            worksheetDrawing1.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // EditAs OneCell lets the picture move with its anchor cell without being resized when
            // columns or rows change.
            DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor twoCellAnchor1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor() { EditAs = DocumentFormat.OpenXml.Drawing.Spreadsheet.EditAsValues.OneCell };

            // Marker column and row ids are zero-based, so column 12, row 0 is the thirteenth
            // column of the first row. The offsets are in EMUs.
            DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker fromMarker1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker();
            DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId columnId1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId();
            columnId1.Text = "12";
            DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset columnOffset1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset();
            columnOffset1.Text = "564734";
            DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId rowId1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId();
            rowId1.Text = "0";
            DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset rowOffset1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset();
            rowOffset1.Text = "6589";

            fromMarker1.Append(columnId1);
            fromMarker1.Append(columnOffset1);
            fromMarker1.Append(rowId1);
            fromMarker1.Append(rowOffset1);

            // The picture ends in the next column on the same first row, lower within that row by
            // its row offset.
            DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker toMarker1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker();
            DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId columnId2 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId();
            columnId2.Text = "13";
            DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset columnOffset2 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset();
            columnOffset2.Text = "683718";
            DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId rowId2 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId();
            rowId2.Text = "0";
            DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset rowOffset2 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset();
            rowOffset2.Text = "382633";

            toMarker1.Append(columnId2);
            toMarker1.Append(columnOffset2);
            toMarker1.Append(rowId2);
            toMarker1.Append(rowOffset2);

            DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture picture1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture();

            DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties nonVisualPictureProperties1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties();
            // Id 4 and the name identify this shape within the drawing.
            DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties nonVisualDrawingProperties1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties() { Id = (UInt32Value)4U, Name = "Picture 3" };

            DocumentFormat.OpenXml.Drawing.NonVisualDrawingPropertiesExtensionList nonVisualDrawingPropertiesExtensionList1 = new DocumentFormat.OpenXml.Drawing.NonVisualDrawingPropertiesExtensionList();

            DocumentFormat.OpenXml.Drawing.NonVisualDrawingPropertiesExtension nonVisualDrawingPropertiesExtension1 = new DocumentFormat.OpenXml.Drawing.NonVisualDrawingPropertiesExtension() { Uri = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}" };
            OpenXmlUnknownElement openXmlUnknownElement1 = drawingsPart1.CreateUnknownElement("<a16:creationId xmlns:a16=\"http://schemas.microsoft.com/office/drawing/2014/main\" id=\"{9C5A72A7-7C1D-4A13-A11D-2B938254A4EE}\" />");

            nonVisualDrawingPropertiesExtension1.Append(openXmlUnknownElement1);

            nonVisualDrawingPropertiesExtensionList1.Append(nonVisualDrawingPropertiesExtension1);

            nonVisualDrawingProperties1.Append(nonVisualDrawingPropertiesExtensionList1);

            DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties nonVisualPictureDrawingProperties1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties();
            // NoChangeAspect keeps the image's proportions when it is resized in the sheet.
            DocumentFormat.OpenXml.Drawing.PictureLocks pictureLocks1 = new DocumentFormat.OpenXml.Drawing.PictureLocks() { NoChangeAspect = true };

            nonVisualPictureDrawingProperties1.Append(pictureLocks1);

            nonVisualPictureProperties1.Append(nonVisualDrawingProperties1);
            nonVisualPictureProperties1.Append(nonVisualPictureDrawingProperties1);

            DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill blipFill1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill();

            // rId1 must equal the relationship id under which the image part is attached to this
            // drawings part, or the picture has no image to show.
            DocumentFormat.OpenXml.Drawing.Blip blip1 = new DocumentFormat.OpenXml.Drawing.Blip() { Embed = "rId1" };
            blip1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");

            DocumentFormat.OpenXml.Drawing.BlipExtensionList blipExtensionList1 = new DocumentFormat.OpenXml.Drawing.BlipExtensionList();

            DocumentFormat.OpenXml.Drawing.BlipExtension blipExtension1 = new DocumentFormat.OpenXml.Drawing.BlipExtension() { Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}" };
            DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi useLocalDpi1 = new DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi() { Val = false };
            useLocalDpi1.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main");

            blipExtension1.Append(useLocalDpi1);

            blipExtensionList1.Append(blipExtension1);

            blip1.Append(blipExtensionList1);
            // Stretch with an empty fill rectangle scales the image to fill the whole shape.
            DocumentFormat.OpenXml.Drawing.Stretch stretch1 = new DocumentFormat.OpenXml.Drawing.Stretch();
            DocumentFormat.OpenXml.Drawing.FillRectangle fillRectangle1 = new DocumentFormat.OpenXml.Drawing.FillRectangle();

            stretch1.Append(fillRectangle1);

            blipFill1.Append(blip1);
            blipFill1.Append(stretch1);

            DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties shapeProperties1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties();

            DocumentFormat.OpenXml.Drawing.Transform2D transform2D1 = new DocumentFormat.OpenXml.Drawing.Transform2D();
            // Offset and extents are in EMUs. The Y offset equals the from marker's row offset of
            // 6589.
            DocumentFormat.OpenXml.Drawing.Offset offset1 = new DocumentFormat.OpenXml.Drawing.Offset() { X = 8289509L, Y = 6589L };
            DocumentFormat.OpenXml.Drawing.Extents extents1 = new DocumentFormat.OpenXml.Drawing.Extents() { Cx = 814309L, Cy = 376044L };

            transform2D1.Append(offset1);
            transform2D1.Append(extents1);

            DocumentFormat.OpenXml.Drawing.PresetGeometry presetGeometry1 = new DocumentFormat.OpenXml.Drawing.PresetGeometry() { Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle };
            DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValueList1 = new DocumentFormat.OpenXml.Drawing.AdjustValueList();

            presetGeometry1.Append(adjustValueList1);

            shapeProperties1.Append(transform2D1);
            shapeProperties1.Append(presetGeometry1);

            picture1.Append(nonVisualPictureProperties1);
            picture1.Append(blipFill1);
            picture1.Append(shapeProperties1);
            DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData clientData1 = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData();

            twoCellAnchor1.Append(fromMarker1);
            twoCellAnchor1.Append(toMarker1);
            twoCellAnchor1.Append(picture1);
            twoCellAnchor1.Append(clientData1);

            worksheetDrawing1.Append(twoCellAnchor1);

            // Assigning WorksheetDrawing makes this tree the root element of the drawings part.
            drawingsPart1.WorksheetDrawing = worksheetDrawing1;
        }

        // Generates content of the specified part.
        private void GenerateImagePart1Content(ImagePart imagePart1)
        {
            Stream data;

            //Logo
            if (ReportLogo != null)
            {
                // When a logo stream is supplied, it is used in place of the embedded default
                // image.
                data = ReportLogo;
            }
            else
            {
                // Fallback: the default image bytes from imagePart1Data, opened through
                // GetBinaryDataStream.
                data = GetBinaryDataStream(imagePart1Data);
            }
            
            // FeedData copies the stream's data into the image part.
            imagePart1.FeedData(data);
            // The stream is closed in both branches, including the caller's ReportLogo, so that
            // stream cannot be read again after this call.
            data.Close();
        }

        // Generates content of the specified part.
        private void GenerateSpreadsheetPrinterSettingsPart1Content(SpreadsheetPrinterSettingsPart spreadsheetPrinterSettingsPart1)
        {
            // The printer settings are copied unchanged from the embedded bytes in
            // spreadsheetPrinterSettingsPart1Data, and the stream is closed once they are fed.
            Stream data = GetBinaryDataStream(spreadsheetPrinterSettingsPart1Data);
            spreadsheetPrinterSettingsPart1.FeedData(data);
            data.Close();
        }
    }
}
