/*
 * Collects the document shares of one set, project and organisation whose contact email contains
 * any of the given emails, and builds a DocumentShareSet from them. The matching shares are loaded
 * once to check that something matched and to pick the share that supplies the set's header
 * fields. The same query is then projected into SharedDocument rows and runs again when that list
 * is built. Returns null when nothing matches.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;

using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

#endregion

namespace Bralario.Data.Concrete
{
	public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
	{
        public DocumentShareSet GetSharedDocumentSet(long organisationId, long projectId, IList<String> emails, Guid setKey)
        {
            var sharedDocumentSet = (DocumentShareSet)null;

            var sharedDocuments = this.Context.DocumentShares
                .Where(d => d.SetKey == setKey)
                .Include(o => o.Contact)
                .Include(o => o.Document)
                .Where(dc => emails.Any(email => dc.Contact.Email.Contains(email)));

            // Newest documents come first, and this order carries into both the loaded list and
            // the projected rows.
            sharedDocuments = sharedDocuments
                .Where(o => o.Document.ProjectId == projectId && o.OrganisationId == organisationId)
                .OrderByDescending(o => o.Document.CreatedDate);

            var docShares = sharedDocuments.Select(a => a).ToList();

            if (docShares != null && docShares.Count > 0)
            {
                // Each version field comes from the document's version with the highest Id, taken
                // as its latest. The query is deferred and runs only at the ToList below.
                var mySelect = sharedDocuments.Select(o => new SharedDocument()
                    {
                        Id = o.Document.Id,
                        OrganisationId = o.Document.OrganisationId,
                        ProjectId = projectId,
                        DocumentShareId = o.Id,
                        BlobContainerName = o.Organisation.Slug,
                        DocumentVersionId = o.Document.DocumentVersions
                            .OrderByDescending(a => a.Id)
                            .Take(1)
                            .FirstOrDefault().Id,
                        UniqueName = o.Document.DocumentVersions
                            .OrderByDescending(a => a.Id)
                            .Take(1)
                            .FirstOrDefault().UniqueName,
                        Version = o.Document.DocumentVersions
                            .OrderByDescending(a => a.Id)
                            .Take(1)
                            .FirstOrDefault().Version,
                        Name = o.Document.DocumentVersions
                            .OrderByDescending(a => a.Id)
                            .Take(1)
                            .FirstOrDefault().Name,
                        Extension = o.Document.DocumentVersions
                            .OrderByDescending(a => a.Id)
                            .Take(1)
                            .FirstOrDefault().Extension,
                        LastDownloadedVersion = o.LastDownloadedVersion,
                        FileSize = o.Document.FileSize
                    }
                );

                // Take(1) keeps only the first share in the list, the one with the newest
                // document, so the SharedOn ordering sorts a single item and Single always finds
                // exactly one here.
                var d = docShares.Take(1).OrderByDescending(o => o.SharedOn).Single();

                sharedDocumentSet = new DocumentShareSet();
                sharedDocumentSet.OrganisationId = d.OrganisationId;
                sharedDocumentSet.SetKey = d.SetKey;
                sharedDocumentSet.SharedBy = d.SharedBy;
                sharedDocumentSet.SharedOn = d.SharedOn;
                sharedDocumentSet.Title = d.Title;
                sharedDocumentSet.Comment = d.Comment;
                sharedDocumentSet.SharedDocuments = mySelect.ToList();
            }

            return sharedDocumentSet;
        }
    }
}
