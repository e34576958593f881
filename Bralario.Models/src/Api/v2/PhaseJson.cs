using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// The Phase Json objecxt.
    /// </summary>
    public class PhaseJson
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the ProjectId.
        /// </summary>
        public long ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Note.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the WorkBreakdownId.
        /// </summary>
        public long WorkBreakdownId { get; set; }

        /// <summary>
        /// Gets or sets the TargetSortPositionPhaseId.
        /// </summary>
        public int TargetSortPositionPhaseId { get; set; }

        /// <summary>
        /// Gets or sets the Sort.
        /// </summary>
        public long Sort { get; set; }

        /// <summary>
        /// Gets or sets the IsDefault.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the Number.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the IsTemplate.
        /// </summary>
        public bool IsTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Stages.
        /// </summary>
        public List<StageJson> Stages { get; set; }

        /// <summary>
        /// Gets or sets the Delete
        /// </summary>
        public bool Delete { get; set; }

        /// <summary>
        /// Gets or sets the IsLocked
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Converts the Phase to Json.
        /// </summary>
        /// <param name="model">The model phase.</param>
        /// <param name="showActuals">Option to show actual hrs and values.</param>
        /// <returns>The <see cref="PhaseJson"/>.</returns>
        public static PhaseJson CopyFromPhase(Phase model, bool showActuals = false)
        {
            // Fields such as WorkBreakdownId, IsDefault, IsLocked and TargetSortPositionPhaseId
            // are left at their defaults, so they mean nothing on output.
            var result = new PhaseJson
            {
                Id = model.Id,
                Name = model.Name,
                ProjectId = model.ProjectId,
                Note = model.Note,
                Number = model.Number,
                Sort = model.Sort,
                Delete = model.Delete,
                IsTemplate = model.IsTemplate
            };

            // Stages is always a list, empty when the phase has no loaded stages, so a client need
            // not check for null.
            result.Stages = new List<StageJson>();
            if (model.Stages != null)
            {
                model.Stages.ToList().ForEach(a =>
                {
                    // showActuals is passed to each stage, which decides whether actual hours and
                    // values are included.
                    result.Stages.Add(StageJson.CopyFromStage(a, showActuals));
                });
            }
            return result;
        }
    }
}
