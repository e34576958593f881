/*
 * Stores and reads application records through the injected database context, and keeps the full
 * list in a five-minute in-memory cache. Onboard builds a fixed seed list of nine applications and
 * changes the callback URLs of five of them according to the SynergyEnvironment app setting. It
 * then inserts only the seeds whose ApplicationKey is not already stored. Onboard, Create and
 * Update each call SaveChanges and then ClearCache, so the next call to All reloads from the
 * database. Single lookups return the first match or null, and the authorised and pre-authorised
 * lists are filtered by slug with their Application loaded in the same query.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ApplicationsRepository : IApplicationsRepository
    {
        /// <summary>
        /// Cache entry shared by All, which fills it, and ClearCache, which removes it; both must
        /// use the same key or cleared data would keep being served.
        /// </summary>
        string CACHE_KEY = "all_applications_cache_key";

        #region " Constructor & Injected Properties "
        /// <summary>
        /// Every database read and write in this class goes through this context.
        /// </summary>
        private IAppDbContext appContext;
        private IAppUnitOfWork appUnitOfWork;

        public ApplicationsRepository(IAppDbContext appContext, IAppUnitOfWork appUnitOfWork)
        {
            this.appContext = appContext;
            this.appUnitOfWork = appUnitOfWork;
        }
        #endregion

        public void Onboard()
        {
            // The value picks which block of callback overrides runs below; any value other than
            // "beta", "preprod" or "dev" keeps the callback URLs written in the initializers.
            var environment = ConfigurationManager.AppSettings["SynergyEnvironment"].ToString();
            
            // Seed records with fixed Ids 1 to 9; ApprovalDate takes the local time at the moment
            // Onboard runs, not a fixed date.
            List<Application> applications = new List<Application>()
            {
                new Application() {Id=1, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_1"
                    , ApplicationName = "Contoso App", CallbackUrl= "localhost:5111", CompanyName="Contoso"
                    , Description= "Long description of application", IsActive = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_1", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=2, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_2"
                    , ApplicationName = "Contoso Sample API", CallbackUrl= "https://sampleapi-beta.contoso.example/", CompanyName="Contoso"
                    , Description= "Contoso Sample API website", IsActive = true, IsPublic = true, AutoConfirm = false, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_2", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=3, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_3"
                    , ApplicationName = "Xero Connect", CallbackUrl= "https://xero.contoso.example/", CompanyName="Contoso"
                    , Description= "Contoso Xero connection website", IsActive = true, IsPublic = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , IsInvoiceLink = true, InvoiceLink = "{slug}/invoices"
                    , IsContactLink = true, ContactLink = "{slug}/contacts"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_3", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=4, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_4"
                    , ApplicationName = "Contoso Reports", CallbackUrl= "https://reports.contoso.example/", CompanyName="Contoso"
                    , Description= "Contoso Reports", IsActive = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , IsProjectLink = true, ProjectLink = "{slug}/projects"
                    , IsInvoiceLink = true, InvoiceLink = "{slug}/invoices"
                    , IsContactLink = true, ContactLink = "{slug}/contacts"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_4", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=5, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_5"
                    , ApplicationName = "Contoso Polymer App", CallbackUrl= "http://polymer.contoso.example:3000/", CompanyName="Contoso"
                    , Description= "Contoso Sample Polymer App", IsActive = true, AutoConfirm = true, IsPublic = false, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_5", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=6, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_6"
                    , ApplicationName = "Contoso Sample Organisation (Dev)", CallbackUrl= "https://localhost:44362", CompanyName="Contoso"
                    , Description= "", IsActive = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_6", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=7, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_7"
                    , ApplicationName = "Contoso Sample Organisation", CallbackUrl= "https://demo.contoso.example", CompanyName="Contoso"
                    , Description= "", IsActive = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_7", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                }
                ,
                new Application() {Id=8, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_8"
                    , ApplicationName = "Bamboo HR", CallbackUrl= "https://bamboohr.contoso.example/Authorization/Authorize", CompanyName="Contoso"
                    , Description= "Contoso Bamboo Integration", IsActive = true, IsPublic = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_8", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                },
                new Application() {Id=9, ApplicationKey = "APPLICATION_KEY_PLACEHOLDER_9"
                    , ApplicationName = "Contoso API Documentation", CallbackUrl= "https://developers.contoso.example/Authorization/Authorize", CompanyName="Contoso"
                    , Description= "Contoso API Documentation", IsActive = true, IsPublic = true, AutoConfirm = true, OwnerEmail="developer@contoso.example"
                    , PrivateKey= "PRIVATE_KEY_PLACEHOLDER_9", IsApproved = true
                    , ApprovalDate = DateTime.Now, ApprovedBy = "developer@contoso.example"
                }
            };

            // "beta" and "preprod" share one set of overrides, and only Ids 2, 3, 4, 8 and 9
            // change; Ids 1, 5, 6 and 7 keep their initializer URLs in every environment. For Id 2
            // the value set here equals its initializer's, so in practice only "dev" changes it.
            if (environment == "beta" || environment == "preprod")
            {
                // ToList is needed because ForEach is a List<T> method and Where returns a lazy
                // sequence; if no seed has the Id, nothing changes and no error is raised.
                applications.Where(d => d.Id == 3)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "https://xero-beta.contoso.example/");

                applications.Where(d => d.Id == 2)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "https://sampleapi-beta.contoso.example/");

                applications.Where(d => d.Id == 4)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "https://reports-beta.contoso.example/");

                applications.Where(d => d.Id == 8)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "https://betabamboohr.contoso.example/Authorization/Authorize");

                applications.Where(d => d.Id == 9)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "https://betadevelopers.contoso.example/Authorization/Authorize");
            }
            else if (environment == "dev")
            {
                // For "dev" the same five Ids point at local ports, so each locally run site
                // receives its own callbacks.
                applications.Where(d => d.Id == 3)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "http://localhost:3871/");

                applications.Where(d => d.Id == 2)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "http://localhost:13890/");

                applications.Where(d => d.Id == 4)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "http://localhost:10997/");

                applications.Where(d => d.Id == 8)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "http://localhost:9924/Authorization/Authorize");

                applications.Where(d => d.Id == 9)
                    .ToList()
                    .ForEach(d => d.CallbackUrl = "http://localhost:7653/Authorization/Authorize");
            }

            // The keys already stored are read in one query and the seeds are matched against them
            // by ApplicationKey, not by Id. Running Onboard again adds nothing once every seed key
            // exists. For example, if keys 1 to 7 are stored, only seeds 8 and 9 are added.
            var currentApplicationKeys = appContext.Applications.Select(a => a.ApplicationKey).ToList();
            applications = applications.Where(a => currentApplicationKeys.Contains(a.ApplicationKey) == false).ToList();
            applications.ForEach(a => {
                appContext.Applications.Add(a);                
            });            

            // SaveChanges is called even when every seed already exists and nothing was added.
            appContext.SaveChanges();
            // Clears the cached list so that All does not keep serving a list cached before the
            // seeds were inserted.
            ClearCache();
        }

        public Application FindByKey(string key)
        {
            // FirstOrDefault returns null when no application has the key; callers must check for
            // null.
            return appContext.Applications.Where(a => a.ApplicationKey == key)
                                                   .FirstOrDefault();
        }

        public Application FindById(long id)
        {
            // Null when no record has the Id.
            return appContext.Applications.Where(a => a.Id == id)
                                                   .FirstOrDefault();
        }

        public Application FindByName(string appName)
        {
            // Returns the first match by exact name, or null; the result is not unique-checked,
            // and NameIsUnique is the separate check for that.
            return appContext.Applications.Where(a => a.ApplicationName == appName)
                                                   .FirstOrDefault();
        }

        public List<AuthorizedApplication> AuthorisedApplicationsByUsername(string userName, string slug)
        {
            // Both username and slug must match. Include loads each record's Application in the
            // same query, so callers can read a.Application without further loading.
            return appContext.AuthorizedApplications.Where(a => a.Username == userName && a.Slug==slug)
                                                    .Include(a => a.Application)
                                                    .ToList();
        }

        public List<AuthorizedApplication> AuthorisedApplicationsBySlug(string slug)
        {
            // Same as the username lookup but for every user under the slug, with Application
            // loaded eagerly.
            return appContext.AuthorizedApplications.Where(a => a.Slug==slug)
                                                    .Include(a => a.Application)
                                                    .ToList();
        }

        public List<PreAuthorizedApplication> PreAuthorisedApplicationsBySlug(string slug)
        {
            // Reads the pre-authorised set rather than the authorised one, filtered only by slug,
            // with Application included.
            return appContext.PreAuthorizedApplications.Where(a => a.Slug == slug)
                                                    .Include(a => a.Application)
                                                    .ToList();
        }

        public List<Application> All()
        {
            // The factory queries the database only when the cache has no entry under CACHE_KEY;
            // otherwise the list cached within the last five minutes is returned. Changes that
            // bypass this class's ClearCache calls can stay hidden for up to five minutes.
            return ApplicationDataCache.InMemoryGetOrAddMinutes(CACHE_KEY, 5, () =>
            {
                return appContext.Applications.ToList();
            });
        }

        public Application Create(Application application)
        {
            // DbSet.Add returns the entity that was passed in; it is returned after SaveChanges,
            // so the caller gets the same tracked instance after the save.
            var created = appContext.Applications.Add(application);
            appContext.SaveChanges();
            ClearCache();
            return created;
        }

        public Application Update(Application application)
        {
            // Loads the tracked record by Id, and a missing Id ends in KeyNotFoundException with
            // the localised not-found text. Only the fields copied below change; ApplicationKey,
            // PrivateKey, OwnerEmail and the approval fields keep their stored values whatever the
            // argument holds.
            var applicationToUpdate = appContext.Applications.SingleOrDefault(x => x.Id == application.Id);
            if (applicationToUpdate == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            applicationToUpdate.ApplicationName = application.ApplicationName;
            applicationToUpdate.Description = application.Description;
            applicationToUpdate.CompanyName = application.CompanyName;
            applicationToUpdate.CallbackUrl = application.CallbackUrl;
            applicationToUpdate.IsActive = application.IsActive;
            applicationToUpdate.IsPublic = application.IsPublic;
            applicationToUpdate.AutoConfirm = application.AutoConfirm;
            applicationToUpdate.ContactLink = application.ContactLink;
            applicationToUpdate.IsContactLink = application.IsContactLink;
            applicationToUpdate.ProjectLink = application.ProjectLink;
            applicationToUpdate.IsProjectLink = application.IsProjectLink;
            applicationToUpdate.InvoiceLink = application.InvoiceLink;
            applicationToUpdate.IsInvoiceLink = application.IsInvoiceLink;
            applicationToUpdate.IsStaffLink = application.IsStaffLink;
            applicationToUpdate.StaffLink = application.StaffLink;
            applicationToUpdate.LogoImage = application.LogoImage;
            applicationToUpdate.WebsiteUrl = application.WebsiteUrl;
            applicationToUpdate.AllowFreeTrial = application.AllowFreeTrial;

            // The changes are written through the tracked instance loaded above, and that
            // instance, not the argument, is returned.
            appContext.SaveChanges();
            ClearCache();
            return applicationToUpdate;
        }

        public Application Delete(long Id)
        {
            // Returns the removed entity, or null when no record has the Id. Remove only marks the
            // entity on the context; the row is deleted when SaveChanges is next called on the
            // same context.
            var applicationToDelete = appContext.Applications.SingleOrDefault(x => x.Id == Id);
            if (applicationToDelete!=null)
            { 
                appContext.Applications.Remove(applicationToDelete);
            }

            return applicationToDelete;
        }

        public void ClearCache()
        {
            // Removes only the entry filled by All; other keys in ApplicationDataCache are left
            // alone.
            ApplicationDataCache.Clear(CACHE_KEY);
        }

        public bool NameIsUnique(string name)
        {
            bool response = true;
            // Counts the rows whose name equals the argument; any match at all, including the
            // record being edited, makes the result false.
            if (appContext.Applications.Where(a => a.ApplicationName.Equals(name)).Count()!= 0) { response = false; }

            return response;
        }
    }
}
