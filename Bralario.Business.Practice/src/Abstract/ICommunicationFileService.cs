/*
 * Declares how files become attached to communications: uploads from a Stream, attaching an
 * existing DocumentVersion, listing and removing attachments, and counting them.
 */
using System.Collections.Generic;
using System.IO;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICommunicationFileService
    {
        CommunicationDocument UploadCommunicationFile(long organisationId, long projectId, long communicationId, string fileName, Stream fileStream);
        /// <summary>
        /// Unlike UploadCommunicationFile, this takes no communication id, so the caller does not
        /// name a target communication.
        /// </summary>
        CommunicationDocument UploadEmailMessage(long organisationId, long projectId, string fileName, Stream fileStream);
        CommunicationDocument AddDocumentVersionToCommunication(long organisationId, long projectId, long communicationId, DocumentVersion document);

        IList<CommunicationDocument> GetFilesByCommunicationId(long organisationId, long id);

        CommunicationDocument Add(CommunicationDocument communicationFile);

        CommunicationDocument RemoveFile(string Id);

        long GetFileCount(string communicationId);


    }
}
