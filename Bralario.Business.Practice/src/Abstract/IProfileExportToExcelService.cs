namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Exports a user's profile data as an Excel workbook.
    /// </summary>
    public interface IProfileExportToExcelService
    {
        byte[] ExportProfileToExcel(string tableName, string userName);
    }
}
