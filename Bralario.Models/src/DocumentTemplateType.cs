namespace Bralario.Models
{
    public class DocumentTemplateType
    {
        /// <summary>
        /// Id is a string, unlike the numeric keys of the stored models.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
