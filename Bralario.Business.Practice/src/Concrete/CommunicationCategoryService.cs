/*
 * Validates and persists communication categories for an organisation through the shared unit of
 * work's CommunicationCategory repository. Reads are passed straight to the repository. Create and
 * Update both require a non-empty name, a non-zero organisation id and a name that is unique
 * within the organisation. Only then do they write and call SaveChanges. Delete is refused while
 * the category is in use. Each failed check throws a plain System.Exception whose message is built
 * from localized strings.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Common;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
namespace Bralario.Business.Practice.Concrete
{
    public class CommunicationCategoryService : ICommunicationCategoryService
    {

        private readonly IDatabaseUnitOfWork _unitOfWork;

        public CommunicationCategoryService(IDatabaseUnitOfWork
            unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// The filtering and paging are done by the repository; this method adds nothing to the
        /// criteria.
        /// </summary>
        public IPagingList<CommunicationCategory> GetPaged(long organisationId, Infrastructure.Concrete.FilterCriteria criteria)
        {
            return _unitOfWork.CommunicationCategory.GetPaged(organisationId, criteria);

        }
        public CommunicationCategory Get(long organisationId, long id)
        {
            return _unitOfWork.CommunicationCategory.GetbyId(organisationId, id);

        }
        public CommunicationCategory Update(CommunicationCategory category)
        {
            // A null name and an empty string both fail this check. A name of only spaces passes
            // it.
            if(string.IsNullOrEmpty(category.Name))
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Name));

            }
            // An OrganisationId of 0 is the default for an unset long, so it is treated as a
            // missing organisation.
            if(category.OrganisationId ==0)
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Organisation));

            }
            // Passing the category's own Id lets the repository exclude this record, so keeping an
            // unchanged name does not count as a clash with itself.
            if(!_unitOfWork.CommunicationCategory.IsUnique(category.OrganisationId,category.Id,category.Name))
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZMustBeUnique, L10n.Strings.Name));

            }
            var result = _unitOfWork.CommunicationCategory.Update(category.OrganisationId,category);
            // Nothing is committed until SaveChanges runs on the unit of work. The repository
            // result is returned only after that call completes without throwing.
            _unitOfWork.SaveChanges();
            return result;

        }
        public CommunicationCategory Create(CommunicationCategory category)
        {
            if(string.IsNullOrEmpty(category.Name))
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Name));

            }
            if(category.OrganisationId ==0)
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.Organisation));

            }
            // A new category has no id yet, so 0 is passed and every existing category with the
            // same name counts as a duplicate.
            if(!_unitOfWork.CommunicationCategory.IsUnique(category.OrganisationId,0,category.Name))
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZMustBeUnique, L10n.Strings.Name));

            }
            var result = _unitOfWork.CommunicationCategory.Create(category.OrganisationId,category);
            _unitOfWork.SaveChanges();
            return result;

        }
        public void Delete(long organisationId,long id)
        {

            // A category that is referenced elsewhere cannot be deleted. The check runs before
            // anything is removed, so a refusal leaves the data unchanged.
            if (_unitOfWork.CommunicationCategory.IsUsed(organisationId, id))
            {
                throw new System.Exception(string.Format(L10n.Strings.XYZCannotBeDeletedAsItHasBeenUsed, L10n.Strings.Category));

            }
            _unitOfWork.CommunicationCategory.Delete(organisationId,id);
            _unitOfWork.SaveChanges();
        }

        public ICollection<CommunicationCategory> GetAll(long organisationId, CommunicationsCriteria criteria)
        {
           // ToList copies the repository result into a List, which satisfies the ICollection
           // return type.
           return  _unitOfWork.CommunicationCategory.GetAll(organisationId, criteria).ToList();
        }
    }
}
