/*
 * Keeps the document types of each organisation through a shared database context. Onboard seeds a
 * fixed list, Create and Update change single rows, and Delete removes one. GetbyId and GetPaged
 * read rows, and IsUniqueDescription checks names before a save. Each query is limited to the
 * organisation id passed in, so one organisation can't reach another's types. Changes are only
 * staged on the context, because nothing here saves, and the caller must save afterwards.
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
    /// Document type repository
    /// </summary>
    public class DocumentTypeRepository : IDocumentTypeRepository
    {
        /// <summary>
        /// The one context all members use. Rows added or removed here stay pending until the
        /// context is saved elsewhere.
        /// </summary>
        private readonly IPracticeDbContext _context;

        public DocumentTypeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Create standard document types
        /// </summary>
        public void Onboard(long organisationId, long industryId)
        {
            TraceLogger.LogTrace("OnBoarding - DocumentTypeRepository.Onboard - step 1");
            // Builds 17 standard types for the organisation through the two-argument constructor,
            // which takes the organisation id and the description. The list is not compared with
            // existing rows, so repeating onboarding for one organisation stages duplicate
            // descriptions.
            var docType = new List<DocumentType>
            {
                new DocumentType(organisationId, "Blueprint"),
                new DocumentType(organisationId, "Sketch"),
                new DocumentType(organisationId, "Border sheet"),
                new DocumentType(organisationId, "Certificate"),
                new DocumentType(organisationId, "Demolition plan"),
                new DocumentType(organisationId, "Diagram"),
                new DocumentType(organisationId, "Elevation"),
                new DocumentType(organisationId, "Equipment plan"),
                new DocumentType(organisationId, "Existing plan"),
                new DocumentType(organisationId, "Floor plan"),
                new DocumentType(organisationId, "Isometric / 3D"),
                new DocumentType(organisationId, "Key plan"),
                new DocumentType(organisationId, "Report"),
                new DocumentType(organisationId, "Roof plan"),
                new DocumentType(organisationId, "Section"),
                new DocumentType(organisationId, "Site plan"),
                new DocumentType(organisationId, "Transmittal")
            };

            foreach (var item in docType)
            {
                _context.DocumentTypes.Add(item);
            }

            TraceLogger.LogTrace("OnBoarding - DocumentTypeRepository.Onboard - step 2");
        }

        /// <summary>
        /// Creates new Document Type and returns it.
        /// </summary>
        /// <param name="documentType">Document Type</param>
        /// <returns>New Document Type</returns>
        public DocumentType Create(DocumentType documentType)
        {
            // Returns whatever the context's Add returns for the staged entity. No uniqueness
            // check runs here, so callers wanting distinct names check IsUniqueDescription first.
            return _context.DocumentTypes.Add(documentType);
        }

        /// <summary>
        /// Updates Document Type and returns it.
        /// </summary>
        /// <param name="documentType">Document Type</param>
        /// <returns>Updated Document Type</returns>
        public DocumentType Update(DocumentType documentType)
        {
            // Matching on both organisation and id means an id from another organisation throws
            // KeyNotFoundException as though absent. SingleOrDefault also throws if more than one
            // row matches.
            var target = _context.DocumentTypes.SingleOrDefault(x => x.OrganisationId == documentType.OrganisationId && x.Id == documentType.Id);
            if (target == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            // Only the description and active flag change on the tracked row. The id and owning
            // organisation are never rewritten by this method.
            target.Description = documentType.Description;
            target.IsActive = documentType.IsActive;

            return documentType;
        }

        /// <summary>
        /// Deletes Document Type where Id matches.
        /// </summary>
        /// <param name="id">Unique identifier</param>
        public void Delete(long organisationId, long id)
        {
            // A row that is not found is skipped quietly, with no exception, unlike in Update.
            var target = _context.DocumentTypes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (target != null)
            {
                _context.DocumentTypes.Remove(target);
            }
        }

        /// <summary>
        /// Gets a Document Type.
        /// </summary>
        /// <param name="id">Unique identifier</param>
        /// <returns>Document Type</returns>
        public DocumentType GetbyId(long organisationId, long id)
        {
            var record = _context.DocumentTypes.AsQueryable().Where(i => (i.OrganisationId == organisationId) && (i.Id == id)).FirstOrDefault();

            if (record != null)
            {
                // Hands back a fresh object holding the row's id, organisation, flag and
                // description. Changes made to it do not reach the queried entity.
                return new DocumentType
                {
                    Id = record.Id,
                    OrganisationId = record.OrganisationId,
                    IsActive = record.IsActive,
                    Description = record.Description
                };
            }

            // No matching row for this organisation gives null, not an exception.
            return null;
        }

        /// <summary>
        /// Pages Document Types.
        /// </summary>
        /// <param name="criteria">Paging configuration</param>
        /// <returns>List of Document Types</returns>
        public IPagingList<DocumentType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var result = _context.DocumentTypes.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!String.IsNullOrWhiteSpace(criteria.Search))
            {
                // Skipped when the search text is null or only whitespace. Otherwise it narrows
                // the set to descriptions containing that text.
                result = result.Where(x => x.Description.Contains(criteria.Search));
            }

            // When ActiveId is null, GetValueOrDefault gives 1, so the default listing shows only
            // active types. A value of 0 lists inactive ones, and a value like 3 leaves both in.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                result = result.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                result = result.Where(x => x.IsActive == false);
            }

            // Alphabetical order is applied before paging, so every page follows the description
            // order.
            result = result.OrderBy(x => x.Description);

            return result.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Checks if document type description is unique
        /// </summary>
        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // Looks for another row in the same organisation with an identical description.
            // Excluding the given id lets an edited type keep its current name. For example, type
            // 8 saved again as Report returns true if only type 8 is called Report, and false if
            // type 3 is too.
            return _context.DocumentTypes.AsQueryable().Where(r => r.OrganisationId == organisationId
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
