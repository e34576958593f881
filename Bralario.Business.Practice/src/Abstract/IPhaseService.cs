/*
 * Declares project phases: all phases of one project, reads, updates, deletion, and three ways to
 * add a phase.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Phases of a project.
    /// </summary>
    public interface IPhaseService
    {
        ICollection<Phase> AllforProject(long OrganisationId, long ProjectId);
        Phase GetById(long organisationId, long id);
        /// <summary>
        /// CreateNew takes only ids. Create and AddFast take a whole Phase with no separate
        /// organisation id.
        /// </summary>
        Phase CreateNew(long organisationId, long projectId);
        Phase Create(Phase phase);
        Phase Update(long organisationId, Phase phase);
        Phase Delete(long organisationId, long id);
        Phase AddFast(Phase phase);
    }
}
