/*
 * Pairs a work-breakdown item with a parent relation id.
 */
namespace Bralario.Models
{
    public class WbsDuplicate
    {
        public long ParentRelationId { get; set; }
        public WbsItem Item { get; set; }
    }
}
