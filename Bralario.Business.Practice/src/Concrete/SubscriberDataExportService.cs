/*
 * Builds a workbook of an organisation's data and keeps it as the only file in that organisation's
 * blob export set. GenerateExportData asks a builder for each export type, in a fixed order, for
 * its data tables. It collects them in one list while counting the tables flagged with errors, and
 * turns the list into a workbook. It then deletes every file already in the set and uploads the
 * new workbook. The other public methods open the same set again to return the first stored file
 * name or the bytes of a named file.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Excel.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Holds only the three injected services, and each call opens the organisation's export set
    /// afresh through DataExportSet.
    /// </summary>
    public class SubscriberDataExportService : ISubscriberDataExportService
    {
        private readonly IExcelWorkbookProxy _excelProxy;
        private readonly IPracticeBlobContext _practiceBlobContext;
        private readonly IExportDataBuilderFactoryService _exportDataBuilderFactory;

        public SubscriberDataExportService(
                    IExcelWorkbookProxy excelProxy,
                    IPracticeBlobContext practiceBlobContext,
                    IExportDataBuilderFactoryService exportDataBuilderFactory
            )
        {
            _excelProxy = excelProxy;
            _practiceBlobContext = practiceBlobContext;
            _exportDataBuilderFactory = exportDataBuilderFactory;
        }

        /// <summary>
        /// Generate Export Data of all Organisation Tables
        /// </summary>
        /// <param name="organisationId">Organisation Subscription ID</param>
        /// <param name="fileName">Export file name</param>
        /// <returns>Exported File data and Details</returns>
        public FileDetails GenerateExportData(long organisationId, string fileName, ref int exportErrorCount)
        {
            //Get where list of all export data sheets will be listed in end
            var allDataTables = new List<DataTable>();

            //SUB
            LoadExportData(organisationId, allDataTables, Export.OrganisationDetails, "Organisation Details", ref exportErrorCount);
            // Every call appends to the same list, so the order of these calls is the order the
            // tables reach ExportDataTables. exportErrorCount passes by ref through each call, so
            // the caller ends with the total across all export types.
            LoadExportData(organisationId, allDataTables, Export.OrganisationStaff, "Staff", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationRates, "Rates", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationRateGroups, "Rate Groups", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationRateVariations, "Rate Variations", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationStaffRates, "Staff Rates", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationStaffCosts, "Staff Costs", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationContacts, "Organisation Contacts", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationPersonnel, "Organisation Personnel", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.OrganisationNotes, "Organisation Notes", ref exportErrorCount);

            //PRJ
            LoadExportData(organisationId, allDataTables, Export.Projects, "Projects", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.ProjectStatusChanges, "Project Status Changes", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Budgets, "Budgets", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Notes, "Notes", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.ProjectContacts, "Project Contacts", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Phases, "Phases", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Stages, "Stages", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Tasks, "Tasks", ref exportErrorCount);

            //CTA
            LoadExportData(organisationId, allDataTables, Export.Bills, "Bills", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Invoices, "Invoices", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.InvoiceStages, "Invoice Stages", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.InvoicePayments, "Invoice Payments", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Transactions, "Transactions", ref exportErrorCount);

            //ADM
            LoadExportData(organisationId, allDataTables, Export.CostCentres, "CostCentres", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Disciplines, "Disciplines", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.ProjectTypes, "Project Types", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.ProjectStatus, "Project Statuses", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.ExpenseTypes, "Expense Types", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Salutations, "Salutations", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.Roles, "Roles", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.InvoiceTerms, "Invoice Terms", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.PaymentTypes, "Payment Types", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.ContactStatus, "Contact Statuses", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.TaxRules, "Tax Rules", ref exportErrorCount);
            LoadExportData(organisationId, allDataTables, Export.TaxLines, "Tax Lines", ref exportErrorCount);

            //PortalChatsAndComments
            LoadExportData(organisationId, allDataTables, Export.PortalChatsAndComments, "Portal Chats and Comments", ref exportErrorCount);

            //Generating excel workbook instance and adding all export datatables as sheets
            var output = _excelProxy.ExportDataTables(allDataTables);

            //Delete previous exports from blob
            DeleteExports(organisationId);

            // Old exports are deleted only after the workbook has been built, so an exception
            // while loading or building leaves the previous export in place. fileName is given as
            // both name arguments of the upload, and the FileDetails it returns is passed back to
            // the caller.
            return _practiceBlobContext.DataExportSet(organisationId).UploadFromBytes(fileName, fileName, output.Workbook, null);
        }

        /// <summary>
        /// Gets the builder for exportType and adds every table its GenerateData yields for the
        /// organisation and tableName. Each table with HasErrors set adds one to exportErrorCount,
        /// so a builder yielding three tables, one with errors, adds three tables and one error.
        /// </summary>
        private void LoadExportData(long organisationId, List<DataTable> allDataTables, Export exportType, string tableName,
                                                  ref int exportErrorCount)
        {
            foreach (var dataTable in _exportDataBuilderFactory.GetBuilder(exportType).GenerateData(organisationId, tableName))
            {
                allDataTables.Add(dataTable);
                if (dataTable.HasErrors)
                {
                    exportErrorCount++;
                }
            }
        }

        /// <summary>
        /// Opens the data export set of the selected organisation
        /// </summary>
        /// <param name="organisationId">organisationId</param>
        public void GetExportLink(long organisationId)
        {
            _practiceBlobContext.DataExportSet(organisationId);
        }

        /// <summary>
        /// Returns the bytes of a selected export file
        /// </summary>
        /// <param name="organisationId">organisationId</param>
        /// <param name="fileName">File name from which data need to be fetched</param>
        public byte[] GetExcelExportData(long organisationId, string fileName)
        {
            //DownloadToStream
            var blobSet = _practiceBlobContext.DataExportSet(organisationId);
            // The named blob is downloaded into a memory stream and then copied out through a
            // 250-byte buffer into this list.
            var dataList = new List<byte>();

            using (var stream = new MemoryStream())
            {
                blobSet.DownloadToStream(fileName, stream);
                // Reading starts from the first downloaded byte rather than from wherever the
                // download left the stream's position.
                stream.Position = 0;

                // Read from the stream:
                var buffer = new byte[250];

                int nBytesRead;
                // The loop ends after the first read shorter than the buffer. A 600-byte file
                // reads 250, 250 and 100 bytes, ending with 600. A 500-byte file needs a last read
                // of 0 to stop.
                do
                {
                    nBytesRead = stream.Read(buffer, 0, buffer.Length);
                    if (nBytesRead > 0)
                    {
                        // Take(nBytesRead) copies only the bytes this read filled, not leftovers
                        // from an earlier, fuller read.
                        dataList.AddRange(buffer.Take(nBytesRead));
                    }
                }
                while (nBytesRead >= buffer.Length);
            }

            //convert to array and return
            return dataList.ToArray();
        }

        /// <summary>
        /// Deletes all files from blobs for selected organisation
        /// </summary>
        /// <param name="organisationId">Organisation Subscription ID</param>
        private void DeleteExports(long organisationId)
        {
            // Deletes every file the set lists, whatever its name, so the upload that follows in
            // GenerateExportData leaves that upload as the set's only file.
            var blobSet = _practiceBlobContext.DataExportSet(organisationId);
            foreach (var file in blobSet.GetContents())
            {
                blobSet.Delete(file);
            }
        }

        public string GetExcelExportFileName(long organisationId)
        {
            // Returns the first name the export set lists, or an empty string when it lists none.
            // Since GenerateExportData clears the set before uploading, this is normally the
            // latest export.
            return _practiceBlobContext.DataExportSet(organisationId).GetContents().FirstOrDefault() ?? string.Empty;
        }
    }
}
