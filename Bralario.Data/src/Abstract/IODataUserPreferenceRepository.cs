/*
 * Declares storage for ODataUserPreference records, read by id or by contact id within an
 * organisation. Create and Update take and return a whole preference object.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IODataUserPreferenceRepository
    {
        ODataUserPreference Create(ODataUserPreference odataPreferences);
        ODataUserPreference Update(ODataUserPreference odataPreferences);
        void Delete(long organisationId, long id);
        ODataUserPreference GetbyId(long organisationId, long id);
        ODataUserPreference GetbyContactId(long organisationId, long contactId);
    }
}
