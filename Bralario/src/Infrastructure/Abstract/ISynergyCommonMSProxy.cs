/*
 * Proxy with a settable slug and access token, raw request helpers that return response text, and
 * three schedule deletions.
 */
using System.Threading.Tasks;

namespace Bralario.Infrastructure.Abstract
{
    public interface ISynergyCommonMSProxy
    {
        string OrganisationSlug { get; set; }
        string AccessToken { get; set; }
        string DoPost(string url, string body);
        string DoGet(string url);
        string DoDelete(string url, string body);
        Task<string> DoPostAsync(string url, string body);
        /// <summary>
        /// These two take their own accessToken and slug as arguments instead of relying on the
        /// properties.
        /// </summary>
        string DeleteScheduleByStaff(long staffId, string accessToken, string slug);
        string DeleteScheduleByReport(long reportId, string accessToken, string slug);
        /// <summary>
        /// Takes a token and an id but no slug.
        /// </summary>
        string DeleteSchedule(string accessToken, long id);
    }
}
