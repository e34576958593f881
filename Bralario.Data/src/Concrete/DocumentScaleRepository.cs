/*
 * Keeps each organisation's list of drawing scales in the practice database context, following the
 * same pattern as the prefix repository but with the description as the only text field.
 * Onboarding seeds default scales, and the create, update, delete, read, paging, uniqueness and
 * usage calls all filter by organisation id. Changes are only staged on the shared context; none
 * of the methods saves them.
 */
namespace Bralario.Data.Concrete
{
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Infrastructure.Concrete;
    using Bralario.L10n;
    using Bralario.Models;
    using System.Collections.Generic;
    using System.Linq;

    public class DocumentScaleRepository : IDocumentScaleRepository
    {
        private IPracticeDbContext _context;

        public DocumentScaleRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            Infrastructure.TraceLogger.LogTrace("OnBoarding - DocumentScaleRepository.Onboard - step 1");

            // Builds nine active scales written as ratio text. Nothing checks for existing rows,
            // so running this twice for one organisation adds duplicates.
            List<DocumentScale> list = new List<DocumentScale>();
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:1" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:10" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:100" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:1000" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:10000" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:20" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:200" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:5" });
            list.Add(new DocumentScale { OrganisationId = organisationId, IsActive = true, Description = "1:50" });

            foreach (DocumentScale item in list)
            {
                _context.DocumentScales.Add(item);
            }    

            Infrastructure.TraceLogger.LogTrace("OnBoarding - DocumentScaleRepository.Onboard - step 2");
        }

        public DocumentScale Create(DocumentScale documentScale)
        {
            // No IsUniqueDescription check is made here; callers run it separately.
            return _context.DocumentScales.Add(documentScale);
        }

        public DocumentScale Update(DocumentScale documentScale)
        {
            // A record of another organisation counts as missing and raises KeyNotFoundException.
            DocumentScale matched = _context.DocumentScales.SingleOrDefault(x => x.OrganisationId == documentScale.OrganisationId && x.Id == documentScale.Id);
            if (matched == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only the description and active flag are changed; Id and OrganisationId keep their
            // stored values.
            matched.Description = documentScale.Description;
            matched.IsActive = documentScale.IsActive;

            // Returns the caller's object, not the tracked entity.
            return documentScale;
        }

        public void Delete(long organisationId, long id)
        {
            DocumentScale documentScale = _context.DocumentScales.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            // A missing record is ignored, and IsUsed is not consulted before removal.
            if (documentScale != null)
            {
                _context.DocumentScales.Remove(documentScale);
            }
        }

        public DocumentScale GetbyId(long organisationId, long id)
        {
            DocumentScale item = _context.DocumentScales.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (item != null)
            {
                // Returns a copy, so edits to it do not change the tracked entity.
                DocumentScale result = new DocumentScale()
                {
                    Id = item.Id,
                    OrganisationId = item.OrganisationId,
                    IsActive = item.IsActive,
                    Description = item.Description
                };

                return result;
            }

            return null;
        }

        public IPagingList<DocumentScale> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.DocumentScales.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Description.Contains(criteria.Search));
            }

            // A null ActiveId counts as 1 and gives active scales, 0 gives inactive ones, and any
            // other value lists both.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            // Sorting is on the text, not the ratio, so 1:20 comes after 1:10000 and 1:5 after
            // 1:200.
            query = query.OrderBy(x => x.Description);
            return query.ToPagingList(criteria);
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // The record's own id is excluded, so renaming a record to its current description,
            // say 1:50, still counts as unique.
            DocumentScale record = _context.DocumentScales.AsQueryable()
                                        .Where(r => r.OrganisationId == organisationId
                                                    && r.Id != id
                                                    && r.Description == description).FirstOrDefault();
            return record == null;
        }

        /// <summary>
        /// A scale is in use while a document of the organisation refers to it.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            // Only documents are checked; stages are not consulted for scales.
            return _context.Documents.Any(x => x.OrganisationId == organisationId && x.DocumentScaleId == id);
        }
    }
}
