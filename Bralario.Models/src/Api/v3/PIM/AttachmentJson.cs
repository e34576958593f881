/*
 * Moves attachment details between a stored document version, this API shape and an Outlook
 * attachment. Each direction copies a different subset of fields.
 */
namespace Bralario.Models.Api.v3.PIM
{
    public class AttachmentJson
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public long DocumentVersionId { get; set; }
        public long DocumentId { get; set; }
        public string ContainerName { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// Sets only the version id, document id, display name and unique file name. Id and
        /// ContainerName stay at their defaults.
        /// </summary>
        public static AttachmentJson CopyToJson(DocumentVersion model)
        {
            return new AttachmentJson
            {
                DocumentVersionId = model.Id,
                Name = model.FileWithExtension,
                DocumentId = model.DocumentId,
                FileName = model.UniqueName
            };
        }

        /// <summary>
        /// Carries only Id and Name across; the document and container fields are dropped.
        /// </summary>
        public static OutlookAttachment ConvertFromJson(AttachmentJson json)
        {
            return new OutlookAttachment {Id = json.Id, Name = json.Name};
        }
    }
}
