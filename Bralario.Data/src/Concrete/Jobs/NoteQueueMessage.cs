/*
 * Queue payload for a note: note id, organisation, the staff id recorded as making the change, the
 * text and a date. The constructor fixes Type to Note. ToJsonString serializes all public
 * properties, while FromJsonString returns an untyped JSON object, not a NoteQueueMessage.
 */
using Bralario.Infrastructure;
using Newtonsoft.Json;
using System;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Jobs
{
    public class NoteQueueMessage
    {
        public NoteQueueMessage()
        {
            Type = JobQueueType.Note;
        }


        public DateTime Date { get; set; }

        public long OrganisationId { get; set; }

        public long NoteId { get; set; }

        public long ChangedByStaffId { get; set; }

        public string Text { get; set; }

        public JobQueueType Type { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public object FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }
    }
}
