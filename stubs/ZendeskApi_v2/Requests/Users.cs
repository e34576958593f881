// Stand-in for ZendeskApi_v2's user requests (not served here): the calls that
// Bralario.Data.Zendesk makes, each one request to the Zendesk REST API.
using System;
using System.Net.Http;
using ZendeskApi_v2.Models.Users;

namespace ZendeskApi_v2.Requests
{
    public class Users
    {
        private readonly ZendeskConnection connection;

        internal Users(ZendeskConnection connection)
        {
            this.connection = connection;
        }

        public GroupUserResponse GetUsersInOrganization(long organizationId, int? perPage = null, int? page = null)
        {
            return connection.Send<GroupUserResponse>(HttpMethod.Get, string.Format("organizations/{0}/users.json{1}", organizationId, Organizations.PageQuery(perPage, page)));
        }

        /// <summary>
        /// Follows a next_page link of an earlier answer.
        /// </summary>
        public T GetByPageUrl<T>(string pageUrl, int perPage = 100)
        {
            var separator = pageUrl.Contains("?") ? "&" : "?";
            var url = pageUrl.Contains("per_page=") ? pageUrl : pageUrl + separator + "per_page=" + perPage;
            return connection.Send<T>(HttpMethod.Get, url);
        }

        public GroupUserResponse SearchByEmail(string email)
        {
            return connection.Send<GroupUserResponse>(HttpMethod.Get, "users/search.json?query=" + Uri.EscapeDataString(email ?? ""));
        }

        public IndividualUserResponse CreateUser(User user)
        {
            return connection.Send<IndividualUserResponse>(HttpMethod.Post, "users.json", new IndividualUserResponse { User = user });
        }

        public IndividualUserResponse UpdateUser(User user)
        {
            return connection.Send<IndividualUserResponse>(HttpMethod.Put, string.Format("users/{0}.json", user.Id), new IndividualUserResponse { User = user });
        }
    }
}
