/*
 * Stores API limit records in a table-storage table through the shared table-storage base class,
 * and reads back all records queried by application id.
 */
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Share;

namespace Bralario.Data.Concrete
{
    public class ApiLimitRepository : TableStorageRepository<ApiLimit>, IApiLimitRepository
    {
        public ApiLimitRepository(Microsoft.WindowsAzure.Storage.Table.CloudTable table) : base(table)
        {
        }     

        /// <summary>
        /// Returns the same instance that was passed in, not a reloaded copy.
        /// </summary>
        public ApiLimit AddHistoryLimit(ApiLimit apiLimit)
        {
            base.Add(apiLimit);
            return apiLimit;
        }

        public IList<ApiLimit> GetApplicationHistory(long applicationId)
        {
            return base.Query(applicationId).ToList();
        }
    }
}
