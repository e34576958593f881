/*
 * Handles the business rules for an organisation's document sizes, using the DocumentSizes
 * repository of the shared unit of work. Reads go straight through. Writes are validated first and
 * then committed with SaveChanges, so a failed check throws before anything is staged. Delete
 * loads the record, throws if it is absent, and returns it after removal.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentSizeService : IDocumentSizeService
    {
        /// <summary>
        /// The injected unit of work; its DocumentSizes repository serves every call, and writes
        /// take effect only at SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public DocumentSizeService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<DocumentSize> GetPagedDocumentSizes(long organisationId, FilterCriteria criteria)
        {
            var documentSize = db.DocumentSizes.GetPaged(organisationId, criteria);

            return documentSize;
        }

        public DocumentSize Get(long organisationId, long id)
        {
            return db.DocumentSizes.GetbyId(organisationId, id);
        }

        public DocumentSize Update(DocumentSize documentSize)
        {
            Validate(documentSize);

            var result = db.DocumentSizes.Update(documentSize);
            db.SaveChanges();

            return result;
        }

        public DocumentSize Create(DocumentSize documentSize)
        {
            Validate(documentSize);

            DocumentSize result = db.DocumentSizes.Create(documentSize);
            db.SaveChanges();

            return result;
        }

        public DocumentSize Delete(long organisationId, long id)
        {
            var result = db.DocumentSizes.GetbyId(organisationId, id);
            // The record is looked up first so that a missing id gives RecordNotFound and the
            // removed entity can be returned after the delete.
            if (result == null)
                throw new Exception(Strings.RecordNotFound);

            db.DocumentSizes.Delete(organisationId, id);
            db.SaveChanges();

            return result;
        }

        /// <summary>
        /// Throws at the first failing rule: missing Description, then OrganisationId of 0, then a
        /// Description that is not unique in the organisation. An update passes its own Id to the
        /// uniqueness check along with the organisation and description.
        /// </summary>
        private void Validate(DocumentSize documentSize)
        {

            if (String.IsNullOrEmpty(documentSize.Description))
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Description));

            if (documentSize.OrganisationId == 0)
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Unique Description
            if (!db.DocumentSizes.IsUniqueDescription(documentSize.OrganisationId, documentSize.Id, documentSize.Description))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }
    }
}
