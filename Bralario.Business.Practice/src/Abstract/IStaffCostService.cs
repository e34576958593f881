/*
 * Declares staff cost creation with defaults and cost calculation, both at a given effective date.
 */
using Bralario.Models;
using System;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStaffCostService
    {
        StaffCost CreateDefault(long organisationId, DateTime effectivedate, long primaryRateId, long staffTypeId);

        StaffCost Calculate(long organisationId, StaffCost staffCost, DateTime effectivedate);
    }
}
