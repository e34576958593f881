/*
 * Reads and records an organisation's getting-started checklist steps through the table unit of
 * work. Get returns the stored steps for an organisation, and Update writes one step's state
 * stamped with the current user and the local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Business.Practice.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    public class GettingStartedService : IGettingStartedService
    {
        private ITableUnitOfWork _table;

        public GettingStartedService(ITableUnitOfWork table)
        {
            _table = table;
        }

        public List<GettingStartedStep> Get(long organisationId)
        {
            // ToList runs the query right away, so callers get a list filled at call time.
            return _table.GettingStartedSteps.Get(organisationId).ToList();
        }

        /// <summary>
        /// Builds a new step record from the arguments rather than reading the stored one first, so
        /// each call replaces any earlier completion user and date with the current user and
        /// DateTime.Now, even when isComplete is false.
        /// </summary>
        public void Update(long organisationId, string slug, string stepname, bool isComplete)
        {
            var gettingStartedStep = new GettingStartedStep
            {
                OrganisationId = organisationId,
                IsComplete = isComplete,
                StepName = stepname,
                CompletedByUserName = _table.CurrentUser.UserName,
                CompletedDate = DateTime.Now,
                Slug = slug
            };

            _table.GettingStartedSteps.Update(gettingStartedStep);
        }


    }
}
