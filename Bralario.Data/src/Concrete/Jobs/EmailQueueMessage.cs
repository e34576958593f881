/*
 * Queue payload for an email job: organisation, project and contact ids, the template type name,
 * sender details and a free-form Attributes map. It also has status flags that start as not sent
 * and not errored. The constructor leaves Type, CreatedDate and Attributes unset, so CreatedDate
 * stays DateTime.MinValue until a caller assigns it.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    public class EmailQueueMessage
    {
        public EmailQueueMessage()
        {
            IsSent = false;
            IsError = false;
            ErrorMessage = null;
        }

        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long ContactId { get; set; }
        public string EmailTamplateType { get; set; }
        public JobQueueType Type { get; set; }
        public DateTime CreatedDate { get; set; }
        public dynamic CreatedUser { get; set; }
        public long CreatedUserContactId { get; set; }
        /// <summary>
        /// Null unless assigned; the values are dynamic, so Json.NET serializes whatever objects
        /// are stored as they are.
        /// </summary>
        public IDictionary<string, dynamic> Attributes { get; set; }

        public bool IsSent { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public dynamic FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }

    }
}
