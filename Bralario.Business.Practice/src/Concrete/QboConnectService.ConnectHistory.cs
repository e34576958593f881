/*
 * Records a finished QBO sync run as a history row for a connect setting. It serialises the
 * exchanged data to JSON, sums the record counts of nine export and import collections, and saves
 * the row at once.
 */
using System;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Models;
using Newtonsoft.Json;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Operations for Qbo Connect synnchronisation
    /// </summary>
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        #region Connect internal methods
        /// <summary>
        /// timeTaken is taken in milliseconds; the saved history entity is returned to the caller.
        /// </summary>
        private ConnectHistory AddConnectHistory(long OrganisationId, QboExportData QboExportData, long ConnectSettingId, long timeTaken)
        {
            ConnectHistory connectHistory;
           // The whole exchange payload is stored with the history row, not just its counts.
           string jsonString = JsonConvert.SerializeObject(QboExportData);

            // SecondsTaken uses integer division, so 2999 ms is stored as 2 seconds.
            // RecordsTransferred counts only the nine collections summed here.
            connectHistory = new ConnectHistory
            {
                ConnectSettingsId = ConnectSettingId,
                ConnectData = jsonString,
                ConnectDateTime = DateTime.UtcNow,
                SyncDateTime = DateTime.UtcNow,
                SecondsTaken = timeTaken / 1000,
                RecordsTransferred = QboExportData.ExportInvoices.Count()
                + QboExportData.ExportContacts.Count()
                + QboExportData.ImportContacts.Count()
                + QboExportData.ExportPayments.Count()
                + QboExportData.ImportPayments.Count()
                + QboExportData.ExportItems.Count()
                + QboExportData.ExportSuppliers.Count()
                + QboExportData.ExportBills.Count()
                + QboExportData.ExportExpenses.Count()       
            };

            // SaveChanges runs right after Create, so the row is persisted before it is returned.
            _db.ConnectHistory.Create(OrganisationId, connectHistory);
            _db.SaveChanges();

            return connectHistory;
        }

        #endregion
    }
}
