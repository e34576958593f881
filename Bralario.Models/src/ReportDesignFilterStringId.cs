/*
 * Pairs a string filter id with its description.
 */
namespace Bralario.Models
{
    public class ReportDesignFilterStringId
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }
}
