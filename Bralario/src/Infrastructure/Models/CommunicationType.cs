/*
 * An id with a short code and a full description.
 */
namespace Bralario.Infrastructure.Models
{
    public class CommunicationType
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string FullDescription { get; set; }
    }
}
