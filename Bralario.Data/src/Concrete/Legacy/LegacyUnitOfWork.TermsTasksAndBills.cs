/*
 * Reads lookup lists and bills from a legacy SQL database through _connection and maps each result
 * row into Item, Bill or BillLine objects. Each method builds a SQL string that prefixes table
 * names with _connection.Slug, streams the rows through ForEachRow and adds one object per row to
 * the list it returns; none of them writes data. Tasks and Bills also splice in fragments from
 * _connection that limit results to included projects or expenses, and Tasks further limits them
 * to the offices in MultiOfficeIds. Bills runs two queries, joins lines to bills in memory, and
 * then drops the lines and bills that belong to other offices.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.SqlServer;
using System.Linq;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        #region Methods

        /// <summary>
        /// Returns the configured payment terms plus any term used on invoices that has no matching
        /// InvoiceTerms row. Those extra rows reuse the day count as their counter and come back
        /// inactive. For example, an invoice with dTerms 45 and no 45-day term yields Id 45,
        /// IntValue 45, IsActive false and the description "45 days". UNION also removes duplicate
        /// rows across the two halves.
        /// </summary>
        public List<Item> PaymentTerms()
        {
            return new List<Item>().Tee(list =>
            {
                this._connection.ForEachRow(
                    $@"
                        select dCounter, dDays, dActive from {this._connection.Slug}.InvoiceTerms
                        UNION   
                        select distinct dTerms as [dCounter], dTerms as [dDays], CAST(0 as bit) as [dActive] from {this._connection.Slug}.invoices where dTerms not in (select dDays from {this._connection.Slug}.InvoiceTerms )
                    ",
                    row => list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        IntValue = row.LongValue("dDays"),
                        IsActive = row.BooleanValue("dActive"),
                        Description = $"{row.LongValue("dDays")} days",
                    }));
            });
        }

        public List<Item> PaymentTypes()
        {
            return new List<Item>().Tee(list =>
            {
                // Maps each paymenttypes row one to one; because of select *, the mapping depends
                // on the dCounter, dSort, dActive and dDescription columns existing.
                this._connection.ForEachRow("select * from " + this._connection.Slug + ".paymenttypes",
                    row => list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        Sort = row.IntValue("dSort"),
                        IsActive = row.BooleanValue("dActive"),
                        Description = row.StringValue("dDescription"),
                    }));
            });
        }

        public List<Item> SuccessFactors()
        {
            return new List<Item>().Tee(list =>
            {
                // Both the integer dFactor and the decimal dDecimal are carried, into IntValue and
                // DecimalValue respectively.
                this._connection.ForEachRow("select * from " + this._connection.Slug + ".SuccessFactors",
                    row => list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        IntValue = row.IntValue("dFactor"),
                        DecimalValue = row.DecimalValue("dDecimal"),
                        IsActive = row.BooleanValue("dActive"),
                        Description = row.StringValue("dDescription"),
                    }));
            });
        }

        public List<Item> ReasonCodes()
        {
            return new List<Item>().Tee(list =>
            {
                // dParentType is carried in IntValue and dCode in Code, alongside the usual
                // counter, active flag and description.
                this._connection.ForEachRow("select * from " + this._connection.Slug + ".reasoncodes",
                    row => list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        IntValue = row.IntValue("dParentType"),
                        IsActive = row.BooleanValue("dActive"),
                        Code = row.StringValue("dCode"),
                        Description = row.StringValue("dDescription"),
                    }));
            });
        }

        public List<Item> ProjectTasks()
        {
            return new List<Item>().Tee(list =>
            {
                // Only activities with dOfficeSubCounter 0 are returned. Tasks joins that same
                // column to ProjectDetails.dCounter, so a nonzero value ties an activity to a
                // stage and excludes it here. dUtilised is carried in BoolValue.
                this._connection.ForEachRow(
                    $"select * from {this._connection.Slug}.comboactivity where dOfficeSubCounter = 0",
                    row => list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        IsActive = row.BooleanValue("dActive"),
                        BoolValue = row.BooleanValue("dUtilised"),
                        Description = row.StringValue("dActivity")
                    }));
            });
        }

        public List<Item> Tasks()
        {
            return new List<Item>().Tee(list =>
            {
                // Unions two sources of per-stage tasks. The first half takes activities
                // referenced by costs rows with dcostidcounter 1000000000. The second takes
                // activities bound to a stage through dOfficeSubCounter, kept when they are active
                // or when budget_tasks finds them in such costs rows. Both halves limit projects
                // to MultiOfficeIds and the included-project join, and they skip project
                // 1000000000. Sort is the highest budget dSort for that stage and task, or 999999
                // when there is none, so unbudgeted tasks order last within a stage. The fragment
                // before budget_sorting must open a WITH list, since the next text continues it
                // with a comma.
                this._connection.ForEachRow(
                    @"
                        " + this._connection.IncludedProjectsWithoutOffice() + @"

                        , budget_sorting (dSort, dSubCounter, dTaskCounter) AS (Select max(IsNull(dSort, 999999)) as [dSort], dSubCounter, dTaskCounter from " + this._connection.Slug + @".budgets Group by dSubCounter, dTaskCounter)
				        , budget_tasks (dTaskCounter) AS (select distinct dTypeCounter from " + this._connection.Slug + @".costs where dCostIDCounter = 1000000000)
                 
                        select DISTINCT
                        costs.dprojectcounter, costs.dSubProjectCounter, comboactivity.dCounter, comboactivity.dActivity, comboactivity.dUtilised, comboactivity.dActive, comboactivity.dEDate, comboactivity.dEUser, comboactivity.dUDate, comboactivity.dUUser
                        , IsNUll((select max(dSort) from " + this._connection.Slug + @".budgets where budgets.dSubCounter = costs.dSubProjectCounter and budgets.dTaskCounter = comboactivity.dCounter),999999) as [Sort]
                        from " + this._connection.Slug + @".costs 
                        inner join " + this._connection.Slug + @".projects on projects.dcounter = costs.dprojectcounter and projects.dofficecounter IN (" + this._connection.MultiOfficeIds + @") and projects.dcounter <> 1000000000
                        " + this._connection.JoinIncludedProjects("Projects.dCounter") + @"     
                        inner join " + this._connection.Slug + @".projectdetails on projectdetails.dcounter = costs.dsubprojectcounter  and projectdetails.dprojectcounter = projects.dcounter
						inner join " + this._connection.Slug + @".comboactivity on costs.dtypecounter = comboactivity.dcounter
                        where 
                        costs.dcostidcounter = 1000000000
                        UNION
	       
                        select
	                        DISTINCT
	                        ProjectDetails.dprojectcounter, ProjectDetails.dCounter as [dSubProjectCounter], comboactivity.dCounter, comboactivity.dActivity, comboactivity.dUtilised, comboactivity.dActive, comboactivity.dEDate, comboactivity.dEUser, comboactivity.dUDate, comboactivity.dUUser
                            , IsNull(budget_sorting.dSort, 999999) as [Sort]
                        From
	                        " + this._connection.Slug + @".ComboActivity
	                        INNER JOIN " + this._connection.Slug + @".ProjectDetails on ProjectDetails.dCounter = ComboActivity.dOfficeSubCounter
	                        INNER JOIN " + this._connection.Slug + @".Projects on Projects.dCounter = ProjectDetails.dProjectCounter AND projects.dofficecounter IN (" + this._connection.MultiOfficeIds + @") and projects.dcounter <> 1000000000  
                            " + this._connection.JoinIncludedProjects("Projects.dCounter") + @" 
                            LEFT OUTER JOIN budget_sorting ON budget_sorting.dSubCounter = ProjectDetails.dCounter and budget_sorting.dTaskCounter = comboactivity.dCounter
				            LEFT OUTER JOIN budget_tasks on ComboActivity.dCounter = budget_tasks.dTaskCounter
			            WHERE
							(ComboActivity.dActive = 1 or budget_tasks.dTaskCounter IS NOT NULL)
						order by dprojectcounter, dSubProjectCounter, [sort], comboActivity.dActivity",
                    row =>
                    {
                        // Builds one numeric key from three counters by dropping the first 4, 3
                        // and 3 characters. With counters 1000000123, 1000000456 and 1000000789,
                        // the parts are 000123, 0000456 and 0000789, giving the 20-character
                        // string 00012300004560000789. A counter shorter than the dropped prefix
                        // makes Substring throw.
                        var id = row.StringValue("dProjectCounter").Substring(4) +
                                 row.StringValue("dSubProjectCounter").Substring(3) +
                                 row.StringValue("dCounter").Substring(3);
                        // Any other length means the three parts would not sit at fixed positions
                        // in the key, so the whole load fails instead of returning an ambiguous
                        // Id.
                        if (id.Length != 20)
                        {
                            throw new Exception("Expected the task generated id to be 20 characters");
                        }

                        // long.Parse drops the leading zeros, so the example becomes
                        // 12300004560000789; the stage and task parts still occupy the low 14
                        // digits at fixed width.
                        var value = long.Parse(id);

                        // ProjectId and StageId keep the full counters, so callers can read the
                        // project and stage without splitting Id.
                        list.Add(new Item
                        {
                            Id = value,
                            ProjectId = row.LongValue("dProjectCounter"),
                            StageId = row.LongValue("dSubProjectCounter"),
                            IsActive = row.BooleanValue("dActive"),
                            BoolValue = row.BooleanValue("dUtilised"),
                            Name = row.StringValue("dActivity"),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = this._connection.Timezone,
                        });
                    });
            });
        }

        public List<Item> OfficeStages()
        {
            return new List<Item>().Tee(list =>
            {
                // Returns the stages belonging to project counter 1000000000, the same project
                // that Tasks leaves out, ordered by dName.
                this._connection.ForEachRow("select * from " + this._connection.Slug + ".projectdetails where dprojectcounter = 1000000000 order by dName",
                    row => list.Add(new Item
                    {
                        Id = row.LongValue("dCounter"),
                        IsActive = row.BooleanValue("dActive"),
                        Name = row.StringValue("dName"),
                    }));
            });
        }

        public List<Bill> Bills()
        {
            // data collects only the bills that survive the office filtering further down, while
            // bills holds the unfiltered result of the first query.
            var data = new List<Bill>();

            // Fetch invoices
            var bills = new List<Bill>().Tee(list =>
            {
                // Loads every included expense with dExpClass INVOICE, ordered by dCounter. That
                // order carries into the returned list, because the loop below walks bills in
                // sequence and appends to data.
                this._connection.ForEachRow(
                    $@"
                                    {this._connection.IncludedExpenses()}
                                   select Expenses.* 
                                    from {this._connection.Slug}.Expenses 
                                    {this._connection.JoinIncludedExpenses("Expenses.dCounter")} 	  
                                    where dExpClass = 'INVOICE' ORDER BY dCounter",
                    row => list.Add(new Bill
                    {
                        Id = row.LongValue("dCounter"),
                        Date = row.DateValue("dInvDate"),
                        DueDate = row.DateValue("dDueDate"),
                        InvoiceNumber = row.StringValue("dInvNumber"),
                        ContactId = row.LongValue("dContactCounter"),
                        Note = row.StringValue("dNote"),
                        IsPaid = row.BooleanValue("dIsPaid"),
                        PaidBy = row.StringValue("dPaidBy"),
                        SyncToConnect = row.BooleanValue("dSyncToConnect"),
                        PaidDate = row.DateValue("dPaidDate"),
                        PaidNote = row.StringValue("dPaidNote"),
                        IsLocked = row.BooleanValue("dLocked"),
                        IsGst = row.BooleanValue("dGstInc"),
                        ValueNet = row.DecimalValue("dvaluenet"),
                        ValueGst = row.DecimalValue("dvaluegst"),

                        // created/updated
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = this._connection.Timezone,
                    }));
            });

            // Fetch bill lines
            var lines = new List<BillLine>().Tee(list =>
            {
                // Loads the lines of all included expenses without filtering on dExpClass; lines
                // whose expense is not an invoice match no bill and are never attached. Projects
                // is a left outer join, so lines without a project are still returned.
                // dOfficeCounter comes from the line's project, not from the expense.
                this._connection.ForEachRow(
                    $@"
                                            {this._connection.IncludedExpenses()}
                                            select 
                                                Costs.dCounter, Costs.dInvoice, Costs.dInvoiceNumber, Costs.dExpenseCounter, Costs.dProjectCounter, 
                                                Projects.dOfficeCounter as [dOfficeCounter], Costs.dNote, Costs.dNoUnits, Costs.dTaxRuleCounter, Costs.dEnteredTaxRuleCounter, Costs.dExpenseTypeCounter, 
                                                Costs.dCost, Costs.dEDate, Costs.dEUser, Costs.dUDate, Costs.dUUser 
                                            from 
                                                {this._connection.Slug}.Costs 
                                                INNER JOIN {this._connection.Slug}.Expenses ON Costs.dExpenseCounter = Expenses.dCounter
                                                {this._connection.JoinIncludedExpenses("Expenses.dCounter")} 	  
                                                LEFT OUTER JOIN {this._connection.Slug}.Projects ON Costs.dProjectCounter = Projects.dCounter 
                                            order by Costs.dCounter",
                    row => list.Add(new BillLine
                    {
                        Id = row.LongValue("dCounter"),
                        Note = row.StringValue("dNote"),
                        BillId = row.LongValue("dExpenseCounter"),
                        Invoice = row.BooleanValue("dInvoice"),
                        InvoiceNumber = row.StringValue("dInvoiceNumber"),
                        ProjectId = row.LongValue("dProjectCounter"),
                        ExpenseTypeId = row.LongValue("dExpenseTypeCounter"),
                        OfficeId = row.LongValue("dOfficeCounter"),
                        TaxRuleId = row.LongValue("dTaxRuleCounter"),
                        EnteredTaxRuleId = row.LongValue("dEnteredTaxRuleCounter"),
                        Units = row.DecimalValue("dNoUnits"),
                        UnitValueExTax = row.DecimalValue("dCost"),

                        // created/updated
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                        OrganisationTimezone = this._connection.Timezone,
                    }));
            });

            // Attach lines to bill (sorted by id)
            bills.ForEach(bill =>
            {
                // Where keeps the query order, so each bill's lines stay ordered by the cost
                // counter. Every line is scanned once for each bill.
                bill.Lines = lines.Where(l => l.BillId == bill.Id).ToList();

                long defaultOffice = 0;
                // The lowest office among lines that have a project becomes defaultOffice, and
                // lines without a project are matched against it in the filter below. If no line
                // has a project, defaultOffice stays 0, and a line without a project then passes
                // only if its OfficeId is also 0.
                var offices = bill.Lines.Where(l => l.ProjectId != 0).Select(s => s.OfficeId).Distinct()
                    .OrderBy(s => s).ToList();
                // Example: with MultiOfficeIds 3 and project lines in offices 3 and 2, offices is
                // [2, 3] and defaultOffice is 2. The filter then keeps the office-3 line, drops
                // the office-2 line, and keeps a line without a project only if its OfficeId is 2.
                if (offices.Count() > 0)
                {
                    defaultOffice = offices[0];
                }
                
                // Bills don't always have line items or office means they need
                // to be brought into the account through this office
                if (bill.Lines.Count == 0)
                {
                    // A bill without lines has no office to test, so FirstOfficeId alone decides
                    // whether it is kept. When lines exist, the bill is kept only if at least one
                    // line passes the office filter, and Lines is replaced by that filtered
                    // subset.
                    if (FirstOfficeId == 0)
                        data.Add(bill);
                }
                else
                {
                    // Only filter bills we are loading in this office
                    bill.Lines = bill.Lines.Where(l => _connection.MultiOfficeIds.ConvertToListOfLong().Contains(l.OfficeId) || (l.ProjectId == 0 && l.OfficeId == defaultOffice)).ToList();

                    // There are still lines that need to be added from this organisation
                    if (bill.Lines.Count > 0)
                        data.Add(bill);
                }
            });

            // Each returned bill keeps ValueNet and ValueGst exactly as read from its expense row,
            // while Lines holds only the lines kept for these offices.
            return data;
        }

        #endregion Methods
    }
}
