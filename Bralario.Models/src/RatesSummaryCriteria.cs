using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for the rate summary of a project, stage or contact, with the variations that apply
    /// on VariationDate (yyyymmdd).
    /// </summary>
    public class RatesSummaryCriteria : FilterCriteria
    {
        public long ContactId { get; set; }
        public string Name { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long? TypeId { get; set; }
        public List<ListItemString> TypeOptions { get; set; }
        public int VariationDate { get; set; }
    }
}
