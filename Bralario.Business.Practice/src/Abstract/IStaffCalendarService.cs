/*
 * Declares a staff member's calendar history: listing by staff id, adding a ContactCalendar, and
 * rolling back for a staff id.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStaffCalendarService
    {
        IList<ContactCalendar> FindAllByStaffId(long organisationId, long staffId);
        ContactCalendar Add(ContactCalendar calendar);
        ContactCalendar Rollback(long organisationId, long staffId);
    }
}
