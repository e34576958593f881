/*
 * Pairs a phase id and name with its long sort value.
 */
namespace Bralario.Models
{
    public class PhaseSort
    {
        public long Sort { get; set; }
        public long PhaseId { get; set; }
        public string Phase { get; set; }
    }
}
