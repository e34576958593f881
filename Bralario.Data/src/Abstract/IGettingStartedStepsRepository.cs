/*
 * Declares reading an organisation's GettingStartedStep list and updating one step at a time.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IGettingStartedStepsRepository
    {
        IList<GettingStartedStep> Get(long organisationId); 

        void Update(GettingStartedStep gettingStartedStep);
    }
}
