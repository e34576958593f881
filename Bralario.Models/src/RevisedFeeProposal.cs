using System;

namespace Bralario.Models
{
    /// <summary>
    /// A fee proposal that revised a stage's fee (Project.RevisedFeeProposal): the proposal's
    /// stage. No table, view or service records one yet.
    /// </summary>
    public class RevisedFeeProposal
    {
        public ProposalStage Stage { get; set; }
    }
}
