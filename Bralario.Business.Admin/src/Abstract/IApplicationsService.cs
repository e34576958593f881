/*
 * Contract for managing Application records. It covers lookup by key, name, id, email or slug, and
 * create, update and delete. It also covers authorisation per user and slug, pre-authorisation by
 * slug, and an approval cycle of request, approve and unapprove.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IApplicationsService
    {
        Application FindByApplicationKey(string key);

        List<Application> FindAvailableForSlug(string slug);

        List<Application> FindByEmail(string email);

        List<Application> FindAll();
        Application FindById(long id);
        Application FindByApplicationName(string appName);
        Application Create(Application application);
        /// <summary>
        /// Update and Delete take an email alongside the change, and ApproveApplication takes who
        /// approved it.
        /// </summary>
        Application Update(Application application, string email);
        Application Delete(long id, string email);
        /// <summary>
        /// Authorised applications are looked up by application id, user name and slug together.
        /// </summary>
        AuthorizedApplication FindAuthorizedApplicationByUser(long applicationId, string userName, string slug);
        AuthorizedApplication SetAuthorizedApplicationActive(long applicationId, string userName, string slug);
        List<Application> FindPreAuthorizedApplicationsBySlug(string slug);
        void PreAuthoriseApplication(long applicationId, string slug);
        void DeAuthoriseApplication(long applicationId, string slug);
        Application UnApproveApplication(long applicationId);
        Application ApproveApplication(long applicationId, string approvedBy);
        Application RequestApproval(long applicationId);
    }
}
