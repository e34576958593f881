/*
 * One dated point pairing a resource amount with a whole-number staff baseline.
 */
using Bralario.Models;
using Bralario.Business.Common.Models;
using System;

namespace Bralario.Business.Practice.Models
{
    public class ResourcingGraph
    {
        public int StaffBaseLine { get; set; }
        public decimal Resources { get; set; }
        public DateTime Date { get; set; }
    }
}
