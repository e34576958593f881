/*
 * Manages project phases for an organisation over the database unit of work. Reads and AddFast
 * hand straight through to the phase repository. Create and Update build or change the entity
 * through a callback and then save. Delete first looks up the phase and refuses it if it is
 * missing or still has stages. After the delete is saved, an entry is added to the organisation
 * audit log in the table unit of work.
 */
#region using

using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using System.Collections.Generic;
using Bralario.L10n;
using Bralario.Data;
using System.ComponentModel.DataAnnotations;

using System.Linq;

#endregion

namespace Bralario.Business.Practice.Concrete
{


    /// <summary>
    /// Class PhaseService
    /// </summary>
    public class PhaseService : IPhaseService
    {
        #region Properties

        private readonly IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// In the shown code this is used only by Delete, to write the audit entry.
        /// </summary>
        private readonly ITableUnitOfWork _tableUnitOfWork;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhaseService" /> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public PhaseService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork)
        {
            this._unitOfWork = unitOfWork;
            this._tableUnitOfWork = tableUnitOfWork;
        }

        #endregion

        #region IPhaseService Members

        public ICollection<Phase> AllforProject(long OrganisationId, long ProjectId)
        {
            return _unitOfWork.Phases.AllforProject(OrganisationId, ProjectId);
        }

        public Phase GetById(long organisationId, long id)
        {
            return _unitOfWork.Phases.GetById(organisationId, id);
        }

        public Phase CreateNew(long organisationId, long projectId)
        {
            return _unitOfWork.Phases.CreateNew(organisationId, projectId);
        }

        public Phase Create(Phase phase)
        {
            // The project must exist, because its OfficeId is copied onto the new phase.
            var project = _unitOfWork.Projects.GetByIdFast(phase.OrganisationId, phase.ProjectId);
            Phase newPhase = _unitOfWork.Phases.Create(phase.OrganisationId, s =>
            {
                s.ProjectId = phase.ProjectId;
                s.OfficeId = project.OfficeId;
                s.Name = phase.Name;
                s.Note = phase.Note;
                // Every new phase gets the colour "#fff", whatever colour the input carries.
                s.Color = "#fff";
                s.Sort = phase.Sort;
            });
            // Nothing is written to the store until this save.
            _unitOfWork.SaveChanges();
            return newPhase;
        }

        public Phase Update(long organisationId, Phase phase)
        {
            // Only Name and Note are copied, so Sort, Color, OfficeId and ProjectId keep their
            // stored values.
            Phase newPhase = _unitOfWork.Phases.Update(organisationId, phase.Id, s =>
            {
                s.Name = phase.Name;
                s.Note = phase.Note;
            });
            _unitOfWork.SaveChanges();
            return newPhase;
        }

        public Phase Delete(long organisationId, long id)
        {
            var itemToDelete = GetById(organisationId, id);
            if (null == itemToDelete)
                throw new ValidationException(Strings.RecordNotFound);
            
            _unitOfWork.Invoices.CountByStageId(organisationId, id);

            // A phase that still has stages is rejected before anything is deleted.
            if (itemToDelete.Stages.Any())
            {
                throw new ValidationException(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC.FormatString(itemToDelete.Name, Strings.Stages));
            }
            _unitOfWork.Phases.Delete(organisationId, id, false);
            _unitOfWork.SaveChanges();
            // The audit entry is added only after the save succeeds, so a failed delete leaves no
            // audit record.
            _tableUnitOfWork.OrganisationAudits.Add(organisationId, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, Strings.XYZABCWasDeleted.FormatString(Strings.Stage, itemToDelete.Name));
            // The entity loaded before deletion is returned.
            return itemToDelete;
        }

        public Phase AddFast(Phase phase)
        {
            // SaveChanges is not called here, unlike in Create and Update.
            return _unitOfWork.Phases.AddFast(phase);
        }

        #endregion
    }
}
