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
        ZendeskApi api;

        public ZendeskProxy()
        {

        }

        /// <summary>
        /// Returns false instead of throwing when the client cannot be built; the other methods
        /// need a prior successful call or api stays null.
        /// </summary>
        public bool CreateApiConnection(string zendeskUrl, string username, string apiToken, string locale)
        {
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
            Organization organistaion = null;

            // search for an organisation with the external Id
            GroupOrganizationResponse zendeskResponse = api.Organizations.SearchForOrganizations(organisation.ExternalId);

            // Only an exact single match is updated; two or more matches fall through and return
            // 0.
            if (zendeskResponse.Count == 1)
            {
                // organisation already exists. update it
                organistaion = zendeskResponse.Organizations[0];
                organistaion.Name = organisation.Name;
                // The fields dictionary replaces the existing custom fields wholesale, so an empty
                // Country sends no org_country entry.
                Dictionary<string, object> fields = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(organisation.Country))
                {
                    fields.Add("org_country", organisation.Country);
                }
                organistaion.OrganizationFields = fields;
                // if the domain is missing, add it
                organisation.Domain_Names.ForEach(n =>
                {
                    // Compares with ToString, so domain matching is case-sensitive; a domain
                    // already present is not added twice.
                    if (organistaion.DomainNames.Where(o => o.ToString() == n).FirstOrDefault() == null)
                    {
                        organistaion.DomainNames.Add(n);
                    }
                });
                IndividualOrganizationResponse zendeskResponse2 = api.Organizations.UpdateOrganization(organistaion);
            
                // A null organisation in the response means the call failed; the method then
                // returns 0.
                if (zendeskResponse2.Organization != null)
                {
                    //organisation updated
                    return zendeskResponse2.Organization.Id.GetValueOrDefault(0);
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

                organistaion = new Organization() { Name = organisation.Name, ExternalId = organisation.ExternalId, OrganizationFields = fields, SharedTickets = true, SharedComments = true };
                // DomainNames is initialised here in case the new Organization leaves it null,
                // since Add follows.
                if (organistaion.DomainNames == null)
                {
                    organistaion.DomainNames = new List<object>();
                }
                organisation.Domain_Names.ForEach(n =>
                {
                    organistaion.DomainNames.Add(n);
                });
                IndividualOrganizationResponse zendeskResponse2 = api.Organizations.CreateOrganization(organistaion);
                if (zendeskResponse2.Organization != null)
                {
                    //organisation created
                    return zendeskResponse2.Organization.Id.GetValueOrDefault(0);
                }
            }
            // Zero means no organisation id was obtained, including when the search found several
            // matches.
            return 0;
        }

        public void AddOrUpdateUsers(long organisation_id, List<Entity.User> users)
        {            
            // get a list of existing zendesk users for this organisation
            GroupUserResponse zendeskUsers = api.Users.GetUsersInOrganization(organisation_id);

            // Collects every page of this organisation's users so the email lookup below sees all
            // of them, not just the first page.
            List<User> allUsers = new List<User>();
            allUsers.AddRange(zendeskUsers.Users);

            while (!string.IsNullOrEmpty(zendeskUsers.NextPage))
            {
                // there are more records. get these too.
                zendeskUsers =  api.Users.GetByPageUrl<GroupUserResponse>(zendeskUsers.NextPage, 100);
                allUsers.AddRange(zendeskUsers.Users);
            }

            users.ForEach(u =>
            {                              
                // try to find this user in zendesk by email, both overall and within this organisation
                User udpatedUser = api.Users.SearchByEmail(u.Email).Users.FirstOrDefault();

                // Matches case-insensitively against this organisation's users; a null Email on
                // either side throws here.
                User existingUserOnOtherOrg = allUsers.Where(z => z.Email.ToLower() == u.Email.ToLower()).FirstOrDefault();

                // if the user already exsists in this org

                GroupOrganizationMembershipResponse existingMembership;

                if (existingUserOnOtherOrg != null)
                {
                    // does this user have more than one organisation already assigned to them
                    existingMembership = api.Organizations.GetOrganizationMembershipsByUserId(existingUserOnOtherOrg.Id.Value, null, null);
                    // Users with more than one membership keep their existing memberships, which
                    // are re-sent through the membership endpoint.
                    if (existingMembership.Count > 1)
                    {
                        // this user has more than 1 organisation, so we need to use the memebership endpoint to manage it.
                        existingUserOnOtherOrg.Name = u.Name;
                        existingUserOnOtherOrg.Phone = u.Phone;
                        api.Users.UpdateUser(existingUserOnOtherOrg);

                        api.Organizations.CreateManyOrganizationMemberships(existingMembership.OrganizationMemberships);
                    }
                    else
                    {
                        // just a simple user. update their details                        
                        existingUserOnOtherOrg.Name = u.Name;
                        // A time zone of exactly UTC is treated as unset and does not overwrite
                        // the stored one; null is still written.
                        if (u.Time_zone != "UTC")
                        {
                            existingUserOnOtherOrg.TimeZone = u.Time_zone;
                        }
                        existingUserOnOtherOrg.Phone = u.Phone;
                        api.Users.UpdateUser(existingUserOnOtherOrg);
                    }
                }
                else if (udpatedUser != null)
                {
                    // user exists but doesnt belong to any organisation
                    if (!udpatedUser.OrganizationId.HasValue)
                    {
                        // update their org
                        udpatedUser.OrganizationId = organisation_id;
                        udpatedUser.Name = u.Name;
                        udpatedUser.Phone = u.Phone;
                        api.Users.UpdateUser(udpatedUser);
                        // Only users with no organisation at all are linked directly by
                        // OrganizationId.
                        TraceLogger.LogTrace($"ZENDESK PROXY: No organisation found for Zendesk user [{udpatedUser.Name}]. Now linking them to organisation ({organisation_id}) ");
                    }
                    else
                    {
                        // user already exists and has an organisation. Create an additional organisation membership
                        api.Organizations.CreateOrganizationMembership(udpatedUser.Id.Value, new OrganizationMembership()
                        {
                            UserId = udpatedUser.Id.Value,
                            OrganizationId = organisation_id,
                            Default = false
                        });

                        // The extra membership is non-default, so the user's existing default
                        // organisation is left unchanged.
                        TraceLogger.LogTrace($"ZENDESK PROXY: Zendesk user [{udpatedUser.Name}] already has an organisation ({udpatedUser.OrganizationId}). Adding user to the following additional organisation [{organisation_id}] ");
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
                    IndividualUserResponse zendeskResponse = api.Users.CreateUser(zendeskUser);
                    // Adding the new user keeps allUsers current, so a repeated email later in the
                    // list is treated as existing.
                    if (zendeskResponse.User != null)
                    {
                        allUsers.Add(zendeskResponse.User);
                    }
                    TraceLogger.LogTrace($"ZENDESK PROXY: New user [{zendeskUser.Name}] created and linked to orgnaisation ({zendeskUser.OrganizationId})");
                }
            });
        }

    }
}
