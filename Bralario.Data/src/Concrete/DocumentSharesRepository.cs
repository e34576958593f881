/*
 * Manages DocumentShare rows on the practice context: adding and removing a document's share with
 * a contact, marking downloads, counting and listing shares, and finding a share visible to the
 * current user. Writes only change tracked entities and no method here calls SaveChanges, so the
 * caller saves the context.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class DocumentSharesRepository : EfRepository<IPracticeDbContext, DocumentShare>, IDocumentSharesRepository
    {
        /// <summary>
        /// Kept to reach CurrentUser when matching shares created by the signed-in user.
        /// </summary>
        IPracticeDbContext _context;

        public DocumentSharesRepository(IPracticeDbContext context)
            : base(context)
        {
            _context = context;
        }

        public void DeleteContact(long organisationId, long documentId, long contactId)
        {
            // SingleOrDefault throws if the same organisation, document and contact have more than
            // one share; with none, nothing is removed.
            var dc = Context.DocumentShares.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId && o.ContactId == contactId).SingleOrDefault();
            if (dc != null)
            {
                Context.DocumentShares.Remove(dc);
            }
        }

        public Contact AddShare(DocumentShare documentShare)
        {
            Context.DocumentShares.Add(documentShare);
            // The contact is read from the database by ContactId, while the new share is only
            // queued and not yet saved.
            return Context.Contacts.Where(o => o.Id == documentShare.ContactId).FirstOrDefault();
        }

        public DocumentShare MarkAsDownloaded(long DocumentShareId, long DocumentVersionId, int LastDownloadedVersion)
        {

            var documentShare = Context.DocumentShares
                                           .Where(o => o.Id == DocumentShareId)
                                           .FirstOrDefault();

            // Stores the version number passed in and stamps the download time in UTC.
            documentShare.LastDownloadedVersion = LastDownloadedVersion;
            documentShare.IsDownloaded = true;
            documentShare.LastDownloaded = DateTime.UtcNow;

            return documentShare;

        }

        public IList<DocumentShare> GetAllSharesForContact(long organisationId, long contactId)
        {
            return Context.DocumentShares.Where(o => o.OrganisationId == organisationId && o.ContactId == contactId).ToList();
        }

        public bool IsDocumentShared(long organisationId, long documentId)
        {
          return Context.DocumentShares.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId).Count() > 0;
        }

        public DocumentShare GetDocumentShareByUserEmail(long organisationId, long documentId, List<string> userEmails)
        {
            // Starts with this document's shares created by the current user; when emails are
            // given, shares whose contact email contains any of them are unioned in, and the first
            // row of the combined query, or null, is returned.
            var items = Context.DocumentShares.Where(o => o.OrganisationId == organisationId && o.DocumentId == documentId && o.CreatedBy == _context.CurrentUser.UserName);
            var result = items;

            if (userEmails != null)
            {
                var sharedWithUser = Context.DocumentShares.Include(o => o.Contact).Where(dc => dc.OrganisationId == organisationId && dc.DocumentId == documentId &&
                                                                                        userEmails.Any(email => dc.Contact.Email.Contains(email)));
                result = items.Union(sharedWithUser);
            }

            return result.FirstOrDefault();
        }

        public long CountByContactId(long organisationId, long id)
        {
            return Context.DocumentShares.Where(x => x.OrganisationId == organisationId && x.ContactId == id).Count();
        }

        public void GenerateUniqueSetKey()
        {
            // The list is materialised before SetKey is reassigned, and each matching share gets
            // its own new Guid.
            foreach (var item in Context.DocumentShares.Where(o => o.SetKey.ToString() == "00000000-0000-0000-0000-000000000000").ToList())
            {
                item.SetKey = Guid.NewGuid();
            }
        }
    }
}
