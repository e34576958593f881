/*
 * Creates contact mappings for a connect import and finds one by organisation, connect settings
 * id, contact id and integer contact type.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectImportContactMappingsRepository
    {
        ConnectImportContactMappings Create(long organisationId, ConnectImportContactMappings connectImportContactMappings);

        ConnectImportContactMappings GetByContactIdAndContactType(long organisationId, long connectSettingsId, long contactId, int contactType);
    }
}
