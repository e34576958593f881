/*
 * Handles the business rules for an organisation's document scales, using the DocumentScales
 * repository of the shared unit of work. Reads are passed through unchanged. Create and Update go
 * through Validate and only then stage the change and call SaveChanges. Delete confirms the record
 * exists, removes it, and returns the copy it loaded.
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
    public class DocumentScaleService : IDocumentScaleService
    {
        /// <summary>
        /// Unit of work injected through the constructor; all reads and writes use its
        /// DocumentScales repository, and SaveChanges commits them.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public DocumentScaleService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<DocumentScale> GetPagedDocumentScales(long organisationId, FilterCriteria criteria)
        {
            var documentScale = db.DocumentScales.GetPaged(organisationId, criteria);

            return documentScale;
        }

        public DocumentScale Get(long organisationId, long id)
        {
            return db.DocumentScales.GetbyId(organisationId, id);
        }

        public DocumentScale Update(DocumentScale documentScale)
        {
            Validate(documentScale);

            var result = db.DocumentScales.Update(documentScale);
            db.SaveChanges();

            return result;
        }

        public DocumentScale Create(DocumentScale documentScale)
        {
            Validate(documentScale);

            DocumentScale result = db.DocumentScales.Create(documentScale);
            db.SaveChanges();

            return result;
        }

        public DocumentScale Delete(long organisationId, long id)
        {
            var result = db.DocumentScales.GetbyId(organisationId, id);
            // A null result means nothing matches this organisation and id, so an exception is
            // thrown instead of staging a delete.
            if (result == null)
                throw new Exception(Strings.RecordNotFound);

            db.DocumentScales.Delete(organisationId, id);
            db.SaveChanges();

            return result;
        }

        /// <summary>
        /// Fails fast with an exception: an empty or null Description first, then an OrganisationId
        /// of 0, and last a Description already used in the same organisation. The required-field
        /// checks come first, so the uniqueness query only sees a real description and
        /// organisation.
        /// </summary>
        private void Validate(DocumentScale documentScale)
        {

            if (String.IsNullOrEmpty(documentScale.Description))
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Description));

            if (documentScale.OrganisationId == 0)
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Unique Description
            if (!db.DocumentScales.IsUniqueDescription(documentScale.OrganisationId, documentScale.Id, documentScale.Description))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }
    }
}
