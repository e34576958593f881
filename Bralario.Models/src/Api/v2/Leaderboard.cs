/*
 * Holds one leaderboard row: a staff member's id, name, email and profile link, a decimal penalty
 * figure and an integer position.
 */
namespace Bralario.Models.Api.v2
{
    public class Leaderboard
    {
        #region Properties

        public long StaffId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string ProfileUrl { get; set; }
        public decimal Penalties { get; set; }
        public int Position { get; set; }

        #endregion
    }
}
