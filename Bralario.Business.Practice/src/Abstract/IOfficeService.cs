/*
 * Declares reading and writing of offices. The two writes take the Office alone, while reads are
 * scoped by organisation id. Two members narrow the result to the offices of one staff contact.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Offices of an organisation, one of them the default.
    /// </summary>
    public interface IOfficeService
    {
        Office CreateOffice(Office office);
        Office UpdateOffice(Office office);
        /// <summary>
        /// GetDefaultOffice picks the organisation's default office; GetDefaultStaffOffice picks
        /// the default for a given contact.
        /// </summary>
        Office GetDefaultOffice(long organisationId);
        Office GetDefaultStaffOffice(long organisationId, long contactId);
        IList<Office> GetStaffOffices(long organisationId, long contactId);
        IList<Office> GetOffices(long organisationId);
        IPagingList<Office> GetPagedOffices(long organisationId, FilterCriteria criteria);
        Office GetById(long organisationId, long id);
    }
}
