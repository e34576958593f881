/*
 * Holds a document-number pattern definition and converts it to or from another type by copying
 * properties through CopyToNew.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentRegexJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public string Name { get; set; }
        public string Regex { get; set; }
        public bool IsActive { get; set; }
        public string FullRegex { get; set; }
        public bool IsISO { get; set; }
        public string CompositeDocNum { get; set; }

        /// <summary>
        /// Returns the object CopyToNew builds from model, so the mapping depends on how that
        /// method matches properties.
        /// </summary>
        public static DocumentRegexJson ConvertToJson<T>(T model)
        {
            var json = new DocumentRegexJson();

            json = model.CopyToNew<DocumentRegexJson>();

            return json;
        }

        /// <summary>
        /// T must have a parameterless constructor. The result is the object CopyToNew produces
        /// from json.
        /// </summary>
        public static T ConvertFromJson<T>(DocumentRegexJson json)
            where T : new()
        {
            var model = new T();

            model = json.CopyToNew<T>();

            return model;
        }
    }
}
