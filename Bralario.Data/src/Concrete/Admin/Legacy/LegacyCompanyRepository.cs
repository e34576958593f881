/*
 * Builds a Company profile from a legacy account database with three SQL queries against the
 * connection's schema: office details from the offices table, then a company logo and a report
 * logo from ApplicationImages. Each query has to return exactly one row to fill its part.
 * Otherwise that part stays empty, and the partly filled company is still returned.
 */
using System;
using System.Linq;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin;

namespace Bralario.Data.Concrete.Admin.Legacy
{
    public class LegacyCompanyRepository : BaseLegacyRepository, ILegacyCompanyRepository
    {
        public Company Get(AccountConnection connection)
        {
            var company = new Company();

            // The office counter starts at -1 and is replaced by the first value from
            // MultiOfficeIds when that list is non-empty, so only the first office is read.
            long temp = -1;
            var conIds = connection.MultiOfficeIds.ConvertToListOfLong();
            if (conIds != null && conIds.Count > 0)
            {
                temp = conIds.FirstOrDefault();
            }
            // The slug is wrapped in square brackets with every closing bracket doubled, so ab]c
            // becomes [ab]]c]; String.Format turns a null slug into an empty name.
            string query = String.Format("SELECT top 1 * FROM [{0}].offices WHERE offices.dCounter = {1} ORDER BY dCounter", String.Format("{0}", connection.Slug).Replace("]", "]]"), temp);

            var dataList = getSQLAsDataSet(query, connection.ConnectionString);
            // TOP 1 returns at most one row, so a null table or an empty result leaves every
            // office field unset.
            if (dataList != null && dataList.Rows.Count == 1)
            {
                var row = dataList.Rows[0];
                company.TradingAs = row.StringValue("dOperator");
                company.ACN = row.StringValue("dACN");
                company.ABN = row.StringValue("dABN");
                company.Phone = row.StringValue("dTel");
                company.Work = row.StringValue("dFax");
                company.Other = row.StringValue("dModem");
                company.Email = row.StringValue("dEmail");
                company.Website = row.StringValue("dWebsite");
                company.Address1 = row.StringValue("dAddr1");
                company.Address2 = row.StringValue("dAddr2");
                company.Town = row.StringValue("dTown");
                company.State = row.StringValue("dState");
                company.Postcode = row.StringValue("dPostCode");
            }

            // Logos are found by name in ApplicationImages; when several rows share a name, the
            // row with the lowest dCounter is used.
            query = String.Format("SELECT top 1 * FROM [{0}].ApplicationImages where dName = 'company_logo' ORDER BY dCounter", String.Format("{0}", connection.Slug).Replace("]", "]]"));

            dataList = getSQLAsDataSet(query, connection.ConnectionString);
            if (dataList != null && dataList.Rows.Count == 1)
            {
                company.CompanyLogo = new Logo();
                company.CompanyLogo.Source = dataList.Rows[0].StringValue("dFilePath");
                // A DBNull image value leaves the logo data null.
                company.CompanyLogo.Data = dataList.Rows[0]["dImage"] as byte[];
            }

            // The report logo is looked up the same way as the company logo, under the name
            // report_logo.
            query = string.Format("SELECT top 1 * FROM [{0}].ApplicationImages where dName = 'report_logo' ORDER BY dCounter", string.Format("{0}", connection.Slug).Replace("]", "]]"));

            dataList = getSQLAsDataSet(query, connection.ConnectionString);
            if (dataList != null && dataList.Rows.Count == 1)
            {
                company.ReportLogo = new Logo();
                company.ReportLogo.Source = dataList.Rows[0].StringValue("dFilePath");
                company.ReportLogo.Data = dataList.Rows[0]["dImage"] as byte[];
            }

            return company;
        }
    }
}
