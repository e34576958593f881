/*
 * Lightweight view of a Word document template, with its id, name, description and default, draft
 * and active flags, plus copies both ways to the WordTemplate entity.
 */
namespace Bralario.Models.Api.v2
{
    public class SimpleDocumentTemplateJson
    {
        public SimpleDocumentTemplateJson()
        {

        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDraft { get; set; }
        public bool Active { get; set; }

        /// <summary>
        /// Copies the six fields shown; nothing else on WordTemplate reaches the JSON.
        /// </summary>
        public static SimpleDocumentTemplateJson CopyToJson (WordTemplate model) {
            return new SimpleDocumentTemplateJson()
            {
                Id = model.Id,
                Name = model.Name,
                Description = model.Description,
                IsDefault = model.IsDefault,
                IsDraft = model.IsDraft,
                Active = model.Active
            };
        }

        /// <summary>
        /// Rebuilds a WordTemplate from the same six fields and sets LastVersionBy to an empty
        /// string rather than leaving it unset.
        /// </summary>
        public static WordTemplate CopyFromJson(SimpleDocumentTemplateJson json)
        {
            return new WordTemplate
            {
                Id = json.Id,
                Name = json.Name,
                Description = json.Description,
                LastVersionBy = "",
                Active = json.Active,
                IsDefault = json.IsDefault,
                IsDraft = json.IsDraft
            };
        }

    }
}
