/*
 * Keeps one login record per slug and username pair in an Azure table. Add overwrites that
 * record's Date when it exists and inserts a new one otherwise.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;

namespace Bralario.Data.Concrete
{
    public class UserLoginLogRepository : TableStorageRepository<UserLoginLog>, IUserLoginLogRepository
    {
        public UserLoginLogRepository(CloudTable table) : base(table) { }

        public void Add(string slug, string username, DateTime date)
        {
            var latest = Latest(slug, username);
            if (latest != null)
            {
                latest.Date = date;
                Set(latest);
            } 
            else
            {
                Add(new UserLoginLog {
                    Slug = slug,
                    UserName = username,
                    Date = date
                });
            }
        }

        public UserLoginLog Latest(string slug, string username)
        {
            // The partition key combines slug then username, while the row key combines username
            // then slug.
            return Find(PartitionKey.Combine(slug, username), RowKey.Combine(username, slug));
        }
    }
}
