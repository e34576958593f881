/*
 * Stores job error records in table storage and reads them back. Add fills a record from the job,
 * slug and text, stamps it with the current UTC time and hands it to the base Add. All reads
 * records from the query keyed "all", capped at take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class JobExceptionRepository : TableStorageRepository<JobException>, IJobExceptionRepository
    {
        public JobExceptionRepository(CloudTable table) : base(table) { }

        public void Add(string job, string slug, string text)
        {
            Add(new JobException()
            {
                Slug = slug,
                Job = job,
                Text = text,
                ErrorDateTime = DateTime.UtcNow
            });
        }

        public IList<JobException> All(int take)
        {
            return Query("all").ToList(take);
        }
    }
}
