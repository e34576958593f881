using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete.Connect
{
    internal class ConnectHistoryRepository : IConnectHistoryRepository
    {
        private IPracticeDbContext _context;

        public ConnectHistoryRepository(IPracticeDbContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Returns null when the id does not exist within the organisation.
        /// </summary>
        public ConnectHistory GetById(long organisationId, long id)
        {
            return _context.ConnectHistory.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Counts history rows across every settings record for this provider in the organisation.
        /// </summary>
        public int GetConnectHistoryCountByRemoteProviderId(long organisationId, long remoteProviderId)
        {
            return _context.ConnectSettings.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.RemoteProviderId == remoteProviderId)
                .SelectMany(p => p.ConnectHistories).Count();
        }

        public List<ConnectHistory> GetByRemoteCompanyIdentifier(long organisationId, long remoteProviderId, string remoteCompanyIdentifier)
        {
            // The first matching settings record is used. If none matches, an empty list is
            // returned.
            var cs = _context.ConnectSettings.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.RemoteProviderId == remoteProviderId &&
                            i.RemoteCompanyIdentifier == remoteCompanyIdentifier).FirstOrDefault();

            if (cs == null)
            {
                return new List<ConnectHistory>();
            }

            return cs.ConnectHistories.ToList();
        }

        /// <summary>
        /// Returns up to ten entries, newest sync first. Id breaks ties between equal sync times.
        /// </summary>
        public List<ConnectHistory> GetRecentByConnectSettingsId(long organisationId, long connectSettingsId)
        {
            return _context.ConnectHistory
                .Where(h => h.OrganisationId == organisationId && h.ConnectSettingsId == connectSettingsId)
                .OrderByDescending(h => h.SyncDateTime)
                .ThenByDescending(h => h.Id)
                .Take(10).ToList();
        }

        /// <summary>
        /// Overwrites the entity's OrganisationId with the argument, so the caller's value is
        /// ignored. Nothing is saved here.
        /// </summary>
        public ConnectHistory Create(long organisationId, ConnectHistory connectHistory)
        {
            connectHistory.OrganisationId = organisationId;
            _context.ConnectHistory.Add(connectHistory);
            return connectHistory;
        }

        public ConnectHistory Delete(long organisationId, long id)
        {
            var existing = _context.ConnectHistory.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (existing != null)
            {
                _context.ConnectHistory.Remove(existing);
            }
            return existing;
        }

        public ConnectHistory Update(ConnectHistory connectHistory)
        {
            // Looks the record up by Id alone, with no organisation filter. SingleOrDefault throws
            // if the Id matches more than one row.
            var currentDetails = _context.ConnectHistory.SingleOrDefault(x => x.Id == connectHistory.Id);
            if (currentDetails == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            // Only the sync time and the data are copied onto the tracked entity.
            currentDetails.SyncDateTime = connectHistory.SyncDateTime;
            currentDetails.ConnectData = connectHistory.ConnectData;
            return currentDetails;
        }
    }
}
