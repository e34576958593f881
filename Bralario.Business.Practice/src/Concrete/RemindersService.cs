/*
 * Creates, updates, deletes and looks up reminders for an organisation through the unit of work's
 * Reminders repository. Create and Update hand the repository a callback that copies selected
 * fields from the incoming reminder onto the entity it supplies. Each write then calls SaveChanges
 * before returning. Find falls back to the current staff member when no staff id is given.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class RemindersService : IRemindersService
    {
        private IDatabaseUnitOfWork unitOfWork;

        public RemindersService(IDatabaseUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        public Reminder Create(long organisationId, Reminder reminder)
        {
            var remind = unitOfWork.Reminders.Create(organisationId, (created) =>
            {
                // A StaffId of 0 is not copied, so the created entity keeps whatever staff value
                // the repository gave it. The other fields listed below are copied as they are,
                // including nulls.
                if (reminder.StaffId != default(long))
                {
                    created.StaffId = reminder.StaffId;
                }
                created.LocalDate = reminder.LocalDate;
                created.Text = reminder.Text;
                created.NoteId = reminder.NoteId;
                created.ProjectId = reminder.ProjectId;
                created.ContactId = reminder.ContactId;
                created.InvoiceId = reminder.InvoiceId;
            });

            unitOfWork.SaveChanges();

            return remind;
        }

        public Reminder Delete(long organisationId, long id)
        {
            var deleted = unitOfWork.Reminders.Delete(organisationId, id);

            unitOfWork.SaveChanges();

            return deleted;
        }

        public IList<Reminder> Find(long organisationId, long staffId, long? noteId, long? projectId, long? contactId, long? invoiceId)
        {
            // A staffId of 0 means the caller's own reminders are wanted. If no current staff
            // member is found for the organisation, 0 is passed on unchanged.
            if (staffId == default(long))
            {
                var staff = unitOfWork.Staff.Current(organisationId);
                if (staff != null)
                {
                    staffId = staff.Id;
                }
            }

            return unitOfWork.Reminders.Find(organisationId, staffId, noteId, projectId, contactId, invoiceId);
        }

        public Reminder GetById(long organisationId, long id)
        {
            return unitOfWork.Reminders.GetById(organisationId, id);
        }

        public void NotificationRun()
        {
        }

        public Reminder Update(Reminder reminder)
        {
            // Only Text, LocalDate and IsActive are changed here. Staff and the note, project,
            // contact and invoice links keep their stored values.
            var rem = unitOfWork.Reminders.Update(reminder.OrganisationId, reminder.Id, (update) =>
            {
                update.Text = reminder.Text;
                update.LocalDate = reminder.LocalDate;
                update.IsActive = reminder.IsActive;
            });

            unitOfWork.SaveChanges();

            return rem;
        }
    }
}
