/*
 * Carries the ids, container, input format and PDF, PNG and thumbnail flags for a document-convert
 * job. The constructor stamps Type as DocumentConvert, and ToJsonString serializes every public
 * property, Type included.
 */
using Newtonsoft.Json;
using Bralario.Infrastructure;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Data.Concrete.Jobs
{
    public class DocumentConvertQueueMessage
    {
        public DocumentConvertQueueMessage()
        {
            Type = JobQueueType.DocumentConvert;
        }
        public string InputFormat { get; set; }
        public string ContainerName { get; set; }
        public long OrganisationId { get; set; }
        public long DocumentId { get; set; }
        public long DocumentVersionId { get; set; }
        public string DocumentName { get; set; }
        public bool UseSampleData { get; set; }
        public bool GeneratePDF { get; set; }
        public bool GeneratePNG { get; set; }
        public bool GenerateThumbnails { get; set; }

        public JobQueueType Type { get; set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// The non-generic DeserializeObject returns an untyped JSON value, a JObject for an object
        /// string, not a DocumentConvertQueueMessage, and it leaves this instance unchanged.
        /// </summary>
        public object FromJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }

    }
}
