/*
 * Proxy for workspaces, document regex entries and email filing state, alongside a settable slug
 * and token and raw request helpers.
 */
using System.Threading.Tasks;

namespace Bralario.Infrastructure.Abstract
{
    public interface ISynergyPIMProxy
    {
        string OrganisationSlug { get; set; }
        string AccessToken { get; set; }
        string DoPost(string url, string body);
        string DoGet(string url);
        Task<string> DoPostAsync(string url, string body);
        /// <summary>
        /// CreateWorkspace and RequestCreateWorkspace share one signature, and both are async.
        /// </summary>
        Task<string> CreateWorkspace(string slug, string requestBody);
        Task<string> RequestCreateWorkspace(string slug, string requestBody);
        string GetPagingDocumentRegex(string slug, string requestBody);
        string CreateDocumentRegex(string slug, string requestBody);
        /// <summary>
        /// Removal takes an organisation id as well as the entry id, and returns nothing.
        /// </summary>
        void RemoveDocumentRegex(string slug, long organisationId, long id);
        /// <summary>
        /// Both filing updates send a request-body string and return nothing.
        /// </summary>
        void SetFiledEmails(string slug, string requestBody);
        void SetFilingProgress(string slug, string requestBody);
    }
}
