/*
 * Entity recording that a user dismissed a help item. Through NoOrganisationID it belongs to no
 * organisation, so GetOrganisationID returns -1.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Remembers that a user has requested to dismiss help for something
    /// </summary>
    public class DismissedHelp : NoOrganisationID
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// UserName followed by HelpId form IX_DismissedHelp_2, so lookups by user, or by user and
        /// help id, can use the index.
        /// </summary>
        [MaxLength(100)]
        [Index("IX_DismissedHelp_2", 2)]
        public string UserName { get; set; }

        [MaxLength(200)]
        [Index("IX_DismissedHelp_2", 3)]
        public string HelpId { get; set; }

        [MaxLength(100)] public string CreatedBy { get; set; }

        public System.DateTime CreatedDate { get; set; }

        [MaxLength(100)] public string UpdatedBy { get; set; }

        public System.DateTime UpdatedDate { get; set; }


    }
}
