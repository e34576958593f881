/*
 * Records finished MYOB sync runs and audits changes to sync settings. AddConnectHistory
 * serialises the export data into a history row, saves it at once and returns it. UpdateSettings
 * reads the current settings, delegates the save to the base class, then passes the old and new
 * settings to the audit step.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using Microsoft.WindowsAzure.Storage.Queue.Protocol;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        ConnectHistory AddConnectHistory(long OrganisationId, MyobExportData MyobExportData, long ConnectSettingId, long timeTaken)
        {
            // timeTaken is treated as milliseconds with integer division, so 2999 becomes 2
            // seconds; RecordsTransferred sums the counts of all six export and import lists.
            var model = new ConnectHistory
            {
                ConnectSettingsId = ConnectSettingId,
                ConnectData = JsonConvert.SerializeObject(MyobExportData),
                ConnectDateTime = DateTime.UtcNow,
                SyncDateTime = DateTime.UtcNow,
                SecondsTaken = (timeTaken / 1000),
                RecordsTransferred = MyobExportData.ExportInvoices.Count() + MyobExportData.ExportContacts.Count() + MyobExportData.ImportContacts.Count() + MyobExportData.ExportPayments.Count() + MyobExportData.ImportPayments.Count() + MyobExportData.ExportJobs.Count()
            };
            _db.ConnectHistory.Create(OrganisationId, model);
            _db.SaveChanges();
            return model;
        }

        public override ConnectSettings UpdateSettings(long organisationId, long id, string settings)
        {
            // The current settings must be read before the base save overwrites them; an id of
            // zero or less skips the read, so no audit runs.
            SyncSettings currentSettings = null;
            if (id > 0)
            {
                currentSettings = GetSyncSettings(organisationId, id);
            }

            ConnectSettings savedSettings = base.UpdateSettings(organisationId, id, settings);
            if (currentSettings != null)
            {
                var newSettings = new SyncSettings();
                // When the saved string is empty, the audit compares against a default
                // SyncSettings instead of deserialising.
                if (!String.IsNullOrEmpty(savedSettings.Settings))
                {
                    newSettings = (SyncSettings)JsonConvert.DeserializeObject(savedSettings.Settings, typeof(SyncSettings));
                }
                AuditSettingsChanges(organisationId, id, currentSettings, newSettings);
            }
            return savedSettings;
        }
    }
}
