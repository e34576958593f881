using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete.Connect
{
    public class ConnectSettingsRepository : IConnectSettingsRepository
    {
        private IPracticeDbContext _context;

        public ConnectSettingsRepository(IPracticeDbContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Throws KeyNotFoundException rather than returning null, so the helpers below that use it
        /// also throw for a missing id.
        /// </summary>
        public ConnectSettings GetById(long organisationId, long id)
        {
            var connectSettings = _context.ConnectSettings.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id)
                .FirstOrDefault();
            if (connectSettings == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            return connectSettings;
        }

        /// <summary>
        /// Unlike GetById, this returns null when nothing matches.
        /// </summary>
        public ConnectSettings GetByRemoteCompanyIdentifier(long organisationId, long remoteProviderId, string remoteCompanyIdentifier)
        {
            return _context.ConnectSettings.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.RemoteProviderId == remoteProviderId && i.RemoteCompanyIdentifier == remoteCompanyIdentifier)
                .FirstOrDefault();
        }

        public ConnectSettings Create(ConnectSettings connectSettings)
        {
            // Attaches the Organisation entity so the new row is linked to it. The reference is
            // null if the id does not exist.
            connectSettings.Organisation = _context.Organisations.Where(o => o.Id == connectSettings.OrganisationId).FirstOrDefault();

            _context.ConnectSettings.Add(connectSettings);
            return connectSettings;
        }

        public ConnectSettings AddOrUpdate(ConnectSettings connectSettings)
        {
            // A match on organisation, provider and company identifier counts as the same
            // connection.
            var cs = _context.ConnectSettings
                .Where(x => x.OrganisationId == connectSettings.OrganisationId && x.RemoteProviderId == connectSettings.RemoteProviderId &&
                            x.RemoteCompanyIdentifier == connectSettings.RemoteCompanyIdentifier)
                .FirstOrDefault();
            if (cs == null)
            {
                // LastConnected is set to local server time on both the add path and the update
                // path.
                connectSettings.LastConnected = DateTime.Now;
                cs = Create(connectSettings);
            }
            else
            {
                cs.LastConnected = DateTime.Now;
                // Update re-reads the record by Id and copies the same values back onto it.
                Update(cs);
            }
            return cs;
        }

        public ConnectSettings Delete(long organisationId, long id)
        {
            var existing = _context.ConnectSettings.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (existing != null)
            {
                _context.ConnectSettings.Remove(existing);
            }
            return existing;
        }
        
        public ConnectSettings UpdateSettings(long organisationId, long id, string settings)
        {
            var item = GetById(organisationId, id);
            item.Settings = settings;
            return item;
        }

        public string GetSettings(long organisationId, long id)
        {
            var item = GetById(organisationId, id);
            return item.Settings;
        }

        /// <summary>
        /// Only the company identifier, company name, settings and last connected time are copied.
        /// Other fields such as the processing status are left unchanged.
        /// </summary>
        public ConnectSettings Update(ConnectSettings connectSettings)
        {
            var current = this.GetById(connectSettings.OrganisationId, connectSettings.Id);
            current.RemoteCompanyIdentifier = connectSettings.RemoteCompanyIdentifier;
            current.RemoteCompanyName = connectSettings.RemoteCompanyName;
            current.Settings = connectSettings.Settings;
            current.LastConnected = connectSettings.LastConnected;
            return current;
        }

        public List<ConnectSettings> GetByRemoteProviderId(long organisationId, long remoteProviderId)
        {
            return _context.ConnectSettings.Where(c => c.OrganisationId == organisationId && c.RemoteProviderId == remoteProviderId).ToList();
        }

        public IList<ConnectSettings> AllForOrganisation(long organisationId)
        {
            return _context.ConnectSettings.AsQueryable()
                .Where(c => c.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// Changes the tracked entity only. The caller must save for the status to persist.
        /// </summary>
        public void SetProcessingStatus(long organisationId, long connectSettingsId, bool isProcessing, string statusMessage)
        {
            var cs = GetById(organisationId, connectSettingsId);
            cs.IsProcessing = isProcessing;
            cs.StatusMessage = statusMessage;
        }

        public ConnectSettings SetContactReportRun(long organisationId, long connectSettingsId, bool contactReportRun)
        {
            var cs = GetById(organisationId, connectSettingsId);
            cs.ContactReportRun = contactReportRun;
            return cs;
        }
    }
}
