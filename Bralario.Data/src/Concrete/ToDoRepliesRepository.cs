/*
 * Manages replies on a to-do, scoped by organisation, and adds entries to the to-do's notification
 * list for the people taking part. Create and Update let a caller-supplied action fill or change
 * the reply, then add notifications for the to-do's owner and for earlier repliers. Update and
 * Delete check that the current staff member wrote the reply or has base access level 9. Replies
 * are added to or removed from the context but not saved here, so the caller commits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class ToDoRepliesRepository : EfRepository<IPracticeDbContext, ToDoReply>, IToDoRepliesRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public ToDoRepliesRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork) : base(db)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        public ToDoReply Create(long organisationId, Action<ToDoReply> onCreated)
        {
            var toDoReply = new ToDoReply() {OrganisationId = organisationId  };
            onCreated(toDoReply);

            UpdateReplyNotifications(toDoReply);

            _db.ToDoReplies.Add(toDoReply);
            return toDoReply;
        }

        public ToDoReply GetById(long organisationId, long id)
        {
            return _db.ToDoReplies.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        public IList<ToDoReply> GetAll(long organisationId, long toDoId)
        {
            // Include loads each reply's Contact in the same query, so callers can read reply
            // authors without further queries.
            return _db.ToDoReplies.Where(o => o.OrganisationId == organisationId && o.ToDoId == toDoId).Include(p=>p.Contact).ToList();
        }

        public ToDoReply Update(long organisationId, long id, Action<ToDoReply> onUpdate)
        {
            var toDoReply = GetById(organisationId, id);
            if (toDoReply == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            else
            {
                // The text is kept before the callback so that only a change of text is checked
                // against authorship, and other edits are not. If no current staff member
                // resolves, the edit is allowed.
                var oldText = toDoReply.Text;

                onUpdate(toDoReply);
                if (oldText != toDoReply.Text)
                {
                    var staff = _unitOfWork.Staff.Current(organisationId);
                    if (staff != null)
                    {
                        if (staff.Id != toDoReply.ContactId && staff.SecurityLevel.BaseAccessLevel != 9)
                        {
                            throw new ValidationException(Strings.OnlyTheReplyCreatorOrAnAdministratorCanEditThisToDoReply);
                        }
                    }
                }
                // Notifications are built again on every update, whether or not the text changed.
                UpdateReplyNotifications(toDoReply);
                return toDoReply;
            }
        }

        public ToDoReply Delete(long organisationId, long Id)
        {
            // SingleOrDefault throws if several rows match. A missing reply returns null, and the
            // permission check is skipped for it.
            var toDoReply = _db.ToDoReplies.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);

            var staff = _unitOfWork.Staff.Current(organisationId);
            if ((toDoReply != null) && (staff != null) && (staff.Id != toDoReply.ContactId) && (staff.SecurityLevel.BaseAccessLevel != 9))
            {
                throw new ValidationException(Strings.OnlyTheReplyCreatorOrAnAdministratorCanDeleteThisToDoReply);
            }

            if (toDoReply != null)
            {
                _db.ToDoReplies.Remove(toDoReply);
            }
            return toDoReply;
        }
        
       
        private enum Operation { Create = 0, Update }

        /// <summary>
        /// Updates the notifications for a reply. Note that this method is called before a reply is added or updated.
        /// </summary>
        private void UpdateReplyNotifications(ToDoReply reply)
        {
            if (reply == null)
            {
                return;
            }

            // Without a current staff member, no notifications are created at all.
            var staff = _unitOfWork.Staff.Current(reply.OrganisationId);
            if (staff == null)
            {
                return;
            }


            var notifyContactIds = new List<long>();
            if (reply.ToDo.ContactId != reply.ContactId)
            {
                notifyContactIds.Add(reply.ToDo.ContactId);
            }

            if (reply.ToDo.ToDoReplies != null)
            {
                if (reply.ToDo.ToDoReplies.Any())
                {
                    // For example, the to-do's owner is contact 5, its replies come from contacts
                    // 7, 7 and 3, and the new reply is from 3. The owner check adds 5, the reply
                    // ids become 7 and 3, dropping 3 leaves 7, and notifications go to 5 and 7.
                    var contactIds = reply.ToDo.ToDoReplies.Select(r=>r.ContactId).ToList();
               contactIds = contactIds.Distinct().Where(r => r != reply.ContactId).ToList();
                notifyContactIds.AddRange(contactIds);

                }
            }

            // The owner may also have replied, so the combined list is deduplicated again before
            // notifications are created.
            notifyContactIds = notifyContactIds.Distinct().ToList();

            // A null collection is replaced with a new list so the Add below cannot fail. The
            // notifications are attached through the to-do's collection rather than added to the
            // context directly.
            reply.ToDo.ToDoNotifications = reply.ToDo.ToDoNotifications ?? new List<ToDoNotification>();

            foreach (var contactId in notifyContactIds)
            {
                reply.ToDo.ToDoNotifications.Add(new ToDoNotification()
                {
                    OrganisationId = reply.ToDo.OrganisationId,
                    IsActive = true, ContactId = contactId, ToDoId = reply.ToDo.Id
                });
            }
        }
    }
}
