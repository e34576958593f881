/*
 * Carries per-project figures for tasks, invoices, work in progress, budget and documents, and
 * derives DaysActive from the Start, End, Today and CreatedDate properties.
 */
using System;

namespace Bralario.Models
{
    public class ProjectStatistics
    {
        /// <summary>
        /// New instances start with IsRebuilding true and ManagerName set to the literal "P M"
        /// until a caller assigns real values.
        /// </summary>
        public ProjectStatistics()
        {
            IsRebuilding = true;
            ManagerName = "P M";
        }

        public bool IsRebuilding { get; set; }
        public String ManagerEmail { get; set; }
        public String ManagerName { get; set; }
        public String ManagerUrl { get; set; }

        /// <summary>
        /// Counts whole days from Start (or CreatedDate when Start is null) to End (or Today when
        /// End is null). The end is clamped to Today, and any zero or negative span is returned as
        /// 0. For example, Start 1 March, End 20 March and Today 11 March give an end of 11 March
        /// and 10 days, while a Start after Today gives 0. Today is never set here, so callers must
        /// assign it first.
        /// </summary>
        public Int64 DaysActive
        {
            get
            {
                var end = End.GetValueOrDefault(Today);
                var start = Start.GetValueOrDefault(CreatedDate);

                //end can't be greater than today
                var finishDate = DateTime.Compare(end, Today) > 0 ? Today : end;
                var timeSpan = finishDate - start;
                if (timeSpan.Days > 0)
                    return timeSpan.Days;

                return 0;
            }
        }

        public DateTime? Start { get; set; }

        public DateTime? End { get; set; }
        public DateTime Today { get; set; }
        public DateTime CreatedDate { get; set; }


        public Int64 ActiveTasks { get; set; }

        public Int64 Feed { get; set; }

        public Int64 Contacts { get; set; }

        public Int64 ActiveStages { get; set; }

        public Decimal TaskCompletePercent { get; set; }

        public Int64 DraftInvoices { get; set; }

        public Int64 Invoices { get; set; }

        public Decimal OwingInvoices { get; set; }
        public String OwingInvoicesColor { get; set; }

        public Decimal AgedWip { get; set; }

        public Int64 Documents { get; set; }
        public Int64 Submittals { get; set; }

        public Int64 Images { get; set; }

        public Int64 TransactionCount { get; set; }
        public Int64 OfficeExpensesCount { get; set; }

        public Decimal ProfitPercent { get; set; }
        public Decimal OwingTotalIncTax { get; set; }

        public Decimal Wip { get; set; }
        public String WipColor { get; set; }

        public Decimal AgreedFee { get; set; }
        public Decimal Budget { get; set; }

        public Decimal BudgetUsedPercent { get; set; }
        public Decimal BudgetRemainingPercent { get; set; }

        public Boolean IsFlat { get; set; }
        public Boolean IsOfficeProject { get; set; }
    }
}
