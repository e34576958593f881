/*
 * Declares SharePoint folder and file operations for an organisation, driven by
 * FileAndDirInstructions. It covers a connectivity test, URL lookups that return Task<string>, and
 * creating a new document version from SharePoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bralario.Business.Common.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISharepointService
    {
        Task TestSharepointConnectivity(long organisationId);

        Task CreateFolder(long organisationId, FileAndDirInstructions instructions);

        Task CreateFile(long organisationId, FileAndDirInstructions instructions);

        /// <summary>
        /// The only synchronous member, and the only one with no organisationId; it takes just the
        /// instructions.
        /// </summary>
        void PushMessage(FileAndDirInstructions fileAndDirInstructions);

        Task<string> GetFolderUrlAndGenerateFolder(long organisationId, List<string> fullNewFileList);

        Task<string> GetDocumentUrl(long organisationId, long ProjectId, long FolderId);

        Task CreateNewVersionFromSharepoint(long organisationId, long documentId);

    }
}
