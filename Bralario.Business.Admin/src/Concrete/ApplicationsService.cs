/*
 * Manages registered applications through the application unit of work: lookups, creation and
 * edits guarded by name uniqueness and URL checks, an approval workflow, and per-slug
 * authorisation records. A new application starts neither approved nor pending. RequestApproval
 * moves it to pending and queues a message to a fixed administrator identity, and
 * ApproveApplication marks it approved and queues a message to the owner. The authorisation
 * methods find or create AuthorizedApplication and PreAuthorizedApplication rows by slug and
 * switch IsActive rather than removing rows, committing through SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
	public class ApplicationsService : IApplicationsService
	{
		private readonly IAppUnitOfWork appUnitOfWork;
        private readonly IEmailQueueService _emailQueueService;
        private readonly IUserIdentityService _identities;
        /// <summary>
        /// Used here only for the current user's base URL in the approval-request email.
        /// </summary>
        private readonly ITableUnitOfWork _table;
        public ApplicationsService(IAppUnitOfWork appUnitOfWork, IEmailQueueService _emailQueueService, ITableUnitOfWork table, IUserIdentityService _identities)
		{
			this.appUnitOfWork = appUnitOfWork;
            this._emailQueueService = _emailQueueService;
            this._identities = _identities;
            this._table = table;

        }

		public Application FindByApplicationKey(string key)
		{
			return appUnitOfWork.Applications.FindByKey(key);
		}

		public Application FindByApplicationId(long id)
		{
			return appUnitOfWork.Applications.FindById(id);
		}

		public Application FindByApplicationName(string appName)
		{
			return appUnitOfWork.Applications.FindByName(appName);
		}

		public List<Application> FindAll()
		{
			return appUnitOfWork.Applications.All();
		}

		/// <summary>
		/// Entries with a null or empty OwnerEmail are skipped. The match is ordinal and
		/// case-sensitive, so a differently cased address finds nothing.
		/// </summary>
		public List<Application> FindByEmail(string email)
		{
			return appUnitOfWork.Applications.All().Where(s => !string.IsNullOrEmpty(s.OwnerEmail) && s.OwnerEmail.Equals(email)).ToList();
		}

		/// <summary>
		/// Filters the full list in memory instead of calling the repository's FindById, and
		/// returns null when no entry has the id.
		/// </summary>
		public Application FindById(long id)
		{
			return appUnitOfWork.Applications.All().Where(s => s.Id == id).FirstOrDefault();
		}

        public Application Create(Application application)
        {
            if (!appUnitOfWork.Applications.NameIsUnique(application.ApplicationName))
            {
                throw new Exception(Strings.XYZAlreadyExists.Fmt(application.ApplicationName));
            }

            if (string.IsNullOrEmpty(application.ApplicationName))
            {
                throw new ValidationException(Strings.XYZIsRequired.Fmt(Strings.Name));
            }

            // Throws on the first invalid URL or missing required link.
            IsValidUrls(application);

            // Whatever the caller sent, a new application starts neither approved nor pending.
            // RequestApproval is the only method shown here that sets the pending state.
            application.IsApproved = false;
            application.IsPendingApproval = false;

            return appUnitOfWork.Applications.Create(application);
        }

        public Application ApproveApplication(long applicationId, string approvedBy)
        {
            var application = appUnitOfWork.Applications.FindById(applicationId);
            application.IsApproved = true;
            application.IsPendingApproval = false;
            application.ApprovalDate = DateTime.UtcNow;
            application.ApprovedBy = approvedBy;
            var result = appUnitOfWork.Applications.Update(application);

            // The approval email is queued only after Update returns, so an update that throws
            // stops before the owner is notified.
            SendApprovedEmail(application);

            return result;
        }

        public Application RequestApproval(long applicationId)
        {
            var application = appUnitOfWork.Applications.FindById(applicationId);
            // Only an application that is neither pending nor approved changes state. For example,
            // a pending one is returned untouched and no second email is queued.
            if(!(application.IsPendingApproval || application.IsApproved))
            {
                // The request email is queued before the new state is saved.
                SendRequestApprovalEmail(application);
                application.IsApproved = false;
                application.IsPendingApproval = true;
                return appUnitOfWork.Applications.Update(application);
            }
            return application;
        }

        public Application UnApproveApplication(long applicationId)
        {
            var application = appUnitOfWork.Applications.FindById(applicationId);
            // The flags are cleared only for a pending application, so an approved one keeps
            // IsApproved true. Update runs in both cases.
            if (application.IsPendingApproval)
            {
                application.IsApproved = false;
                application.IsPendingApproval = false;
            }

            return appUnitOfWork.Applications.Update(application);
        }

        /// <summary>
        /// Checks the callback URL first, then each link whose flag is set, and throws on the first
        /// rule that fails. It returns true only when every rule passes.
        /// </summary>
        private bool IsValidUrls(Application application)
		{
			if (!IsValidCallbackUrl(application.CallbackUrl))
			{
				throw new Exception(Strings.XYZIsNotAValidCallbackUrl.Fmt(application.CallbackUrl));
			}

			// A link is required only when its flag is on. For example, IsContactLink false with
			// an empty ContactLink passes.
			if (application.IsContactLink && string.IsNullOrEmpty(application.ContactLink))
			{
				throw new Exception(Strings.XYZIsRequired.Fmt(Strings.ContactLink));
			}

			if (application.IsProjectLink && string.IsNullOrEmpty(application.ProjectLink))
			{
				throw new Exception(Strings.XYZIsRequired.Fmt(Strings.ProjectLink));
			}

			if (application.IsInvoiceLink && string.IsNullOrEmpty(application.InvoiceLink))
			{
				throw new Exception(Strings.XYZIsRequired.Fmt(Strings.InvoiceLink));
			}

			if (application.IsStaffLink && string.IsNullOrEmpty(application.StaffLink))
			{
				throw new Exception(Strings.XYZIsRequired.Fmt(Strings.StaffLink));
			}
			return true;
		}

		public Application Update(Application application, string email)
		{
			var existing = appUnitOfWork.Applications.FindById(application.Id);

			if (string.IsNullOrEmpty(application.ApplicationName))
			{
				throw new ValidationException(Strings.XYZIsRequired.Fmt(Strings.Name));
			}

			// Only the owner or one fixed administrator address may edit. The owner is read from
			// the stored record, not from the incoming object.
			if (!existing.OwnerEmail.Equals(email) && !email.Equals("developer@company.example"))
			{
				throw new ValidationException(Strings.PermissionDenied);
			}

			// Uniqueness is checked only when the name changes, so saving an application under its
			// own current name does not collide with itself.
			if (!existing.ApplicationName.Equals(application.ApplicationName) && !appUnitOfWork.Applications.NameIsUnique(application.ApplicationName))
			{
				throw new Exception(Strings.XYZAlreadyExists.Fmt(application.ApplicationName));
			}

			IsValidUrls(application);

			// The incoming object is what gets saved, not the loaded record.
			return appUnitOfWork.Applications.Update(application);
		}

		public Application Delete(long id, string email)
		{
			var application = FindById(id);

			// An unknown id skips the permission check and returns null without deleting anything.
			if (application != null && !application.OwnerEmail.Equals(email) && !email.Equals("developer@company.example"))
			{
				throw new ValidationException(Strings.PermissionDenied);
			}

			if (application != null)
			{
				appUnitOfWork.Applications.Delete(id);
				appUnitOfWork.SaveChanges();
				// The cache is cleared only after the delete has been saved.
				appUnitOfWork.Applications.ClearCache();
			}
			return application;
		}

        public AuthorizedApplication FindAuthorizedApplicationByUser(long applicationId, string userName, string slug)
        {
            // A null slug is treated as empty, so the lookup and any new row use the same value.
            slug = slug ?? "";
			var authorized =
				appUnitOfWork.Applications
					.AuthorisedApplicationsByUsername(userName, slug)
					.Where(a => a.ApplicationId == applicationId)
					.FirstOrDefault(); ;

            if (authorized == null)
            {
                var application = FindByApplicationId(applicationId);

                if (application == null)
                {
                    throw new ValidationException("Application not found");
                }

                // A missing link is created on first lookup. It is active at once only when the
                // application has AutoConfirm set; otherwise it stays inactive until
                // SetAuthorizedApplicationActive sets it.
                authorized = new AuthorizedApplication
                {
                    ApplicationId = applicationId,
                    Slug = slug,
                    Username = userName,
                    IsActive = application.AutoConfirm
                };

                // The row is added through the application's collection and saved immediately,
                // unlike the found-row path, which saves nothing.
                application.AuthorizedApplications.Add(authorized);
                appUnitOfWork.SaveChanges();
            }


            return authorized;
        }

		public AuthorizedApplication SetAuthorizedApplicationActive(long applicationId, string userName, string slug)
		{
            // Unlike FindAuthorizedApplicationByUser, this uses the slug as given. The row is
            // either created active or reactivated, and both cases are saved below.
            var authorized =
                appUnitOfWork.Applications
                    .AuthorisedApplicationsByUsername(userName, slug)
                    .Where(a => a.ApplicationId == applicationId)
                    .FirstOrDefault();

            if (authorized == null)
            {
                var application = FindByApplicationId(applicationId);
                if (application == null)
                {
                    throw new ValidationException("Application not found");
                }
                authorized = new AuthorizedApplication()
                {
                    ApplicationId = applicationId,
                    Slug = slug,
                    Username = userName,
                    IsActive = true
                };

                application.AuthorizedApplications.Add(authorized);

            }
            else
            {
                authorized.IsActive = true;
            }
            appUnitOfWork.SaveChanges();
            return authorized;

        }

		/// <summary>
		/// Reactivates an existing pre-authorisation for this slug or creates an active one. It
		/// throws if the application does not exist.
		/// </summary>
		public void PreAuthoriseApplication(long applicationId, string slug)
		{
			var auth =
			appUnitOfWork.Applications
				.PreAuthorisedApplicationsBySlug(slug)
				.Where(a => a.ApplicationId == applicationId)
				.FirstOrDefault();

			if (auth == null)
			{
				var application = FindByApplicationId(applicationId);
				if (application == null)
				{
					throw new ValidationException("Application not found");
				}
				auth = new PreAuthorizedApplication()
				{
					ApplicationId = applicationId,
					Slug = slug,
					IsActive = true
				};

				application.PreAuthorizedApplications.Add(auth);

			}
			else
			{
				auth.IsActive = true;
			}
			appUnitOfWork.SaveChanges();


		}

		public void DeAuthoriseApplication(long applicationId, string slug)
		{
			// Both pre-authorised and authorised rows for this application and slug are
			// deactivated rather than removed, so PreAuthoriseApplication or
			// SetAuthorizedApplicationActive can reactivate them. ToList materialises each query
			// so that List.ForEach can set the flag.
			appUnitOfWork.Applications
				.PreAuthorisedApplicationsBySlug(slug)
				.Where(p => p.ApplicationId == applicationId && p.IsActive)
				.ToList()
				.ForEach(a => a.IsActive = false);

			appUnitOfWork.Applications
				.AuthorisedApplicationsBySlug(slug)
				.Where(p => p.ApplicationId == applicationId && p.IsActive)
				.ToList()
				.ForEach(a => a.IsActive = false);

			appUnitOfWork.SaveChanges();

		}


		public List<Application> FindPreAuthorizedApplicationsBySlug(string slug)
		{        

			slug = slug ?? ""; 


			// Follows each active pre-authorisation to its Application and sorts the results by
			// name, giving one entry per active row.
			var ids = appUnitOfWork.Applications
					.PreAuthorisedApplicationsBySlug(slug).Where(p => p.IsActive).Select(p => p.Application)
					.ToList();

			

			return ids.Select(p => p).OrderBy(a => a.ApplicationName).ToList();

		}

		public List<Application> FindAvailableForSlug(string slug)
		{


			// An application is visible when it is active and either public or owned by the
			// current user.
			var applications = appUnitOfWork.Applications.All().Where(a => a.IsActive && (a.IsPublic || a.OwnerEmail == appUnitOfWork.CurrentUser.UserEmail)).ToList();

			List<long> preAuthorizedApplicationIds = appUnitOfWork.Applications
			 .PreAuthorisedApplicationsBySlug(slug).Where(p => p.IsActive)
			 .Select(p => p.ApplicationId)
			 .ToList();



            // Flags the pre-authorised entries in place. For example, with visible ids 1, 2 and 3
            // and pre-authorised ids 2 and 5, only 2 is flagged and 5 is not added.
            applications.Where(a => preAuthorizedApplicationIds.Contains(a.Id)).ToList().ForEach(a => a.IsSlugPreAuthorized = true);
           

			return applications;			

		}
      





		private bool IsValidCallbackUrl(string uriName)
		{
			Uri uriResult;
			// Accepts only absolute http or https URIs. A relative path fails TryCreate, and an
			// absolute URI with an ftp scheme parses but fails the scheme test.
			var result = Uri.TryCreate(uriName, UriKind.Absolute, out uriResult)
			&& (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);

			return result;
		}
        #region Email
        private void SendRequestApprovalEmail(Application application)
        {
            var parameters = new Dictionary<string, object>();

            // The request goes to the identity looked up by a fixed administrator address, which
            // is also passed as the Email parameter. ApplicationUrl is always fixed placeholder
            // text.
            var email = "developer@company.example";
            SynergyIdentity adminUser = _identities.GetUserByEmail(email);

            parameters.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            parameters.Add("CompanyName", application.CompanyName);
            parameters.Add("Email", email);
            parameters.Add("OwnerEmail", application.OwnerEmail);
            parameters.Add("ApplicationId", application.Id);
            parameters.Add("ApplicationUrl", "None yet");
            parameters.Add("ApplicationName", application.ApplicationName);

            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.AppRequestApproval, parameters, adminUser, "Staff");
        }

        private void SendApprovedEmail(Application application)
        {
            var parameters = new Dictionary<string, object>();
            // The approval message goes to the identity matching the owner's email, with a fixed
            // developer-site base URL as a parameter.
            SynergyIdentity userIdentity = _identities.GetUserByEmail(application.OwnerEmail);


            parameters.Add("BaseDeveloperUrl", "https://developers.company.example/");
            parameters.Add("Email", application.OwnerEmail);
            parameters.Add("ApplicationName", application.ApplicationName);
            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.AppApproved, parameters, userIdentity, "Staff");
        }
        #endregion
    }
}
