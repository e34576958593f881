/*
 * Contract for application records: lookups by key, id or name, a full listing, create, update and
 * delete by id, a cache clear, a name uniqueness check, and queries for authorized or
 * pre-authorized applications by slug, or by user name together with a slug.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IApplicationsRepository
    {
        void Onboard();

        Application FindByKey(string key);

        Application FindById(long id);

        Application FindByName(string appName);

        List<Application> All();

        Application Create(Application application);

        Application Update(Application application);

        Application Delete(long Id);

        void ClearCache();

        bool NameIsUnique(string name);

        List<AuthorizedApplication> AuthorisedApplicationsByUsername(string userName, string slug);

        List<AuthorizedApplication> AuthorisedApplicationsBySlug(string slug);

        List<PreAuthorizedApplication> PreAuthorisedApplicationsBySlug(string slug);
    }
}
