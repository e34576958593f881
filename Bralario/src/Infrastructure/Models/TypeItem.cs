/*
 * An id with a name and a separate display string.
 */
namespace Bralario.Infrastructure.Models
{
    public class TypeItem
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Display { get; set; }
    }
}
