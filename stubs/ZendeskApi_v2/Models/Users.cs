// Stand-in for ZendeskApi_v2's user models (not served here): the fields that
// Bralario.Data.Zendesk reads and writes, named as the Zendesk REST API names them.
using System.Collections.Generic;
using Newtonsoft.Json;
using ZendeskApi_v2.Models.Shared;

namespace ZendeskApi_v2.Models.Users
{
    public class User
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("time_zone")]
        public string TimeZone { get; set; }

        [JsonProperty("locale_id")]
        public long? LocaleId { get; set; }

        [JsonProperty("organization_id")]
        public long? OrganizationId { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("verified")]
        public bool Verified { get; set; }

        [JsonProperty("ticket_restriction")]
        public string TicketRestriction { get; set; }

        [JsonProperty("only_private_comments")]
        public bool OnlyPrivateComments { get; set; }
    }

    public class GroupUserResponse : GroupResponseBase
    {
        [JsonProperty("users")]
        public IList<User> Users { get; set; }
    }

    public class IndividualUserResponse
    {
        [JsonProperty("user")]
        public User User { get; set; }
    }
}
