/*
 * Declares lookups and deletion of StaffCost records within an organisation.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IStaffCostRepository
    {      
        StaffCost Delete(long organisationId, long Id);
        /// <summary>
        /// Needs both staffId and costId, while Delete takes a single Id.
        /// </summary>
        StaffCost GetById(long organisationId,long staffId, long costId);
        IEnumerable<StaffCost> GetAll(long organisationId);
    }
}
