/*
 * Handles the business rules for an organisation's document prefixes on top of the shared database
 * unit of work. Paged and single reads pass straight through to the DocumentPrefixes repository.
 * Create and Update both validate before staging and calling SaveChanges, so invalid input throws
 * and leaves nothing to commit. Delete reads the record first, rejects a missing one, and hands
 * back the entity that was removed.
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
    public class DocumentPrefixService : IDocumentPrefixService
    {
        /// <summary>
        /// Unit of work from the constructor; every operation goes through its DocumentPrefixes
        /// repository, and SaveChanges is the commit point.
        /// </summary>
        private IDatabaseUnitOfWork db;

        public DocumentPrefixService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IPagingList<DocumentPrefix> GetPagedDocumentPrefixes(long organisationId, FilterCriteria criteria)
        {
            var documentPrefix = db.DocumentPrefixes.GetPaged(organisationId, criteria);

            return documentPrefix;
        }

        public DocumentPrefix Get(long organisationId, long id)
        {
            return db.DocumentPrefixes.GetbyId(organisationId, id);
        }

        public DocumentPrefix Update(DocumentPrefix documentPrefix)
        {
            Validate(documentPrefix);

            var result = db.DocumentPrefixes.Update(documentPrefix);
            db.SaveChanges();

            return result;
        }

        public DocumentPrefix Create(DocumentPrefix documentPrefix)
        {
            Validate(documentPrefix);

            DocumentPrefix result = db.DocumentPrefixes.Create(documentPrefix);
            db.SaveChanges();

            return result;
        }

        public DocumentPrefix Delete(long organisationId, long id)
        {
            var result = db.DocumentPrefixes.GetbyId(organisationId, id);
            // If the lookup returns null, the id does not exist in this organisation, and the
            // delete is refused before any change is staged.
            if (result == null)
                throw new Exception(Strings.RecordNotFound);

            db.DocumentPrefixes.Delete(organisationId, id);
            db.SaveChanges();

            return result;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: Description must be
        /// non-empty, OrganisationId must not be 0, then Prefix and after that Description must be
        /// unique within the organisation. Prefix has no presence check here, only the uniqueness
        /// check, which is also given the record's Id. For example, a record with a valid
        /// Description but OrganisationId 0 fails as Organisation required before either uniqueness
        /// query runs.
        /// </summary>
        private void Validate(DocumentPrefix documentPrefix)
        {

            if (String.IsNullOrEmpty(documentPrefix.Description))
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Description));

            if (documentPrefix.OrganisationId == 0)
                throw new Exception(String.Format(Strings.XYZIsRequired, Strings.Organisation));

            // Unique Prefix
            if (!db.DocumentPrefixes.IsUniquePrefix(documentPrefix.OrganisationId, documentPrefix.Id, documentPrefix.Prefix))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Prefix));
            }

            // Unique Description
            if (!db.DocumentPrefixes.IsUniqueDescription(documentPrefix.OrganisationId, documentPrefix.Id, documentPrefix.Description))
            {
                throw new Exception(String.Format(Strings.XYZMustBeUnique, Strings.Description));
            }
        }
    }
}
