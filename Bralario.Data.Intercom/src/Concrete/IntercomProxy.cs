/*
 * Sends company and user records to Intercom through the Intercom client library. Each call builds
 * a fresh client authenticated with the current AccessToken, so the token must be set before
 * either method runs. Organisation sync maps a Company into Intercom's company model and returns
 * the company_id from Intercom's response. User sync maps each User and links it to a company by
 * OrganizationId.
 */
using Intercom.Clients;
using Intercom.Core;
using Bralario.Data.Intercom.Abstract;
using Bralario.Data.Intercom.Entities;
using Bralario.Infrastructure.Extensions;
using System.Collections.Generic;

namespace Bralario.Data.Intercom.Concrete
{

    public class IntercomProxy : IIntercomProxy
    {
        public IntercomProxy()
        {
        }

        public string AccessToken { get; set; }

        /// <summary>
        /// Id, name, industry and website go in standard fields, and the other values go as custom
        /// attributes keyed by display names, so Industry and Website are sent twice. A null
        /// company throws NullReferenceException at the first property read.
        /// </summary>
        public string AddOrUpdateOrganisation(Company company)
        {
            var intercomClient = new CompanyClient(new Authentication(AccessToken));

            var intercomCustomAttributes = new Dictionary<string, object>();
            intercomCustomAttributes.AddIfNotNull("company website", company.Website);
            intercomCustomAttributes.AddIfNotNull("company industry", company.Industry);
            intercomCustomAttributes.AddIfNotNull("company country", company.Country);
            intercomCustomAttributes.AddIfNotNull("company status", company.CompanyStatus);
            intercomCustomAttributes.AddIfNotNull("company size bracket", company.CompanySizeBracket);
            intercomCustomAttributes.AddIfNotNull("Product", company.Product);
            intercomCustomAttributes.AddIfNotNull("projects added", company.ProjectsAdded);
            intercomCustomAttributes.AddIfNotNull("contacts added", company.ContactsAdded);
            intercomCustomAttributes.AddIfNotNull("invoices added", company.InvoicesAdded);
            intercomCustomAttributes.AddIfNotNull("transactions added", company.TransactionsAdded);
            
            // remote_created_at is whole seconds since 1970-01-01, with the fraction dropped by
            // the cast; for example, CreatedDate 1970-01-02 12:00 gives 129600. The Kind of
            // CreatedDate plays no part in the subtraction.
            var response = intercomClient.Update(new global::Intercom.Data.Company
            {

                company_id = company.CompanyId,
                name = company.Name,
                industry = company.Industry,
                website = company.Website,
                remote_created_at = (long)(company.CreatedDate - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds,
                custom_attributes = intercomCustomAttributes
            });


            return response.company_id;
        }

        /// <summary>
        /// Each user is sent as its own request, in list order; a null list throws
        /// NullReferenceException when the loop starts.
        /// </summary>
        public void AddOrUpdateUsers(List<User> users)
        {
            var intercomClient = new UsersClient(new Authentication(AccessToken));

            foreach (var singleUser in users)
            {
                var intercomCustomAttributes = new Dictionary<string, object>();
                intercomCustomAttributes.AddIfNotNull("organisation owner", singleUser.OrganisationOwner);
                intercomCustomAttributes.AddIfNotNull("user level", singleUser.UserLevel);
                intercomCustomAttributes.AddIfNotNull("first project time", singleUser.FirstProjectCreateDateTime);
                intercomCustomAttributes.AddIfNotNull("first invoice time", singleUser.FirstInvoiceCreateDateTime);

                var response = intercomClient.Update(new global::Intercom.Data.User
                {
                    // The companies list holds one entry with only company_id set, which ties the
                    // user to the organisation whose CompanyId equals OrganizationId.
                    name = singleUser.Name,
                    email = singleUser.Email,
                    phone = singleUser.Phone,
                    custom_attributes = intercomCustomAttributes,
                    companies = new List<global::Intercom.Data.Company>() { new global::Intercom.Data.Company() { company_id = singleUser.OrganizationId } }

                });
            }            
        }
    }
}
