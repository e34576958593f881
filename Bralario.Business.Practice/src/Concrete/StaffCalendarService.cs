/*
 * Keeps each staff member's working-hours calendars, which are periods with a start and an end and
 * hours for each weekday. Add either opens a new period and closes the previous one, or edits the
 * period with the same start. Rollback deletes the latest period and gives its end back to the one
 * before it. Both treat the first item from GetByStaffId as the current period. After a change,
 * each path that writes resets the contact's statistics and clears the cached timesheet summary
 * for the organisation. Add and Rollback also write an audit entry to the table store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public class StaffCalendarService : IStaffCalendarService
    {
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// A separate table unit of work, used only to write staff audit entries.
        /// </summary>
        private ITableUnitOfWork _table;

        public StaffCalendarService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork table)
        {
            _unitOfWork = unitOfWork;
            _table = table;
        }

        public IList<ContactCalendar> FindAllByStaffId(long organisationId, long staffId)
        {
            // If the staff member has no calendars, a default one is created and returned, so
            // reading a calendar list can also write to the database.
            var result = _unitOfWork.ContactCalendars.GetByStaffId(organisationId,staffId).ToList();
            if (result.Count == 0)
            {
                var c = createDefaultCalendar(organisationId, staffId);
                if(c != null)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        /// <summary>
        /// Create a default calendar from financial count
        /// </summary>
        /// <param name="staffId"></param>
        /// <returns></returns>
        private ContactCalendar createDefaultCalendar(long organisationId, long staffId)
        {
            // The current financial control supplies the weekly hours. Without one, or with zero
            // hours, the day length stays at 8. For example, 37.5 hours a week gives 37.5 / 5 =
            // 7.5 hours for each weekday.
            var FirstYear = _unitOfWork.FinancialControls.Current(organisationId);
            decimal hours = 8;
            if(FirstYear != null && FirstYear.HoursPerWeek > 0)
            {
                hours = FirstYear.HoursPerWeek / 5;
            }

            var c = _unitOfWork.Staff.GetById(organisationId, staffId);
            if(c != null)
            {
                // The default period covers Monday to Friday with equal hours and the weekend at
                // zero. It uses the same open-ended Start and End values that Add uses for a first
                // calendar.
                c.ContactCalendars.Add(new ContactCalendar
                {
                    OrganisationId = c.OrganisationId,
                    Start = 19010101,
                    End = 99999999,
                    Monday = hours,
                    Tuesday = hours,
                    Wednesday = hours,
                    Thursday = hours,
                    Friday = hours,
                    Saturday = 0,
                    Sunday = 0
                }); 

                _unitOfWork.SaveChanges();
                // The timesheet summary cache is keyed by organisation, so every cached summary
                // for this organisation is dropped.
                ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", organisationId));
                return c.ContactCalendars.FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Common method for adding a new calendar, or updating the same date calendar
        /// </summary>
        /// <param name="calendar"></param>
        /// <returns></returns>
        public ContactCalendar Add(ContactCalendar calendar)
        {
            var auditer = new ObjectAuditer();
            // Only the first calendar returned is compared, and the code treats it as the current
            // period.
            var previous = _unitOfWork.ContactCalendars.GetByStaffId(calendar.OrganisationId, calendar.ContactId).ToList().FirstOrDefault();
            // A new period may not start before the current one. If it starts on the same value,
            // that period is edited in place instead.
            if (previous != null && previous.Start > calendar.Start)
            {
                throw new ValidationException(Strings.DateMustBeLaterThan.FormatString(DateTimeExtensions.IntToDate(previous.Start).ToShortDateString()));
            }
            if (previous == null)
            { // add new calendar
                var c = _unitOfWork.Staff.GetById(calendar.OrganisationId, calendar.ContactId);
                // For a first calendar, only the weekday hours are taken from the input. Start and
                // End are replaced with the open-ended range, and the contact is loaded by id, so
                // a ContactId that is not found makes c null here.
                calendar = _unitOfWork.ContactCalendars.Create(new ContactCalendar { OrganisationId = calendar.OrganisationId, Contact = c, ContactId = c.Id, Start = 19010101, End = 99999999, Monday = calendar.Monday, Tuesday = calendar.Tuesday, Wednesday = calendar.Wednesday, Thursday = calendar.Thursday, Friday = calendar.Friday, Saturday = calendar.Saturday, Sunday = calendar.Sunday });
                var s = string.Format("{0}Mon/{1} Tue/{2} Wed/{3} Thu/{4} Fri/{5} Sat/{6} Sun/{7} ", "", calendar.Monday, calendar.Tuesday, calendar.Wednesday, calendar.Thursday, calendar.Friday, calendar.Saturday, calendar.Sunday);
                auditer.AddText(Strings.AddedXYZABC.FormatString(Strings.Calendar, s));
            }
            else if (previous.Start < calendar.Start)
            { // close previous calendar, and insert a new one
                calendar.Contact = _unitOfWork.Staff.GetById(calendar.OrganisationId, calendar.ContactId);
                calendar = _unitOfWork.ContactCalendars.Create(calendar);
                // Only the newest period stays open. The end of the previous period is set to the
                // day before the new start, so the two periods do not overlap.
                calendar.End = 99999999;
                previous.End = DateTimeExtensions.DateToInt(DateTimeExtensions.IntToDate(calendar.Start).AddDays(-1));
                string s = string.Format("{0} Mon/{1} Tue/{2} Wed/{3} Thu/{4} Fri/{5} Sat/{6} Sun/{7} ", DateTimeExtensions.IntToDate(calendar.Start).ToShortDateString(), calendar.Monday, calendar.Tuesday, calendar.Wednesday, calendar.Thursday, calendar.Friday, calendar.Saturday, calendar.Sunday);
                auditer.AddText(Strings.AddedXYZABC.FormatString(Strings.Calendar, s));

            }
            else
            { // update the same date calendar
                // In this branch the stored change is made on previous, and the method returns the
                // calendar object that was passed in.
                previous.Monday = calendar.Monday;
                previous.Tuesday = calendar.Tuesday;
                previous.Wednesday = calendar.Wednesday;
                previous.Thursday = calendar.Thursday;
                previous.Friday = calendar.Friday;
                previous.Saturday = calendar.Saturday;
                previous.Sunday = calendar.Sunday;
                string s = string.Format("{0} Mon/{1} Tue/{2} Wed/{3} Thu/{4} Fri/{5} Sat/{6} Sun/{7} ", DateTimeExtensions.IntToDate(calendar.Start).ToShortDateString(), calendar.Monday, calendar.Tuesday, calendar.Wednesday, calendar.Thursday, calendar.Friday, calendar.Saturday, calendar.Sunday);
                auditer.AddText(Strings.UpdatedXZYABC.FormatString(Strings.Calendar, s));


            }
            // The statistics are reset before SaveChanges, so the reset and the calendar change
            // are saved together.
            _unitOfWork.Contacts.ResetStatistics(calendar.OrganisationId, calendar.ContactId);
            _unitOfWork.SaveChanges();
            // Each of the three branches adds text, so in practice an audit entry is written
            // whenever no exception was thrown.
            if (auditer.ToString().Length > 0)
            {
                _table.StaffAudits.Add(calendar.OrganisationId, calendar.ContactId, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, auditer.ToString());
            }
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", calendar.OrganisationId));
            return calendar;
        }


        /// <summary>
        /// delete the first of the two most recent calendars
        /// </summary>
        /// <param name="staffId"></param>
        public ContactCalendar Rollback(long organisationId, long staffId)
        {
            var auditer = new ObjectAuditer();
            var calendars = _unitOfWork.ContactCalendars.GetByStaffId(organisationId, staffId).ToList();
            // At least two periods must exist, so the only remaining calendar can never be
            // deleted.
            if (calendars.Count < 2)
            {
                throw new ValidationException(Strings.TheFirstABCCannotBeDeleted.FormatString(Strings.Calendar));
            }
            var last = calendars.FirstOrDefault();
            if (last != null)
            {
                // The end of the deleted period is kept so that it can be given back to the
                // previous period. For example, if the latest period ended at 99999999, the
                // previous period becomes open-ended again.
                var end = last.End;
                _unitOfWork.ContactCalendars.Delete(last.OrganisationId, last.Id);
                // Saving before the reload ensures that GetByStaffId no longer returns the deleted
                // period, so the first item is now the previous period.
                _unitOfWork.SaveChanges();
                auditer.AddText(Strings.DeletedXZYABC.FormatString(Strings.Calendar, DateTimeExtensions.IntToDate(last.Start).ToShortDateString()));
                _table.StaffAudits.Add(organisationId, staffId, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, auditer.ToString());
                last = _unitOfWork.ContactCalendars.GetByStaffId(organisationId, staffId).ToList().FirstOrDefault();
                last.End = end;
                _unitOfWork.Contacts.ResetStatistics(organisationId, staffId);
                _unitOfWork.SaveChanges();
            }
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", organisationId));
            return last;
        }
    }
}
