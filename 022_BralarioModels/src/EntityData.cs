using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class EntityData
    {
        public string CompleteRecord { get; set; }
        public string EntityName { get; set; }
        public string IdFieldName { get; set; }
        public string IdFieldValue { get; set; }
        public string UpdatedFieldName { get; set; }
        public decimal UpdatedFieldOriginalValue { get; set; }
    }
}
