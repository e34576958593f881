/*
 * Reads, creates, updates and deletes project phases on a shared practice context, with stage
 * deletion delegated to the unit of work's stage repository. Several methods first turn off named
 * global filters on the context so the following query can return phases or stages those filters
 * would otherwise exclude. Create, CreateForImport and AddFast only add phases to the context, and
 * CreateNew only builds one in memory. Update and Delete work on tracked entities, while
 * UpdateOfficeId and GetAllForOrganisation bypass tracking.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Models;

using Bralario.Resources;
using System.Data.Entity;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete
{
    public class PhaseRepository : IPhaseRepository
    {
        private IPracticeDbContext _db;

        private IDatabaseUnitOfWork _unitOfWork;

        public PhaseRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork)
        {
            _db = db;
            _unitOfWork = unitOfWork;
        }

        public ICollection<Phase> AllforProject(long OrganisationId, long ProjectId)
        {
            return _db.Phases.Where(
                p => p.OrganisationId == OrganisationId
                    && p.ProjectId == ProjectId).ToList();
        }

        public ICollection<Phase> AllforProjectIncludingStagesAndTasks(long OrganisationId, long ProjectId)
        {
            // Disabled before the query so phases hidden by this filter are loaded with their
            // stages and tasks.
            _db.DisableGlobalFilter("HideTemplatePhases");

            return _db.Phases.Where(
                p => p.OrganisationId == OrganisationId
                    && p.ProjectId == ProjectId)
                .Include(phase=>phase.Stages.Select(st=>st.Tasks)).ToList();
        }

        public Phase GetById(long organisationId, long id)
        {
            // Both filters are turned off so lookups by id find phases, and their stages, that the
            // filters would hide.
            _db.DisableGlobalFilter("HideTemplatePhases");
            _db.DisableGlobalFilter("HideTemplateStages");

            return _db.Phases.Where(
                p => p.OrganisationId == organisationId
                    && p.Id == id).FirstOrDefault();
        }

        public Phase GetByName(long organisationId, long projectId, string name)
        {
            return _db.Phases.Where(
                p => p.OrganisationId == organisationId 
                && p.Name == name
                && p.ProjectId == projectId
                ).FirstOrDefault();
        }

        public Phase CreateNew(long organisationId, long projectId)
        {
            // The phase inherits the project's office; if no project is returned, reading OfficeId
            // throws.
            var project = _unitOfWork.Projects.GetByIdFast(organisationId, projectId);

            // The phase is neither added to the context nor saved; the caller must add it.
            var phase = new Phase { OrganisationId = organisationId, ProjectId = projectId, OfficeId = project.OfficeId };

            return phase;
        }

        public Phase CreateForImport(long organisationId, Phase phaseToCreate)
        {
            // The caller's phase is forced into this organisation and marked active, overriding
            // whatever it carried.
            phaseToCreate.OrganisationId = organisationId;

            phaseToCreate.IsActive = true;
            _db.Phases.Add(phaseToCreate);
            return phaseToCreate;
        }

        public Phase Create(long organisationId, Action<Phase> onCreated)
        {
            var organisation = _db.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();
            var phase = new Phase { OrganisationId = organisationId, IsActive = true };
            // The callback runs before Add, so fields it sets are in place when the phase joins
            // the context; OrganisationId and IsActive can still be overwritten here.
            onCreated(phase);
            _db.Phases.Add(phase);
            return phase;
        }

        public Phase Update(long organisationId, long id, Action<Phase> onUpdate)
        {
            _db.DisableGlobalFilter("HideTemplatePhases");
            // GetById returns null for an unknown id, and that null is passed on to onUpdate
            // unchecked.
            var phase = GetById(organisationId, id);
            onUpdate(phase);
            return phase;
        }


     
        public Phase Delete(long organisationId, long Id, bool deleteStages = false)
        {
            _db.DisableGlobalFilter("HideTemplatePhases");
            // SingleOrDefault throws if more than one phase matches, and returns null if none
            // does.
            var phase = _db.Phases.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
            if (deleteStages)
            {
                // Stages are listed with ToList before any is deleted, and this runs even when no
                // phase was found.
                _db.Stages.Where(stage => stage.OrganisationId == organisationId && stage.PhaseId == Id).ToList().ForEach(stage =>
                {
                    _unitOfWork.Stages.Delete(organisationId, stage.Id, true, false);
                });
            }

            if (phase != null)
            {
                _db.Phases.Remove(phase);
            }

            return phase;
        }

        public ICollection<Phase> GetAllForOrganisation(long organisationId)
        {
            // Results are sorted by Sort and untracked, so edits to them are not picked up by the
            // context.
            return _db.Phases.Where(p => p.OrganisationId == organisationId).OrderBy(s => s.Sort).AsNoTracking().ToList();
        }

        public void UpdateOfficeId(long organisationId, long projectId, long newOfficeId)
        {
            var phaseParameters = new[]
            {
                new SqlParameter("@OfficeId", newOfficeId), 
                new SqlParameter("@ProjectId", projectId),
                new SqlParameter("@OrganisationId", organisationId)
            };
            // Moves every phase of the project to the new office in one parameterised statement.
            _db.SqlCommand(@"UPDATE Phases SET OfficeId = @OfficeId WHERE ProjectId = @ProjectId AND OrganisationId = @OrganisationId", phaseParameters);
        }

        public Phase AddFast(Phase phase)
        {
            // Returns the entity the context's Add hands back, without setting any fields.
            return _db.Phases.Add(phase);
        }
    }
}
