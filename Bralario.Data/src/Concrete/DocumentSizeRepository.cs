/*
 * Keeps the document sizes of each organisation through the database context given to the
 * constructor. Every lookup filters on the organisation id, so a row of another organisation is
 * never matched, read or removed. Onboard and Create stage new rows, Update edits a found row in
 * place and Delete removes one. None of these methods calls a save, so the caller must save the
 * context for the changes to last. GetbyId, GetPaged and IsUniqueDescription only query.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Document size repository
    /// </summary>
    public class DocumentSizeRepository : IDocumentSizeRepository
    {
        /// <summary>
        /// Every method works through this one context, so staged rows and edits wait here until
        /// the context is saved.
        /// </summary>
        private readonly IPracticeDbContext _context;

        public DocumentSizeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Create standard document sizes
        /// </summary>
        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - DocumentSizeRepository.Onboard - step 1");
            // Seeds seven sizes, each active and owned by the given organisation. Nothing checks
            // for rows already present, so a second call for the same organisation stages all
            // seven sizes again.
            var sizes = new List<DocumentSize>();
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "A0" });
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "A1" });
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "A3" });
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "A4" });
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "B1" });
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "B2" });
            sizes.Add(new DocumentSize { OrganisationId = organisationId, IsActive = true, Description = "Letter" });

            foreach (var item in sizes)
            {
                _context.DocumentSizes.Add(item);
            }

            TraceLogger.LogTrace("OnBoarding - DocumentSizeRepository.Onboard - step 2");
        }

        /// <summary>
        /// Creates new Document Size and returns it.
        /// </summary>
        /// <param name="documentSize">Document Size</param>
        /// <returns>New Document Size</returns>
        public DocumentSize Create(DocumentSize documentSize)
        {
            return _context.DocumentSizes.Add(documentSize);
        }

        /// <summary>
        /// Updates Document Size and returns it.
        /// </summary>
        /// <param name="documentSize">Document Size</param>
        /// <returns>Updated Document Size</returns>
        public DocumentSize Update(DocumentSize documentSize)
        {
            // SingleOrDefault throws if two rows match. A row with the right id under another
            // organisation counts as not found, so a caller can only change its own organisation's
            // data.
            var target = _context.DocumentSizes.SingleOrDefault(x => x.OrganisationId == documentSize.OrganisationId && x.Id == documentSize.Id);
            if (target == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only the description and active flag are copied. Id and organisation id serve as the
            // match keys and stay as stored.
            target.Description = documentSize.Description;
            target.IsActive = documentSize.IsActive;

            return documentSize;
        }

        /// <summary>
        /// Deletes Document Size where Id matches.
        /// </summary>
        /// <param name="id">Unique identifier</param>
        public void Delete(long organisationId, long id)
        {
            // Unlike Update, a missing row is not an error here and the call does nothing.
            var target = _context.DocumentSizes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (target != null)
            {
                _context.DocumentSizes.Remove(target);
            }
        }

        /// <summary>
        /// Gets a Document Size.
        /// </summary>
        /// <param name="id">Unique identifier</param>
        /// <returns>Document Size</returns>
        public DocumentSize GetbyId(long organisationId, long id)
        {
            var record = _context.DocumentSizes.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();

            if (record != null)
            {
                // Returns a new object built from the four fields, not the queried entity, so
                // setting properties on the result leaves the row untouched. Edits must go through
                // Update.
                return new DocumentSize
                {
                    Id = record.Id,
                    OrganisationId = record.OrganisationId,
                    IsActive = record.IsActive,
                    Description = record.Description
                };
            }

            // Null means no row has this id within this organisation.
            return null;
        }

        /// <summary>
        /// Pages Document Sizes.
        /// </summary>
        /// <param name="criteria">Paging configuration</param>
        /// <returns>List of Document Sizes</returns>
        public IPagingList<DocumentSize> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var result = _context.DocumentSizes.AsQueryable().Where(c => c.OrganisationId == organisationId);

            // A null, empty or whitespace search adds no filter. Any other text keeps descriptions
            // that contain it.
            if (!String.IsNullOrWhiteSpace(criteria.Search))
            {
                result = result.Where(x => x.Description.Contains(criteria.Search));
            }

            // A missing ActiveId or 1 keeps active rows only, and 0 keeps inactive rows only. Any
            // other value, such as 2, skips this filter, so both kinds are returned.
            if(criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                result = result.Where(x => x.IsActive == true);
            }
            else if(criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                result = result.Where(x => x.IsActive == false);
            }

            // The sort runs before ToPagingList, so the pages follow description order.
            result = result.OrderBy(x => x.Description);

            return result.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Checks if document size description is unique
        /// </summary>
        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // True when no other row of the organisation has exactly this description. The row
            // with the given id is left out, so a record that keeps its own name while being
            // edited, say id 5, does not clash with itself. An id that matches no row is checked
            // against every row of the organisation.
            return _context.DocumentSizes.AsQueryable().Where(r => r.OrganisationId == organisationId
                                                                && r.Id != id
                                                                && r.Description == description
                                                         ).FirstOrDefault() == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            throw new NotImplementedException();
        }
    }
}
