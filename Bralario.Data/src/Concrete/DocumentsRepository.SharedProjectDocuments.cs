/*
 * Builds, in one database query, the list of documents in a project that have been shared with
 * contacts matching a set of emails, newest document first, with each entry's version details
 * taken from the document version with the highest Id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
    {
        public IList<SharedDocument> GetProjectDocuments(long projectId, IList<string> emails)
        {
            // The "latest" version is chosen by highest Id, not by the Version value.
            // BlobContainerName comes from the share's organisation slug.
            return
                Context.DocumentShares.Include(o => o.Contact).Include(o =>o.Document).Where(dc => emails.Any(email => dc.Contact.Email.Contains(email))).Where(o=>o.Document.ProjectId==projectId).OrderByDescending(o => o.Document.CreatedDate).Select(o=>new SharedDocument
                {
                    Id = o.Document.Id,
                    OrganisationId = o.Document.OrganisationId,
                    ProjectId = projectId,
                    BlobContainerName = o.Organisation.Slug,
                    DocumentVersionId = o.Document.DocumentVersions.OrderByDescending(a=>a.Id).Take(1).OrderByDescending(a=>a.Id).FirstOrDefault().Id,
                    Version = o.Document.DocumentVersions.OrderByDescending(a=>a.Id).Take(1).OrderByDescending(a=>a.Id).FirstOrDefault().Version,
                    Name = o.Document.DocumentVersions.OrderByDescending(a=>a.Id).Take(1).OrderByDescending(a=>a.Id).FirstOrDefault().Name,
                    Extension = o.Document.DocumentVersions.OrderByDescending(a=>a.Id).Take(1).OrderByDescending(a=>a.Id).FirstOrDefault().Extension,
                    DocumentShareId = o.Id,
                    UniqueName = o.Document.DocumentVersions.OrderByDescending(a=>a.Id).Take(1).OrderByDescending(a=>a.Id).FirstOrDefault().UniqueName,
                    LastDownloadedVersion = o.LastDownloadedVersion

                }).ToList();
        }
    }
}
