/*
 * Lookup record for a communication status: an id, display text and a flag for whether the status
 * counts as a draft.
 */
namespace Bralario.Models
{
    public class CommunicationStatus
    {
        public long Id { get; set; }
        public string Description { get; set; }

        public bool IsDraft { get; set; }
    }
}
