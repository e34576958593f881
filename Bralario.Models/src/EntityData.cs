using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One changed field of one record, as listed by the entity audit: the entity and id, the field
    /// and its previous value, and the whole record as text.
    /// </summary>
    public class EntityData
    {
        public string CompleteRecord { get; set; }
        public string EntityName { get; set; }
        public string IdFieldName { get; set; }
        public string IdFieldValue { get; set; }
        public string UpdatedFieldName { get; set; }
        public string UpdatedFieldOriginalValue { get; set; }
    }
}
