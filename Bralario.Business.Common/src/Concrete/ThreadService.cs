/*
 * Runs a callback with the current thread's culture swapped for one built from an id, then puts
 * the original culture back.
 */
using Bralario.Business.Common.Abstract;
using System;
using System.Threading;

namespace Bralario.Business.Common.Concrete
{
    public class ThreadService : IThreadService
    {
        public void TemporaryCulture(string cultureId, Action work)
        {
            var originalCulture = Thread.CurrentThread.CurrentCulture;

            try
            {
                // Only CurrentCulture changes here, and CurrentUICulture is left alone. An unknown
                // cultureId throws before work runs, and the finally block still restores the
                // culture.
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(cultureId);
                work();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = originalCulture;
            }
        }
    }
}
