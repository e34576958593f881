/*
 * Declares create, read, update and delete for ContactCalendar entries, scoped by organisation,
 * plus a listing of the calendars for one staff id. Create and Update take the whole entity, while
 * GetById and Delete take the organisation and entry ids.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IContactCalendarRepository
    {
        ContactCalendar GetById(long organisationId, long Id);

        ContactCalendar Update(ContactCalendar contactCalendar);

        ContactCalendar Create(ContactCalendar contactCalendar);

        void Delete(long organisationId, long Id);

        IList<ContactCalendar> GetByStaffId(long organisationId, long staffId);
    }
}
