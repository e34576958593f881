/*
 * Manages the documents of a communication. Callers list them by organisation, project and
 * communication ids, add or update an entity and get one back, and delete by organisation id and
 * id with a bool result.
 */
using System.Collections.Generic;
using System.Collections;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ICommunicationDocumentRepository
    {
        IList<CommunicationDocument> GetAll(long organisationId, long projectId, long communicationId);

        CommunicationDocument Add(CommunicationDocument entity);

        CommunicationDocument Update(CommunicationDocument entity);

        bool Delete(long organisationId, long id);
    }
}
