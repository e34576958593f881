/*
 * Stores and queries document file types per organisation through one injected practice context
 * that every method shares. Each lookup, update, delete, list and uniqueness check matches on
 * organisation id, and the ones that target a single record match on record id as well. Onboard
 * seeds a new organisation with a fixed set of active file extensions. Writes are only staged on
 * the context, because no method here calls a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Resources;
using Bralario.L10n;
using Bralario.Infrastructure;

namespace Bralario.Data.Concrete
{
    public class DocumentFileTypeRepository : IDocumentFileTypeRepository
    {
        /// <summary>
        /// Set once by the constructor and used by every member; the changes this class stages stay
        /// on this context until its owner saves them.
        /// </summary>
        private IPracticeDbContext _context;

        public DocumentFileTypeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - DocumentFileTypeRepository.Onboard - step 1");
            // Five extensions, each active and tied to the new organisation, so a fresh
            // organisation starts with a usable list.
            var DocumentFileTypes = new List<DocumentFileType>()
            {
                new DocumentFileType()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Description = "pdf"
                },
                new DocumentFileType()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Description = "docx"
                },
                new DocumentFileType()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Description = "dwg"
                },
                new DocumentFileType()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Description = "dxf"
                },
                new DocumentFileType()
                {
                    OrganisationId = organisationId,
                    IsActive = true,
                    Description = "xls"
                },
            };
            // Adds straight to the set rather than going through Create; both paths do the same
            // thing here, since Create does no extra work.
            foreach (var item in DocumentFileTypes)
            {
                _context.DocumentFileTypes.Add(item);
            }
            TraceLogger.LogTrace("OnBoarding - DocumentFileTypeRepository.Onboard - step 2");
        }
        public DocumentFileType Create(DocumentFileType documentFileType)
        {
            return _context.DocumentFileTypes.Add(documentFileType);
        }

        public DocumentFileType Update(DocumentFileType documentFileType)
        {
            // Matching on organisation as well as id means an id that belongs to another
            // organisation is treated as missing and raises KeyNotFoundException.
            var item = _context.DocumentFileTypes.SingleOrDefault(x => x.OrganisationId == documentFileType.OrganisationId && x.Id == documentFileType.Id);
            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only Description and IsActive are copied onto the found entity, so Id and
            // OrganisationId of the stored row never change through this method.
            item.Description = documentFileType.Description;
            item.IsActive = documentFileType.IsActive;

            return documentFileType;
        }

        public void Delete(long organisationId, long id)
        {
            // A record that is missing, or that belongs to another organisation, is silently
            // ignored.
            var item = _context.DocumentFileTypes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (item != null)
            {
                _context.DocumentFileTypes.Remove(item);
            }
        }
        public DocumentFileType GetbyId(long organisationId, long id)
        {
            var entity = _context.DocumentFileTypes.AsQueryable().FirstOrDefault(i => i.OrganisationId == organisationId && i.Id == id);
            if (entity != null)
            {
                // Returns a new instance with the four fields copied, so edits to the result do
                // not change the entity found on the context.
                return new DocumentFileType()
                {
                    Id = entity.Id,
                    OrganisationId = entity.OrganisationId,
                    IsActive = entity.IsActive,
                    Description = entity.Description
                };
            }
            return null;
        }
        public IPagingList<DocumentFileType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.DocumentFileTypes.AsQueryable().Where(c => c.OrganisationId == organisationId);
            // Null, empty or whitespace-only search text adds no description filter.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Description.Contains(criteria.Search));
            }

            // A null ActiveId counts as 1 and is compared with ActiveFilter.Active; any value
            // matching neither flag applies no active filter.
            if (criteria.ActiveId.GetValueOrDefault(1) == (int)ActiveFilter.Active)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == (int)ActiveFilter.InActive)
            {
                query = query.Where(x => x.IsActive == false);
            }
            // Sorted by Description before paging, so each page is cut from one fixed order.
            query = query.OrderBy(x => x.Description);
            return query.ToPagingList(criteria, true);
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // Excluding the record's own id lets an edit that keeps its current description still
            // count as unique. An id that matches no row checks the description against every
            // record of the organisation.
            var entity = _context.DocumentFileTypes.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Description == description).FirstOrDefault();
            return entity == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            throw new NotImplementedException();
        }
    }
}
