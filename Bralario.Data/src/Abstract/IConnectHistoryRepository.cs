/*
 * Connect history contract scoped by organisation: create, update, delete and lookup by id, plus
 * queries by remote provider and remote company identifier, and recent entries for a connect
 * settings id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectHistoryRepository
    {
        ConnectHistory GetById(long organisationId, long id);

        ConnectHistory Create(long organisationId, ConnectHistory connectHistory);

        ConnectHistory Delete(long organisationId, long id);

        ConnectHistory Update(ConnectHistory connectHistory);

        /// <summary>
        /// Returns an int count of history entries for one remote provider in the organisation.
        /// </summary>
        int GetConnectHistoryCountByRemoteProviderId(long organisationId, long remoteProviderId);

        List<ConnectHistory> GetByRemoteCompanyIdentifier(long organisationId, long remoteProviderId, string remoteCompanyIdentifier);

        List<ConnectHistory> GetRecentByConnectSettingsId(long organisationId, long connectSettingsId);
    }
}
