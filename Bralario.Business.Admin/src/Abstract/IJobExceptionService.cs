/*
 * Contract for recording a job exception as job, slug and text, and for reading back a limited
 * number of recorded ones.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IJobExceptionService : IService<IJobExceptionService>
    {
        void Add(string job, string slug, string text);
        IList<JobException> All(int take);
    }
}
