/*
 * Entity for one choosable option of a custom field, owned by an organisation and linked to its
 * field through CustomFieldId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class CustomFieldOption : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Database identity key, the second column of IX_CustomFieldOption_1 after OrganisationId.
        /// </summary>
        [Index("IX_CustomFieldOption_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_CustomFieldOption_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        public long CustomFieldId { get; set; }
        public virtual CustomField CustomField { get; set; }

        [MaxLength(500)]
        public string Name { get; set; } // varchar(500), null
        [MaxLength(100)]
        public string AccountCode { get; set; } // varchar(100), null
        public bool IsActive { get; set; } // bit, not null
        /// <summary>
        /// CustomFieldValueJson.CopyFromModel orders a field's options by Sort, and drops inactive
        /// options unless a saved selection points at them.
        /// </summary>
        public int Sort { get; set; } // int, not null
        [MaxLength(100)]
        public string CreatedBy { get; set; } // varchar(100), null
        public DateTime CreatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string UpdatedBy { get; set; } // varchar(100), null
        public DateTime UpdatedDate { get; set; } // datetime
        /// <summary>
        /// Saved CustomFieldValueSelection rows that chose this option, one for each value that
        /// picked it.
        /// </summary>
        public virtual ICollection<CustomFieldValueSelection> CustomFieldValueSelections { get; set; }
    }
}
