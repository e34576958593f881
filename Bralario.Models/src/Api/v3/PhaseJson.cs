/*
 * Converts a Phase model into its JSON form, nesting each stage through StageJson.CopyFromStage.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Models.Api.v2;

namespace Bralario.Models.Api.v3
{
	public class PhaseJson
	{
		public long Id { get; set; }
		public long ProjectId { get; set; }
		public string Name { get; set; }
		public string Note { get; set; }
		public long WorkBreakdownId { get; set; } 
		public int TargetSortPositionPhaseId { get; set; } 
		public long Sort { get; set; }
		public bool IsDefault { get; set; }
		public string Number { get; set; }
		public bool IsTemplate { get; set; }
		public List<StageJson> Stages { get; set; }
		public bool Delete { get; set; }
		public bool IsLocked { get; set; }

		/// <summary>
		/// Copies the scalar fields only. WorkBreakdownId, TargetSortPositionPhaseId, IsDefault and
		/// IsLocked keep their defaults.
		/// </summary>
		public static PhaseJson CopyFromPhase(Phase model, bool showActuals = false)
		{
			PhaseJson result = new PhaseJson
			{
				Id = model.Id,
				Name = model.Name,
				ProjectId = model.ProjectId,
				Note = model.Note,
				Number = model.Number,
				Sort = model.Sort,
				Delete = model.Delete,
				IsTemplate = model.IsTemplate,
			};

			// Stages is never null after conversion. It is empty when the model has no stages.
			result.Stages = new List<StageJson>();
			if (model.Stages != null)
			{
				// Stages are converted in the model's enumeration order. Each one receives the
				// same showActuals flag.
				model.Stages.ToList().ForEach(a =>
				{
					result.Stages.Add(StageJson.CopyFromStage(a, showActuals));
				});
			}

			return result;
		}
	}
}
