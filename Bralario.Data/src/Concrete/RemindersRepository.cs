using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Class RemindersRepository.
    /// </summary>
    /// <seealso cref="Bralario.Data.Abstract.IRemindersRepository" />
    public class RemindersRepository : IRemindersRepository
    {
        private IPracticeDbContext db;
        private IDatabaseUnitOfWork unitOfWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemindersRepository"/> class.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="unitOfWork">The unit of work.</param>
        public RemindersRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork)
        {
            this.db = db;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Gets the reminder by identifier.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>Bralario.Models.Reminder.</returns>
        public Reminder GetById(long organisationId, long id)
        {
            var reminder = db.Reminders
                .Where(r => r.OrganisationId == organisationId && r.Id == id)
                .FirstOrDefault();
            // Every reminder handed out by this repository has LocalDate set from the stored UTC
            // Date; callers rely on it in Update and for display.
            postLoad(reminder);
            return reminder;
        }

        /// <summary>
        /// Creates the specified organisation identifier.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="onCreated">Delegate function called after Reminder instance created.</param>
        /// <returns>Bralario.Models.Reminder.</returns>
        public Reminder Create(long organisationId, Action<Reminder> onCreated)
        {
            var reminder = new Reminder
            {
                OrganisationId = organisationId,
                IsActive = true,
                Notified = false,
                Date = DateTime.UtcNow.AddHours(1), // DateTime.Now is DateTimeKind.Local
            };
            // LocalDate is filled before the callback so the caller sees the default in local
            // time. Example: a UTC default of 14:00 at a UTC+1 server shows as 15:00.
            reminder.LocalDate = reminder.Date.ToLocalTime();
            var staff = unitOfWork.Staff.Current(organisationId);
            // With no current staff member the reminder is created without StaffId, unless the
            // callback sets one.
            if (staff != null)
            {
                reminder.Staff = staff;
                reminder.StaffId = staff.Id;
            }
            onCreated(reminder);
            // Callers edit LocalDate rather than Date, so Date is rebuilt from it after the
            // callback. If this line were dropped, the default one hour ahead would be stored
            // regardless of what the caller set.
            reminder.Date = reminder.LocalDate.ToUniversalTime();
            // Validation runs after the callback and the date conversion, so the reminder is added
            // only when Text is non-empty.
            validate(reminder);
            // The reminder is only added to the context; it is written when the unit of work
            // saves.
            db.Reminders.Add(reminder);
            return reminder;
        }

        /// <summary>
        /// Updates the specified organisation identifier.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="onUpdate">Delegate function called after Reminder instance updated.</param>
        /// <returns>Bralario.Models.Reminder.</returns>
        /// <exception cref="System.ComponentModel.DataAnnotations.ValidationException">Record not found.</exception>
        public Reminder Update(long organisationId, long id, Action<Reminder> onUpdate)
        {
            var reminder = GetById(organisationId, id);
            if (reminder == null)
            {
                // Filtering by organisation means an id owned by another organisation is reported
                // as not found.
                throw new ValidationException(Strings.RecordNotFound);
            }
            onUpdate(reminder);
            // As in Create, the callback works on LocalDate, which GetById has already set from
            // the stored Date, so a callback that leaves LocalDate alone keeps Date unchanged.
            reminder.Date = reminder.LocalDate.ToUniversalTime();
            validate(reminder);
            // The change is tracked by the context only; nothing is saved here.
            return reminder;
        }

        /// <summary>
        /// Deletes the specified organisation identifier.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>Bralario.Models.Reminder.</returns>
        public Reminder Delete(long organisationId, long id)
        {
            var reminder = db.Reminders
                .Where(x => x.OrganisationId == organisationId && x.Id == id)
                .FirstOrDefault();
            if (reminder != null)
            {
                // Removal takes effect on save. A missing id returns null instead of throwing.
                db.Reminders.Remove(reminder);
            }
            return reminder;
        }

        /// <summary>
        /// Finds the specified organisation identifier.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="staffId">The staff identifier.</param>
        /// <param name="noteId">The note identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="contactId">The contact identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <returns>IList&lt;Bralario.Models.Reminder&gt;.</returns>
        public IList<Reminder> Find(long organisationId, long staffId, long? noteId, long? projectId, long? contactId, long? invoiceId)
        {
            var query = db.Reminders
                .Where(r => r.OrganisationId == organisationId && r.StaffId == staffId)
                .Include(r => r.Project)
                .Include(r => r.Contact)
                .Include(r => r.Note)
                .Include(r => r.Invoice);
            // A null or zero id means no filter on that link; an id of zero can never be searched
            // for.
            if (projectId.GetValueOrDefault() != 0)
            {
                query = query.Where(r => r.ProjectId == projectId.Value);
            }
            if (contactId.GetValueOrDefault() != 0)
            {
                query = query.Where(r => r.ContactId == contactId.Value);
            }
            if (noteId.GetValueOrDefault() != 0)
            {
                query = query.Where(r => r.NoteId == noteId.Value);
            }
            if (invoiceId.GetValueOrDefault() != 0)
            {
                query = query.Where(r => r.InvoiceId == invoiceId.Value);
            }
            // Newest first. Every result also has LocalDate set, because the callback below runs
            // after the query is materialised.
            query = query.OrderByDescending(r => r.Date);
            var items = query.ToList();
            items.ForEach(r => postLoad(r));
            return items;
        }

        public IList<Reminder> FindNotificationIsDue()
        {
            // Date is stored in UTC, so it is compared with UTC now. Reminders exactly at now are
            // not yet due.
            var now = DateTime.UtcNow;

            // This covers all organisations, unlike the other lookups. Only active reminders that
            // have not been notified are returned.
            var items = db.Reminders
                .Where(r => r.Date < now && r.Notified == false && r.IsActive == true)
                .Include(r => r.Project)
                .Include(r => r.Contact)
                .Include(r => r.Note)
                .Include(r => r.Invoice)
                .OrderByDescending(r => r.Date)
                .ToList();
            items.ForEach(r => postLoad(r));
            return items;
        }

        #region Helpers

        private void validate(Reminder reminder)
        {
            if (string.IsNullOrEmpty(reminder.Text))
            {
                throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Text));
            }
        }

        private void postLoad(Reminder reminder)
        {
            if (reminder == null)
            {
                return;
            }
            // Date is held in UTC and LocalDate uses the server's time zone.
            reminder.LocalDate = reminder.Date.ToLocalTime();
        }

        #endregion
    }
}
