/*
 * Input bundle for a project financial calculation: the project, its stages and active stage ids,
 * transactions, invoices, summaries, controls, budget lines and per-stage lookups keyed by long.
 * The constructor supplies a new Project and an empty instance of each collection, except
 * TransactionTotalExludingNonAgedWip, which stays null until assigned.
 */
using Bralario.Models.Abstract;
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ProjectFinancialsCalculatorData
    {
        public ProjectFinancialsCalculatorData()
        {
            this.Project = new Project();

            Stages = new List<Stage>();
            ActiveStageIds = new List<long>();
            Transactions = new List<Abstract.ITransactionCostValue>();
            Invoices = new List<Invoice>();
            InvoiceSummaries = new List<InvoiceStageSummary>();
            FinancialControls = new List<FinancialControl>();
            Budget = new List<TaskRateStaffStageSummary>();

            StagesForcastResourceValues = new Dictionary<long, decimal>();
            TransactionForBudgetActuals = new List<TransactionForBudgetActuals>();
            NetInvoiceBreakdowns = new Dictionary<long, NetInvoiceBreakdown>();
        }

        /// <summary>
        /// Read through Project rather than stored, so it follows whichever Project is currently
        /// assigned.
        /// </summary>
        public long OrganisationId { get { return Project.OrganisationId; } }

        /// <summary>
        /// Not set by the constructor; it stays at DateTime.MinValue until assigned.
        /// </summary>
        public DateTime CurrentDate { get; set; }

        public Project Project { get; set; }
        public List<Stage> Stages { get; set; }
        public IList<long> ActiveStageIds { get; set; }
        public List<ITransactionCostValue> Transactions { get; set; }
        public List<Invoice> Invoices { get; set; }
        public List<InvoiceStageSummary> InvoiceSummaries { get; set; }
        public List<FinancialControl> FinancialControls { get; set; }
        public List<TaskRateStaffStageSummary> Budget { get; set; }
        public List<StageValueTotal> TransactionTotalExludingNonAgedWip { get; set; }
        public Dictionary<long, decimal> StagesForcastResourceValues { get; set; }
        public List<TransactionForBudgetActuals> TransactionForBudgetActuals { get; set; }
        public Dictionary<long, NetInvoiceBreakdown> NetInvoiceBreakdowns { get; set; }
    }
}
