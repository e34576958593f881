/*
 * Pairs a numeric filter id with its description.
 */
namespace Bralario.Models
{
    public class ReportDesignFilterId
    {
        public long Id { get; set; }
        public string Description { get; set; }
    }
}
