/*
 * A bare id and name pair, used for a purchase order prefix.
 */
namespace Bralario.Models
{
    public class SelectItemJsonDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
