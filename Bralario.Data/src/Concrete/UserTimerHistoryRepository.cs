/*
 * Appends timer history entries to an Azure table by passing them straight to the generic table
 * storage repository Add.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
    public class UserTimerHistoryRepository : TableStorageRepository<UserTimerHistory>, IUserTimerHistoryRepository
    {
        public UserTimerHistoryRepository(CloudTable table)
            : base(table)
        {

        }
        public void AddTimerHistory(UserTimerHistory userTimerHistory)
        {
            this.Add(userTimerHistory);
        }

    }

}
