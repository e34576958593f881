/*
 * Carries a phase id and name together with its stages' WIP details.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class PhaseWithWipDetailsDTO
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public IEnumerable<StageWithWipDetailsDTO> Stages { get; set; }
    }
}
