/*
 * Join entity recording that one custom field value chose one option, with one row for each chosen
 * option.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class CustomFieldValueSelection : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Database identity key, the second column of IX_CustomFieldValueSelection_1 after
        /// OrganisationId.
        /// </summary>
        [Index("IX_CustomFieldValueSelection_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_CustomFieldValueSelection_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// CustomFieldValueJson.CopyFromJson creates these with only Id and CustomFieldOptionId
        /// set, and with an Id of 0 for options that had no saved row.
        /// </summary>
        public long CustomFieldValueId { get; set; }
        public virtual CustomFieldValue CustomFieldValue { get; set; }

        public long CustomFieldOptionId { get; set; }
        public virtual CustomFieldOption CustomFieldOption { get; set; }

        public DateTime CreatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string CreatedBy { get; set; } // varchar(100), null
        public DateTime UpdatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string UpdatedBy { get; set; } // varchar(100), null
    }
}
