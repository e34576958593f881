/*
 * Serves a fixed, in-memory list of staff types instead of reading from a database. The list is
 * built in the constructor from localised names, and only Salary, Contractor and SetCost are
 * active. All returns just the active types. GetById searches the whole list, so an inactive type
 * can still be found by its id. The default methods pick fixed ids from the list.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class StaffTypeRepository : IStaffTypeRepository
    {
        List<StaffType> data;

        public StaffTypeRepository()
        {
            data = new List<StaffType>
            {
                new StaffType { Id = 1, Name = Strings.Salary, IsActive = true },
                new StaffType { Id = 2, Name = Strings.Wages, IsActive = false },
                new StaffType { Id = 3, Name = Strings.PartTime, IsActive = false },
                new StaffType { Id = 4, Name = Strings.Casual, IsActive = false },
                new StaffType { Id = 5, Name = Strings.Contractor, IsActive = true },
                new StaffType { Id = 6, Name = Strings.Volunteer, IsActive = false },
                new StaffType { Id = 7, Name = Strings.SetCost, IsActive = true }
            };
        }

        /// <summary>
        /// Returns a new list on each call, here ids 1, 5 and 7 in that order.
        /// </summary>
        public List<StaffType> All()
        {
            return data.Where(eachType => eachType.IsActive).ToList();
        }

        /// <summary>
        /// Returns null for an id outside 1 to 7.
        /// </summary>
        public StaffType GetById(int id)
        {
            return data.Where(r => r.Id == id).FirstOrDefault();
        }

        public StaffType GetDefault()
        {
            return GetById(1);
        }

        /// <summary>
        /// Gives the same Salary type as GetDefault; the professional default below is SetCost, id
        /// 7.
        /// </summary>
        public StaffType GetBusinessDefault()
        {
            return GetById(1);
        }

        public StaffType GetProfessionalDefault()
        {
            return GetById(7);
        }
    }
}
