/*
 * Adds ApiLimit history entries and returns the history recorded for one application id.
 */
using Bralario.Models.Share;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IApiLimitRepository
    {
        ApiLimit AddHistoryLimit(ApiLimit apiLimit);
        IList<ApiLimit> GetApplicationHistory(long applicationId);
    }
}
