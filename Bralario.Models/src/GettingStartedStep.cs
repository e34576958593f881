/*
 * One step of an organisation's getting-started list with a completion flag; CompletedDate is not
 * nullable, so an incomplete step still holds DateTime.MinValue unless set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class GettingStartedStep : BasePracticeModelWithOrganisationId
    {
        public string Id { get; set; }

        public override long OrganisationId { get; set; }

        public string Slug { get; set; }

        public string StepName { get; set; }

        public bool IsComplete { get; set; }

        public DateTime CompletedDate { get; set; }

        public string CompletedByUserName { get; set; }
    }
}
