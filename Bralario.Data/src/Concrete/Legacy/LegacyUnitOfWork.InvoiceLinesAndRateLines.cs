/*
 * Reads invoice claim lines, invoice payments and rate lines from the legacy SQL tables into flat
 * model lists. Each method builds a query by splicing fragments from _connection (the Slug schema
 * prefix, office ids and included-project clauses) into the SQL text. It then runs the query
 * through ForEachRow and maps each row into a new model stamped with the connection's timezone.
 * RateLines then makes a second pass over its own list to flag the first and last rate line of
 * each series. The three methods share no state beyond _connection and can be called in any order.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// Returns one InvoiceLine per distinct joined row, oldest claim entry first, because the
        /// query orders by InvoiceClaim.dEdate.
        /// </summary>
        public List<InvoiceLine> InvoiceLines()
        {
            // Rows are added inside the Tee callback, so the list is filled by the time it is
            // returned.
            return new List<InvoiceLine>().Tee(list =>
            {
                // Only projects in MultiOfficeIds are read, and the project with counter
                // 1000000000 is left out. The first where condition drops lines whose parent
                // invoice is a cancelled invoice with a null dPrefix. The second drops cancelled
                // invoices whose parent counter matches no invoice at all.
                _connection.ForEachRow(@"
                        " + _connection.IncludedProjectsWithoutOffice() + @"
                        select DISTINCT
                        invoices.dInvoiceNumber,
                        invoices.dProjectCounter,
                        invoices.dInvoiceType,
                        invoices.dParentInvoiceCounter,
                        ProjectDetails.dDisciplineCounter,
                        ProjectDetails.dCostCentreCounter,
                        ComboStatus.dStatusType,
                        Projects.dEmployeeCounter as [ProjectManagerId],
                        Projects.dOfficeCounter,
                         InvoiceClaim.*
                        from " + _connection.Slug + @".invoices 
                        inner join " + _connection.Slug + @".InvoiceClaim on invoices.dcounter = InvoiceClaim.dinvoicecounter
                        inner join " + _connection.Slug + @".ComboStatus on ComboStatus.dcounter = InvoiceClaim.dComboStatusCounter
                        inner join " + _connection.Slug + @".ProjectDetails on InvoiceClaim.dSubProjectCounter = ProjectDetails.dCounter
                        inner join " + _connection.Slug + @".projects on projects.dcounter = invoices.dprojectcounter and projects.dofficecounter IN (" + _connection.MultiOfficeIds + @") and projects.dcounter <> 1000000000
                        " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                        where " + _connection.Slug + @".invoices.dParentInvoiceCounter not in (select dcounter from " + _connection.Slug + @".invoices where dPrefix is null and dstatus = 'Cancelled')
                        and not (" + _connection.Slug + @".invoices.dStatus = 'Cancelled' and " + _connection.Slug + @".invoices.dParentInvoiceCounter not in (select dCounter from " + _connection.Slug + @".Invoices))
                        order by InvoiceClaim.dEdate",
                    row =>
                    {
                        // Columns come from InvoiceClaim.* plus the aliased join columns, such as
                        // ProjectManagerId taken from Projects.dEmployeeCounter. Percent and
                        // InvoicedPercent both read dPercentToDate, so the two always hold the
                        // same value.
                        list.Add(new InvoiceLine
                        {
                            Id = row.LongValue("dCounter"),
                            ProjectId = row.LongValue("dProjectCounter"),
                            InvoiceNumber = row.StringValue("dInvoiceNumber"),
                            InvoiceId = row.LongValue("dInvoiceCounter"),
                            ParentInvoiceId = row.LongValue("dParentInvoiceCounter"),
                            InvoiceType = row.StringValue("dInvoiceType"),
                            ProjectManagerId = row.LongValue("ProjectManagerId"),
                            StageId = row.LongValue("dSubProjectCounter"),
                            Name = row.StringValue("dName"),
                            Phase = row.StringValue("dPhaseName"),
                            PhaseDescription = row.StringValue("dPhaseDesc"),
                            Sort = row.LongValue("dSubSort"),
                            ManagerId = row.LongValue("dEmployeeCounter"),
                            StatusId = row.LongValue("dComboStatusCounter"),
                            StatusTypeId = row.LongValue("dStatusType"),
                            FeeTypeId = row.LongValue("dComboBillingCounter"),
                            CostCentreId = row.LongValue("dCostCentreCounter"),
                            DisciplineId = row.LongValue("dDisciplineCounter"),
                            AgreedFee = row.DecimalValue("dTotal"),
                            Percent = row.DecimalValue("dPercentToDate"),
                            Cap = row.DecimalValue("dCapValue"),
                            Budget = row.DecimalValue("dBudget"),
                            Residual = row.DecimalValue("dResidual"),
                            PreviouslyInvoiced = row.DecimalValue("dInvoicedTotal"),
                            InvoicedPercent = row.DecimalValue("dPercentToDate"),
                            TotalExTax = row.DecimalValue("dInvoiceTotal"),
                            TotalIncTax = row.DecimalValue("dInvoiceTotalGST"),
                            TaxRuleId = row.LongValue("dTaxRuleCounter"),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = _connection.Timezone,
                            OfficeId = row.LongValue("dOfficeCounter"),
                        });
                    });
            });
        }

        /// <summary>
        /// Returns every distinct payment row on invoices of the included projects, ordered by
        /// entry date. The office and project filters are the same ones InvoiceLines uses.
        /// </summary>
        public List<InvoicePayment> InvoicePayments()
        {
            return new List<InvoicePayment>().Tee(list =>
            {
				// Only InvoicePay columns are selected, and DISTINCT applies to them, so payments
				// that different join paths reach twice come out once.
				_connection.ForEachRow(@"
                        " + _connection.IncludedProjectsWithoutOffice() + @"
                        select DISTINCT
                         InvoicePay.*
                        from " + _connection.Slug + @".invoices
                        inner join " + _connection.Slug + @".InvoicePay on invoices.dcounter = InvoicePay.dinvoicecounter
                        inner join " + _connection.Slug + @".projects on projects.dcounter = invoices.dprojectcounter and projects.dofficecounter IN (" + _connection.MultiOfficeIds + @") and projects.dcounter <> 1000000000
                        " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                        order by InvoicePay.dEdate",
                    row =>
                    {
                        // InvoiceNumber is read from the InvoicePay row itself, because the
                        // invoices table contributes no selected columns here.
                        list.Add(new InvoicePayment()
                        {
                            Id = row.LongValue("dCounter"),
                            InvoiceNumber = row.StringValue("dInvoiceNumber"),
                            InvoiceId = row.LongValue("dInvoiceCounter"),
                            PayBy = row.StringValue("dPayBy"),
                            AmountIncTax = row.DecimalValue("dValueGST"),
                            Note = row.StringValue("dPayNote"),
                            Date = row.DateValue("dDate"),

                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),

                            OrganisationTimezone = _connection.Timezone,
                        });
                    });
            });
        }

        /// <summary>
        /// Unlike the invoice readers, this query has no office or included-project filter, so it
        /// returns rate lines from every RatesMaster row.
        /// </summary>
        public List<RateLine> RateLines()
        {
            var result =  new List<RateLine>().Tee(list =>
            {
                // Ordering by dEdate means lines with equal Start still keep their entry order,
                // since the OrderBy calls below are stable.
                _connection.ForEachRow(@"
                        
                        select DISTINCT
                         RatesAll.*
                        from " + _connection.Slug + @".RatesMaster 
                        inner join " + _connection.Slug + @".RatesAll on RatesAll.dRatesMasterID = RatesMaster.dCounter
                        order by RatesAll.dEdate
                        ",
                   row =>
                   {
                       // Markup turns the stored value into a percentage: a dMarkup of 1.25 gives
                       // (1.25 - 1) * 100 = 25. Start and Created both come from dEDate. End reads
                       // dUDate, while Updated reads a separate dUpdated column.
                       list.Add(new RateLine
                       {
                           Id = row.LongValue("dCounter"),
                           RateGroupId = row.LongValue("dRatesGroupID"),
                           ProjectId = row.LongValue("dProjectCounter"),
                           StageId = row.LongValue("dSubCounter"),
                           RateId = row.LongValue("dRatesMasterID"),
                           Cost = row.DecimalValue("dCost"),
                           OHCost = row.DecimalValue("dOHCost"),
                           Charge = row.DecimalValue("dCharge"),
                           Markup = (row.DecimalValue("dMarkup")-1)*100,
                           IsActive = row.BooleanValue("dActive"),
                           IsFirst = false,
                           IsLast = false,
                           Start = row.DateValue("dEDate"),
                           End = row.DateValue("dUDate"),
                           Created = row.DateValue("dEDate"),
                           CreatedBy = row.StringValue("dEUser"),
                           Updated = row.DateValue("dUpdated"),
                           UpdatedBy = row.StringValue("dUUser"),
                           OrganisationTimezone = _connection.Timezone,
                       });
                   });
            });

            // A series is the set of lines sharing rate, rate group, project and stage. The line
            // with the earliest Start in each series gets IsFirst.
            result.GroupBy(rv => new
            {
                rv.RateId,
                rv.RateGroupId,
                rv.ProjectId,
                rv.StageId
            }).Select(grp => grp.OrderBy(rv => rv.Start).FirstOrDefault()).ToList().ForEach(firstVariation =>
            {
                // The flag is set by looking the Id up in result, so it lands on the first list
                // entry with that Id.
                result.Where(rateLine => rateLine.Id == firstVariation.Id)
                    .FirstOrDefault().IsFirst = true;
            });

            // Same grouping again, this time taking the line with the latest Start. A series with
            // one line ends up with both IsFirst and IsLast true.
            result.GroupBy(rv => new
            {
                rv.RateId,
                rv.RateGroupId,
                rv.ProjectId,
                rv.StageId
            }).Select(grp => grp.OrderBy(rv => rv.Start).LastOrDefault()).ToList().ForEach(lastVariation =>
            {
                // As above, the lookup by Id flags the earliest list entry carrying the selected
                // line's Id.
                result.Where(rateLine => rateLine.Id == lastVariation.Id)
                    .FirstOrDefault().IsLast = true;
            });

            // IsFirst and IsLast were set to false at mapping and have now been flagged, so
            // callers see one first and one last line per series.
            return result;
        }
    }
}
