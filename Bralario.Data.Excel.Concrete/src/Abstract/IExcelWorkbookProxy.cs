using System.Collections.Generic;
using System.Data;
using System.IO;
using Bralario.Data.Excel.Entities;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Data.Excel.Abstract
{
    /// <summary>
    /// Builds spreadsheet workbooks from tables and report results. Failures come back in
    /// ExcelResponse.Result and Message rather than as exceptions.
    /// </summary>
    public interface IExcelWorkbookProxy
    {
        ExcelResponse ExportDataTo(DataTable data, string sheetname);
        ExcelResponse ExportData(DataTable data, string warningMessage = null);
        ExcelResponse ExportDataTables(List<DataTable> datas);
        ExcelResponse ExportLandscapeReportResult(Report report, ReportResult result, MemoryStream reportLogo, WellKnownConstants.ReportPaperSize pageSize);
    }
}
