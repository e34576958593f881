/*
 * Builds one page of downloaded document shares for a single organisation from a single EF query
 * over Context.DocumentShares. The query is narrowed step by step by the criteria (active state,
 * date range, owner), then ordered and passed to ToPagingList. The database is only queried when
 * paging enumerates the query. Any exception while building or paging makes the method return null
 * instead of throwing, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public partial class DocumentsRepository :
        EfRepository<IPracticeDbContext, Document>,
        IDocumentsRepository
    {
        public IPagingList<DocumentShare> GetPagedRecentyViewed(DocumentsCriteria criteria,List<string> userEmails)
        {             
            try
            {                
                // Contact and Document are loaded with each share so callers can read them without
                // further queries. This first filter is on the document's organisation.
                var documentsShare = Context.DocumentShares
                    .Include(o => o.Contact)
                    .Include(o => o.Document)
                    .Where(dc => dc.Document.OrganisationId == criteria.OrganisationId);
                
                // Also requires the share's own OrganisationId to match, so a share is kept only
                // when both it and its document belong to the organisation. Only shares marked as
                // downloaded count.
                documentsShare = documentsShare.Where(o =>o.OrganisationId ==criteria.OrganisationId && o.IsDownloaded == true);

                // A null ActiveId is treated as 1, so by default only active documents are
                // returned. A value of 0 returns only inactive ones, and any other value, such as
                // 2, skips this filter and returns both.
                if(criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    documentsShare = documentsShare.Where(x => x.Document.IsActive == true);
                }
                else if(criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    documentsShare = documentsShare.Where(x => x.Document.IsActive == false);
                }

                if (criteria.StartDate.HasValue)
                {
                    // Both date bounds are inclusive on the share's UpdatedDate, and either can be
                    // given without the other.
                    documentsShare = documentsShare.Where(d => d.UpdatedDate >= criteria.StartDate);
                }
                if (criteria.EndDate.HasValue)
                {
                    documentsShare = documentsShare.Where(d => d.UpdatedDate <= criteria.EndDate);
                }
                // The owner filters are not combined: ProjectId takes priority over ContactId,
                // which takes priority over StaffId. For example, with ProjectId 5 and ContactId
                // 9, only ProjectId 5 is applied. When none is set, only documents tied to no
                // project, contact or staff member are kept.
                documentsShare = criteria.ProjectId != null
                    ? documentsShare.Where(o => o.Document.ProjectId == criteria.ProjectId)
                    : criteria.ContactId != null
                        ? documentsShare.Where(o => o.Document.ContactId == criteria.ContactId)
                        : criteria.StaffId != null
                            ? documentsShare.Where(o => o.Document.StaffId == criteria.StaffId)
                            : documentsShare.Where(o => o.Document.ProjectId == null && o.Document.ContactId == null && o.Document.StaffId == null);

                if (!String.IsNullOrEmpty(criteria.OrderByField))
                {
                    // Field names are compared exactly and case-sensitively, so "name" does not
                    // match here and goes to OrderByField instead.
                    if (criteria.OrderByField == "Name")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documentsShare = documentsShare.OrderBy(s => s.Document.Name).AsQueryable();
                        }
                        else
                        {
                            documentsShare = documentsShare.OrderByDescending(s => s.Document.Name).AsQueryable();
                        }
                    }
                    else if (criteria.OrderByField == "Extension")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documentsShare = documentsShare.OrderBy(s => s.Document.Extension).AsQueryable();
                        }
                        else
                        {
                            documentsShare = documentsShare.OrderByDescending(s => s.Document.Extension).AsQueryable();
                        }
                    }
                    else if (criteria.OrderByField == "FileSize")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documentsShare = documentsShare.OrderBy(s => s.Document.Extension).AsQueryable();
                        }
                        else
                        {
                            documentsShare = documentsShare.OrderByDescending(s => s.Document.Extension).AsQueryable();
                        }
                    }
                    else if (criteria.OrderByField == "Version")
                    {
                        if (criteria.OrderByFieldAscending)
                        {
                            documentsShare = documentsShare.OrderBy(s => s.Document.Extension).AsQueryable();
                        }
                        else
                        {
                            documentsShare = documentsShare.OrderByDescending(s => s.Document.Extension).AsQueryable();
                        }
                    }
                    else
                    {
                        // Any other field name is passed unchanged to OrderByField along with the
                        // direction flag.
                        documentsShare = 
                            documentsShare.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                    }                     
                }
                else
                {
                    // Without a requested field, the newest updates come first. Id breaks ties
                    // between equal dates so rows keep a fixed order from page to page.
                    documentsShare = documentsShare.OrderByDescending(c => c.UpdatedDate).ThenBy(c => c.Id);
                }

                
                // Paging runs the query here, inside the try, so database errors are caught as
                // well.
                return documentsShare.ToPagingList(criteria, true);
            }
            catch (Exception)
            {
                // On any failure the exception is discarded and null is returned.
                return null;
            }
        }
    }
}
