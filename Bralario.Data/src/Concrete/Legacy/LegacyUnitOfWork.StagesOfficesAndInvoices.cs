/*
 * Reads legacy project stages, office tasks, offices, phases, rate groups, tax-rule table counts
 * and invoices from the schema named by _connection.Slug, and turns each result row into a model
 * object. Each list method starts an empty list and fills it inside a Tee callback, where
 * _connection.ForEachRow runs a SQL query and adds one object per row. The connection supplies the
 * state these methods share: the schema prefix, the office id list, the project-inclusion SQL
 * fragments, the timezone stamped on records and the legacy account id. Invoices then makes a
 * second pass over its loaded list and retypes some reversal invoices as credits.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Concrete.Legacy
{
    using Office = Bralario.Models.Admin.Legacy.Office;

    public partial class LegacyUnitOfWork : Bralario.Infrastructure.Concrete.TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// Loads project detail rows as stages and joins each to its project, to the detail's and
        /// the project's combo status, to an optional phase through PhaseLink and to an active
        /// earned-value line. Results are ordered by project and then by sort order. Rows for
        /// project counters 0 and 1000000000 are left out, as are projects whose office is not in
        /// MultiOfficeIds. A detail named 'Unallocated Costs' is kept only when some Costs row
        /// refers to it as its sub project.
        /// </summary>
        public List<Stage> Stages()
        {
            // The list passed to the callback is filled as ForEachRow visits each row.
            // OrganisationTimezone comes from the connection rather than the row, so every stage
            // gets the same value.
            return new List<Stage>().Tee(list =>
            {
                // The text from IncludedProjectsWithoutOffice is placed ahead of the select, and
                // JoinIncludedProjects adds a join keyed on Projects.dCounter, so only projects
                // that this fragment admits are read. The phase and earned-value joins are left
                // outer joins, so a detail with no phase link or no active earned-value line still
                // yields a stage.
                _connection.ForEachRow(@"
                        " + _connection.IncludedProjectsWithoutOffice() + @"
                        select 
                            projects.dUsePhases, projects.dOfficeCounter, phases.dcounter as [dPhaseCounter], phases.dPhaseName as [PhaseName], phases.dDescription as [PhaseDescription], projectstatus.dStatusType as [ProjectStatusType], combostatus.dStatusType, EarnedValueLine.dEarnedPercent AS EstimatedProgress,  projectDetails.* 
                        from 
                            " + _connection.Slug + @".projectdetails 
                            inner join " + _connection.Slug + @".projects on projects.dCounter = ProjectDetails.dProjectCounter 
                            " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                            INNER JOIN " + _connection.Slug + @".ComboStatus on projectDetails.dcomboStatusCounter = combostatus.dcounter 
                            INNER JOIN " + _connection.Slug + @".ComboStatus projectstatus on projects.dcomboStatusCounter = projectstatus.dcounter 
                            LEFT OUTER JOIN " + _connection.Slug + @".PhaseLink on PhaseLink.dSubCounter = ProjectDetails.dCounter 
                            LEFT OUTER JOIN " + _connection.Slug + @".Phases on Phases.dCounter = PhaseLink.dPhaseCounter 
                            LEFT OUTER JOIN " + _connection.Slug + @".EarnedValueLine ON (EarnedValueLine.dProjectDetailsCounter = ProjectDetails.dCounter AND EarnedValueLine.dActive = 1)
                        where 
                            ProjectDetails.dprojectcounter NOT IN(0, 1000000000) 
                            and projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @") 
                            AND (ProjectDetails.dName <> 'Unallocated Costs' OR ProjectDetails.dCounter in (Select dSubProjectCounter FROM " + _connection.Slug + @".Costs))
                        order by ProjectDetails.dProjectCounter, ProjectDetails.dSortorder",
                    row =>
                        list.Add(new Stage
                        {
                            Id = row.LongValue("dCounter"),
                            Name = row.StringValue("dName"),
                            HasPhase = row.BooleanValue("dUsePhases"),
                            PhaseId = row.LongValue("dPhaseCounter"),
                            ProjectStatusType = row.LongValue("ProjectStatusType"),
                            StatusTypeId = row.LongValue("dStatusType"),
                            StatusId = row.LongValue("dComboStatusCounter"),
                            ProjectID = row.LongValue("dProjectCounter"),
                            FeeTypeId = row.LongValue("dComboBillingCounter"),
                            DisciplineId = row.LongValue("dDisciplineCounter"),
                            CostCentreId = row.LongValue("dCostCentreCounter"),
                            RateGroupId = row.LongValue("dRatesGroupId"),
                            SpecificRatesOnly = row.BooleanValue("dRates"),
                            EmployeeId = row.LongValue("dEmployeeCounter"),
                            StatusFactor = row.DecimalValue("dStatusFactor"),
                            Note = row.StringValue("dFullText"),
                            ContactValue = row.DecimalValue("dContractValue"),
                            ContactPercent = row.DecimalValue("dContractPercent"),
                            Fee = row.DecimalValue("dFee"),
                            AgreedFee = row.DecimalValue("dAgreedFee"),
                            PercentComplete = row.DecimalValue("dPercentComplete"),
                            PercentToDate = row.DecimalValue("dPercentToDate"),
                            TaxRuleId = row.LongValue("dTaxRuleCounter"),
                            SpecificTasks = row.BooleanValue("dSpecificActivities"),
                            CapValue = row.DecimalValue("dCapValue"),
                            IsConstructionCost = row.BooleanValue("dIsConstructionCost"),
                            PONumber = row.StringValue("dPONumber"),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = _connection.Timezone,
                            OfficeId = row.LongValue("dOfficeCounter"),
                            EstimatedProgress = row.DecimalValue("EstimatedProgress"),
                        }));
            });
        }

        /// <summary>
        /// Builds the office task list from two sources combined by UNION, which also drops rows
        /// repeated across them. The first source is activities tied through a non-zero
        /// dOfficeSubCounter to a project detail of project 1000000000. The second is activities
        /// referenced as a cost type on that project, where the cost's dSubProjectCounter fills the
        /// dOfficeSubCounter column.
        /// </summary>
        public List<Item> OfficeTasks()
        {
            // Each Id is built as text: the first three characters of dCounter are dropped and the
            // digits of dOfficeSubCounter are appended before parsing. For example, dCounter
            // 1000000042 with sub counter 57 gives "0000042" + "57", which parses as 4257. A
            // dCounter shorter than three characters makes Substring throw, and a joined string
            // beyond the long range makes long.Parse throw. The filled list is then sorted by
            // Description into a new list, and that new list is returned.
            return new List<Item>().Tee(list =>
                _connection.ForEachRow(@"
                        select DISTINCT comboactivity.dCounter, comboactivity.dOfficeSubCounter, comboactivity.dActive, comboactivity.dUtilised, comboactivity.dActivity 
                        from " + _connection.Slug + @".comboactivity 
                        INNER JOIN " + _connection.Slug + @".ProjectDetails on ProjectDetails.dCounter = comboactivity.dOfficeSubCounter and ProjectDetails.dProjectCounter = 1000000000 and comboactivity.dOfficeSubCounter <> 0
                        UNION
                        SELECT DISTINCT comboactivity.dCounter, costs.dSubProjectCounter, comboactivity.dActive, comboactivity.dUtilised, comboactivity.dActivity
                        from " + _connection.Slug + @".comboactivity 
                        INNER JOIN " + _connection.Slug + @".costs ON costs.dTypeCounter = comboactivity.dCounter and costs.dProjectCounter = 1000000000
",
                    row =>
                        list.Add(new Item
                        {
                            Id = long.Parse(row.LongValue("dCounter").ToString().Substring(3) + row.LongValue("dOfficeSubCounter").ToString()),
                            IntValue = row.LongValue("dOfficeSubCounter"),
                            IsActive = row.BooleanValue("dActive"),
                            BoolValue = row.BooleanValue("dUtilised"),
                            Description = row.StringValue("dActivity")
                        }))).OrderBy(d => d.Description).ToList();
        }

        /// <summary>
        /// Reads every row of the offices table into Office objects. There is no filter on
        /// MultiOfficeIds or dActive, so inactive offices are included with IsActive false.
        /// </summary>
        public List<Office> Offices()
        {
            var offices = new List<Office>().Tee(list => _connection.ForEachRow("select * from " + _connection.Slug + ".offices",
                row =>
                    list.Add(new Office
                    {
                        Id = row.LongValue("dCounter"),
                        Name = row.StringValue("dName"),
                        TradingAs = row.StringValue("dOperator"),
                        ACN = row.StringValue("dACN"),
                        ABN = row.StringValue("dABN"),
                        Phone = row.StringValue("dTel"),
                        Work = row.StringValue("dFax"),
                        Other = row.StringValue("dModem"),
                        Email = row.StringValue("dEmail"),
                        Website = row.StringValue("dWebsite"),
                        Address1 = row.StringValue("dAddr1"),
                        Address2 = row.StringValue("dAddr2"),
                        Town = row.StringValue("dTown"),
                        State = row.StringValue("dState"),
                        Postcode = row.StringValue("dPostCode"),
                        IsActive = row.BooleanValue("dActive"),
                        ProjectPrefixId = row.IntValue("dPrefixCounter"),
                        UseDefaultInvoicePrefix = row.BooleanValue("dInvNoUseDefault"),
                        InvoiceNumberPrefix = row.StringValue("dInvNoPrefix"),
                        UseDefaultCreditPrefix = row.BooleanValue("dCreditNoUseDefault"),
                        CreditNumberPrefix = row.StringValue("dCreditNoPrefix"),
                        Created = row.DateValue("dEDate"),
                        CreatedBy = row.StringValue("dEUser"),
                        Updated = row.DateValue("dUDate"),
                        UpdatedBy = row.StringValue("dUUser"),
                    })));

            // For one schema slug the query above still runs, but its rows are thrown away and
            // replaced by a single active office with Id 0 named "Services". Every other slug gets
            // the table rows unchanged.
            if (_connection.Slug == "gartanor")
            {
                offices.Clear();
                offices.Add(new Office { Id = 0, Name = "Services", IsActive = true });
            }

            return offices;
        }

        /// <summary>
        /// Loads phases only for projects that have dUsePhases set to 1 and are admitted by the
        /// included-projects join, ordered by dSortOrder. Unlike Stages and Invoices, this query
        /// applies no MultiOfficeIds filter, although the project's office is still copied onto
        /// each item. IntValue holds the phase's own dProjectCounter.
        /// </summary>
        public List<Item> Phases()
        {
            return new List<Item>().Tee(list =>
            {
                _connection.ForEachRow(@"
                        " + _connection.IncludedProjectsWithoutOffice() + @"
                        select 
                        phases.*, projects.dOfficeCounter from " + _connection.Slug + @".phases 
                        inner join " + _connection.Slug + @".projects on phases.dProjectCounter = projects.dCounter and projects.dUsePhases = 1 
                        " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                        order by dSortOrder",
                    row =>
                        list.Add(new Item
                        {
                            Id = row.LongValue("dCounter"),
                            IntValue = row.IntValue("dProjectCounter"),
                            IsActive = row.BooleanValue("dActive"),
                            Name = row.StringValue("dPhaseName"),
                            Description = row.StringValue("dDescription"),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = _connection.Timezone,
                            OfficeId = row.LongValue("dOfficeCounter")
                        }));
            });
        }

        /// <summary>
        /// Loads rate groups ordered by counter, skipping the group with counter 0 and any group
        /// described as 'Project'. Each group's dAdj value is carried in DecimalValue.
        /// </summary>
        public List<Item> RateGroups()
        {
            return new List<Item>().Tee(list =>
                _connection.ForEachRow(@"select ratesgroups.* from " + _connection.Slug + @".ratesgroups where ratesgroups.dDescription <> 'Project' and ratesgroups.dcounter <> 0 order by dCounter",
                    row =>
                        list.Add(new Item
                        {
                            Id = row.LongValue("dCounter"),
                            IsActive = row.BooleanValue("dActive"),
                            Description = row.StringValue("dDescription"),
                            DecimalValue = row.DecimalValue("dAdj"),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = _connection.Timezone
                        })));
        }

        /// <summary>
        /// Adds the three values that _connection.Count returns for the TaxRule, TaxRate and
        /// TaxRuleLines queries, and returns true only when the sum is exactly 7. How the total is
        /// split does not matter: 1 + 3 + 3 and 2 + 2 + 3 both give true, while 8 rows in one table
        /// alone give false.
        /// </summary>
        public bool IsStandardTaxRules()
        {
            return _connection.Count("select * from " + _connection.Slug + ".TaxRule") +
                   _connection.Count("select * from " + _connection.Slug + ".TaxRate") +
                   _connection.Count("select * from " + _connection.Slug + ".TaxRuleLines") == 7;
        }

        /// <summary>
        /// Loads non-draft invoices of projects whose office is in MultiOfficeIds, skipping project
        /// 1000000000, ordered by entry date and then by credit-reversal counter. The join
        /// condition drops invoices whose parent is a cancelled invoice with no prefix. The where
        /// clause drops cancelled invoices whose parent counter matches no invoice. DISTINCT
        /// collapses identical rows the joins produce. A second Tee pass over the loaded list then
        /// retypes selected reversal invoices as credits.
        /// </summary>
        public List<Invoice> Invoices()
        {
            return new List<Invoice>().Tee(list =>
                _connection.ForEachRow(@"
                        " + _connection.IncludedProjectsWithoutOffice() + @"
                        select DISTINCT
                         invoices.*, projects.dOfficeCounter
                        from " + _connection.Slug + @".invoices 
                        inner join " + _connection.Slug + @".projects on projects.dcounter = invoices.dprojectcounter and projects.dofficecounter IN (" + _connection.MultiOfficeIds + @") and projects.dcounter <> 1000000000 and invoices.dstatus != 'DRAFT' and invoices.dparentinvoicecounter not in (select dcounter from " + _connection.Slug + @".invoices where invoices.dstatus = 'Cancelled' and invoices.dprefix is null)
                        " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                        where not (dStatus = 'Cancelled' and dParentInvoiceCounter not in (select dCounter from " + _connection.Slug + @".Invoices) )
                        order by invoices.dEdate, invoices.dCreditReversalCounter",
                    row =>
                        list.Add(new Invoice
                        {
                            Id = row.LongValue("dCounter"),
                            ABN = row.StringValue("dABN"),
                            ProjectId = row.LongValue("dProjectCounter"),
                            ContactId = row.LongValue("dContactCounter"),
                            AttentionId = row.LongValue("dPersonnelCounter"),
                            AddressId = row.LongValue("dAddressCounter"),
                            IsPostal = row.IntValue("dAddress") == 2,
                            CurrencyRate = row.DecimalValue("dcurrRate"),
                            CurrencySymbol = row.StringValue("dCurrSymbol"),
                            Date = row.DateValue("dInvoiceDate"),
                            From = row.DateValue("dFromDate"),
                            To = row.DateValue("dToDate"),
                            DueDate = row.DateValue("dDueDate"),
                            Terms = row.StringValue("dTerms"),
                            InvoiceNumber = row.StringValue("dInvoiceNumber"),
                            InvoiceType = row.StringValue("dInvoiceType"),
                            Number = row.LongValue("dNumber"),
                            ParentInvoiceId = row.LongValue("dParentInvoiceCounter"),
                            CreditReversalId = row.LongValue("dCreditReversalCounter"),
                            Prefix = row.StringValue("dPrefix"),
                            Status = row.StringValue("dStatus"),
                            Text = row.StringValue("dText"),
                            TotalExTax = row.DecimalValue("dTotal"),
                            TotalIncTax = row.DecimalValue("dTotalinclGST"),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = _connection.Timezone,
                            OfficeId = row.LongValue("dOfficeCounter")
                        }))).Tee(list =>
            {
                // Known credit reversal invoices for this account: if found, convert to Credit Invoice and set CreditReversalId to 0
                if (_connection.LegacyId == -100000984L)
                {
                    // IfFirstExistsThen acts only on the first invoice with this Id. It does
                    // nothing when that invoice was not loaded, for example because its project's
                    // office is outside MultiOfficeIds.
                    list.Where(i => i.Id == 1000003672).IfFirstExistsThen(invoice =>
                    {
                        invoice.InvoiceType = "C";
                        invoice.CreditReversalId = 0;
                    });
                    list.Where(i => i.Id == 1000003674).IfFirstExistsThen(invoice =>
                    {
                        invoice.InvoiceType = "C";
                        invoice.CreditReversalId = 0;
                    });
                    // Returning here means the reciprocal-pair query below never runs for this
                    // account, so only the two listed invoices are retyped.
                    return;
                }

                // Finds pairs of type 'R' invoices whose dCreditReversalCounter values point at
                // each other, keeping as i2 the side with a positive total. For invoices 10 (total
                // -500, reversal 11) and 11 (total 500, reversal 10), only the row with i1 = 10
                // and i2 = 11 passes, so invoice 11 becomes the credit. If both totals are
                // positive, each side appears once as i2 and both are retyped. This query has no
                // office or project filter, so it can return pairs that name invoices absent from
                // the loaded list.
                _connection.ForEachRow(@"
                            select 
	                            i1.dCounter,
	                            i1.dInvoiceType,
	                            i1.dTotal, 
	                            i2.dCounter AS [dCounter2],
	                            i2.dInvoiceType AS [dInvoiceType2],
	                            i2.dMultiplier AS [dMultiplier2],
	                            i2.dTotal AS [dTotal2]
                            from " + _connection.Slug + @".invoices i1 
                            inner join " + _connection.Slug + @".invoices i2 on i1.dCreditReversalCounter = i2.dCounter AND i2.dCreditReversalCounter = i1.dCounter
                            and i1.dInvoiceType = 'R' AND i2.dInvoiceType = 'R' AND i2.dTotal > 0",
                    row =>
                    {
                        // Only the counter of the positive side is used to find the loaded
                        // invoice.
                        long id = row.LongValue("dCounter2");
                        // An id that is not in the loaded list is skipped. A match gets type "C"
                        // and its reversal link set to 0, the same change made to the fixed ids
                        // above.
                        list.Where(i => i.Id == id).IfFirstExistsThen(invoice =>
                        {
                            invoice.InvoiceType = "C";
                            invoice.CreditReversalId = 0;
                        });
                    });
            });
        }
    }
}
