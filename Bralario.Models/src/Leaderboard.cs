/*
 * Plain data holder for one leaderboard row: staff identity, contact and profile details, penalty
 * total and position.
 */
using Bralario.Infrastructure;

namespace Bralario.Models {
    public class Leaderboard {
        public long StaffId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string ProfileUrl { get; set; }
        public decimal Penalties { get; set; }
        public int Position { get; set; }
    }
}
