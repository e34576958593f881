/*
 * Returns the portal security matrix for one contact on one project. It is cached under a key
 * built from the organisation, project and contact ids, so the same combination reuses the matrix
 * already built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class PortalSecurityService : IPortalSecurityService
    {
        private IDatabaseUnitOfWork _dbUnitOfWork;

        public PortalSecurityService(IDatabaseUnitOfWork unitOfWork)
        {
            _dbUnitOfWork = unitOfWork;
        }

        public PortalSecurityMatrix FindForProjectForContact(long organisationId, long projectId, long contactId)
        {
            return ApplicationDataCache.GetOrAdd(
                $"portal_security_matrix_{organisationId}_{projectId}_{contactId}",
                () =>
                {
                    IList<ProjectContact> _contacts = _dbUnitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long>(){ contactId});
                    
                    Contact contact = _dbUnitOfWork.Contacts.GetById(organisationId, contactId);
                    // Uses the contact's first project link that is not a stage manager. When
                    // there is none, null is passed to SetMatrix.
                    var projModel = _contacts.Where(eachProjContact => eachProjContact.IsStageManager == false)
                        .FirstOrDefault();
                    PortalSecurityMatrix psm = new PortalSecurityMatrix() ;
                    
                    psm.SetMatrix(organisationId, projectId, contact, projModel);

                    return psm;
                }
            );
        }
    }
}
