/*
 * Forwards job exception records to the JobExceptions store of the table unit of work and reads
 * them back through it.
 */
using System.Collections.Generic;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
    public class JobExceptionService : IJobExceptionService
    {
        private readonly ITableUnitOfWork _table;

        public JobExceptionService(ITableUnitOfWork table)
        {
            _table = table;
        }

        public void Add(string job, string slug, string text)
        {
            _table.JobExceptions.Add(job, slug, text);
        }

        /// <summary>
        /// Passes take through unchanged; how many records come back, and in what order, is left to
        /// the store.
        /// </summary>
        public IList<JobException> All(int take)
        {
            return _table.JobExceptions.All(take);
        }
    }
}
