/*
 * Declares the contract for project phases within an organisation: lookups by project, id or name,
 * delegate-based create and update, deletion, and creation paths for import and for direct adds.
 * AllforProject and AllforProjectIncludingStagesAndTasks share a signature and differ only in what
 * the name says is loaded with each phase.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IPhaseRepository
    {
        Phase CreateNew(long organisationId, long projectId);
        ICollection<Phase> AllforProject(long OrganisationId, long ProjectId);
        ICollection<Phase> AllforProjectIncludingStagesAndTasks(long OrganisationId, long ProjectId);
        Phase GetById(long organisationId, long id);
        Phase Create(long organisationId, Action<Phase> onCreated);
        Phase Update(long organisationId, long id, Action<Phase> onUpdate);
        /// <summary>
        /// deleteStages defaults to false, and the deleted Phase is returned rather than void.
        /// </summary>
        Phase Delete(long organisationId, long Id, bool deleteStages = false);
        Phase CreateForImport(long organisationId, Phase phaseToCreate);
        ICollection<Phase> GetAllForOrganisation(long organisationId);
        Phase GetByName(long organisationId, long projectId, string name);
        void UpdateOfficeId(long organisationId, long projectId, long newOfficeId);
        /// <summary>
        /// Takes no organisation id, unlike CreateForImport.
        /// </summary>
        Phase AddFast(Phase phase);
    }
}
