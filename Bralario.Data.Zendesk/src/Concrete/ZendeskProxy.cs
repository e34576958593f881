/*
 * Synchronises local organisation and user records into Zendesk through the ZendeskApi_v2 client
 * held in the api field. CreateApiConnection must run first, since it is the only place that
 * client is set. AddOrUpdateOrganistaion looks an organisation up by external id, then updates or
 * creates it and returns its Zendesk id. That id is then passed to AddOrUpdateUsers, which loads
 * all current members of that organisation page by page and then updates, links or creates each
 * supplied user.
 */
using Bralario.Data.Zendesk.Abstract;
using System.Collections.Generic;
using System.Linq;
using Entity = Bralario.Data.Zendesk.Entities;
using ZendeskApi_v2;
using ZendeskApi_v2.Models.Organizations;
using ZendeskApi_v2.Models.Users;
using System;
using Bralario.Infrastructure;

namespace Bralario.Data.Zendesk.Concrete
{
    public class ZendeskProxy : IZendeskProxy
    {
        /// <summary>
        /// Null until CreateApiConnection succeeds; both sync methods use it directly.
        /// </summary>
        ZendeskApi api;

        public ZendeskProxy()
        {

        }

        public bool CreateApiConnection(string zendeskUrl, string username, string apiToken, string locale)
        {
            // Any exception from building the client is caught and reported as false, so callers
            // must check the result before syncing.
            try
            {
                this.api = new ZendeskApi(zendeskUrl, username, apiToken, locale);
                return true;
            }
            catch (Exception)
            {
                return false;
            }            
        }        

        public long AddOrUpdateOrganistaion(Entity.Organisation organisation)
        {
            Organization zendeskOrganization = null;

            // search for an organisation with the external Id
            GroupOrganizationResponse zendeskResponse = api.Organizations.SearchForOrganizations(organisation.ExternalId);

            // Exactly one search match is updated and no match leads to creation; two or more
            // matches fall through to return 0 without changing anything.
            if (zendeskResponse.Count == 1)
            {
                // organisation already exists. update it
                zendeskOrganization = zendeskResponse.Organizations[0];
                zendeskOrganization.Name = organisation.Name;
                // A fresh dictionary replaces the organisation object's field set, so the update
                // sends only org_country, or no fields at all when Country is null or empty.
                Dictionary<string, object> fields = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(organisation.Country))
                {
                    fields.Add("org_country", organisation.Country);
                }
                zendeskOrganization.OrganizationFields = fields;
                // if the domain is missing, add it
                organisation.Domain_Names.ForEach(n =>
                {
                    // Existing domains are kept and a name is appended only if no current entry's
                    // string form equals it exactly, so "Example.com" and "example.com" would both
                    // end up listed.
                    if (zendeskOrganization.DomainNames.Where(o => o.ToString() == n).FirstOrDefault() == null)
                    {
                        zendeskOrganization.DomainNames.Add(n);
                    }
                });
                IndividualOrganizationResponse updateResponse = api.Organizations.UpdateOrganization(zendeskOrganization);
            
                // A null Organization drops through to return 0. A missing Id also yields 0, the
                // same value used for failure.
                if (updateResponse.Organization != null)
                {
                    //organisation updated
                    return updateResponse.Organization.Id.GetValueOrDefault(0);
                }
            }
            else if (zendeskResponse.Count == 0)
            {
                // organisation does not exist, create it

                Dictionary<string, object> fields = new Dictionary<string, object>();

                if (!string.IsNullOrEmpty(organisation.Country))
                {
                    fields.Add("org_country", organisation.Country);
                }

                // SharedTickets and SharedComments are set only on creation; the update path
                // leaves them as they are.
                zendeskOrganization = new Organization() { Name = organisation.Name, ExternalId = organisation.ExternalId, OrganizationFields = fields, SharedTickets = true, SharedComments = true };
                // Guards the Add calls below in case the new model starts without a list.
                if (zendeskOrganization.DomainNames == null)
                {
                    zendeskOrganization.DomainNames = new List<object>();
                }
                organisation.Domain_Names.ForEach(n =>
                {
                    zendeskOrganization.DomainNames.Add(n);
                });
                IndividualOrganizationResponse createResponse = api.Organizations.CreateOrganization(zendeskOrganization);
                if (createResponse.Organization != null)
                {
                    //organisation created
                    return createResponse.Organization.Id.GetValueOrDefault(0);
                }
            }
            // A result of 0 means nothing was created or updated: either there were several search
            // matches or the response carried no organisation.
            return 0;
        }

        /// <summary>
        /// For each supplied user, one of three paths is taken. A user already in this organisation
        /// has their details updated, a user known elsewhere by email is attached to this
        /// organisation, and anyone else is created here.
        /// </summary>
        public void AddOrUpdateUsers(long organisation_id, List<Entity.User> users)
        {            
            // get a list of existing zendesk users for this organisation
            GroupUserResponse zendeskUsers = api.Users.GetUsersInOrganization(organisation_id);

            List<User> allUsers = new List<User>();
            allUsers.AddRange(zendeskUsers.Users);

            // Follows NextPage links until one is empty, passing 100 as the page size, so allUsers
            // holds every member and not just the first page.
            while (!string.IsNullOrEmpty(zendeskUsers.NextPage))
            {
                // there are more records. get these too.
                zendeskUsers =  api.Users.GetByPageUrl<GroupUserResponse>(zendeskUsers.NextPage, 100);
                allUsers.AddRange(zendeskUsers.Users);
            }

            users.ForEach(u =>
            {                              
                // try to find this user in zendesk by email, both overall and within this organisation
                User userByEmail = api.Users.SearchByEmail(u.Email).Users.FirstOrDefault();

                User existingUserInOrganisation = allUsers.Where(z => z.Email.ToLower() == u.Email.ToLower()).FirstOrDefault();

                // if the user already exsists in this org

                GroupOrganizationMembershipResponse existingMembership;

                if (existingUserInOrganisation != null)
                {
                    // does this user have more than one organisation already assigned to them
                    existingMembership = api.Organizations.GetOrganizationMembershipsByUserId(existingUserInOrganisation.Id.Value, null, null);
                    // Users with more than one membership take this path, which skips the time
                    // zone update done for single-membership users.
                    if (existingMembership.Count > 1)
                    {
                        // this user has more than 1 organisation, so we need to use the memebership endpoint to manage it.
                        existingUserInOrganisation.Name = u.Name;
                        existingUserInOrganisation.Phone = u.Phone;
                        api.Users.UpdateUser(existingUserInOrganisation);

                        api.Organizations.CreateManyOrganizationMemberships(existingMembership.OrganizationMemberships);
                    }
                    else
                    {
                        // just a simple user. update their details                        
                        existingUserInOrganisation.Name = u.Name;
                        // A Time_zone of "UTC" leaves the stored zone untouched; any other value,
                        // null included, overwrites it.
                        if (u.Time_zone != "UTC")
                        {
                            existingUserInOrganisation.TimeZone = u.Time_zone;
                        }
                        existingUserInOrganisation.Phone = u.Phone;
                        api.Users.UpdateUser(existingUserInOrganisation);
                    }
                }
                else if (userByEmail != null)
                {
                    // user exists but doesnt belong to any organisation
                    if (!userByEmail.OrganizationId.HasValue)
                    {
                        // update their org
                        userByEmail.OrganizationId = organisation_id;
                        userByEmail.Name = u.Name;
                        userByEmail.Phone = u.Phone;
                        api.Users.UpdateUser(userByEmail);
                        TraceLogger.LogTrace($"ZENDESK PROXY: No organisation found for Zendesk user [{userByEmail.Name}]. Now linking them to organisation ({organisation_id}) ");
                    }
                    else
                    {
                        // user already exists and has an organisation. Create an additional organisation membership
                        api.Organizations.CreateOrganizationMembership(userByEmail.Id.Value, new OrganizationMembership()
                        {
                            UserId = userByEmail.Id.Value,
                            OrganizationId = organisation_id,
                            Default = false
                        });

                        TraceLogger.LogTrace($"ZENDESK PROXY: Zendesk user [{userByEmail.Name}] already has an organisation ({userByEmail.OrganizationId}). Adding user to the following additional organisation [{organisation_id}] ");
                    }
                }
                else
                {
                    // new record. create a new end user
                    User zendeskUser = new User()
                    {
                        Name = u.Name,
                        Email=u.Email,
                        TimeZone = u.Time_zone,
                        TicketRestriction = u.Ticket_restriction,
                        OrganizationId = organisation_id,
                        OnlyPrivateComments = false,
                        Phone = u.Phone,
                        Role = u.Role,
                        Verified = u.Verified,
                        LocaleId = 1
                    };
                    // The create response only decides whether allUsers is extended; the trace
                    // below is written either way.
                    IndividualUserResponse zendeskResponse = api.Users.CreateUser(zendeskUser);
                    if (zendeskResponse.User != null)
                    {
                        // Adding the new user lets a repeated email later in the same input list
                        // match as an existing member and be updated instead of created twice.
                        allUsers.Add(zendeskResponse.User);
                    }
                    TraceLogger.LogTrace($"ZENDESK PROXY: New user [{zendeskUser.Name}] created and linked to orgnaisation ({zendeskUser.OrganizationId})");
                }
            });
        }

    }
}
