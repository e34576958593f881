/*
 * Repairs contact calendar end dates for one organisation. FixCalendarsWithZeroEndDates finds each
 * distinct organisation and contact pair with at least one calendar whose End is 0. For each pair,
 * FixContactCalendarEndDates recomputes the end dates of all of that contact's calendars, not only
 * the zero ones, and saves once per contact.
 */
using System;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete {
	public class FixContactCalendarsService : IFixContactCalendarsService {
		private readonly IPracticeDbContext _practiceDbContext;

		public FixContactCalendarsService( IPracticeDbContext practiceDbContext ) {
			_practiceDbContext = practiceDbContext;
		}

		public void FixCalendarsWithZeroEndDates( long organisationId ) {
			var contactCalendars = _practiceDbContext.ContactCalendars.Where( c => c.OrganisationId == organisationId && c.End == 0 );
			foreach ( var orgAndContact in contactCalendars.Select( x => new { x.OrganisationId, x.ContactId } ).Distinct().ToList().Select( x => new Tuple<long, long>( x.OrganisationId, x.ContactId ) ) ) {
				FixContactCalendarEndDates( orgAndContact );
			}
		}

		private void FixContactCalendarEndDates( Tuple<long, long> orgAndContactIds ) {
			var calendars = _practiceDbContext.ContactCalendars.Where( c => c.OrganisationId == orgAndContactIds.Item1 && c.ContactId == orgAndContactIds.Item2 ).OrderBy( c => c.Start ).ToList();
			int count = calendars.Count();
			for ( int i = 0; i < count; i++ ) {
				ContactCalendar calendarToUpdate = null;
				int nextCalendarIdx = i + 1;
				if ( nextCalendarIdx >= count ) {
					calendars[i].End = 99999999;
				} else {
					calendarToUpdate = calendars[i];
					// Each calendar ends the day before the next calendar by Start begins, so
					// calendars starting on the 1st and the 10th give the first an End on the 9th;
					// the latest one gets 99999999.
					var newEndDate = calendars[nextCalendarIdx].Start.IntToDate().AddDays( -1 );
					calendarToUpdate.End = newEndDate.DateToInt();
				}
			}

			_practiceDbContext.SaveChanges();
		}
	}
}
