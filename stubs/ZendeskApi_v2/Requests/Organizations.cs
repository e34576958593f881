// Stand-in for ZendeskApi_v2's organisation requests (not served here): the calls that
// Bralario.Data.Zendesk makes, each one request to the Zendesk REST API.
using System;
using System.Collections.Generic;
using System.Net.Http;
using ZendeskApi_v2.Models.Organizations;
using ZendeskApi_v2.Models.Shared;

namespace ZendeskApi_v2.Requests
{
    public class Organizations
    {
        private readonly ZendeskConnection connection;

        internal Organizations(ZendeskConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Finds the organisations whose external id is the one given.
        /// </summary>
        public GroupOrganizationResponse SearchForOrganizations(string externalId)
        {
            return connection.Send<GroupOrganizationResponse>(HttpMethod.Get, "organizations/search.json?external_id=" + Uri.EscapeDataString(externalId ?? ""));
        }

        public IndividualOrganizationResponse CreateOrganization(Organization organization)
        {
            return connection.Send<IndividualOrganizationResponse>(HttpMethod.Post, "organizations.json", new IndividualOrganizationResponse { Organization = organization });
        }

        public IndividualOrganizationResponse UpdateOrganization(Organization organization)
        {
            return connection.Send<IndividualOrganizationResponse>(HttpMethod.Put, string.Format("organizations/{0}.json", organization.Id), new IndividualOrganizationResponse { Organization = organization });
        }

        public GroupOrganizationMembershipResponse GetOrganizationMembershipsByUserId(long userId, int? perPage = null, int? page = null)
        {
            return connection.Send<GroupOrganizationMembershipResponse>(HttpMethod.Get, string.Format("users/{0}/organization_memberships.json{1}", userId, PageQuery(perPage, page)));
        }

        public IndividualOrganizationMembershipResponse CreateOrganizationMembership(long userId, OrganizationMembership organizationMembership)
        {
            return connection.Send<IndividualOrganizationMembershipResponse>(HttpMethod.Post, string.Format("users/{0}/organization_memberships.json", userId), new IndividualOrganizationMembershipResponse { OrganizationMembership = organizationMembership });
        }

        public JobStatusResponse CreateManyOrganizationMemberships(IEnumerable<OrganizationMembership> organizationMemberships)
        {
            return connection.Send<JobStatusResponse>(HttpMethod.Post, "organization_memberships/create_many.json", new GroupOrganizationMembershipResponse { OrganizationMemberships = new List<OrganizationMembership>(organizationMemberships) });
        }

        internal static string PageQuery(int? perPage, int? page)
        {
            var query = new List<string>();
            if (perPage.HasValue)
            {
                query.Add("per_page=" + perPage.Value);
            }
            if (page.HasValue)
            {
                query.Add("page=" + page.Value);
            }
            return query.Count == 0 ? "" : "?" + string.Join("&", query);
        }
    }
}
