using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Definition of a user-defined field for one parent type in an organisation; values live in
    /// CustomFieldValue.
    /// </summary>
    public class CustomField : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Second column of IX_CustomField_1, after OrganisationId.
        /// </summary>
        [Index("IX_CustomField_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_CustomField_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        [MaxLength(100)]
        public string Name { get; set; } // varchar(100), null
        [MaxLength(500)]
        public string Description { get; set; } // varchar(500), null
        /// <summary>
        /// Holds a CustomFieldParentType value as an int; it is matched against
        /// CustomFieldValue.ParentTypeId.
        /// </summary>
        public int ParentTypeId { get; set; } // int, not null
        public int DataTypeId { get; set; } // int, not null
        public bool IsMandatory { get; set; } // bit, not null
        public bool IsAlert { get; set; } // bit, not null
        public bool IsActive { get; set; } // bit, not null
        public bool IsPrivate { get; set; } // bit, not null
        /// <summary>
        /// Number of decimal places used for numeric values of this field.
        /// </summary>
        public int DecimalPlaces { get; set; } // int, not null
        public int Sort { get; set; } // int, not null
        public int AlertAfterDays { get; set; } // int, not null
        [MaxLength(500)]
        public string AlertMessage { get; set; } // varchar(500), null
        public bool AlertBefore { get; set; } // bit, not null
        public int AlertBeforeDays { get; set; } // int, not null
        [MaxLength(500)]
        public string AlertBeforeMessage { get; set; } // varchar(500), null
        [MaxLength(100)]
        public string CreatedBy { get; set; } // varchar(100), null
        public DateTime CreatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string UpdatedBy { get; set; } // varchar(100), null
        public DateTime UpdatedDate { get; set; } // datetime
        /// <summary>
        /// Options are ordered by Sort and filtered by IsActive when copied to JSON.
        /// </summary>
        public virtual ICollection<CustomFieldOption> CustomFieldOptions { get; set; }
    }
}
