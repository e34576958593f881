/*
 * Contract for recording job exceptions by job, slug and text, and reading back up to a given
 * number.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IJobExceptionService
    {
        void Add(string job, string slug, string text);

        IList<JobException> All(int take);
    }
}
