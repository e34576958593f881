using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A custom attribute (field) defined in the legacy account, with its data type and alert
    /// settings, as the migration reads it.
    /// </summary>
    public class Attribute : BaseLegacyModel
    {
        public long ParentTypeId { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public long DataTypeId { get; set; }
        public int DecimalPlaces { get; set; }
        public bool IsAlert { get; set; }
        public int AlertAfterDays { get; set; }
        public string AlertMessage { get; set; }
        public bool AlertBefore { get; set; }
        public int AlertBeforeDays { get; set; }
        public string AlertBeforeMessage { get; set; }
        public int Sort { get; set; }
        public bool IsMandatory { get; set; }
    }
}
