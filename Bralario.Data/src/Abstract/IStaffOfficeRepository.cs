/*
 * Declares office links for staff contacts, with the name Office pinned to Bralario.Models.Office
 * by the alias inside the namespace.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    using Office = Bralario.Models.Office;

    public interface IStaffOfficeRepository
    {
        IList<Office>GetOffices(long organisationId, long contactId);
        /// <summary>
        /// Takes only contactId with no organisationId, as do Remove and GetForStaff.
        /// </summary>
        Office GetDefaultOffice(long contactId);
        void Remove(StaffOffice staffOfficeToRemove);
        List<StaffOffice> GetForStaff(long contactId);
    }
}
