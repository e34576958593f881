/*
 * Declares reading an organisation's getting-started steps and setting one step's completion flag,
 * with the step named by a slug and a step name.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IGettingStartedService
    {
        List<GettingStartedStep> Get(long organisationId);
        void Update(long organisationId, string slug, string stepname, bool isComplete);
    }
}
