using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete.Connect
{
    public class ConnectImportContactMappingsRepository : IConnectImportContactMappingsRepository
    {
        private IPracticeDbContext _context;

        public ConnectImportContactMappingsRepository(IPracticeDbContext context)
        {
            this._context = context;
        }

        public ConnectImportContactMappings Create(long organisationId, ConnectImportContactMappings connectImportContactMappings)
        {
            // An unset organisation id (0) is rejected as a missing organisation.
            if( organisationId == 0 )
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Copies only selected fields into a new entity, so the Id and other fields from the
            // argument are not carried over.
            ConnectImportContactMappings item = new ConnectImportContactMappings();
            item.OrganisationId = organisationId;         
            item.Contact = connectImportContactMappings.Contact;
            item.ExternalId = connectImportContactMappings.ExternalId;
            item.ContactType = connectImportContactMappings.ContactType;
            item.ConnectSettingsId = connectImportContactMappings.ConnectSettingsId;
            _context.ConnectImportContactMappings.Add(item);
            return item;
        }

        public ConnectImportContactMappings GetByContactIdAndContactType(long organisationId, long connectSettingsId, long contactId, int contactType)
        {
            // Loads the related Contact with the mapping. Returns null when no mapping matches.
            return _context.ConnectImportContactMappings.AsQueryable().Include(i => i.Contact).Where(i => i.OrganisationId == organisationId && i.ConnectSettingsId == connectSettingsId && i.ContactId == contactId && i.ContactType == contactType).FirstOrDefault();
        }
    }
}
