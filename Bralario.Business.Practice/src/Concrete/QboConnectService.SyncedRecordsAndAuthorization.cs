/*
 * Handles QuickBooks Online work inside the connect service: recording which exported expenses and
 * bills were synchronised, and authorising a connection. UpdateSynchronisedRecords walks both
 * export lists of a QboExportData and stores one ConnectSynchronisedRecord per clean item, pairing
 * the local id with the QBO id under a given connect-settings id. For authorisation, the URL comes
 * from _Qbo, and the returned code and realm are then exchanged for a RestProfile. From that
 * profile only the company identifier and name are turned into ConnectSettings, which AddOrUpdate
 * stores.
 */
using Newtonsoft.Json;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Resources;
using System.Data.Entity.Migrations;
using System.IO;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        private void UpdateSynchronisedRecords(long organisationId, QboExportData exportData, long connectSettingsId)
        {
            foreach (var export in exportData.ExportExpenses)
            {
                // Items with any validation error get no record; for example, with three expenses
                // where one has an error, two records are created.
                if (export.ValidationErrors.Count == 0)
                {
                    ConnectSynchronisedRecord synchRecord = new ConnectSynchronisedRecord
                    {
                        OrganisationId = organisationId,
                        ConnectSettingId = connectSettingsId,
                        RecordDataType = RecordDataType.Expense,
                        RecordExternalId = export.QboId,
                        RecordId = export.SynergyExpenseId
                    }; 
                    // Each record is created on its own, with the organisation id passed both as
                    // the argument and inside the record.
                    _synchronisedRecords.Create(organisationId, synchRecord);
                }
            }

            // Bills follow the same rule, tagged RecordDataType.Bill and keyed by SynergyBillId.
            foreach (var export in exportData.ExportBills)
            {
                if (export.ValidationErrors.Count == 0)
                {
                    ConnectSynchronisedRecord synchRecord = new ConnectSynchronisedRecord
                    {
                        OrganisationId = organisationId,
                        ConnectSettingId = connectSettingsId,
                        RecordDataType = RecordDataType.Bill,
                        RecordExternalId = export.QboId,
                        RecordId = export.SynergyBillId
                    };
                    _synchronisedRecords.Create(organisationId, synchRecord);
                }
            }

        }

        /// <summary>
        /// Returns the URL built by _Qbo unchanged.
        /// </summary>
        public string GetAuthorizationCodeUrl(OrganisationUser organisationUser)
        {
            return _Qbo.GetAuthorizationCodeUrl(organisationUser);
        }

        public void GetAccessTokenUsingCode(OrganisationUser organisationUser, string code, string realmId)
        {
            // The code and realmId come back from the authorisation URL above; the exchange
            // happens before any settings are built.
            RestProfile restProfile = _Qbo.GetAccessTokenUsingCode(organisationUser, code, realmId);
            //Get access token using code

            ConnectSettings settings = new ConnectSettings
            {
                OrganisationId = organisationUser.Id,
                RemoteProviderId = 3,//QBO
                RemoteCompanyIdentifier = restProfile.RemoteCompanyIdentifier,
                RemoteCompanyName = restProfile.CompanyName
            };

            // Only the organisation, provider and remote company fields are set on these settings;
            // no token from the profile is stored in them.
            AddOrUpdate(settings);


        }
    }
}
