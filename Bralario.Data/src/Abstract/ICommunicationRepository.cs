/*
 * Communication contract scoped by organisation and project: add, update, delete with a success
 * flag, lookup by id, paged listing by criteria, and lists for one stage, one project contact, or
 * the children of a parent communication.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface ICommunicationRepository
    {
        Communication Add(Communication entity);

        bool Delete(long organisationId, long projectId, long id);

        IPagingList<Communication> GetAll(long organisationId, long projectId, CommunicationsCriteria criteria);

        IList<Communication> GetAllForStage(long organisationId, long projectId, long stageId);

        IList<Communication> GetAllForProjectContact(long organisationId, long projectId, long contactId);

        Communication GetById(long organisationId, long projectId, long id);

        IList<Communication> GetChildCommunications(long organisationId, long projectId, long parentCommunicationId);

        Communication Update(Communication entity);
    }
}
