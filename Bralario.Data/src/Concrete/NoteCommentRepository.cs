/*
 * Reads, creates, edits and removes note comments, and each query filters by organisation id so
 * one organisation's rows are not returned for another. Create and Update hand the entity to a
 * caller-supplied action that sets its fields. Update and Delete then ask the unit of work for the
 * current staff member to decide who may change the text or delete the comment. Changes go to the
 * context only, and no method here calls a save, so the caller must commit afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class NoteCommentRepository : INoteCommentRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _unitOfWork;

        public NoteCommentRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns null when no comment with this id exists in the organisation.
        /// </summary>
        public NoteComment GetById(long organisationId, long id)
        {
            return _db.NoteComments.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }

        public NoteComment Update(long organisationId, long id, System.Action<NoteComment> onUpdate)
        {
            var noteComment = _db.NoteComments
                .Where(n => n.OrganisationId == organisationId && n.Id == id)
                .FirstOrDefault();
            if (noteComment == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            else
            {
                // The text is captured before the callback so the check below can tell whether the
                // callback changed it. Only a text change triggers the check, so other edits made
                // by the callback pass without it.
                var oldText = noteComment.Text;

                onUpdate(noteComment);
                if (oldText != noteComment.Text)
                {
                    var staff = _unitOfWork.Staff.Current(organisationId);
                    // When no current staff member is resolved, the check is skipped and the edit
                    // is allowed.
                    if (staff != null)
                    {
                        if (staff.Id != noteComment.ContactId && staff.SecurityLevel.BaseAccessLevel != 9)
                        {
                            throw new ValidationException(Strings.OnlyTheNoteCreatorOrAnAdministratorCanEditTheComment);
                        }

                    }
                }
                return noteComment;
            }
        }

        public NoteComment Delete(long organisationId, long Id)
        {
            // SingleOrDefault throws if more than one row matches. A missing comment yields null,
            // and null is returned rather than an exception, unlike Update.
            var noteComment = _db.NoteComments.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
            var staff = _unitOfWork.Staff.Current(organisationId);
            // This is the same rule as Update: staff whose id differs from the comment's ContactId
            // and whose base access level is not 9 are refused. An unresolved staff member is not
            // checked.
            if ((noteComment != null) && (staff != null) && (staff.Id != noteComment.ContactId) && (staff.SecurityLevel.BaseAccessLevel != 9))
            {
                throw new ValidationException(Strings.OnlyTheCreatorOrAnAdministratorCanDeleteThisComment);
            }

            if (noteComment != null)
            {
                _db.NoteComments.Remove(noteComment);
            }
            return noteComment;
        }


        public NoteComment Create(long organisationId, System.Action<NoteComment> onCreated)
        {
            var _organisation = _db.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();
            var noteComment = new NoteComment() { OrganisationId = organisationId };

            // The callback runs before Add, so the entity is tracked with whatever fields it set,
            // on top of the preset OrganisationId.
            onCreated(noteComment);

            _db.NoteComments.Add(noteComment);
                                                                                   
            return noteComment;
        }

        public IEnumerable<NoteComment> AllForOrganisation(long organisationId)
        {
            // ToList runs the query at once, so callers get a materialised list rather than a
            // deferred query.
            return _db.NoteComments.Where(x => x.OrganisationId == organisationId).ToList();
        }
    }
}
