/*
 * Describes a resourcing entry whose dates and staff may be absent. RateId is required, and
 * IsOverAllocated is its only settable member.
 */
using System;

namespace Bralario.Models.Abstract
{
    public interface IResourcingSummary
    {
        DateTime? StartDate { get; }
        DateTime? EndDate { get; }
        long RateId { get; }
        long? StaffId { get; }
        bool IsOverAllocated { get; set; }
    }
}
