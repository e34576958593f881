/*
 * Declares staff type lookups: the types for an organisation, one by int id, and general, business
 * and professional defaults that take no organisation.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStaffTypeService
    {
        IList<StaffType> GetEmployeeTypes(long organisationId);
        StaffType GetById(int id);
        StaffType GetDefault();
        StaffType GetBusinessDefault();
        StaffType GetProfessionalDefault();
    }
}
