/*
 * Adds rate-list filter values to those of FilterCriteria: name, type id, and who created or last
 * updated a rate and when. Each value can be left null.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for rate lists.
    /// </summary>
    public class RatesCriteria : FilterCriteria
    {
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Name { get; set; }
        public long? TypeId { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
