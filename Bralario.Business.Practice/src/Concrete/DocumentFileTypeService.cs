/*
 * Handles the business rules for an organisation's document file types on top of the shared
 * database unit of work. Reads go straight to the DocumentFileTypes repository. Create and Update
 * call Validate before staging the change and calling SaveChanges, so a rejected record is never
 * written. Delete looks the record up first so that it can reject a missing one and return the
 * entity it removed.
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
    public class DocumentFileTypeService : IDocumentFileTypeService
    {
        /// <summary>
        /// The unit of work passed to the constructor; each method uses its DocumentFileTypes
        /// repository, and changes are committed only through its SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public DocumentFileTypeService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<DocumentFileType> GetPagedDocumentTypes(long organisationId, FilterCriteria criteria)
        {
            var documentFileType = db.DocumentFileTypes.GetPaged(organisationId, criteria);

            return documentFileType;
        }

        public DocumentFileType Get(long organisationId, long id)
        {
            return db.DocumentFileTypes.GetbyId(organisationId, id);
        }

        public DocumentFileType Update(DocumentFileType documentFileType)
        {
            Validate(documentFileType);

            var result = db.DocumentFileTypes.Update(documentFileType);
            db.SaveChanges();

            return result;
        }

        public DocumentFileType Create(DocumentFileType documentFileType)
        {
            Validate(documentFileType);

            DocumentFileType result = db.DocumentFileTypes.Create(documentFileType);
            db.SaveChanges();

            return result;
        }

        public DocumentFileType Delete(long organisationId, long id)
        {
            var result = db.DocumentFileTypes.GetbyId(organisationId, id);
            // A null lookup means no record with this id exists for this organisation, so the
            // delete stops before anything is staged.
            if (result == null)
                throw new Exception(Strings.RecordNotFound);

            db.DocumentFileTypes.Delete(organisationId, id);
            db.SaveChanges();

            return result;
        }

        /// <summary>
        /// Throws on the first rule broken: a null or empty Description, an OrganisationId of 0,
        /// then a Description already in use in the organisation. The presence checks run first, so
        /// an empty Description fails as required without a uniqueness query.
        /// </summary>
        private void Validate(DocumentFileType documentFileType)
        {

            if (String.IsNullOrEmpty(documentFileType.Description))
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Description));

            if (documentFileType.OrganisationId == 0)
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Unique Description
            if (!db.DocumentFileTypes.IsUniqueDescription(documentFileType.OrganisationId, documentFileType.Id, documentFileType.Description))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }
    }
}
