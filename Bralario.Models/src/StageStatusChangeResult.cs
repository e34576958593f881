/*
 * Reports a stage status change through a success flag, validation errors and per-stage results;
 * both lists start empty, and Success starts false.
 */
using System.Collections.Generic;


namespace Bralario.Models
{
    public class StageStatusChangeResult
    {
        public StageStatusChangeResult()
        {
            Errors = new List<ValidationResult<IdNamePair>>();
            Stages = new List<StatusChangeResult>();
        }

        public bool Success { get; set; }
        public List<ValidationResult<IdNamePair>> Errors { get; set; }
        public List<StatusChangeResult> Stages { get; set; }
    }
}
