// Stand-in for ZendeskApi_v2's organisation models (not served here): the fields that
// Bralario.Data.Zendesk reads and writes, named as the Zendesk REST API names them.
using System.Collections.Generic;
using Newtonsoft.Json;
using ZendeskApi_v2.Models.Shared;

namespace ZendeskApi_v2.Models.Organizations
{
    public class Organization
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("external_id")]
        public string ExternalId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("domain_names")]
        public IList<object> DomainNames { get; set; }

        [JsonProperty("shared_tickets")]
        public bool SharedTickets { get; set; }

        [JsonProperty("shared_comments")]
        public bool SharedComments { get; set; }

        [JsonProperty("organization_fields")]
        public IDictionary<string, object> OrganizationFields { get; set; }
    }

    public class OrganizationMembership
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("organization_id")]
        public long OrganizationId { get; set; }

        [JsonProperty("default")]
        public bool? Default { get; set; }
    }

    public class GroupOrganizationResponse : GroupResponseBase
    {
        [JsonProperty("organizations")]
        public IList<Organization> Organizations { get; set; }
    }

    public class IndividualOrganizationResponse
    {
        [JsonProperty("organization")]
        public Organization Organization { get; set; }
    }

    public class GroupOrganizationMembershipResponse : GroupResponseBase
    {
        [JsonProperty("organization_memberships")]
        public IList<OrganizationMembership> OrganizationMemberships { get; set; }
    }

    public class IndividualOrganizationMembershipResponse
    {
        [JsonProperty("organization_membership")]
        public OrganizationMembership OrganizationMembership { get; set; }
    }
}
