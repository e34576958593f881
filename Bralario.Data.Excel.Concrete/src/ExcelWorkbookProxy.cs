/*
 * Builds Excel workbook packages from DataTables and report objects, and reads worksheets back
 * into DataTables, using the Open XML SDK. Each export method gives a workbook builder its data.
 * It then gathers every distinct text the builder will write (column captions, string cell values
 * and, for boolean columns in most exports, TRUE and FALSE) into the builder's StandardStrings
 * before asking it for the package. Import comes in two forms. ReadExcel streams the sheet and
 * takes the first row with cells as headers, while ImportDataTable looks each cell up by its
 * reference in the loaded sheet. Most public methods catch exceptions and report them through
 * ExcelResponse.Result and Message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Bralario.Data.Excel.Abstract;
using Bralario.Data.Excel.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Bralario.Models;

namespace Bralario.Data.Excel.Concrete
{
    /// <summary>
    /// The class has no fields, so each call builds its own workbook or document and an instance
    /// keeps nothing between calls.
    /// </summary>
    public class ExcelWorkbookProxy : IExcelWorkbookProxy
    {
        /// <summary>
        /// Works like ExportData without a warning, except that the caller chooses the sheet name.
        /// The builder gets the table and name before the shared texts are gathered.
        /// </summary>
        public ExcelResponse ExportDataTo(DataTable data, string sheetname)
        {
            ExcelResponse response = new ExcelResponse();
            try
            {
                //create workbook
                WorkbookWithData workbook = new WorkbookWithData();
                workbook.SheetName = sheetname;
                workbook.Data = data;
                //add standard and shared strings
                foreach (DataColumn column in data.Columns)
                {
                    // Texts are taken from Caption, not ColumnName. The Contains check keeps each
                    // text once in StandardStrings, so a caption equal to some cell value is
                    // stored only once.
                    if (!workbook.StandardStrings.Contains(column.Caption))
                    {
                        workbook.StandardStrings.Add(column.Caption);
                    }

                    // The type is compared by its full name, so only columns typed exactly as
                    // string have their row values gathered, one entry per distinct text.
                    if (column.DataType.ToString() == "System.String")
                    {
                        foreach (DataRow row in data.Rows)
                        {
                            if (!workbook.StandardStrings.Contains(row.StringValue(column.ColumnName)))
                            {
                                workbook.StandardStrings.Add(row.StringValue(column.ColumnName));
                            }
                        }
                    }
                    else if (column.DataType.ToString() == "System.Bool" || column.DataType.ToString() == "System.Boolean")
                    {
                        // A boolean column adds the two fixed texts TRUE and FALSE rather than
                        // anything taken from its rows.
                        if (!workbook.StandardStrings.Contains("TRUE"))
                        {
                            workbook.StandardStrings.Add("TRUE");
                        }

                        if (!workbook.StandardStrings.Contains("FALSE"))
                        {
                            workbook.StandardStrings.Add("FALSE");
                        }
                    }
                }

                // CreatePackage runs only after StandardStrings is complete. An exception from it
                // puts its text in Message with Result false, and Workbook stays unset.
                response.Workbook = workbook.CreatePackage();
                response.Result = true;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;
        }

        /// <summary>
        /// The sheet is always named Data. A non-null warningMessage, even an empty string, turns
        /// on the builder's warning and goes into StandardStrings ahead of every column text. Null
        /// leaves the builder's warning settings as they are.
        /// </summary>
        public ExcelResponse ExportData(DataTable data, string warningMessage = null)
        {
            ExcelResponse response = new ExcelResponse();
            try
            {
                //create workbook
                WorkbookWithData workbook = new WorkbookWithData();
                workbook.SheetName = "Data";
                workbook.Data = data;
                if (warningMessage != null)
                {
                    workbook.HasWarning = true;
                    workbook.WarningMessage = warningMessage;
                    if (!workbook.StandardStrings.Contains(warningMessage))
                    {
                        workbook.StandardStrings.Add(warningMessage);
                    }
                }
                //add standard and shared strings
                foreach (DataColumn column in data.Columns)
                {
                    if (!workbook.StandardStrings.Contains(column.Caption))
                    {
                        workbook.StandardStrings.Add(column.Caption);
                    }

                    if (column.DataType.ToString() == "System.String")
                    {
                        foreach (DataRow row in data.Rows)
                        {
                            if (!workbook.StandardStrings.Contains(row.StringValue(column.ColumnName)))
                            {
                                workbook.StandardStrings.Add(row.StringValue(column.ColumnName));
                            }
                        }
                    }
                    else if (column.DataType.ToString() == "System.Bool" || column.DataType.ToString() == "System.Boolean")
                    {
                        if (!workbook.StandardStrings.Contains("TRUE"))
                        {
                            workbook.StandardStrings.Add("TRUE");
                        }

                        if (!workbook.StandardStrings.Contains("FALSE"))
                        {
                            workbook.StandardStrings.Add("FALSE");
                        }
                    }
                }

                response.Workbook = workbook.CreatePackage();
                response.Result = true;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;
        }

        /// <summary>
        /// All tables feed one builder with a single StandardStrings list, so a text found in
        /// several tables is stored once. Only the name Data1 is set here. An empty list still
        /// reaches CreatePackageForMultipleTables.
        /// </summary>
        public ExcelResponse ExportDataTables(List<DataTable> datas)
        {
            ExcelResponse response = new ExcelResponse();
            try
            {
                //create workbook
                WorkbookWithMultipleDataTable workbook = new WorkbookWithMultipleDataTable();
                workbook.SheetName = "Data1";
                // ToArray copies the list of table references, so adding tables to datas after
                // this line does not change the workbook.
                workbook.DataTables = datas.ToArray();
                foreach (DataTable data in datas)
                {
                    //add standard and shared strings
                    foreach (DataColumn column in data.Columns)
                    {
                        if (!workbook.StandardStrings.Contains(column.Caption))
                        {
                            workbook.StandardStrings.Add(column.Caption);
                        }

                        if (column.DataType.ToString() == "System.String")
                        {
                            foreach (DataRow row in data.Rows)
                            {
                                if (!workbook.StandardStrings.Contains(row.StringValue(column.ColumnName)))
                                {
                                    workbook.StandardStrings.Add(row.StringValue(column.ColumnName));
                                }
                            }
                        }
                        else if (column.DataType.ToString() == "System.Bool" || column.DataType.ToString() == "System.Boolean")
                        {
                            if (!workbook.StandardStrings.Contains("TRUE"))
                            {
                                workbook.StandardStrings.Add("TRUE");
                            }

                            if (!workbook.StandardStrings.Contains("FALSE"))
                            {
                                workbook.StandardStrings.Add("FALSE");
                            }
                        }
                    }
                }

                response.Workbook = workbook.CreatePackageForMultipleTables();
                response.Result = true;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;
        }

        /// <summary>
        /// Only captions and string column values are gathered here. Boolean columns add no TRUE or
        /// FALSE texts, unlike the other export methods.
        /// </summary>
        public ExcelResponse ExportDataWithPivot(DataTable data, string[] xaxis, string[] yaxis)
        {
            ExcelResponse response = new ExcelResponse();
            try
            {
                //create workbook
                WorkbookWithPivot workbook = new WorkbookWithPivot();
                workbook.SheetName = "Data";
                workbook.Data = data;
                //add standard and shared strings
                foreach (DataColumn column in data.Columns)
                {
                    if (!workbook.StandardStrings.Contains(column.Caption))
                    {
                        workbook.StandardStrings.Add(column.Caption);
                    }

                    if (column.DataType.ToString() == "System.String")
                    {
                        foreach (DataRow row in data.Rows)
                        {
                            if (!workbook.StandardStrings.Contains(row.StringValue(column.ColumnName)))
                            {
                                workbook.StandardStrings.Add(row.StringValue(column.ColumnName));
                            }
                        }
                    }
                }

                response.Workbook = workbook.CreatePackage();
                response.Result = true;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;
        }

        /// <summary>
        /// Result starts true and only a failure path sets it false, so a successful ReadExcel has
        /// only to fill Table. Columns named in columnNamesWithDateValues are matched by header
        /// text, and their serial numbers are turned into day/month/year text.
        /// </summary>
        public ExcelResponse ImportDataTableFast(byte[] excelWorkbook, string sheetName, List<string> columnNamesWithDateValues = null)
        {
            ExcelResponse response = new ExcelResponse();
            response.Table = new DataTable();
            response.Result = true;
            try
            {
                using (MemoryStream mem = new MemoryStream())
                {
                    // The workbook bytes are copied into a memory stream so that the package can
                    // be opened read-only from memory.
                    mem.Write(excelWorkbook, 0, excelWorkbook.Length);

                    ReadExcel(mem, sheetName, columnNamesWithDateValues, response);
                }
            }
            catch (OpenXmlPackageException ex)
            {
                // Only a package error whose text mentions Invalid Hyperlink gets a second
                // attempt. Any other package error is logged and returned as a failure.
                if (ex.ToString().Contains("Invalid Hyperlink"))
                {
                    byte[] fixedBytes;
                    //1. Validting and Correcting Uri
                    using (MemoryStream firstBytesStream = new MemoryStream())
                    {
                        firstBytesStream.Write(excelWorkbook, 0, excelWorkbook.Length);
                        // The callback removes every mailto: occurrence from the URI text it is
                        // handed and returns the rest. The bytes are read back from the same
                        // stream afterwards, so the retry opens whatever FixInvalidUri leaves
                        // there. This call sits in the catch block with no try of its own, so an
                        // exception from it leaves the method instead of going into Message.
                        HandleInvalidUri.FixInvalidUri(firstBytesStream, brokenUri =>
                        {
                            brokenUri = brokenUri.Replace("mailto:", "");
                            return brokenUri;
                        });

                        fixedBytes = firstBytesStream.ToArray();
                    }

                    //2. Reading Excel File after Correcting Invalid Uri
                    using (MemoryStream fixedStream = new MemoryStream())
                    {
                        fixedStream.Write(fixedBytes, 0, fixedBytes.Length);

                        // ReadExcel replaces response.Table as it starts, so nothing from the
                        // failed first pass stays in the result.
                        try
                        {
                            ReadExcel(fixedStream, sheetName, columnNamesWithDateValues, response);
                        }
                        catch (Exception retryEx)
                        {
                            TraceLogger.LogException(retryEx);
                            response.Message = retryEx.Message;
                            response.Result = false;
                        }
                    }
                }
                else
                {
                    TraceLogger.LogException(ex);
                    response.Message = ex.Message;
                    response.Result = false;
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;
        }

        /// <summary>
        /// The first row that contains cells gives the column names, placed by column letter. Each later row
        /// is placed by the column letter of each cell, so a gap in a sparse row keeps the values
        /// in their columns. Cells to the right of the last header are dropped. Rows whose cells
        /// are all empty or whitespace are not added.
        /// </summary>
        private void ReadExcel(MemoryStream mem, string sheetName, List<string> columnNamesWithDateValues, ExcelResponse response)
        {
            // Open the document for reading.
            using (SpreadsheetDocument spreadSheetDocument = SpreadsheetDocument.Open(mem, false))
            {
                // Sheets are matched by exact name. A missing sheet here raises a plain English
                // message, not the localized one used by findSheetInWorkbook.
                Sheet theSheet = (from s in spreadSheetDocument.WorkbookPart.Workbook.Descendants<Sheet>()
                                  where s.Name == sheetName
                                  select s).FirstOrDefault();

                if (theSheet == null)
                {
                    string message = "Sheet " + sheetName + " not found.";
                    throw new Exception(message);
                }

                // Retrieve a reference to the workbook part.
                WorksheetPart wsPart = (WorksheetPart)(spreadSheetDocument.WorkbookPart.GetPartById(theSheet.Id));

                SheetData sheetData = wsPart.Worksheet.Elements<SheetData>().First();
                // OpenXmlReader walks the worksheet XML in document order without loading the
                // whole sheet. Rows are taken in file order and their row numbers are never read,
                // so rows numbered 2 and 5 with nothing between become consecutive table rows.
                OpenXmlReader oxr = OpenXmlReader.Create(wsPart);
                string cellText = "";

                // Parse the sheetdata
                response.Table = new DataTable();
                bool firstRow = true;
                // The pattern takes the leading letters of a reference, so AB12 gives AB.
                // GetColumnIndex then turns those letters into a one-based number.
                Regex re = new Regex("[A-Za-z]*", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                while (oxr.Read())
                {
                    //1. If the XML element type matches the 
                    //Row class type then we want to 
                    //process the Excel rows.
                    if (oxr.ElementType == typeof(Row))
                    {
                        bool rowIsBlank = true;
                        //2. Create a new DataRow object.
                        DataRow dataRow = response.Table.NewRow();

                        //3. Read the first column of the current
                        //row of the Excel spreadsheet. A row without cells
                        //has none: reading on would walk the next rows.
                        if (!oxr.ReadFirstChild())
                        {
                            continue;
                        }

                        //4.Loop for each column in the Excel spreadsheet.
                        do
                        {
                            //5.1 If the element type is a Worksheet.Cell (representing a column)
                            //then we want to process the Excel column.
                            if (oxr.ElementType == typeof(Cell))
                            {
                                //5.2 Create a cell instance from 
                                //the current Excel column (i.e. cell).
                                Cell cell = (Cell)oxr.LoadCurrentElement();

                                //5.3 Read the current Excel column's
                                //cell text.
                                cellText = GetCellValue(cell, spreadSheetDocument);

                                // Example: header cells sit at A1 and C1. A gives index 0 and
                                // becomes the first column. C gives index 2, so one default-named
                                // column is added first to keep C's text at position 2. A header
                                // text that appears twice makes Columns.Add throw, which fails the
                                // whole import.
                                if (firstRow)
                                {
                                    //5.4 If this is the first row store the Excel column(i.e. cell) text
                                    //as the column names in the DataRow.
                                    int headerIndex = GetColumnIndex(re.Match(cell.CellReference, 0).Value) - 1;
                                    while (response.Table.Columns.Count < headerIndex)
                                    {
                                        response.Table.Columns.Add();
                                    }
                                    response.Table.Columns.Add(cellText);
                                }
                                else
                                {
                                    //5.5 If not the first row then load the Excel column's text into the DataRow.
                                    if (!string.IsNullOrWhiteSpace(cellText))
                                    {
                                        rowIsBlank = false;
                                    }

                                    string columnLetter = re.Match(cell.CellReference, 0).Value;
                                    int columnIndex = GetColumnIndex(columnLetter) - 1;
                                    // Columns made by Columns.Add hold strings, so the cell text
                                    // is stored as it is.
                                    if (columnIndex < response.Table.Columns.Count)
                                    {
                                        string columnName = response.Table.Columns[columnIndex].ColumnName;
                                        //Check if the text should be converted to a date
                                        if (columnNamesWithDateValues != null && columnNamesWithDateValues.Contains(columnName))
                                        {
                                            //Convert the excel date format to user friendly date format
                                            cellText = ConvertToDateString(cellText);
                                        }
                                        dataRow[columnIndex] = cellText;
                                    }
                                }
                            }
                        }
                        while (oxr.ReadNextSibling()); //6 Go to the next Excel column.

                        // The header row itself never becomes a data row.
                        if (!firstRow && !rowIsBlank)
                        {
                            //7. Add the DataRow to the DataTable once all
                            //the cells have been read (i.e. reached last Excel column.
                            response.Table.Rows.Add(dataRow);
                        }
                        // The continue above skips this line. An empty row element before the
                        // header row therefore leaves firstRow set, and the next row with cells
                        // still supplies the headers.
                        firstRow = false; //Next read will not be the first row
                    }
                }
            }
        }

        /// <summary>
        /// Names come back in the order the Sheet elements appear, with no filter on visibility.
        /// There is no try block, so bytes that do not form a spreadsheet package make the
        /// exception reach the caller.
        /// </summary>
        public IList<string> GetAllSheetNames(byte[] excelWorkbook)
        {
            var sheets = new List<string>();
            using (MemoryStream mem = new MemoryStream())
            {
                mem.Write(excelWorkbook, 0, excelWorkbook.Length);
                using (SpreadsheetDocument spreadSheetDocument = SpreadsheetDocument.Open(mem, false))
                {
                    sheets.AddRange(spreadSheetDocument.WorkbookPart.Workbook.Descendants<Sheet>().Select(x => x.Name.Value).ToList());
                }
            }

            return sheets;
        }

        /// <summary>
        /// Reads by cell address rather than by streaming. The header letters from row 1 decide
        /// which columns are read. Every row from 2 to the last row found gets a table row, even
        /// when all its cells are empty. A Result column is appended unless a header already has
        /// that name, and it is left empty here.
        /// </summary>
        public ExcelResponse ImportDataTable(byte[] excelWorkbook, string sheetName)
        {
            ExcelResponse response = new ExcelResponse();
            response.Table = new DataTable();
            try
            {
                using (MemoryStream mem = new MemoryStream())
                {
                    mem.Write(excelWorkbook, 0, excelWorkbook.Length);
                    using (SpreadsheetDocument spreadSheetDocument = SpreadsheetDocument.Open(mem, false))
                    {
                        //Find the sheet
                        Sheet sheet = findSheetInWorkbook(spreadSheetDocument, sheetName);

                        //Find the header cells and setup the table based on the contents of the cells
                        List<KeyValuePair<string, string>> headerCells = findHeaderCells(spreadSheetDocument, sheet);
                        // Columns follow the order in which the header cells were met and are
                        // named by their text. Two headers with the same text make Add throw, and
                        // the import fails.
                        headerCells.ForEach(h => response.Table.Columns.Add(h.Value));
                        if (!response.Table.Columns.Contains("Result"))
                        {
                            response.Table.Columns.Add("Result");
                        }

                        //Find the last row
                        UInt32 lastRow = getLastRowExcludingHeader(spreadSheetDocument, sheet);

                        //Loop through the rows until the end
                        WorksheetPart worksheetPart = (WorksheetPart)(spreadSheetDocument.WorkbookPart.GetPartById(sheet.Id));
                        var sheetData = worksheetPart.Worksheet.Elements<SheetData>().First();
                        for (UInt32 rowIndex = 2; rowIndex <= lastRow; rowIndex++)
                        {
                            DataRow row = response.Table.NewRow();
                            headerCells.ForEach(h =>
                            {
                                // Example: header letter B and rowIndex 5 give B5. A cell missing
                                // from the sheet reads as an empty string.
                                string cellName = string.Format("{0}{1}", h.Key, rowIndex);

                                // Each lookup scans all of the sheet's cells, so the work grows
                                // with rows times headers times cells.
                                string cellValue = getCellValue(spreadSheetDocument, sheet, cellName, worksheetPart, sheetData);
                                // The value is stored under the header text, which is the name the
                                // column was given above.
                                row[h.Value] = cellValue;
                            });

                            response.Table.Rows.Add(row);
                        }

                        response.Result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;
        }

        /// <summary>
        /// Hands the report to the landscape template and returns the package it builds. A failure
        /// comes back as Message with Result false.
        /// </summary>
        public ExcelResponse ExportLandscapeReport(ExcelReport report)
        {
            ExcelResponse response = new ExcelResponse();
            try
            {
                ReportLandscapeTemplate template = new ReportLandscapeTemplate();
                template.reportData = report;
                response.Workbook = template.CreatePackage();
                response.Result = true;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;

        }

        /// <summary>
        /// The logo stream and page size go to the template as given. The stream is not disposed
        /// here, so it stays the caller's to manage.
        /// </summary>
        public ExcelResponse ExportLandscapeReportResult(Report report, ReportResult result, MemoryStream reportLogo, WellKnownConstants.ReportPaperSize pageSize)
        {
            ExcelResponse response = new ExcelResponse();
            try
            {
                ReportResultLandscapeTemplate template = new ReportResultLandscapeTemplate();
                template.report = report;
                template.reportData = result;
                template.ReportLogo = reportLogo;
                template.pageSize = pageSize;
                response.Workbook = template.CreatePackage();
                response.Result = true;
            }
            catch (Exception ex)
            {
                response.Message = ex.Message;
                response.Result = false;
            }
            return response;

        }

        /// <summary>
        /// Reads a cell's text according to its type. Shared strings come from the shared string
        /// table and booleans become TRUE or FALSE. Other explicit types use the stored value,
        /// falling back to the cell's InnerText when there is no CellValue, which is where inline
        /// string cells keep their text. Untyped cells use the stored value when it is non-empty,
        /// else an empty string.
        /// </summary>
        private string GetCellValue(Cell cell, SpreadsheetDocument spreadSheetDocument)
        {
            string value = string.Empty;

            if (cell.DataType != null && cell.DataType.HasValue && cell.DataType.Value == CellValues.SharedString)
            {
                //look up the shared string via it's index
                int ssid = cell.CellValue.InnerText.ToInt();
                SharedStringItem item = GetSharedStringItemById(spreadSheetDocument.WorkbookPart, ssid);
                if (item.Text == null)
                {
                    value = "";
                }

                // An item whose text is split into formatted runs has no single Text element, and
                // it reads as empty here.
                if (item == null || item.Text == null)
                {
                    value = string.Empty;
                }
                else
                {
                    value = item.Text.InnerText;
                }
            }
            else if (cell.DataType != null && cell.DataType.HasValue && cell.DataType.Value == CellValues.Boolean)
            {
                // Any stored value other than 1, including 0, reads as FALSE.
                value = cell.CellValue.InnerText == "1" ? "TRUE" : "FALSE";
            }
            else if (cell.DataType != null && cell.DataType.HasValue && cell.DataType.Value != CellValues.SharedString)
            {
                value = cell.CellValue != null ? cell.CellValue.InnerText : cell.InnerText;
            }
            else if (cell.CellValue != null && !string.IsNullOrEmpty(cell.CellValue.InnerText))
            {
                // Untyped cells count as numbers, so dates arrive as raw serial-number text with
                // no formatting applied.
                value = cell.CellValue.InnerText;
            }

            return value;
        }

        //Get the column index from the excel column(AA=27)
        private int GetColumnIndex(string columnName)
        {
            // Digits are stripped and the letters are read as base 26 with A as 1, rightmost
            // first. Example AB: B gives -1+2=1, then A adds 26 for 27, and the final +1 returns
            // 28. Lowercase letters are uppercased first. An empty name returns 0.
            string name = Regex.Replace(columnName.ToUpper(), @"[\d]", string.Empty);
            int number = -1;
            int pow = 1;
            for (int i = name.Length - 1; i >= 0; i--)
            {
                number += (name[i] - 'A' + 1) * pow;
                pow *= 26;
            }
            return number + 1;
        }

        //Find a sheet by name in a workbook
        private Sheet findSheetInWorkbook(SpreadsheetDocument spreadSheetDocument, string name)
        {
            // A missing sheet raises the localized message with the name filled in, which
            // ImportDataTable then puts into Message.
            Sheet theSheet = (from s in spreadSheetDocument.WorkbookPart.Workbook.Descendants<Sheet>()
                              where s.Name == name
                              select s).FirstOrDefault();

            if (theSheet == null)
            {
                throw new Exception(string.Format(Strings.SheetXYZNotFoundInTheExcelWorkbook, name));
            }

            // Retrieve a reference to the workbook part.
            WorksheetPart wsPart = (WorksheetPart)(spreadSheetDocument.WorkbookPart.GetPartById(theSheet.Id));

            if (wsPart.Worksheet.Elements<SheetData>().First() == null || wsPart == null)
            {
                throw new Exception("Workbook is not valid");
            }
            return theSheet;
        }

        //Find the header cells and setup the table based on the data
        private List<KeyValuePair<string, string>> findHeaderCells(SpreadsheetDocument spreadSheetDocument, Sheet sheet)
        {
            // Only row-1 cells holding shared strings count as headers. A numeric or boolean
            // header cell is skipped, and its column is never read.
            WorksheetPart worksheetPart = (WorksheetPart)spreadSheetDocument.WorkbookPart.GetPartById(sheet.Id);
            SheetData sheetData = worksheetPart.Worksheet.Elements<SheetData>().First();
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Every cell in the sheet is visited, not only the cells of row 1.
            sheetData.Descendants<Cell>().ToList().ForEach(c =>
            {
                if (c.DataType != null && c.DataType.HasValue && c.DataType.Value == CellValues.SharedString && GetRowIndex(c) == 1)
                {
                    //look up the shared string via it's index
                    int ssid = c.CellValue.InnerText.ToInt();
                    SharedStringItem item = GetSharedStringItemById(spreadSheetDocument.WorkbookPart, ssid);
                    // A plain item gives its Text. A formatted item falls back to InnerText, which
                    // joins the text of all its runs.
                    string text = item.Text != null ? item.Text.InnerText : item.InnerText;

                    // Keyed by column letters, so C1 gives C. A second cell with the same letters
                    // keeps the first cell's text.
                    if (!result.ContainsKey(GetColumnName(c)))
                    {
                        result.Add(GetColumnName(c), text);
                    }
                }
            });
            return result.ToList();
        }

        private UInt32 getLastRowExcludingHeader(SpreadsheetDocument spreadSheetDocument, Sheet sheet)
        {
            WorksheetPart worksheetPart = (WorksheetPart)spreadSheetDocument.WorkbookPart.GetPartById(sheet.Id);
            SheetData sheetData = worksheetPart.Worksheet.Elements<SheetData>().First();
            UInt32 result = 0;

            // The last row is the highest row number of any shared-string cell below row 1. Rows
            // holding only numbers, booleans or untyped cells after it are not counted. Example:
            // text in A7 and a number in A9 give 7.
            sheetData.Descendants<Cell>().ToList().ForEach(c =>
            {
                if (c.DataType != null && c.DataType.HasValue && c.DataType.Value == CellValues.SharedString && GetRowIndex(c) != 1 && GetRowIndex(c) > result)
                {
                    result = (UInt32)GetRowIndex(c);
                }
            });
            return result;
        }

        //Getting the value of a cell by coordinates(Row, Cell)
        private string getCellValue(SpreadsheetDocument spreadSheetDocument, Sheet sheet, string cellName, WorksheetPart worksheetPart = null, SheetData sheetData = null)
        {
            // Finds a cell by a reference such as B5 and reads it like GetCellValue, except that
            // explicit non-string types take CellValue directly. A reference with no matching cell
            // yields an empty string. So does any exception, such as a shared string index past
            // the end of the table.
            try
            {
                // The part and the sheet data are looked up only when the caller did not pass
                // them. ImportDataTable passes both, so they are not looked up again for every
                // cell.
                worksheetPart = worksheetPart == null ? (WorksheetPart)(spreadSheetDocument.WorkbookPart.GetPartById(sheet.Id)) : worksheetPart;
                sheetData = sheetData == null ? worksheetPart.Worksheet.Elements<SheetData>().First() : sheetData;

                // The comparison with the cell reference is exact and case-sensitive.
                var cell = sheetData.Descendants<Cell>().Where(c => c.CellReference == cellName).FirstOrDefault();
                if (cell != null)
                {
                    if (cell.DataType != null && cell.DataType.HasValue && cell.DataType.Value == CellValues.SharedString)
                    {
                        //look up the shared string via it's index
                        int ssid = cell.CellValue.InnerText.ToInt();
                        SharedStringItem item = GetSharedStringItemById(spreadSheetDocument.WorkbookPart, ssid);
                        if (item.Text == null)
                        {
                            return "";
                        }

                        return item.Text.InnerText;
                    }
                    else if (cell.DataType != null && cell.DataType.HasValue && cell.DataType.Value == CellValues.Boolean)
                    {
                        return cell.CellValue.InnerText == "1" ? "TRUE" : "FALSE";
                    }
                    else if (cell.DataType != null && cell.DataType.HasValue && cell.DataType.Value != CellValues.SharedString)
                    {
                        return cell.CellValue.InnerText;
                    }
                    else if (cell.CellValue != null && !string.IsNullOrEmpty(cell.CellValue.InnerText))
                    {
                        return cell.CellValue.InnerText;
                    }
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        //Retrieve string from the workbook shared string
        private SharedStringItem GetSharedStringItemById(WorkbookPart workbookPart, int id)
        {
            // ElementAt counts SharedStringItem children from zero, and an index past the end
            // throws ArgumentOutOfRangeException.
            return workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(id);
        }

        //Retrieve date time value from the workbook shared string
        private DateTimeItem GetDateTimeValueById(WorkbookPart workbookPart, int id)
        {
            // Picks the DateTimeItem child at position id of the shared string table, counting
            // from zero in the same way.
            return workbookPart.SharedStringTablePart.SharedStringTable.Elements<DateTimeItem>().ElementAt(id);
        }

        private string GetColumnName(Cell cell)
        {
            Regex regex = new Regex(@"[A-Za-z]+");
            // Returns the first run of letters in the cell reference, so AB12 gives AB.
            return regex.Match(cell.CellReference.Value.ToString()).Value;
        }

        private UInt32 GetRowIndex(Cell cell)
        {
            Regex regex = new Regex(@"\d+");
            // Returns the first run of digits as a number, so AB12 gives 12. A reference without
            // digits makes Parse throw.
            return UInt32.Parse(regex.Match(cell.CellReference.Value.ToString()).Value);
        }

        private string GetColumnPart(string cellReference)
        {
            Regex regex = new Regex(@"[A-Za-z]+");
            // Same as GetColumnName, but works on a raw reference string instead of a cell.
            return regex.Match(cellReference).Value;
        }

        private UInt32 GetRowPart(string cellReference)
        {
            Regex regex = new Regex(@"\d+");
            // Same as GetRowIndex, but works on a raw reference string, so a string without digits
            // also makes Parse throw.
            return UInt32.Parse(regex.Match(cellReference).Value);
        }

        /// <summary>
        /// Convert the excel date format to user friendly date format
        /// </summary>
        /// <param name="value">excel date format value</param>
        /// <returns>string formatted date</returns>
        private string ConvertToDateString(string value)
        {
            // Empty or whitespace text is returned unchanged, so blank date cells stay blank.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            try
            {
                // The text is parsed with the invariant culture, so the decimal separator is
                // always a period. The fraction, which holds the time of day, is dropped by the
                // format. The slash in the format stands for the current culture's date separator,
                // so the separator in the output can differ by culture.
                DateTime dt = DateTime.FromOADate(Double.Parse(value, CultureInfo.InvariantCulture));
                return dt.ToString("dd/MM/yyyy");
            }
            catch (Exception)
            {
                // Non-numeric text such as n/a, or a number outside the OLE date range, comes back
                // unchanged.
                return value;
            }
        }
    }

}
