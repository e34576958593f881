using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Membership of one staff contact in one team; a contact's primary team is the one marked
    /// IsPrimary.
    /// </summary>
    public class TeamStaff
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public long TeamId { get; set; }
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }
        public bool IsPrimary { get; set; }
    }
}
