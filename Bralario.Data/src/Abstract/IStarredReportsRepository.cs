/*
 * Declares per-contact starring of reports. Create and Delete both take the reportId and contactId
 * pair, while Get uses a single id.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IStarredReportsRepository
    {
        StarredReport Get(long organisationId, long id);
        StarredReport Create(long organisationId, long reportId, long contactId);
        StarredReport Delete(long organisationId, long reportId, long contactId);
    }
}
