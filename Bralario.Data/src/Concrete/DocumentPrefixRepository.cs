/*
 * Keeps each organisation's list of document prefixes in the practice database context. It seeds a
 * default set for a new organisation, adds, edits, removes and reads single records, pages a
 * filtered list, and checks uniqueness and usage. Every lookup also filters by organisation id, so
 * a matching id under another organisation is not found. The methods only add, change or remove
 * entities on the shared context and none of them saves, so the caller must commit the context for
 * changes to persist. Uniqueness and usage are separate calls, since Create, Update and Delete do
 * not check them.
 */
namespace Bralario.Data.Concrete
{
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Infrastructure.Concrete;
    using Bralario.L10n;
    using Bralario.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DocumentPrefixRepository : IDocumentPrefixRepository
    {
        /// <summary>
        /// The context is passed in and shared; changes made through it are committed by whoever
        /// saves that context.
        /// </summary>
        private IPracticeDbContext _context;

        public DocumentPrefixRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            Infrastructure.TraceLogger.LogTrace("OnBoarding - DocumentPrefixRepository.Onboard - step 1");

            // Builds 25 active prefixes for the organisation. Nothing checks for existing rows, so
            // calling this twice for one organisation adds a second copy of each.
            List<DocumentPrefix> list = new List<DocumentPrefix>();
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "000", Description = "Overview" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "111", Description = "Drawings" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "A", Description = "Architectural" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "B", Description = "Geotechnical" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "C", Description = "Civil" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "DC", Description = "Data & Communications" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "E", Description = "Electrical" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "F", Description = "Fire Protection" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "G", Description = "General" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "H", Description = "Hydraulic (have seen Hazardous materials twice)" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "I", Description = "Interiors" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "L", Description = "Landscape" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "M", Description = "Mechanical & Lifts" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "O", Description = "Operations" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "P", Description = "Plumbing" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "Q", Description = "Equipment" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "R", Description = "Resources" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "S", Description = "Structural" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "SU", Description = "Survey, Landscape & Grounds" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "T", Description = "Telecommunications" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "US", Description = "Underground Services" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "V", Description = "Survey/Mapping" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "W", Description = "Civil Works" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "X", Description = "Other Disciplines" });
            list.Add(new DocumentPrefix { OrganisationId = organisationId, IsActive = true, Prefix = "Z", Description = "Contract/Shop Drawings" });

            // Each item is only added to the context here; nothing is written until the context is
            // saved.
            foreach (DocumentPrefix item in list)
            {
                _context.DocumentPrefixes.Add(item);
            }

            Infrastructure.TraceLogger.LogTrace("OnBoarding - DocumentPrefixRepository.Onboard - step 2");
        }

        public DocumentPrefix Create(DocumentPrefix documentPrefix)
        {
            // No uniqueness check is made here; IsUniquePrefix and IsUniqueDescription are
            // separate calls.
            return _context.DocumentPrefixes.Add(documentPrefix);
        }

        public DocumentPrefix Update(DocumentPrefix documentPrefix)
        {
            // Matching on both organisation and id makes a record of another organisation count as
            // missing, which raises KeyNotFoundException; SingleOrDefault also throws if more than
            // one row matches.
            DocumentPrefix matched = _context.DocumentPrefixes.SingleOrDefault(x => x.OrganisationId == documentPrefix.OrganisationId && x.Id == documentPrefix.Id);
            if (matched == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only these three fields are copied onto the tracked entity; Id and OrganisationId
            // keep their stored values.
            matched.Description = documentPrefix.Description;
            matched.IsActive = documentPrefix.IsActive;
            matched.Prefix = documentPrefix.Prefix;

            // Returns the caller's object rather than the tracked entity that was changed.
            return documentPrefix;
        }

        public void Delete(long organisationId, long id)
        {
            DocumentPrefix documentPrefix = _context.DocumentPrefixes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            // A missing record is ignored, unlike in Update, which throws. IsUsed is not consulted
            // here.
            if (documentPrefix != null)
            {
                _context.DocumentPrefixes.Remove(documentPrefix);
            }
        }

        public DocumentPrefix GetbyId(long organisationId, long id)
        {
            DocumentPrefix item = _context.DocumentPrefixes.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (item != null)
            {
                // Copies into a new object, so changes to the returned value do not reach the
                // entity the context tracks.
                DocumentPrefix result = new DocumentPrefix()
                {
                    Id = item.Id,
                    OrganisationId = item.OrganisationId,
                    Prefix = item.Prefix,
                    IsActive = item.IsActive,
                    Description = item.Description
                };

                return result;
            }

            return null;
        }

        public IPagingList<DocumentPrefix> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.DocumentPrefixes.AsQueryable().Where(c => c.OrganisationId == organisationId);

            // A null, empty or whitespace search applies no text filter; otherwise the description
            // must contain the text.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Description.Contains(criteria.Search));
            }

            // A null ActiveId counts as 1: null or 1 lists active records, 0 lists inactive ones,
            // and any other value, such as 2, applies no status filter and lists both.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            // Sorted by description before ToPagingList applies the paging settings in criteria.
            query = query.OrderBy(x => x.Description);
            return query.ToPagingList(criteria);
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // The record's own id is excluded, so saving an edit that keeps the description is not
            // a clash; for example, id 5 with description Civil is unique unless another record of
            // the same organisation is also named Civil.
            DocumentPrefix record = _context.DocumentPrefixes.AsQueryable()
                                        .Where(r => r.OrganisationId == organisationId
                                                    && r.Id != id
                                                    && r.Description == description).FirstOrDefault();
            return record == null;
        }

        public bool IsUniquePrefix(long organisationId, long id, string prefix)
        {
            // Same rule as IsUniqueDescription, applied to the prefix code; records of other
            // organisations never clash.
            DocumentPrefix record = _context.DocumentPrefixes.AsQueryable()
                                        .Where(r => r.OrganisationId == organisationId
                                                    && r.Id != id
                                                    && r.Prefix == prefix).FirstOrDefault();
            return record == null;
        }

        /// <summary>
        /// A prefix is in use while a document or a stage of the organisation refers to it.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            // Documents are checked first, and Stages is queried only when no document refers to
            // the prefix.
            return _context.Documents.Any(x => x.OrganisationId == organisationId && x.DocumentPrefixId == id)
                || _context.Stages.Any(x => x.OrganisationId == organisationId && x.DocumentPrefixId == id);
        }
    }
}
