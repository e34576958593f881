/*
 * Provides the comment operations for documents on top of the unit of work's comment and version
 * repositories. Deleting and adding call SaveChanges directly after the repository call. Reads
 * fill display-only fields on each returned comment: the author's name and email come from the
 * identity service, and the creation time is converted to the current user's time zone. AddComment
 * first ties the new comment to the document's latest version, then fills the same fields on the
 * inserted entity. As a result every path hands the UI comments in one shape.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentCommentService : BaseSecurityService, IDocumentCommentService
    {
        /// <summary>
        /// Shared by every method: the comment and version repositories, SaveChanges, and the
        /// current user's time zone all come from this unit of work.
        /// </summary>
        private IDatabaseUnitOfWork _unityOfWork;
        private ISecurityService _securityService;
        private IProfileService _profileService;
        private IUserIdentityService _userIdentityService;

        /// <summary>
        /// The security service is passed to the base class and also kept in a field of this class.
        /// </summary>
        public DocumentCommentService(IDatabaseUnitOfWork unityOfWork, ISecurityService securityService, IProfileService profileService, IUserIdentityService userIdentityService)
            : base(securityService)
        {
            _securityService = securityService;
            _unityOfWork = unityOfWork;
            _profileService = profileService;
            _userIdentityService = userIdentityService;
        }

        /// <summary>
        /// Returns whatever the repository's delete returns, after SaveChanges has been called.
        /// </summary>
        public DocumentComment DeleteComment(long organisationId, long id)
        {
            DocumentComment deleted = _unityOfWork.DocumentComments.DeleteComment(organisationId, id);
            _unityOfWork.SaveChanges();

            return deleted;
        }

        public DocumentComment AddComment(DocumentComment documentComment)
        {
            // When the document has no version, the comment keeps the VersionNumber and
            // DocumentVersionId the caller put on it.
            DocumentVersion lastestDocumentVersion = _unityOfWork.DocumentVersions.GetLatestByDocumentId(documentComment.OrganisationId, documentComment.DocumentId);
            if (lastestDocumentVersion != null)
            {
                documentComment.VersionNumber = lastestDocumentVersion.Version;
                documentComment.DocumentVersionId = lastestDocumentVersion.Id;
            }

            DocumentComment inserted = _unityOfWork.DocumentComments.AddComment(documentComment);

            // Enrichment runs after SaveChanges, so the entity returned to the caller is the one
            // the repository inserted.
            _unityOfWork.SaveChanges();

            // populate name, email, date on the inserted comment for the UI

            var user = _userIdentityService.GetUser(inserted.CreatedBy);
            inserted.Name = user.FullName;
            inserted.Email = user.Email;
            // Local date in the current culture's short date format, the localised "at" word in
            // lower case, then a 12-hour time. For example, a comment made at 15:05 local time
            // ends in "03:05 PM".
            inserted.FormattedDate = string.Format("{0} {1} {2}", inserted.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId).ToShortDateString(), L10n.Strings.At.ToLower(), inserted.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId).ToString("hh:mm tt"));
            inserted.LocalisedDate = inserted.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId);

            return inserted;
        }

        public List<DocumentComment> GetCommentsByDocumentId(long organisationId, long documentId)
        {
            List<DocumentComment> comments = _unityOfWork.DocumentComments.GetCommentsByDocumentId(organisationId, documentId);
            foreach (var comment in comments)
            {
                // One identity lookup per comment, so a list of n comments makes n GetUser calls.
                var user = _userIdentityService.GetUser(comment.CreatedBy);
                comment.Name = user.FullName;
                comment.Email = user.Email;
                comment.FormattedDate = string.Format("{0} {1} {2}", comment.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId).ToShortDateString(), L10n.Strings.At.ToLower(), comment.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId).ToString("hh:mm tt"));
                comment.LocalisedDate = comment.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId);
            }

            return comments;
        }

        /// <summary>
        /// The optional project, staff and contact ids and the paging criteria go to the repository
        /// unchanged. Only the items on the returned page are enriched.
        /// </summary>
        public Bralario.Infrastructure.Abstract.IPagingList<DocumentComment> GetPaged(long organisationId, long? projectId, long? staffId, long? contactId, long documentId, Infrastructure.Concrete.PagingCriteria pagingCriteria)
        {
            var pagedList = _unityOfWork.DocumentComments.GetPaged(organisationId, projectId, staffId, contactId, documentId, pagingCriteria);
            foreach (var comment in pagedList.Items)
            {
                var user = _userIdentityService.GetUser(comment.CreatedBy);
                comment.Name = user.FullName;
                comment.Email = user.Email;
                comment.FormattedDate = string.Format("{0} {1} {2}", comment.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId).ToShortDateString(), L10n.Strings.At.ToLower(), comment.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId).ToString("hh:mm tt"));
                comment.LocalisedDate = comment.CreatedDate.AsLocalTime(_unityOfWork.CurrentUser.TimezoneId);
            }

            return pagedList;
        }
    }
}
