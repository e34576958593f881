using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// Criteria for assigning WIP to an invoice.
    /// </summary>
    public class AssignWipCriteria
    {
        public AssignWipCriteria()
        {
            WipTransactionIds = new List<long>();
        }

        /// <summary>
        /// Gets or sets the InvoiceId.
        /// </summary>
        public long InvoiceId { get; set; }

        /// <summary>
        /// Gets or sets the InvoiceStageId.
        /// </summary>
        public long InvoiceStageId { get; set; }

        /// <summary>
        /// Gets or sets the StaffId.
        /// </summary>
        public long StaffId { get; set; }

        /// <summary>
        /// Gets or sets the SelectWipOption.
        /// </summary>
        public int SelectWipOption { get; set; }

        /// <summary>
        /// Gets or sets the WipStartDate.
        /// </summary>
        public DateTime? WipStartDate { get; set; }

        /// <summary>
        /// Gets or sets the WipEndDate.
        /// </summary>
        public DateTime? WipEndDate { get; set; }

        /// <summary>
        /// Gets or sets the MarkupOption.
        /// </summary>
        public int MarkupOption { get; set; }

        /// <summary>
        /// Gets or sets the WipTransactionIds.
        /// </summary>
        public List<long> WipTransactionIds { get; set; }

        /// <summary>
        /// Gets or sets the HasTransactionSelection.
        /// </summary>
        public bool HasTransactionSelection { get; set; }
    }

    /// <summary>
    /// Mirror Summary class for Selected Wip Details.
    /// </summary>
    public class SelectedWipDetailsJson
    {
        /// <summary>
        /// The PhaseName.
        /// </summary>
        public string PhaseName { get; set; }

        /// <summary>
        /// The StageNumber.
        /// </summary>
        public string StageNumber { get; set; }

        /// <summary>
        /// The StageName.
        /// </summary>
        public string StageName { get; set; }

        /// <summary>
        /// The WipValue.
        /// </summary>
        public decimal WipValue { get; set; }
    }

    /// <summary>
    /// Mirror class for Selected Wip Summary.
    /// </summary>
    public class SelectedWipSummaryJson
    {
        /// <summary>
        /// The Total Wip Value.
        /// </summary>
        public decimal TotalWipValue { get; set; }

        /// <summary>
        /// The Selected Wip Details.
        /// </summary>
        public List<SelectedWipDetailsJson> SelectedWipDetails { get; set; }


        /// <summary>
        /// Convert List of Transaction Selections to SelectedWipSummaryJson object.
        /// </summary>
        /// <param name="models">The models.</param>
        /// <returns></returns>
        public static SelectedWipSummaryJson ToJson(List<TransactionSelection> models)
        {
            // Each selection needs Transaction, Project and Stage loaded, and Phase when phases
            // are enabled. With phases the stage number is "phase.stage", e.g. phase 2, stage 3
            // gives "2.3". Without phases it is just "3".
            var list = models
              .Select(s => new
              {
                  s.Transaction.StageId,
                  PhaseName = s.Project.EnablePhases ? s.Phase.Name : string.Empty,
                  StageNumber = s.Project.EnablePhases ? $"{s.Phase.Position}.{s.Stage.Position}" : s.Stage.Position.ToString(),
                  StageName = s.Stage.Name,
                  s.Transaction.WipValueTotal
              })
              .GroupBy(group => group.StageId)
              .Select(group => new SelectedWipDetailsJson
              {
                  PhaseName = group.Select(e => e.PhaseName).FirstOrDefault(),
                  StageNumber = group.Select(e => e.StageNumber).FirstOrDefault(),
                  StageName = group.Select(e => e.StageName).FirstOrDefault(),
                  WipValue = group.Sum(e => e.WipValueTotal),
              });

            // The query is deferred, so Sum and ToList each run it again. The total equals the sum
            // of the rows, and an empty input gives a total of 0 and an empty list.
            return new SelectedWipSummaryJson()
            {
                TotalWipValue = list.Sum(d => d.WipValue),
                SelectedWipDetails = list.ToList()
            };
        }
    }
}
