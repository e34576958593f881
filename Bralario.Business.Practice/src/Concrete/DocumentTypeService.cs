/*
 * Manages document types that are scoped by organisation, through a unit of work. Reads go
 * straight to the DocumentTypes repository. Create and Update first run Validate, then write and
 * call SaveChanges, so the change is persisted before the entity is returned. Delete looks the
 * record up first. Failures surface as plain exceptions with localized messages.
 */
using Bralario.Data.Abstract;
using System;
using Bralario.Models;
using Bralario.L10n;
using Bralario.Infrastructure.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentTypeService : IDocumentTypeService
    {
        /// <summary>
        /// Shared unit of work: every write goes through its DocumentTypes repository and is
        /// committed by its SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public DocumentTypeService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<DocumentType> GetPagedDocumentTypes(long organisationId, FilterCriteria criteria)
        {
            return db.DocumentTypes.GetPaged(organisationId, criteria);
        }

        public DocumentType Get(long organisationId, long id)
        {
            return db.DocumentTypes.GetbyId(organisationId, id);
        }

        public DocumentType Update(DocumentType documentType)
        {
            Validate(documentType);

            var updatedDocumentType = db.DocumentTypes.Update(documentType);
            db.SaveChanges();

            return updatedDocumentType;
        }

        public DocumentType Create(DocumentType documentType)
        {
            Validate(documentType);

            var createdDocumentType = db.DocumentTypes.Create(documentType);
            db.SaveChanges();

            return createdDocumentType;
        }

        public DocumentType Delete(long organisationId, long id)
        {
            // Fetched before deleting so that a missing id throws RecordNotFound and the caller
            // gets back the entity as it was.
            var documentType = db.DocumentTypes.GetbyId(organisationId, id);
            if (documentType == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            db.DocumentTypes.Delete(organisationId, id);
            db.SaveChanges();

            return documentType;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: description, then organisation, then
        /// uniqueness. Only the uniqueness check queries the database.
        /// </summary>
        private void Validate(DocumentType documentType)
        {
            if (string.IsNullOrEmpty(documentType.Description))
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Description));
            }

            // An OrganisationId of zero counts as no organisation set.
            if (documentType.OrganisationId == 0)
            {
                throw new Exception(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Uniqueness is checked within the organisation, and the record's Id is also passed to
            // the repository.
            if (!db.DocumentTypes.IsUniqueDescription(documentType.OrganisationId, documentType.Id, documentType.Description))
            {
                throw new Exception(string.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }

    }
}
