/*
 * Declares the data-access contract for submittals. Every member except Create takes an
 * organisation id first. Callers read single records, project pages, a user's recent list or a
 * project count, switch between submitted and draft, update, and delete by id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubmittalRepository
    {
         void DeleteSubmittal(long organisationId, long submittalId);
         Submittal Create(Submittal submittal);
         Submittal GetById(long organisationId, long id);
         Submittal SetAsSubmitted(long organisationId, long id);
         Submittal SetAsDraft(long organisationId, long id);
         IPagingList<Submittal> GetPaged(long organisationId, long projectid, FilterCriteria criteria);
         /// <summary>
         /// takeTop defaults to 10 when the caller omits it.
         /// </summary>
         IList<Submittal> GetMySubmittal(long organisationId, long projectId, int takeTop = 10);
         long GetProjectSubmittalCount(long organisationId, long projectId);
         /// <summary>
         /// Takes a callback over the submittal rather than a replacement object, and returns a
         /// Submittal.
         /// </summary>
         Submittal Update(long organisationId, long id, System.Action<Submittal> onUpdated);
         Submittal UpdateStatus(long organisationId, long id, long submittalStatusId);
    }
}
