using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one profile token row.
    /// </summary>
    public class ProfileToken : NoOrganisationID
    {
        public Guid Id { get; set; }
        [MaxLength(200)]
        public string CultureId { get; set; }
        public string Email { get; set; }
        [MaxLength(200)]
        public string FirstName { get; set; }
        [MaxLength(200)]
        public string LanguageId { get; set; }
        [MaxLength(200)]
        public string LastName { get; set; }
        [MaxLength(200)]
        public string TimeZoneId { get; set; }
    }
}
