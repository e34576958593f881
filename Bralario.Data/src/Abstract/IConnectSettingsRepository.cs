/*
 * Declares persistence for ConnectSettings, with each id-based lookup scoped by organisation id. A
 * record can be found by id, by remote provider, or by remote provider plus a remote company
 * identifier string. Its settings payload can be read with GetSettings and written with
 * UpdateSettings as a plain string, separately from the whole entity.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectSettingsRepository
    {
        ConnectSettings GetById(long organisationId, long id);

        List<ConnectSettings> GetByRemoteProviderId(long organisationId, long remoteProviderId);

        ConnectSettings GetByRemoteCompanyIdentifier(long organisationId, long remoteProviderId, string remoteCompanyIdentifier);

        ConnectSettings Create(ConnectSettings connectSettings);

        ConnectSettings Delete(long organisationId, long id);

        ConnectSettings Update(ConnectSettings connectSettings);

        IList<ConnectSettings> AllForOrganisation(long organisationId);

        ConnectSettings UpdateSettings(long organisationId, long id, string settings);

        string GetSettings(long organisationId, long id);

        ConnectSettings AddOrUpdate(ConnectSettings connectSettings);

        /// <summary>
        /// Returns void, so a caller that needs the record with the new processing status must load
        /// it again, for example with GetById.
        /// </summary>
        void SetProcessingStatus(long organisationId, long connectSettingsId, bool isProcessing, string statusMessage);

        ConnectSettings SetContactReportRun(long organisationId, long connectSettingsId, bool contactReportRun);
    }
}
