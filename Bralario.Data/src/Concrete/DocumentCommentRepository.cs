/*
 * Manages comments on documents, with queries filtered by organisation id. Deletion loads the
 * comment and the current staff member for that organisation. It refuses with a validation error
 * when the current user is not the comment's creator and the staff base access level is not 9;
 * otherwise it removes the comment from the context. Reads return comments newest first, either as
 * a full list for one document or as a page narrowed by optional project, staff and contact
 * filters.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Concrete
{
    public class DocumentCommentRepository : EfRepository<IPracticeDbContext, DocumentComment>, IDocumentCommentRepository
    {
        private IPracticeDbContext _context;
        private IDatabaseUnitOfWork _unitOfWork;

        public DocumentCommentRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork) : base(context)
        {
            _context = context;
            _unitOfWork = unitOfWork;
        }

        public DocumentComment DeleteComment(long organisationId, long id)
        {
            var documentComment = _context.DocumentComments.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            var staff = _unitOfWork.Staff.Current(organisationId);
            // The restriction applies only when both a staff record and the comment are found; the
            // user name is compared to CreatedBy exactly.
            if (staff != null && documentComment != null && _context.CurrentUser.UserName != documentComment.CreatedBy && staff.SecurityLevel.BaseAccessLevel != 9)
            {
                throw new ValidationException(Strings.OnlyTheCreatorOrAnAdministratorCanDeleteThisComment);
            }
            // A missing comment is not an error: null is returned and nothing is removed.
            if (documentComment != null)
                _context.DocumentComments.Remove(documentComment);
            return documentComment;
        }

        public DocumentComment AddComment(DocumentComment documentComment)
        {
            // Returns whatever the set's Add returns for the new comment.
            return _context.DocumentComments.Add(documentComment);
        }

        public List<DocumentComment> GetCommentsByDocumentId(long organisationId, long documentId)
        {
            return _context.DocumentComments.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId).OrderByDescending(o => o.CreatedDate).ToList();
        }

        public IPagingList<DocumentComment> GetPaged(long organisationId, long? projectId, long? staffId, long? contactId, long documentId, PagingCriteria pagingCriteria)
        {
            var content = _context.DocumentComments.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId);
            // Each non-null filter narrows by a property of the related Document; a null filter
            // leaves the query unchanged.
            if (projectId != null)
            {
                content = content.Where(o => o.Document.ProjectId == projectId);
            }
            if (staffId != null)
            {
                content = content.Where(o => o.Document.StaffId == staffId);
            }
            if (contactId != null)
            {
                content = content.Where(o => o.Document.ContactId == contactId);
            }
            // Id breaks ties between comments with the same CreatedDate, so the order between
            // pages stays stable.
            content = content.OrderByDescending(o => o.CreatedDate).ThenByDescending(o => o.Id);
            return content.ToPagingList(pagingCriteria, true);
        }
    }
}
