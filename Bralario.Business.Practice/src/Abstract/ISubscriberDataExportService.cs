using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Builds an organisation's data export as zip files and an Excel listing of what was exported
    /// and what failed.
    /// </summary>
    public interface ISubscriberDataExportService
    {
        /// <summary>
        /// Generates all the zip files for all the entities that require it including excel count file and return failed requests  
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="fileName"></param>
        /// <param name="exportErrorCount"></param>
        /// <returns></returns>
        FileDetails GenerateExportData(long organisationId, string fileName, ref int exportErrorCount);

        /// <summary>
        /// Generate Excel file containing the listing of all the files exported 
        /// as well as the failed file export counts
        /// </summary>
        /// <param name="organisationId"></param>
        void GetExportLink(long organisationId);
        /// <summary>
        /// Returns the bytes of the Excel listing for the organisation, stored under the given file
        /// name.
        /// </summary>
        byte[] GetExcelExportData(long organisationId, string fileName);
        string GetExcelExportFileName(long organisationId);
    }
}
