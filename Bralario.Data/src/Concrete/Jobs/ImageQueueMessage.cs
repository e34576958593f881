/*
 * Holds an image job for a queue worker and turns it to JSON and back. The constructor starts the
 * status flags at not created, no error and no message. The sender then sets the ids, name, angle
 * and type before calling ToJsonString.
 */
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete.Jobs
{
    /// <summary>
    /// Job message for processing an image. Type uses JobImageQueueType, not JobQueueType.
    /// </summary>
    public class ImageQueueMessage
    {
        public ImageQueueMessage()
        {
            IsCreated = false;
            IsError = false;
            ErrorMessage = null;
        }

        public long OrganisationId { get; set; }
        
        public string OrganisationSlug { get; set; }
        
        public string UniqueName { get; set; }
        
        public int Angle { get; set; }
        
        /// <summary>
        /// These three ids are nullable, so an unset one serializes as null. DocumentVersionId and
        /// DocumentId serialize as 0 instead.
        /// </summary>
        public long? ProjectId { get; set; }
        
        public long? ContactId { get; set; }
        
        public long? StaffId { get; set; }

        public long DocumentVersionId { get; set; }

        public long DocumentId { get; set; }
        
        public JobImageQueueType Type { get; set; }
        
        /// <summary>
        /// Returns the current UTC time on every read, so the serialized value is the time of
        /// serialization.
        /// </summary>
        public DateTime CreatedDate { get { return DateTime.UtcNow; } }
        
        public dynamic CreatedUser { get; set; }
        
        /// <summary>
        /// Stays null unless the sender assigns it, and then serializes as null.
        /// </summary>
        public IDictionary<string, dynamic> Attributes { get; set; }

        public bool IsCreated { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public dynamic FromJsonString(string jsonString)
        {
            // Gives back an untyped Json.NET object, not an ImageQueueMessage, so callers read its
            // fields by name.
            return JsonConvert.DeserializeObject(jsonString);
        }
    }
}
