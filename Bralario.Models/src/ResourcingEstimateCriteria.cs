/*
 * Filter for resourcing estimates that adds optional created, updated and general date bounds and
 * id lists to FilterCriteria; every one starts null, since the empty constructor sets nothing.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class ResourcingEstimateCriteria : FilterCriteria
    {
        public ResourcingEstimateCriteria()
        {

        }
        
        public DateTime? CreatedDateFrom { get; set; }
        public DateTime? CreatedDateTo { get; set; }
        public DateTime? UpdatedDateFrom { get; set; }
        public DateTime? UpdatedDateTo { get; set; }
        public IList<long> ProjectIds { get; set; }
        public IList<long> StageIds { get; set; }
        public IList<long> RateIds { get; set; }
        
        public IList<long> StaffIds { get; set; }
        
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }
}
