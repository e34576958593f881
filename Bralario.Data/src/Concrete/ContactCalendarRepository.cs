/*
 * Manages staff calendar records in the database context, scoping each lookup by organisation id.
 * Update copies the date range and weekday values onto the row already tracked by the context,
 * while Create and Delete add or remove rows. GetByStaffId lists a contact's calendars with the
 * latest start first. Nothing here calls SaveChanges, so changes persist once the context is
 * saved.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ContactCalendarRepository : IContactCalendarRepository
    {
        IPracticeDbContext _context;
        public ContactCalendarRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public ContactCalendar GetById(long organisationId, long Id)
        {
            // Returns null when no calendar with this id belongs to the organisation.
            return _context.ContactCalendars.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();
        }

        public ContactCalendar Update(ContactCalendar contactCalendar)
        {
            // Loading the stored row by organisation and id confirms ownership and lets change
            // tracking pick up the copied fields. SingleOrDefault throws if more than one row
            // matches.
            var response = _context.ContactCalendars.Where(x=>x.OrganisationId== contactCalendar.OrganisationId && x.Id== contactCalendar.Id).SingleOrDefault();
            if (response == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only Start, End and the seven weekday values are copied; other properties of the
            // passed calendar are not applied to the stored row.
            response.Start = contactCalendar.Start;
            response.End = contactCalendar.End;
            response.Monday = contactCalendar.Monday;
            response.Tuesday = contactCalendar.Tuesday;
            response.Wednesday = contactCalendar.Wednesday;
            response.Thursday = contactCalendar.Thursday;
            response.Friday = contactCalendar.Friday;
            response.Saturday = contactCalendar.Saturday;
            response.Sunday = contactCalendar.Sunday;

            return contactCalendar;
        }

        public ContactCalendar Create(ContactCalendar contactCalendar)
        {
            return _context.ContactCalendars.Add(contactCalendar);
        }
        /// <summary>
        /// An id not found in the organisation is silently ignored instead of raising an error.
        /// </summary>
        public void Delete(long organisationId,long Id)
        {
            var response = _context.ContactCalendars.Where(x => x.OrganisationId == organisationId && x.Id == Id).SingleOrDefault();
            if (response != null)
            {
                _context.ContactCalendars.Remove(response);
            }


        }
        public IList<ContactCalendar> GetByStaffId(long organisationId, long staffId)
        {
            // ContactId holds the staff id here; descending Start puts the most recent period
            // first.
            return _context.ContactCalendars.Where(c => c.OrganisationId == organisationId && c.ContactId == staffId).OrderByDescending(c=>c.Start).ToList();
        }
    }
}
