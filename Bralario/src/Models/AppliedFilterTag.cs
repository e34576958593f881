/*
 * Plain data holder pairing entity and filter type codes with an entity id, filter name and value.
 */
namespace Bralario.Models
{
    public class AppliedFilterTag
    {
        public int EntityType { get; set; }
        public int FilterType { get; set; }
        public long EntityId { get; set; }
        public string FilterName { get; set; }
        public string EntityValue { get; set; }
    }
}
