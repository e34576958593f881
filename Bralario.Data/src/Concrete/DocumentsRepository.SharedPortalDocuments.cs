/*
 * Lists the ten most recently shared document sets in a project whose recipient email matches any
 * of the given addresses, built as one Entity Framework query over shares joined to their
 * documents.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
  public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>,
    IDocumentsRepository
  {
    /// <summary>
    /// An empty email list yields no rows. Matching uses Contains, so a given fragment can match a
    /// longer recipient address.
    /// </summary>
    public IList<DocumentShareSet> GetMySharedPortalDocuments(long projectId, IList<string> emails)
    {
      // Grouping collapses shares into sets. For example, three active documents shared under one
      // set key give DocumentCount 3 and the latest of their SharedOn times.
      return _context.DocumentShares.Join(_context.Documents, ds => ds.DocumentId, d => d.Id, (ds, d) => new { ds, d })
        .Where(dsd => dsd.d.ProjectId.Value == projectId && dsd.d.IsActive == true && emails.Any(email => dsd.ds.Contact.Email.Contains(email)))
        .GroupBy(dsd => new { dsd.ds.SetKey, dsd.ds.OrganisationId, dsd.ds.Title, dsd.ds.SharedBy, dsd.d.ProjectId.Value }, dsd => dsd)
        .Select(grp => new DocumentShareSet
        {
          DocumentCount = grp.Count(),
          SetKey = grp.Key.SetKey,
          OrganisationId = grp.Key.OrganisationId,
          SharedBy = grp.Key.SharedBy,
          Title = grp.Key.Title,
          SharedOn = grp.Max(o => o.ds.SharedOn)
        }).OrderByDescending(o => o.SharedOn).Take(10).ToList();
    }
  }
}
