using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Returns staff types from the shared StaffTypes repository; these are not limited to one
    /// organisation. Only GetEmployeeTypes uses the organisation's security matrix, which comes
    /// from the base class, to narrow what is listed. The other members pass calls straight to the
    /// repository.
    /// </summary>
    public class StaffTypeService : BaseSecurityService,IStaffTypeService
    {
        private IDatabaseUnitOfWork _unitOfWork;

        public StaffTypeService(IDatabaseUnitOfWork unitOfWork, ISecurityService security):base(security)
        {
            _unitOfWork = unitOfWork;
        }

        public IList<StaffType> GetEmployeeTypes(long organisationId)
        {
            // If the organisation has no security matrix, this check is skipped and the full list
            // below is returned.
            if (SecurityMatrix(organisationId) != null && !SecurityMatrix(organisationId).Can("StaffCalculatedCosts"))
            {
                // Without the StaffCalculatedCosts permission, only the type with Id 7 is offered.
                return _unitOfWork.StaffTypes.All().Where(s => s.Id == 7).OrderBy(s => s.Name).ToList();
            }

            // With the permission, or with no matrix, every type except Id 6 is returned, sorted
            // by name.
            return _unitOfWork.StaffTypes.All().Where(s => s.Id != 6).OrderBy(s => s.Name).OrderBy(s => s.Name).ToList();
        }

        public StaffType GetById(int id)
        {
            return _unitOfWork.StaffTypes.GetById(id);
        }

        public StaffType GetDefault()
        {
            return _unitOfWork.StaffTypes.GetDefault();
        }

        public StaffType GetBusinessDefault()
        {
            return _unitOfWork.StaffTypes.GetBusinessDefault();
        }

        public StaffType GetProfessionalDefault()
        {
            return _unitOfWork.StaffTypes.GetProfessionalDefault();
        }
    }
}
