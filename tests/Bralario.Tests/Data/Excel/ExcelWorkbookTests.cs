using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Bralario.Data.Excel.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

namespace Bralario.Tests.Data.Excel
{
    /// <summary>
    /// 008's workbooks, as 003's report, contact and staff exports call them, read back with
    /// DocumentFormat.OpenXml; and its import of a sheet into a table.
    /// </summary>
    public class ExcelWorkbookTests
    {
        /// <summary>The cells of a sheet by reference, shared strings resolved.</summary>
        private static Dictionary<string, Cell> Sheet(byte[] workbook, string name, out Func<Cell, string> text)
        {
            using (var document = SpreadsheetDocument.Open(new MemoryStream(workbook), false))
            {
                var part = document.WorkbookPart;
                var sheet = part.Workbook.Descendants<Sheet>().Single(s => s.Name == name);
                var strings = part.SharedStringTablePart?.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                text = c => c.CellValue == null ? null : c.DataType != null && c.DataType.Value == CellValues.SharedString ? strings[int.Parse(c.CellValue.Text)] : c.CellValue.Text;
                return ((WorksheetPart)part.GetPartById(sheet.Id)).Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value, c => (Cell)c.CloneNode(true));
            }
        }

        private static ReportRow Row(params object[] values)
        {
            return new ReportRow { Cells = values.Select(v => new ReportCell { Value = v, Display = Convert.ToString(v) }).ToList() };
        }

        private static List<ReportDesignColumn> Columns()
        {
            return new List<ReportDesignColumn>
            {
                new ReportDesignColumn { Header = "Project", Width = 2, Alignment = "left" },
                new ReportDesignColumn { Header = "Fee", Format = "CURRENCY", Width = 1, Alignment = "right" },
                new ReportDesignColumn { Header = "Due", Format = "DATE", Width = 1 },
            };
        }

        /// <summary>
        /// A report result exported to Excel, as ReportsService.ExcelReport does: the warning on
        /// top, the design's headers, then one row per result row, amounts as numbers and dates as
        /// date serials in the date style.
        /// </summary>
        [Fact]
        public void ReportResult_IsExportedWithWarningHeadersNumbersAndDates()
        {
            var result = new ReportResult { WarningMessage = "Only the first 2 rows are shown" };
            result.Data.Add(new ReportGroup { Rows = { Row("Harbour House", 1250.50m, new DateTime(2024, 3, 1)), Row("Mill Lane", null, "") } });
            var table = result.AsDataTable(Columns());

            var response = new ExcelWorkbookProxy().ExportData(table, result.WarningMessage);

            Assert.True(response.Result, response.Message);
            var cells = Sheet(response.Workbook, "Data", out var text);
            Assert.Equal("Only the first 2 rows are shown", text(cells["A1"]));
            Assert.Equal(new[] { "Project", "Fee", "Due" }, new[] { "A2", "B2", "C2" }.Select(r => text(cells[r])));
            Assert.Equal("Harbour House", text(cells["A3"]));
            Assert.Null(cells["B3"].DataType);
            Assert.Equal(1250.50m, decimal.Parse(text(cells["B3"]), System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(new DateTime(2024, 3, 1), DateTime.FromOADate(double.Parse(text(cells["C3"]), System.Globalization.CultureInfo.InvariantCulture)));
            Assert.Equal(2U, cells["C3"].StyleIndex.Value);
            Assert.Equal("0", text(cells["B4"]));
            Assert.False(cells.ContainsKey("C4"));
        }

        /// <summary>
        /// Several tables (the contacts and staff exports) become one sheet each, named by the
        /// table or "sheetN", headed by the caption or else the column name; a percentage column
        /// (whole percents) is written as a fraction in the percent style.
        /// </summary>
        [Fact]
        public void Tables_BecomeOneSheetEachNamedByTableOrPosition()
        {
            var contacts = new DataTable("Contacts");
            contacts.Columns.Add("Name");
            contacts.Columns.Add("Active", typeof(bool));
            contacts.Rows.Add("Ada", true);
            var staff = new DataTable();
            staff.Columns.Add("Hours", typeof(decimal)).Caption = "Hours worked";
            staff.Columns.Add("Utilisation", typeof(decimal)).ExtendedProperties.Add("IsPercentage", true);
            staff.Rows.Add(37.5m, 12.5m);

            var response = new ExcelWorkbookProxy().ExportDataTables(new List<DataTable> { contacts, staff });

            Assert.True(response.Result, response.Message);
            var first = Sheet(response.Workbook, "Contacts", out var text);
            Assert.Equal(new[] { "Name", "Active", "Ada" }, new[] { "A1", "B1", "A2" }.Select(r => text(first[r])));
            Assert.Equal("True", text(first["B2"]));
            var second = Sheet(response.Workbook, "sheet2", out text);
            Assert.Equal("Hours worked", text(second["A1"]));
            Assert.Equal("37.5", text(second["A2"]));
            Assert.Equal("0.125", text(second["B2"]));
            Assert.Equal(3U, second["B2"].StyleIndex.Value);
        }

        /// <summary>
        /// A sheet written by ExportDataTo reads back into a table: the first row gives the
        /// columns, a missing cell keeps the others in their columns, an empty row is dropped and
        /// the listed date columns come back as dd/MM/yyyy; an unknown sheet fails with a message.
        /// </summary>
        [Fact]
        public void ExportedSheet_IsImportedBackIntoATable()
        {
            var data = new DataTable();
            data.Columns.Add("Name");
            data.Columns.Add("Phone");
            data.Columns.Add("Since", typeof(DateTime));
            data.Rows.Add("Ada", null, new DateTime(2020, 1, 31));
            data.Rows.Add(null, null, null);
            data.Rows.Add("Bo", "0400 111 222", null);
            var proxy = new ExcelWorkbookProxy();
            var workbook = proxy.ExportDataTo(data, "Contacts").Workbook;

            var fast = proxy.ImportDataTableFast(workbook, "Contacts", new List<string> { "Since" });
            Assert.True(fast.Result, fast.Message);
            Assert.Equal(new[] { "Name", "Phone", "Since" }, fast.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Ada", DBNull.Value, "31/01/2020" }, fast.Table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Bo", "0400 111 222", DBNull.Value }, fast.Table.Rows[1].ItemArray);
            Assert.Equal(2, fast.Table.Rows.Count);

            var byAddress = proxy.ImportDataTable(workbook, "Contacts");
            Assert.True(byAddress.Result, byAddress.Message);
            Assert.Equal(new[] { "Name", "Phone", "Since", "Result" }, byAddress.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("0400 111 222", byAddress.Table.Rows[2]["Phone"]);

            var missing = proxy.ImportDataTableFast(workbook, "Staff");
            Assert.False(missing.Result);
            Assert.Equal("Sheet Staff not found.", missing.Message);
            Assert.Equal(new[] { "Contacts" }, proxy.GetAllSheetNames(workbook));
        }

        /// <summary>
        /// A sheet written by another program, with inline strings and a header row that leaves
        /// out an empty cell, reads with each value under the header of its own column.
        /// </summary>
        [Fact]
        public void SheetWithInlineStringsAndAHeaderGap_IsImportedByColumn()
        {
            Func<string, string, Cell> text = (reference, value) => new Cell(new InlineString(new Text(value))) { CellReference = reference, DataType = CellValues.InlineString };
            byte[] workbook;
            using (var stream = new MemoryStream())
            {
                using (var document = SpreadsheetDocument.Create(stream, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                {
                    var part = document.AddWorkbookPart();
                    part.Workbook = new Workbook(new Sheets());
                    var sheetPart = part.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = new Worksheet(new SheetData(
                        new Row(text("A1", "Name"), text("C1", "Since")) { RowIndex = 1 },
                        new Row(text("A2", "Ada"), new Cell(new CellValue("43861")) { CellReference = "C2" }) { RowIndex = 2 }));
                    part.Workbook.Sheets.Append(new Sheet { Id = part.GetIdOfPart(sheetPart), SheetId = 1, Name = "Contacts" });
                }
                workbook = stream.ToArray();
            }

            var fast = new ExcelWorkbookProxy().ImportDataTableFast(workbook, "Contacts", new List<string> { "Since" });

            Assert.True(fast.Result, fast.Message);
            Assert.Equal(3, fast.Table.Columns.Count);
            Assert.Equal("Ada", fast.Table.Rows.Cast<DataRow>().Single()["Name"]);
            Assert.Equal("31/01/2020", fast.Table.Rows[0]["Since"]);
        }

        /// <summary>
        /// The landscape report (turned into the PDF report): title, merged headers, a row per
        /// group and its rows, the totals and the filter line, on A3 when asked; a result with no
        /// data fails with a message instead of throwing.
        /// </summary>
        [Fact]
        public void LandscapeReport_HasTitleHeadersGroupsTotalsAndFilter()
        {
            var report = new Report { Title = "Fees by client", FilterDisplay = "Active projects", CurrentDesign = new ReportDesign { Columns = Columns() } };
            var result = new ReportResult();
            var group = new ReportGroup { Row = Row("Client: Acme", "", ""), Rows = { Row("Harbour House", "$1,250.50", "1/03/2024") } };
            result.Data.Add(new ReportGroup { Groups = { group }, HasTotals = true, Row = Row("Total", "$1,250.50", "") });
            var proxy = new ExcelWorkbookProxy();

            var response = proxy.ExportLandscapeReportResult(report, result, null, WellKnownConstants.ReportPaperSize.A3);

            Assert.True(response.Result, response.Message);
            var cells = Sheet(response.Workbook, "Report", out var text);
            Assert.Equal("Fees by client", text(cells["B1"]));
            Assert.Equal(new[] { "Project", "Fee", "Due" }, new[] { "B2", "D2", "E2" }.Select(r => text(cells[r])));
            Assert.Equal(new[] { "Client: Acme", "Harbour House", "$1,250.50" }, new[] { "B3", "B4", "D4" }.Select(r => text(cells[r])));
            Assert.Equal("$1,250.50", text(cells["D5"]));
            Assert.Equal("Filter: Active projects", text(cells["B6"]));
            using (var document = SpreadsheetDocument.Open(new MemoryStream(response.Workbook), false))
            {
                var sheet = document.WorkbookPart.WorksheetParts.Single().Worksheet;
                Assert.Equal(8U, sheet.GetFirstChild<PageSetup>().PaperSize.Value);
                Assert.Contains("B2:C2", sheet.Descendants<MergeCell>().Select(m => m.Reference.Value));
            }

            var empty = proxy.ExportLandscapeReportResult(report, new ReportResult(), null, WellKnownConstants.ReportPaperSize.Landscape_Unscaled);
            Assert.False(empty.Result);
            Assert.False(string.IsNullOrEmpty(empty.Message));
        }
    }
}
