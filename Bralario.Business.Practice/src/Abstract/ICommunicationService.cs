/*
 * Declares the project-scoped lifecycle of communications: create, update, delete, paged and
 * per-contact listing, lookup by id, and building a reply from a parent communication. Every
 * member takes an organisation id and a project id first.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICommunicationService
    {
        Communication Create(long organisationId, long projectId, Communication item);

        void Delete(long organisationId, long projectId, Communication item);

        IPagingList<Communication> GetAllCommunicationsByProjectId(long organisationID, long projectId, CommunicationsCriteria criteria);

        Communication GetCommunicationById(long organisationId, long projectId, long Id);

        IList<Communication> GetCommunicationsForProjectContact(long organisationId, long projectId, string userName);

        void Update(long organisationId, long projectId, Communication item);

        /// <summary>
        /// recipients defaults to null, so callers may omit it; the reply text and the sending
        /// contact are passed separately from the parent communication.
        /// </summary>
        Communication GenerateCommunicationReply(long organisationId, long projectId, Communication parentCommunication,Contact fromContact, string responseText, List<CommunicationRecipient> recipients = null);
    }
}
