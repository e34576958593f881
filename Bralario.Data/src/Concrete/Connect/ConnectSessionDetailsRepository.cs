/*
 * Reads, upserts and removes the session-details row for one combination of organisation id, user
 * name and remote provider id, through the injected context's ConnectSessionDetails set. Each
 * method finds the row by that triple with FirstOrDefault. No method here saves the context, so
 * AddOrUpdate and Delete only stage their changes on it.
 */
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete.Connect
{
    public class ConnectSessionDetailsRepository : IConnectSessionDetailsRepository
    {
        private IPracticeDbContext _context;

        public ConnectSessionDetailsRepository(IPracticeDbContext context)
        {
            this._context = context;
        }
       
        /// <summary>
        /// Returns null when no row matches all three values.
        /// </summary>
        public ConnectSessionDetails Get(long organisationId, string userName, long remoteProviderId)
        {
            return _context.ConnectSessionDetails.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.UserName == userName && i.RemoteProviderId == remoteProviderId)
                .FirstOrDefault();
        }

        /// <summary>
        /// With no match, a new entity carrying the three key values and the details is added and
        /// returned. With a match, only SessionDetails is overwritten, so an existing row's key
        /// fields never change.
        /// </summary>
        public ConnectSessionDetails AddOrUpdate(long organisationId, string userName, long remoteProviderId, string sessionDetails)
        {
            var cs = _context.ConnectSessionDetails
                .Where(x => x.OrganisationId == organisationId && x.UserName == userName && x.RemoteProviderId == remoteProviderId)
                .FirstOrDefault();
            if (cs == null)
            {
                ConnectSessionDetails item = new ConnectSessionDetails();
                item.OrganisationId = organisationId;
                item.UserName = userName;
                item.RemoteProviderId = remoteProviderId;
                item.SessionDetails = sessionDetails;
                return _context.ConnectSessionDetails.Add(item);
            }
            cs.SessionDetails = sessionDetails;
            return cs;
        }

        /// <summary>
        /// Returns the entity marked for removal, or null when nothing matched, so a caller can
        /// tell whether a row existed.
        /// </summary>
        public ConnectSessionDetails Delete(long organisationId, string userName, long remoteProviderId)
        {
            var existing = _context.ConnectSessionDetails.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.UserName == userName && i.RemoteProviderId == remoteProviderId)
                .FirstOrDefault();
            if (existing != null)
            {
                _context.ConnectSessionDetails.Remove(existing);
            }
            return existing;
        }
    }
}
