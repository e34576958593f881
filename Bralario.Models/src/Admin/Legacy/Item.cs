using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// A simple legacy lookup row (task, phase, cost centre, discipline, reason code, payment term
    /// …): the columns each list fills are named by kind (IntValue, BoolValue, DecimalValue, Code
    /// …).
    /// </summary>
    public class Item : BaseLegacyModel
    {
        public long ProjectId { get; set; }
        public string Name { get; set; }
        public long StageId { get; set; }
        public bool BoolValue { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        public decimal DecimalValue { get; set; }
        public long IntValue { get; set; }
        public long OfficeId { get; set; }
        public string Code { get; set; }
        public string AccountCode { get; set; }
        public int Sort { get; set; }
    }
}
