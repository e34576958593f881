/*
 * Wraps MailChimp's list-member REST endpoints to add or update a member, unsubscribe one, look
 * one up by email, and read members changed in a date range. Every call rebuilds its RestClient
 * from AppSettings (API key, base URL format, list id), so calls share only configuration. Members
 * are addressed by the subscriber hash from GetMD5Hash, and a member whose status is unsubscribed
 * gets its activity list filled through GetMemberActivity. AddEmailToList first calls
 * FindMemberByEmailAddress to decide between updating and creating a subscribed member. Failures
 * return null, except in the paged update reads, which throw.
 */
using RestSharp;
using RestSharp.Authenticators;
using Bralario.Data.MailChimp.Abstract;
using Bralario.Data.MailChimp.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;


namespace Bralario.Data.MailChimp.Concrete
{
    /// <summary>
    /// Holds no fields, so each method stands alone and the methods can be called in any order.
    /// </summary>
    public class MailChimpProxy : IMailChimpProxy
    {

        public MailChimpProxy() { }

        /// <summary>
        /// Upserts a member with PUT on its hash URL and returns the member MailChimp sends back,
        /// or null when the pre-check or the write fails.
        /// </summary>
        public Entities.Member AddEmailToList(Member mailChimpMember)
        {
            // Null here means either not found or any other non-OK answer; the extra lookup below
            // tells these apart.
            var existingMember = this.FindMemberByEmailAddress(mailChimpMember.email_address);

            string apiKey = ConfigurationManager.AppSettings["MailChimpApiKey"];
            string fullBaseUrl = ConfigurationManager.AppSettings["MailChimpBaseUrl"];
            string listId = ConfigurationManager.AppSettings["MailChimpListId"];
            // The data centre is the text after the first hyphen in the key, so a key like
            // "xyz-us5" gives "us5"; with no hyphen IndexOf is -1 and the whole key is used.
            var dataCentre = apiKey.Substring(apiKey.IndexOf("-") + 1);
            // The base URL setting is a format string whose {0} slot receives the data centre.
            var restClient = new RestClient(string.Format(fullBaseUrl, dataCentre));
            // Basic auth uses the fixed user name "apiuser" with the API key as the password.
            restClient.Authenticator = new HttpBasicAuthenticator("apiuser", apiKey);

            var request = new RestRequest("lists/{listId}/members/{subscriber_hash}");
            request.Method = RestSharp.Method.PUT;
            request.AddUrlSegment("listId", listId);
            request.AddUrlSegment("subscriber_hash", GetMD5Hash(mailChimpMember.email_address));

            // Each copied merge field turns null into an empty string; SIGNUP is not copied, so it
            // stays null unless it is set for a new member below.
            var mergeFields = new MergeFields
            {
                FNAME = mailChimpMember.merge_fields.FNAME ?? "",
                LNAME = mailChimpMember.merge_fields.LNAME ?? "",
                AADDON = mailChimpMember.merge_fields.AADDON ?? "",
                COUNTRY = mailChimpMember.merge_fields.COUNTRY ?? "",
                GENDER = mailChimpMember.merge_fields.GENDER ?? "",
                INDUSTRY = mailChimpMember.merge_fields.INDUSTRY ?? "",
                JOBTITLE = mailChimpMember.merge_fields.JOBTITLE ?? "",
                NOOFSTAFF = mailChimpMember.merge_fields.NOOFSTAFF ?? "",
                PCONTACT = mailChimpMember.merge_fields.PCONTACT ?? "",
                PLAN = mailChimpMember.merge_fields.PLAN ?? "",
                POSTCODE = mailChimpMember.merge_fields.POSTCODE ?? "",
                STATE = mailChimpMember.merge_fields.STATE ?? "",
                STATUS = mailChimpMember.merge_fields.STATUS ?? "",
                SUBURBTOWN = mailChimpMember.merge_fields.SUBURBTOWN ?? "",
                SYNNEWS = mailChimpMember.merge_fields.SYNNEWS ?? "",
                TAGS = mailChimpMember.merge_fields.TAGS ?? ""                
            };

            // A MemberBase is sent rather than a Member, so id, unique_email_id, timestamp_opt and
            // activity are left out of the body.
            var newMember = new MemberBase
            {
                email_address = mailChimpMember.email_address,
                merge_fields = mergeFields
            };

            // If not existing we want to create a subscribed member
            if (existingMember == null)
            {
                // Repeats the GET because FindMemberByEmailAddress returns null both for a 404 and
                // for any other failure.
                var lookup = new RestRequest("lists/{listId}/members/{subscriber_hash}");
                lookup.AddUrlSegment("listId", listId);
                lookup.AddUrlSegment("subscriber_hash", GetMD5Hash(mailChimpMember.email_address));
                // Only a 404 lets the member be created; any other status, such as 200 or a server
                // error, returns null without writing.
                if (restClient.Execute(lookup).StatusCode != HttpStatusCode.NotFound)
                {
                    return null;
                }
                // Only new members get a status and a SIGNUP value; for an existing member the
                // status in the body stays null.
                newMember.status = "subscribed";
                newMember.merge_fields.SIGNUP = "App";
            }

            request.RequestFormat = DataFormat.Json;
            request.AddBody(newMember);
            var response = restClient.Execute<Bralario.Data.MailChimp.Entities.Member>(request);
            // Success needs a deserialized body of exactly the Member type and a 200 status;
            // anything else, including a 200 with no body, returns null.
            if (response.Data != null && response.Data.GetType() == typeof(Bralario.Data.MailChimp.Entities.Member) && response.StatusCode == HttpStatusCode.OK)
            {
                return response.Data;
            }
            return null;
        }

        /// <summary>
        /// Pages through the given list's members whose last change falls between fromDate and
        /// toDate, fills activity for unsubscribed ones, and throws on the first non-OK page.
        /// </summary>
        public List<Entities.Member> GetMailChimpUpdatesByListId(DateTime fromDate, DateTime toDate, string listId)
        {
            string apiKey = ConfigurationManager.AppSettings["MailChimpApiKey"];
            string fullBaseUrl = ConfigurationManager.AppSettings["MailChimpBaseUrl"];
            var dataCentre = apiKey.Substring(apiKey.IndexOf("-") + 1);
            var fullUrl = string.Format(fullBaseUrl, dataCentre);
            var members = new List<Entities.Member>();

            var restClient = new RestClient(fullUrl)
            {
                Authenticator = new HttpBasicAuthenticator("apiuser", apiKey)
            };

            int offset = 0;
            int totalItems = 0;
            // Page size is 100: with total_items 250, requests go out at offsets 0, 100 and 200,
            // and after the third one offset becomes 300, which ends the loop.
            int count = 100;

            // The do-while always sends at least one request; with total_items 0 the first page
            // moves offset to 100 and the loop ends.
            do
            {
                var request = new RestRequest("lists/{listId}/members");
                request.AddUrlSegment("listId", listId);
                request.AddQueryParameter("offset", offset.ToString());
                request.AddQueryParameter("count", count.ToString());
                // The K format writes the DateTime's offset, Z for UTC, or nothing for Unspecified
                // kind, so the Kind of fromDate and toDate decides what the API receives.
                request.AddQueryParameter("since_last_changed", fromDate.ToString("yyyy-MM-ddTHH:mm:ssK"));
                request.AddQueryParameter("before_last_changed", toDate.ToString("yyyy-MM-ddTHH:mm:ssK"));

                var response = restClient.Execute<List>(request);
                // A failed page fails the whole read, so no partial list is taken as complete.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    totalItems = response.Data.total_items;

                    foreach (var member in response.Data.members)
                    {
                        // For unsubscribers we want details of last unsubscribed campaign
                        if (member.status == "unsubscribed")
                        {
                            // This status check is case-sensitive, unlike the one in
                            // FindMemberByEmailAddress; activity is read from the same listId, and
                            // a failed read returns null and leaves the deserialized activity
                            // untouched.
                            var memberActivity = this.GetMemberActivity(member.email_address, listId);
                            if (memberActivity != null)
                            {
                                member.activity = memberActivity;
                            }
                        }
                        members.Add(member);
                    }
                }
                else
                {
                    // ErrorException, if any, becomes the inner exception, and members gathered
                    // from earlier pages are discarded.
                    throw new Exception("Get members failed with status code " + response.StatusCode, response.ErrorException);
                }
                offset += count;
            } while (totalItems > offset);

            return members;
        }


        /// <summary>
        /// Pages the same way as GetMailChimpUpdatesByListId but against the configured list,
        /// taking activity through the one-argument GetMemberActivity, which also uses that list.
        /// </summary>
        public List<Entities.Member> GetMailChimpUpdates(DateTime fromDate, DateTime toDate)
        {
            string apiKey = ConfigurationManager.AppSettings["MailChimpApiKey"];
            string fullBaseUrl = ConfigurationManager.AppSettings["MailChimpBaseUrl"];
            string listId = ConfigurationManager.AppSettings["MailChimpListId"];
            var dataCentre = apiKey.Substring(apiKey.IndexOf("-") + 1);
            var fullUrl = string.Format(fullBaseUrl, dataCentre);
            var members = new List<Entities.Member>();

            var restClient = new RestClient(fullUrl)
            {
                Authenticator = new HttpBasicAuthenticator("apiuser", apiKey)
            };

            int offset = 0;
            int totalItems = 0;
            int count = 100;

            do
            {
                var request = new RestRequest("lists/{listId}/members");
                request.AddUrlSegment("listId", listId);
                request.AddQueryParameter("offset", offset.ToString());
                request.AddQueryParameter("count", count.ToString());
                request.AddQueryParameter("since_last_changed", fromDate.ToString("yyyy-MM-ddTHH:mm:ssK"));
                request.AddQueryParameter("before_last_changed", toDate.ToString("yyyy-MM-ddTHH:mm:ssK"));

                var response = restClient.Execute<List>(request);
                // A non-OK page fails the whole read, so no partial list is taken as complete.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    totalItems = response.Data.total_items;

                    foreach (var member in response.Data.members)
                    {
                        // For unsubscribers we want details of last unsubscribed campaign
                        if (member.status == "unsubscribed")
                        {
                            var memberActivity = this.GetMemberActivity(member.email_address);
                            if (memberActivity != null)
                            {
                                member.activity = memberActivity;
                            }
                        }
                        members.Add(member);
                    }

                }
                else
                {
                    throw new Exception("Get members failed with status code " + response.StatusCode, response.ErrorException);
                }
                offset += count;
            } while (totalItems > offset);

            return members;
        }


        /// <summary>
        /// GETs the member from the configured list by hash and returns null for any non-200
        /// answer, including 404 and transport errors.
        /// </summary>
        public Entities.Member FindMemberByEmailAddress(string emailAddress)
        {
            string apiKey = ConfigurationManager.AppSettings["MailChimpApiKey"];
            string fullBaseUrl = ConfigurationManager.AppSettings["MailChimpBaseUrl"];
            string listId = ConfigurationManager.AppSettings["MailChimpListId"];
            var dataCentre = apiKey.Substring(apiKey.IndexOf("-") + 1);
            var restClient = new RestClient(string.Format(fullBaseUrl, dataCentre));
            restClient.Authenticator = new HttpBasicAuthenticator("apiuser", apiKey);

            var request = new RestRequest("lists/{listId}/members/{subscriber_hash}");
            request.Method = RestSharp.Method.GET;
            request.AddUrlSegment("listId", listId);
            request.AddUrlSegment("subscriber_hash", GetMD5Hash(emailAddress));

            var response = restClient.Execute<Entities.Member>(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var existingMember = response.Data;

                // For unsubscribers we want details of last unsubscribed campaign
                if (existingMember.status.ToLower() == "unsubscribed")
                {
                    // Status is compared after lowercasing; a failed activity read leaves the
                    // deserialized activity list as it is.
                    var memberActivity = this.GetMemberActivity(emailAddress);
                    if (memberActivity != null)
                    {
                        existingMember.activity = memberActivity;
                    }
                }

                return existingMember;
            }
            return null;
        }

        /// <summary>
        /// Uses the MailChimpListId setting as the list.
        /// </summary>
        private List<Entities.Activity> GetMemberActivity(string emailAddress)
        {
            return GetMemberActivity(emailAddress, ConfigurationManager.AppSettings["MailChimpListId"]);
        }


        /// <summary>
        /// Same as GetMemberActivity but against the given list.
        /// </summary>
        private List<Entities.Activity> GetMemberActivity(string emailAddress, string listId)
        {
            string apiKey = ConfigurationManager.AppSettings["MailChimpApiKey"];
            string fullBaseUrl = ConfigurationManager.AppSettings["MailChimpBaseUrl"];
            var dataCentre = apiKey.Substring(apiKey.IndexOf("-") + 1);
            var restClient = new RestClient(string.Format(fullBaseUrl, dataCentre));
            restClient.Authenticator = new HttpBasicAuthenticator("apiuser", apiKey);

            // Reads the member's activity feed and returns only its activity list, dropping
            // total_items, or null on any non-200 answer.
            var request = new RestRequest("lists/{listId}/members/{subscriber_hash}/activity");
            request.Method = RestSharp.Method.GET;
            request.AddUrlSegment("listId", listId);
            request.AddUrlSegment("subscriber_hash", GetMD5Hash(emailAddress));

            var response = restClient.Execute<Entities.ActivityResponse>(request);
            return response.StatusCode == HttpStatusCode.OK ? response.Data.activity : null;
        }

        /// <summary>
        /// PATCHes only the status field to unsubscribed on the configured list and returns the
        /// updated member under the same success test as AddEmailToList.
        /// </summary>
        public Entities.Member UnsubscribeMember(string emailAddress)
        {
            string apiKey = ConfigurationManager.AppSettings["MailChimpApiKey"];
            string fullBaseUrl = ConfigurationManager.AppSettings["MailChimpBaseUrl"];
            string listId = ConfigurationManager.AppSettings["MailChimpListId"];
            var dataCentre = apiKey.Substring(apiKey.IndexOf("-") + 1);
            var restClient = new RestClient(string.Format(fullBaseUrl, dataCentre));
            restClient.Authenticator = new HttpBasicAuthenticator("apiuser", apiKey);

            var request = new RestRequest("lists/{listId}/members/{subscriber_hash}");
            request.Method = RestSharp.Method.PATCH;
            request.AddUrlSegment("listId", listId);
            request.AddUrlSegment("subscriber_hash", GetMD5Hash(emailAddress));
            request.RequestFormat = DataFormat.Json;
            request.AddBody(new { status = "unsubscribed" });

            var response = restClient.Execute<Member>(request);
            if (response.Data != null && response.Data.GetType() == typeof(Member) && response.StatusCode == HttpStatusCode.OK)
            {
                return response.Data;
            }
            return null;
        }

        /// <summary>
        /// MailChimp requires the subscriber hash to be generated from an MD5 hash
        /// of the lowercase email address
        /// </summary>
        /// <param name="input">The email address</param>
        private string GetMD5Hash(string input)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Lowercasing makes mixed-case addresses map to one hash, and ToLower follows the
            // current culture; ASCII encoding turns each non-ASCII character into '?'.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input.ToLower());
            byte[] hash = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();


            for (int i = 0; i < hash.Length; i++)
            {
                // X2 gives two upper-case hex digits per byte, so 0x0A becomes "0A" and the
                // 16-byte MD5 yields 32 characters.
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }
        
    }
}
