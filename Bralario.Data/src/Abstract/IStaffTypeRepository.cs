/*
 * Declares StaffType lookups by int id and three default getters, with no organisationId on any
 * member.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IStaffTypeRepository
    {
        List<StaffType> All();
        StaffType GetById(int id);
        StaffType GetDefault();
        StaffType GetBusinessDefault();
        StaffType GetProfessionalDefault();
    }
}
