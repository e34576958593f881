/*
 * Reads and upserts an organisation's getting-started steps in a cloud table through the table
 * storage base repository.
 */
namespace Bralario.Data.Concrete
{
    using System.Collections.Generic;
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure;
    using Bralario.Models;
    using Bralario.Infrastructure.Concrete;
    using Microsoft.WindowsAzure.Storage.Table;

    public class GettingStartedStepsRepository : TableStorageRepository<GettingStartedStep>, IGettingStartedStepsRepository
    {
        public GettingStartedStepsRepository(CloudTable table) : base(table) { }

        public IList<GettingStartedStep> Get(long organisationId)
        {
            return this.Query(organisationId).ToList();
        }
        public void Update(GettingStartedStep gettingStartedStep)
        {
            // The stored step is found by the organisation id as text and the slug of the step
            // name; a missing step is added whole, while an existing one gets only its completion
            // fields copied before Set writes it back.
            GettingStartedStep step = this.Find(gettingStartedStep.OrganisationId.ToString(), gettingStartedStep.StepName.GenerateSlug());
            if (step == null)
            {
                this.Add(gettingStartedStep);
            }
            else
            {
                step.IsComplete = gettingStartedStep.IsComplete;
                step.CompletedDate = gettingStartedStep.CompletedDate;
                step.CompletedByUserName = gettingStartedStep.CompletedByUserName;
                this.Set(step);
            }
        }
    }
}
