/*
 * Loads cost transactions and budgets from the legacy database into lists of Transaction and
 * Budget models, and builds T-SQL text for project notes. Each loader builds SQL around the schema
 * name, office id list and included-project text that _connection supplies. It walks the rows in
 * entry-date order and maps each one to a model stamped with the connection's timezone. Both
 * loaders derive a composite task id from the project, stage and task counters in the same way.
 * The transaction loader may run further queries per row to resolve a cost rate, and throws when
 * it cannot find one.
 */
namespace Bralario.Data.Concrete.Legacy
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Abstract.Legacy;
    using Admin;
    using Infrastructure;
    using Infrastructure.Concrete;
    using Models.Admin;
    using Models.Legacy;

    #endregion

    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// Returns one Transaction per row of the cost query. The cost rate id is either read from
        /// the joined rate or looked up per row through the employee's classification.
        /// </summary>
        public List<Transaction> Transactions()
        {
            // Rows are added to this new list inside the Tee callback, and the list Tee hands back
            // is the method's result.
            return new List<Transaction>()
                .Tee(list =>
                {
                    // The inner joins to rc, rs and ratesmaster drop a cost row entirely when its
                    // classification or sell rate is missing, or when its classification's rate
                    // master has dComboCostId 1000000006 or 1000000008. The left-joined rm only
                    // blanks CostRateId in the same cases. Rows on project 1000000000 are kept
                    // only from @Date onwards. The explicit "is null" test keeps rows with no
                    // status, since NULL <> 'r' is not true in SQL. DISTINCT collapses duplicate
                    // rows that the joins could produce.
                    _connection.ForEachRow(@"
                        " + _connection.IncludedProjectsWithOffice() + @"
                        select DISTINCT
                             ratesmaster.dComboCostId,
                             rm.dCounter as [CostRateId],
                             rc.dratesmasterid as [RateId],
                             rs.dratesmasterid as [SellRateId],
                             Costs.dProjectCounter,
                             Costs.dTypeCounter,
                             Costs.dSubProjectCounter,
                             Costs.dCostIDCounter,
                             Costs.dParentCounter,
                             Costs.dDay,
                             Costs.dCounter,
                             Costs.dGstRate,
                             Costs.dTaxRuleCounter,
                             Costs.dEnteredTaxRuleCounter,
                             Costs.dStatus,
                             Costs.dNoUnits,
                             Costs.dInvoiceUnits,
                             Costs.dOTRateCounter,
                             Costs.dInvoice,
                             Costs.dExpenseCounter,
                             Costs.dCharge,
                             Costs.dMarkup,
                             Costs.dCost,
                             Costs.dInvoiceCharge,
                             Costs.dInvoiced,
                             Costs.dExpenseTypeCounter,
                             Costs.dNote,
                             Costs.dInvoiceDate,
                             Costs.dInvoiceNumber,
                             Costs.dInvoiceCounter,
                             Costs.dInvoiceClaimCounter,
                             Costs.dReasonCounter,
                             Costs.dReasonComment,
                             Costs.dEDate,
                             Costs.dEUser,
                             Costs.dUDate,
                             Costs.dUUser,
                             -- Costs.*,
                             Expenses.dCounter as [ExpenseCounterId],
                             Expenses.dapprovalDate,
                             Expenses.dValueNet,
                             Expenses.dValueGST,
                             Expenses.dGstInc,
                             Expenses.dexpclass,
                             Projects.dOfficeCounter
                        from " + _connection.Slug + @".Costs
                            inner join " + _connection.Slug + @".projects on projects.dcounter = Costs.dprojectcounter and projects.dofficecounter IN (" + _connection.MultiOfficeIds + @")
                            " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                            inner join " + _connection.Slug + @".projectDetails on projectDetails.dcounter = Costs.dSubProjectcounter and projectdetails.dprojectcounter = projects.dcounter
                            left outer join " + _connection.Slug + @".ratesall on ratesall.dcounter = Costs.dCostClassCounter 
                            left outer join " + _connection.Slug + @".ratesmaster rm on rm.dcounter = ratesall.dratesmasterid and rm.dComboCostId not in (1000000006, 1000000008)
                            inner join " + _connection.Slug + @".ratesall rc on rc.dcounter = Costs.dClassificationCounter 
                            inner join " + _connection.Slug + @".ratesall rs on rs.dcounter = Costs.dSellClassCounter 
                            inner join " + _connection.Slug + @".ratesmaster on rc.dratesmasterid = ratesmaster.dCounter and ratesmaster.dComboCostId not in (1000000006, 1000000008)
                            left outer join " + _connection.Slug + @".expenses on expenses.dcounter = costs.dexpensecounter      
                            WHERE ((Costs.dProjectCounter <> 1000000000) OR (Costs.dProjectCounter = 1000000000 AND Costs.dDay >= @Date)) and (Costs.dStatus <> 'r' or Costs.dStatus is null)

                            order by Costs.dEdate
                        ", row =>
                    {
                        // Stays 0 when no task id can be formed for the row.
                        long taskId = 0;

                        // 1000000000 is the same value that GetV4CommonQueryString declares as
                        // @OfficeProjectCounter. Rows on that project take the type counter as the
                        // task id unchanged. On other projects, a task id is formed only when the
                        // type counter is nonzero and dComboCostId is not 1000000009.
                        if (row.LongValue("dProjectCounter") == 1000000000L)
                        {
                            taskId = row.LongValue("dTypeCounter");
                        }
                        else
                            if (row.LongValue("dTypeCounter") != 0L && row.LongValue("dComboCostId") != 1000000009L)
                        {
                            // Builds the id by dropping the first 4 characters of the project
                            // counter and the first 3 of the stage and type counters. With
                            // counters 1000000123, 1000000045 and 1000000007, the parts are
                            // "000123", "0000045" and "0000007". Together they make
                            // "00012300000450000007", which parses to 12300000450000007.
                            var val = row.StringValue("dProjectCounter").Substring(4) + row.StringValue("dSubProjectCounter").Substring(3) + row.StringValue("dTypeCounter").Substring(3);

                            // The length is 20 only when all three counters have 10 characters (6
                            // + 7 + 7). Any other lengths leave taskId at 0 rather than producing
                            // an id of a different shape.
                            if (val.Length == 20)
                            {
                                taskId = long.Parse(val);
                            }

                        }

                        // 0 marks that no cost rate has been resolved yet; the checks below rely
                        // on it.
                        long costRateId = 0;

                        // A lookup is needed only when dCostIDCounter is 1000000000 and the joined
                        // rm gave no cost rate, for example because rm excluded that rate master.
                        // Every other row takes CostRateId from the main query as it is.
                        if (row.LongValue("dCostIDCounter") == 1000000000L &&
                            row.LongValue("CostRateId") == 0)
                        {
                            // Holds the classification counter for the employee in dParentCounter.
                            // It stays 0 unless one of the queries below returns a row.
                            var classificationCounter = 0l;

                            // The first choice is the employee's classification flagged dPrimary =
                            // 1.
                            _connection.FirstRow($@"SELECT dCECCounter FROM {_connection.Slug}.EmpClassification WHERE dEmpCounter = {row.LongValue("dParentCounter")} AND dPrimary = 1", empClassificationRow =>
                            {
                                classificationCounter = empClassificationRow.LongValue("dCECCounter");
                            });

                            if (classificationCounter == 0)
                            {
                                //if the classification  counter is still 0, look for the oldest classification and use this.
                                _connection.FirstRow($@"SELECT Top 1 dCECCounter FROM {_connection.Slug}.EmpClassification WHERE dEmpCounter = {row.LongValue("dParentCounter")} ORDER BY dCounter", empClassificationRow =>
                                {
                                    classificationCounter = empClassificationRow.LongValue("dCECCounter");
                                });
                            }

                            // With neither a primary nor any other classification, the row cannot
                            // be priced. The exception is thrown from inside the row callback of
                            // the main query.
                            if (classificationCounter == 0) { throw new Exception("Cost class counter not set on transaction"); }

                            //Try to find a rate in RatesAll for the classification that is valid on the transaction date
                            var date = (row.DateValue("dDay") ?? row.DateValue("dEDate") ?? DateTime.Now).Date;
                            // The date is dDay, else dEDate, else the current time, truncated to
                            // midnight and written as yyyy-MM-dd for comparison with RatesAll's
                            // validity range. A null dUDate counts as open through 2999-12-31.
                            // Only RatesAll rows whose group, project and sub counters are all 0
                            // qualify. Because the filter pins RatesMaster.dCounter to the
                            // classification counter, a match sets costRateId to that same
                            // counter. The query only confirms that a default rate is valid on the
                            // date.
                            _connection.FirstRow($@"SELECT RatesMaster.dCounter 
                                                            FROM {_connection.Slug}.RatesMaster
                                                            INNER JOIN {_connection.Slug}.RatesAll ON (RatesAll.dRatesMasterId = RatesMaster.dCounter)                                                       
                                                            WHERE RatesMaster.dCounter = {classificationCounter}
                                                            AND RatesAll.dRatesGroupId = 0
                                                            AND RatesAll.dProjectCounter = 0
                                                            AND RatesAll.dSubCounter = 0
                                                            AND RatesAll.dEDate <= '{date.ToString("yyyy-MM-dd")}'
                                                            AND ISNULL(RatesAll.dUDate, '2999-12-31') >= '{date.ToString("yyyy-MM-dd")}'", ratesAllRow =>
                            {
                                // Runs only when a row comes back, so costRateId stays 0 when no
                                // rate is valid on the date.
                                costRateId = ratesAllRow.LongValue("dCounter");
                            });

                            // An employee whose classification has no default rate valid on the
                            // transaction date also ends the load with an exception.
                            if (costRateId == 0)
                            {
                                throw new Exception("Unable to find rate record for transaction");
                            }
                        }
                        else
                        {
                            // The value from the left-joined rm row, used when no lookup is
                            // needed.
                            costRateId = row.LongValue("CostRateId");
                        }

                        // Date uses the same dDay, dEDate and current-time fallback as the rate
                        // lookup. InvoiceCharge is fixed at 0, while the row's dInvoiceCharge is
                        // placed in InvoiceTotal. RateId and InvoiceRateId come from the rate
                        // master ids of the classification and sell rates, not from the Costs
                        // counters.
                        list.Add(new Transaction
                            {
                                Id = row.LongValue("dCounter"),
                                Date = (row.DateValue("dDay") ?? row.DateValue("dEDate") ?? DateTime.Now).Date,
                                ProjectId = row.LongValue("dProjectCounter"),
                                StageId = row.LongValue("dSubProjectCounter"),
                                TaskId = taskId,
                                GstRate = row.DecimalValue("dGstRate"),
                                TypeCounter = row.LongValue("dTypeCounter"),
                                StaffId = row.LongValue("dParentCounter"),
                                RateId = row.LongValue("RateId"),
                                CostRateId = costRateId,
                                TaxRuleId = row.LongValue("dTaxRuleCounter"),
                                EnteredTaxRuleId = row.LongValue("dEnteredTaxRuleCounter"),
                                Status = row.StringValue("dStatus"),
                                InvoiceRateId = row.LongValue("SellRateId"),
                                RateTypeId = row.LongValue("dComboCostId"),
                                Units = row.DecimalValue("dNoUnits"),
                                InvoicedUnits = row.DecimalValue("dInvoiceUnits"),
                                OvertimeId = row.LongValue("dOTRateCounter"),
                                InvoiceCharge = 0,
                                Invoice = row.BooleanValue("dInvoice"),
                                ExpenseId = row.LongValue("dExpenseCounter"),
                                Charge = row.DecimalValue("dCharge"),
                                Markup = row.DecimalValue("dMarkup"),
                                Cost = row.DecimalValue("dCost"),
                                InvoiceTotal = row.DecimalValue("dInvoiceCharge"),
                                IsInvoiced = row.BooleanValue("dInvoiced"),
                                ExpenseTypeId = row.LongValue("dExpenseTypeCounter"),
                                Note = row.StringValue("dNote"),
                                InvoicedDate = row.DateValue("dInvoiceDate"),
                                InvoiceNumber = row.StringValue("dInvoiceNumber"),
                                InvoiceId = row.LongValue("dInvoiceCounter"),
                                InvoiceStageId = row.LongValue("dInvoiceClaimCounter"),
                                ReasonId = row.LongValue("dReasonCounter"),
                                ReasonComment = row.StringValue("dReasonComment"),
                                Created = row.DateValue("dEDate"),
                                CreatedBy = row.StringValue("dEUser"),
                                Updated = row.DateValue("dUDate"),
                                UpdatedBy = row.StringValue("dUUser"),
                                ExpenseCounterId = row.LongValue("ExpenseCounterId"),
                                ValueGst = row.DecimalValue("dValueGST"),
                                ValueNet = row.DecimalValue("dValueNet"),
                                OrganisationTimezone = _connection.Timezone,
                                OfficeId = row.LongValue("dOfficeCounter")
                            });
                    });
                });
        }

        /// <summary>
        /// Returns one Budget per budget row on the included projects in the connection's offices.
        /// Each Budget carries a composite task id and, where available, the activity name.
        /// </summary>
        public List<Budget> Budgets()
        {
            // Uses the same Tee pattern as Transactions: the callback fills the new list, which is
            // then returned.
            return new List<Budget>().Tee(list =>
            {
                // The first select covers budgets whose dRateCounter matches a RatesAll row, and
                // carries that row's rate master id and the activity name. The second covers
                // budgets with dRateCounter 0, giving rate master id 0 and an empty activity even
                // when a ComboActivity row joins. Both keep only budgets whose task and employee
                // are either 0 or present in ComboActivity and Employees. UNION drops rows that
                // are identical across the two selects. The final order by sorts the combined
                // result by entry date. The prefix comes from IncludedProjectsWithoutOffice,
                // unlike the transaction query.
                _connection.ForEachRow(@"
                         " + _connection.IncludedProjectsWithoutOffice() + @"
                        select budgets.*, projects.dOfficeCounter, RatesAll.dRatesMasterID, ComboActivity.dActivity
                        from " + _connection.Slug + @".budgets
                        inner join " + _connection.Slug + @".RatesAll ON ratesAll.dCounter = budgets.dRateCounter 
                        inner join " + _connection.Slug +
                                  @".projects ON projects.dCounter = budgets.dProjectCounter and projects.dofficecounter IN (" + _connection.MultiOfficeIds + @")
                        " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                        inner join " + _connection.Slug + @".ProjectDetails ON ProjectDetails.dCounter = budgets.dSubCounter 
                        left outer join " + _connection.Slug + @".ComboActivity ON budgets.dTaskCounter = ComboActivity.dCounter
                        where (budgets.dTaskCounter = 0 OR budgets.dTaskCounter in (select dCounter from " + _connection.Slug + @".ComboActivity))
                        and (budgets.dEmployeeCounter = 0 OR budgets.dEmployeeCounter in (select dCounter from " + _connection.Slug + @".Employees))
    
                        UNION

                        select budgets.*, projects.dOfficeCounter, 0 as dRatesMasterID, '' as dActivity
                        from " + _connection.Slug + @".budgets
                        inner join " + _connection.Slug +
                                  @".projects ON projects.dCounter = budgets.dProjectCounter and projects.dofficecounter IN (" + _connection.MultiOfficeIds + @")
                        " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                        inner join " + _connection.Slug + @".ProjectDetails ON ProjectDetails.dCounter = budgets.dSubCounter 
                        left outer join " + _connection.Slug + @".ComboActivity ON budgets.dTaskCounter = ComboActivity.dCounter
                        where 
                         budgets.dratecounter = 0 and
                        (budgets.dTaskCounter = 0 OR budgets.dTaskCounter in (select dCounter from " + _connection.Slug + @".ComboActivity))
                        and (budgets.dEmployeeCounter = 0 OR budgets.dEmployeeCounter in (select dCounter from " + _connection.Slug + @".Employees))
    

                        order by budgets.dEdate
                        ", row =>
                {
                    // Stays 0 when no task id can be formed.
                    long taskId = 0;

                    // Project 1000000000 takes dTaskCounter unchanged. On other projects, any
                    // nonzero task counter is combined with the project and stage counters, with
                    // no rate-type check, unlike Transactions.
                    if (row.LongValue("dProjectCounter") == 1000000000L)
                    {
                        taskId = row.LongValue("dTaskCounter");
                    }
                    else
                        if (row.LongValue("dTaskCounter") != 0L)
                    {
                        // Uses the same slicing as Transactions, with dSubCounter and dTaskCounter
                        // in place of the stage and type counters. Ten-digit counters give 6 + 7 +
                        // 7 = 20 digits.
                        var val = row.StringValue("dProjectCounter").Substring(4) + row.StringValue("dSubCounter").Substring(3) + row.StringValue("dTaskCounter").Substring(3);

                        // Any other total length leaves taskId at 0.
                        if (val.Length == 20)
                        {
                            taskId = long.Parse(val);
                        }

                    }

                    // Cost is read from dOHCost. Task is empty for rows from the second select of
                    // the union, and for rows from the first with no matching activity.
                    list.Add(new Budget
                    {
                        Id = row.LongValue("dCounter"),
                        BudgetDate = row.DateValue("dBudgetDate"),
                        ProjectId = row.LongValue("dProjectCounter"),
                        StageId = row.LongValue("dSubCounter"),
                        TaskId = taskId,
                        Task = row.StringValue("dActivity"),
                        EmployeeId = row.LongValue("dEmployeeCounter"),
                        Charge = row.DecimalValue("dCharge"),
                        Units = row.DecimalValue("dNoUnits"),
                        Cost = row.DecimalValue("dOHCost"),
                        Note = row.StringValue("dNote"),
                        RateId = row.LongValue("dRateCounter"),
                        RateMasterId = row.LongValue("dRatesMasterID"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = _connection.Timezone,
                        OfficeId = row.LongValue("dOfficeCounter")
                    });

                });
            });
        }

        private string GetV4CommonQueryString()
        {
            return "DECLARE @OfficeProjectCounter INT = 1000000000";
        }

        private string GetProjectNoteQuery()
        {
            return @"
                --first get a list of notes against all projects
                 all_project_notes(dNoteCounter)
                 AS (
                 SELECT Notes.dCounter
                 FROM [" + _connection.Slug + @"].notes
                      INNER JOIN [" + _connection.Slug + @"].NoteLink ON(NoteLink.dNoteCounter = Notes.dCounter)
                      INNER JOIN [" + _connection.Slug + @"].Projects ON(Projects.dCounter = NoteLink.dParentCounter)
                 WHERE NoteLink.dParentType = 3
                       AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                       AND Projects.dCounter <> @OfficeProjectCounter),

                            --then get a list of notes against imported projects
                 imported_project_notes(dNoteCounter)
                 AS (
                 SELECT Notes.dCounter
                 FROM [" + _connection.Slug + @"].notes
                      INNER JOIN [" + _connection.Slug + @"].NoteLink ON(NoteLink.dNoteCounter = Notes.dCounter)
                      INNER JOIN [" + _connection.Slug + @"].Projects ON(Projects.dCounter = NoteLink.dParentCounter)
                      INNER JOIN included_projects ON(Projects.dCounter = included_projects.dProjectCounter)
                 WHERE NoteLink.dParentType = 3)";
        }

    }
}
