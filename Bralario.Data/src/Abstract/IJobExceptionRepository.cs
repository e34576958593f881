/*
 * Declares adding JobException entries from job, slug and text strings, and listing them with a
 * take count.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IJobExceptionRepository
    {
        void Add( string job, string slug, string text );
        IList<JobException> All( int take );
    }
}
