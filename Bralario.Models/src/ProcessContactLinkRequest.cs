/*
 * Carries the one contact id that a link-processing request names.
 */
namespace Bralario.Models
{
    public class ProcessContactLinkRequest
    {
        public long ContactId { get; set; }
    }
}
