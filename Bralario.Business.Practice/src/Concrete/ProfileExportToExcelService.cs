/*
 * Builds an Excel workbook that holds one user's profile as a single-row table.
 * ExportProfileToExcel gets its tables from GenerateData. GenerateData loads the profile through
 * the identity service, flattens selected top-level, phone and address properties into a
 * DataTable, and shortens the column names. The tables then go to the workbook proxy, and only the
 * resulting workbook bytes are returned.
 */
using Bralario.Data.Excel.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Identity.Models;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public class ProfileExportToExcelService : IProfileExportToExcelService
    {
        private readonly IExcelWorkbookProxy _excelProxy;
        private readonly IUserIdentityService _userIdentityService;

        public ProfileExportToExcelService(IExcelWorkbookProxy excelProxy, IUserIdentityService userIdentityService)
        {
            _excelProxy = excelProxy;
            _userIdentityService = userIdentityService;
        }

        /// <summary>
        /// Produces a single table with one row, and the returned list holds only that table.
        /// </summary>
        private IList<DataTable> GenerateData(string tableName, string userName)
        {
            var tables = new List<DataTable>();

            var profile = new List<SynergyUser>();

            var userProfile = _userIdentityService.GetUserProfile(userName);

            profile.Add(userProfile);

            // Dotted paths reach into nested objects. The indexing below shows that the resulting
            // columns are named with the dot replaced by a space, as in "Phones Mobile".
            var userProfileTable = profile.ToDataTable(new List<string>
            {
                "FirstName",
                "LastName",
                "Description",
                "Phones.Mobile",
                "Phones.Phone",
                "Address.Address1",
                "Address.Address2",
                "Address.Town",
                "Address.State",
                "Address.ZipCode",
                "Address.Country",
                "Address.Latitude",
                "Address.Longitude",
                "TimeZoneId",
                "CultureId"
            });

            // Each rename drops the object prefix, so "Address Town" becomes "Town", while the
            // first three and last two keep their names. The column indexer returns null for an
            // unknown name, so any name here that ToDataTable did not produce throws
            // NullReferenceException.
            userProfileTable.Columns["FirstName"].ColumnName = "FirstName";
            userProfileTable.Columns["LastName"].ColumnName = "LastName";
            userProfileTable.Columns["Description"].ColumnName = "Description";
            userProfileTable.Columns["Phones Mobile"].ColumnName = "Mobile";
            userProfileTable.Columns["Phones Phone"].ColumnName = "Phone";
            userProfileTable.Columns["Address Address1"].ColumnName = "Address1";
            userProfileTable.Columns["Address Address2"].ColumnName = "Address2";
            userProfileTable.Columns["Address Town"].ColumnName = "Town";
            userProfileTable.Columns["Address State"].ColumnName = "State";
            userProfileTable.Columns["Address ZipCode"].ColumnName = "ZipCode";
            userProfileTable.Columns["Address Country"].ColumnName = "Country";
            userProfileTable.Columns["Address Latitude"].ColumnName = "Latitude";
            userProfileTable.Columns["Address Longitude"].ColumnName = "Longitude";
            userProfileTable.Columns["TimeZoneId"].ColumnName = "TimeZoneId";
            userProfileTable.Columns["CultureId"].ColumnName = "CultureId";

            userProfileTable.TableName = tableName;

            // For a single profile the logged row count is 1.
            TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", userProfileTable.Rows.Count,
                userProfileTable.TableName));
            tables.Add(userProfileTable);

            return tables;
        }

        public byte[] ExportProfileToExcel(string tableName, string userName)
        {
            var results = new List<DataTable>();

            var datatables = GenerateData("Profile", userName);

            // The proxy receives the tables in the order GenerateData returned them.
            foreach (var datatable in datatables)
            {
                results.Add(datatable);
            }

            var workbook = _excelProxy.ExportDataTables(results);

            // Only the byte content of the proxy's result reaches the caller.
            return workbook.Workbook;
        }
    }
}
