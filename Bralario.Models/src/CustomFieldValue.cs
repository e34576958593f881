/*
 * Entity holding one record's value for a custom field; text, date and number sit in separate
 * columns, and chosen options are stored as CustomFieldValueSelection rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;

namespace Bralario.Models
{
    public class CustomFieldValue : BasePracticeModelWithOrganisationId
    {
        [Index("IX_CustomFieldValue_1", 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_CustomFieldValue_1", 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// ParentId and ParentTypeId are plain columns with no navigation property, so the owning
        /// record is found through the pair and no foreign key is declared here.
        /// </summary>
        public long ParentId { get; set; } // bigint, not null
        public int ParentTypeId { get; set; } // int, not null

        public long CustomFieldId { get; set; }
        public virtual CustomField CustomField { get; set; }

        /// <summary>
        /// CopyFromModel copies Value into both DisplayValue and Value; the 1000 limit is checked
        /// by StringLength on validation and set by MaxLength on the column.
        /// </summary>
        [Display(Name = "Value", ResourceType = typeof(Strings))]
        [MaxLength(1000)]
        [StringLength(1000, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        public string Value { get; set; } // varchar(1000), null
        public DateTime? DateValue { get; set; } // date, null
        /// <summary>
        /// Not nullable, so an absent number is stored as 0; CopyFromJson writes 0 when the json
        /// Number is null.
        /// </summary>
        public decimal NumericValue { get; set; } // decimal, not null
        public bool AlertActive { get; set; } // bit, not null

        [MaxLength(100)]
        public string AlertClearedBy { get; set; } // varchar(100), null
        public DateTime? AlertClearedDate { get; set; } // datetime, null
        [MaxLength(100)]
        public string CreatedBy { get; set; } // varchar(100), null
        public DateTime CreatedDate { get; set; } // datetime
        [MaxLength(100)]
        public string UpdatedBy { get; set; } // varchar(100), null
        public DateTime UpdatedDate { get; set; } // datetime
        public virtual ICollection<CustomFieldValueSelection> CustomFieldValueSelections { get; set; }
    }
}
