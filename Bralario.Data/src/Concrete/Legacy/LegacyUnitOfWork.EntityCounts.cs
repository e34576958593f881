/*
 * Gathers row counts and money totals from one account's legacy SQL Server schema into a single
 * MigrationDataValidation record. EntityCounts sends one batch per figure through
 * _connection.FirstRow. Each batch opens with GetV4CommonQueryString(), declares local variables,
 * fills them with aggregates, and ends with a one-row SELECT whose column aliases the callback
 * reads by name into the shared entity. Table names are qualified with _connection.Slug, and scope
 * is spliced in as SQL text: office lists come from MultiOfficeIds, and project, stage or expense
 * sets come from the Included.../JoinIncluded... fragments, whose WITH list later batches extend
 * with comma-joined CTEs. The batches share no server-side state, so their order only decides
 * which properties are filled first.
 */
using System;
using System.Data;
using System.Globalization;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Legacy;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        #region "METHODS"
        /// <summary>
        /// Count all the entities
        /// </summary>
        /// <param name="connection">v4 Synergy database connection</param>
        /// <returns>MigrationDataValidation</returns>
        public MigrationDataValidation EntityCounts(AccountConnection connection, long organisationId)
        {
            // Every callback below closes over this one instance and writes only its own
            // properties, so no batch reads a value another batch produced. The callbacks assign
            // rather than add, so running a batch a second time overwrites its figure instead of
            // doubling it. A property whose callback never runs keeps its construction default of
            // 0 or false, and that cannot be told apart from a genuine zero result.
            var entity = new MigrationDataValidation();
            // organisationId is only recorded here, and none of the batches filter on it.
            // Server-side scope comes entirely from the _connection field: its Slug, its
            // MultiOfficeIds and its included-set fragments. The connection argument supplies only
            // its Timezone, which sets the forecast cut-off below. Nothing in this method checks
            // that the id and _connection refer to the same account.
            entity.OrganisationId = organisationId;
            // Stamped in UTC, unlike currentMonth, which is shifted to the account's timezone.
            entity.Date = DateTime.UtcNow;
            // The forecast queries use this as their lower bound. It is the first day of the
            // current month in the account's own timezone, not in UTC. For example, 23:30 UTC on
            // 31 January for an account at UTC+10 is 09:30 on 1 February locally, so this gives 1
            // February, where UTC alone would give 1 January. It is written into the SQL as
            // four-digit year, month and day in yyyyMMdd form.
            var currentMonth = DateTime.UtcNow.AsLocalTime(connection.Timezone).Date.FirstDayOfMonth();

            //project prefix count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectPrefixCount INT = 0

                --get project prefix count
                SELECT @ProjectPrefixCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ProjectPrefix

                SELECT  @ProjectPrefixCount AS ProjectPrefixCount", delegate (DataRow row)
                {
                    // GetV4CommonQueryString() opens every batch. Batches such as the internal
                    // stage count read @OfficeProjectCounter without declaring it, so it has to be
                    // declared in that prefix, and the prefix must stay at the head of each query.
                    // COUNT(dCounter) skips rows whose dCounter is NULL, and this count covers the
                    // whole ProjectPrefix table with no office or project scope. An aggregate
                    // without GROUP BY always returns one row, so on an empty table the assignment
                    // still runs and gives 0. IntValue reads by alias, so the name
                    // ProjectPrefixCount must match in the SQL and here.
                    entity.ProjectPrefixCountV4 = row.IntValue("ProjectPrefixCount");
                });

            //invoice prefix count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InvoicePrefixCount INT = 0

                --get invoice prefix count
                SELECT @InvoicePrefixCount = COUNT(DISTINCT Invoices.dPrefix)
                FROM [" + _connection.Slug + @"].Invoices
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (Invoices.dProjectCounter = Projects.dCounter AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @"))
                WHERE Invoices.dInvoiceType = 'I'
                AND Invoices.dPrefix IS NOT NULL

                SELECT  @InvoicePrefixCount As InvoicePrefixCount", delegate (DataRow row)
                {
                    // Counts distinct non-null prefixes of type 'I' invoices on projects in the
                    // migrated offices. Invoices sharing a prefix count once.
                    entity.InvoicePrefixCountV4 = row.IntValue("InvoicePrefixCount");
                });

            //salutation count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @SalutationCount INT = 0

                --get salutations count
                SELECT @SalutationCount = COUNT(dCounter)
                 FROM [" + _connection.Slug + @"].ComboSalutation 

                SELECT  @SalutationCount AS SalutationCount", delegate (DataRow row)
                {
                    // Whole-table count of ComboSalutation with no office filter, so the figure is
                    // the same whichever offices MultiOfficeIds lists. As with every
                    // COUNT(dCounter) in this method, a row with a NULL dCounter is not counted.
                    // For example, a table of 10 rows with one NULL counter gives 9.
                    entity.SalutationCountV4 = row.IntValue("SalutationCount");
                });

            //role count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @RoleCount INT = 0

                -- get role count
                SELECT @RoleCount = COUNT(dCounter)
                FROM [" + _connection.Slug + @"].ComboBusiness

                SELECT  @RoleCount AS RoleCount", delegate (DataRow row)
                {
                    // Counts every ComboBusiness row. The project contact count further down
                    // reaches ComboBusiness through an outer join and does not need a match, so a
                    // contact whose role row is missing still counts there. This figure neither
                    // limits that one nor is limited by it. No office filter applies, so the
                    // result depends only on the schema named by Slug.
                    entity.RoleCountV4 = row.IntValue("RoleCount");
                });

            //contact status
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ContactStatusCount INT = 0

                --get contact status
                SELECT @ContactStatusCount = COUNT(dCounter)
                FROM [" + _connection.Slug + @"].ContactStatus

                SELECT  @ContactStatusCount AS ContactStatusCount", delegate (DataRow row)
                {
                    // ContactStatus is counted over the whole table. No batch in this method joins
                    // contacts to a status, so a status that no contact uses still counts. The
                    // figure does not change with MultiOfficeIds or with the included-project set.
                    entity.ContactStatusCountV4 = row.IntValue("ContactStatusCount");
                });

            //rate count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @RateCount INT = 0

                --get rate count
                SELECT @RateCount = COUNT(dCounter) 
                FROM [" + _connection.Slug + @"].RatesMaster

                SELECT @RateCount AS RateCount", delegate (DataRow row)
                {
                    // Counts RatesMaster rows. The three rate-variation counts further down count
                    // RatesAll rows joined to a master, so one master with many variations adds 1
                    // here and many there. For example, one master with three RatesAll rows whose
                    // project and stage counters are both 0 adds 1 here and 3 to
                    // RateVariationCountV4.
                    entity.RateCountV4 = row.IntValue("RateCount");
                });

            //rate group count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @RateGroupCount INT = 0

                --get rate groups
                SELECT @RateGroupCount = COUNT(dCounter) 
                FROM " + _connection.Slug + @".RatesGroups 
                WHERE RatesGroups.dDescription <> 'Project' 
                AND RatesGroups.dCounter <> 0

                SELECT @RateGroupCount AS RateGroupCount", delegate (DataRow row)
                {
                    // The 'Project' group and counter 0 are left out.
                    entity.RateGroupCountV4 = row.IntValue("RateGroupCount");
                });

            //overtime rate count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @OvertimeRateCount INT= 0

                --get overtime rates
                SELECT @OvertimeRateCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ComboOT

                SELECT @OvertimeRateCount AS OvertimeRateCount", delegate (DataRow row)
                {
                    // Counts all ComboOT rows. The cost and transaction splits below key on
                    // Costs.dOTRateCounter being 100000000 or 0, not on this table. A ComboOT row
                    // that no cost uses still counts here, and a cost pointing at a counter absent
                    // from ComboOT is still sorted by that value alone.
                    entity.OvertimeRateCountV4 = row.IntValue("OvertimeRateCount");
                });


            //Currency count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @CurrencyCount INT= 0

                --get currency 
                SELECT @CurrencyCount = COUNT(dCounter)
                FROM
                (
                    SELECT dCounter
                    FROM " + _connection.Slug + @".Currency                   
                ) CurrencyData                    

                SELECT @CurrencyCount AS CurrencyCount", delegate (DataRow row)
                {
                    // The derived table CurrencyData only re-selects dCounter from Currency, so
                    // the result equals a direct count of the table: every currency row with a
                    // non-null dCounter. The same table supplies the default currency for the two
                    // foreign-currency counts, which look up the row whose dIsDefault is 1.
                    entity.CurrencyCountV4 = row.IntValue("CurrencyCount");
                });


            //Project status count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectStatusCount INT= 0

                --get project status
                SELECT @ProjectStatusCount = COUNT(dCounter)
                FROM [" + _connection.Slug + @"].ComboStatus 
                WHERE dCounter > 1000000007

                SELECT @ProjectStatusCount AS ProjectStatusCount", delegate (DataRow row)
                {
                    // Only status counters above 1000000007 are counted.
                    entity.ProjectStatusCountV4 = row.IntValue("ProjectStatusCount");
                });

            //Cost centres count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @CostCentreCount INT= 0

                --get Cost centres
                SELECT @CostCentreCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ComboCostCentre

                SELECT @CostCentreCount AS CostCentreCount", delegate (DataRow row)
                {
                    // Cost centres are counted over the whole ComboCostCentre table, ignoring
                    // offices and projects. An empty table yields 0 rather than NULL, because
                    // COUNT over no rows is 0 and the single aggregate row is always produced.
                    entity.CostCentreCountV4 = row.IntValue("CostCentreCount");
                });

            //Disciplines count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @DisciplineCount INT= 0

                --get disciplines
                SELECT @DisciplineCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ComboDiscipline

                SELECT @DisciplineCount AS DisciplineCount", delegate (DataRow row)
                {
                    // Whole-table count of ComboDiscipline. No join or filter is applied, so
                    // disciplines that nothing references are still counted, and the value is
                    // unaffected by the included-project fragments used in later batches.
                    entity.DisciplineCountV4 = row.IntValue("DisciplineCount");
                });

            //Expense type count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ExpenseTypeCount INT= 0

                --get expense types
                SELECT @ExpenseTypeCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ExpenseType

                SELECT @ExpenseTypeCount AS ExpenseTypeCount", delegate (DataRow row)
                {
                    // Counts every ExpenseType row. The bill count further down works from
                    // Expenses rows with dExpClass 'INVOICE' and does not read this table, so an
                    // expense type with no expenses still counts here, and the two figures move
                    // independently.
                    entity.ExpenseTypeCountV4 = row.IntValue("ExpenseTypeCount");
                });

            //Payment term count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @PaymentTermCount INT= 0

                --get payment terms
                SELECT @PaymentTermCount = COUNT(dDays)
                FROM (
                    SELECT dDays
                    FROM " + _connection.Slug + @".InvoiceTerms
                    UNION 
                    SELECT DISTINCT dTerms as dDays FROM " + _connection.Slug + @".Invoices WHERE dTerms NOT IN (SELECT dDays FROM " + _connection.Slug + @".InvoiceTerms)

                ) InvoiceTermsQuery

                SELECT @PaymentTermCount AS PaymentTermCount", delegate (DataRow row)
                {
                    // UNION removes duplicates, so this counts distinct day values. It takes every
                    // defined term plus any term used on an invoice but missing from InvoiceTerms.
                    // For example, defined terms 7 and 30 plus invoice terms 30 and 45 give 3.
                    entity.PaymentTermCountV4 = row.IntValue("PaymentTermCount");
                });

            //Payment type count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @PaymentTypeCount INT= 0

                --get payment types
                SELECT @PaymentTypeCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".PaymentTypes

                SELECT @PaymentTypeCount AS PaymentTypeCount", delegate (DataRow row)
                {
                    // PaymentTypes is counted without filters. The invoice payment count later
                    // reads InvoicePay rows and never joins PaymentTypes, so adding or removing a
                    // payment type changes this number but not the payment count.
                    entity.PaymentTypeCountV4 = row.IntValue("PaymentTypeCount");
                });

            //Success factors count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @SuccessFactorCount INT= 0

                --get Success factors
                SELECT @SuccessFactorCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".SuccessFactors

                SELECT @SuccessFactorCount AS SuccessFactorCount", delegate (DataRow row)
                {
                    // Counts every SuccessFactors row with a non-null dCounter. No office, project
                    // or status filter narrows it, and the batch uses only the common prefix.
                    entity.SuccessFactorCountV4 = row.IntValue("SuccessFactorCount");
                });

            //Reason codes count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ReasonCodeCount INT= 0

                --get reason codes
                SELECT @ReasonCodeCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ReasonCodes

                SELECT @ReasonCodeCount AS ReasonCodeCount", delegate (DataRow row)
                {
                    // Counts every ReasonCodes row, unscoped, in the same single-table form as the
                    // other lookup counts. It splices in none of the included-project CTEs, so its
                    // only dependency is the GetV4CommonQueryString() prefix.
                    entity.ReasonCodeCountV4 = row.IntValue("ReasonCodeCount");
                });

            //Project task count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectTaskCount INT = 0

                --get project task
                SELECT @ProjectTaskCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ComboActivity
                WHERE dOfficeSubCounter = 0

                SELECT @ProjectTaskCount AS ProjectTaskCount", delegate (DataRow row)
                {
                    // Only tasks not tied to a stage, meaning dOfficeSubCounter is 0.
                    entity.ProjectTaskCountV4 = row.IntValue("ProjectTaskCount");
                });

            //Internal stage count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InternalStageCount INT = 0

                --get office stages
                SELECT @InternalStageCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".ProjectDetails
                WHERE dProjectCounter = @OfficeProjectCounter

                SELECT @InternalStageCount AS InternalStageCount", delegate (DataRow row)
                {
                    // Stages of the office project only, that is, the project equal to
                    // @OfficeProjectCounter.
                    entity.InternalStageCountV4 = row.IntValue("InternalStageCount");
                });

            //Internal task count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InternalTaskCount INT = 0

                --get office tasks
                SELECT @InternalTaskCount = COUNT(dCounter)
                FROM
                (
                    SELECT DISTINCT
                           Comboactivity.dCounter, ComboActivity.dOfficeSubCounter, ComboActivity.dActive, ComboActivity.dUtilised, ComboActivity.dActivity 
                    FROM " + _connection.Slug + @".comboactivity
                         INNER JOIN " + _connection.Slug + @".ProjectDetails ON ProjectDetails.dCounter = ComboActivity.dOfficeSubCounter
                                                          AND ProjectDetails.dProjectCounter = @OfficeProjectCounter
                                                          AND Comboactivity.dOfficeSubCounter <> 0
                    UNION
                    SELECT DISTINCT
                           ComboActivity.dCounter, Costs.dSubProjectCounter, ComboActivity.dActive, ComboActivity.dUtilised, ComboActivity.dActivity
                    FROM " + _connection.Slug + @".ComboActivity
                         INNER JOIN " + _connection.Slug + @".Costs ON Costs.dTypeCounter = ComboActivity.dCounter
                                                 AND Costs.dProjectCounter = @OfficeProjectCounter
                ) OfficeTasks

                SELECT @InternalTaskCount AS InternalTaskCount", delegate (DataRow row)
                {
                    // A task counts if it is attached to an office-project stage or used by an
                    // office-project cost. UNION removes duplicates, but the cost branch carries
                    // the cost's stage, so one task can appear once per stage.
                    entity.InternalTaskCountV4 = row.IntValue("InternalTaskCount");
                });

            //company count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @CompanyCount INT= 0

                --get company count
                SELECT @CompanyCount = COUNT(DISTINCT Contacts.dCounter)
                FROM [" + _connection.Slug + @"].Contacts
                    INNER JOIN [" + _connection.Slug + @"].Personnel ON Personnel.dContactCounter = Contacts.dCounter
                                        AND Personnel.dIsContact = 1
                WHERE Contacts.dCompany = 1
                      AND Contacts.dCounter <> 200000000

                SELECT @CompanyCount AS CompanyCount", delegate (DataRow row)
                {
                    // DISTINCT is needed because a company with several contact personnel rows
                    // would otherwise be counted once per row. A company with no such row is not
                    // counted. Contact 200000000 is always left out.
                    entity.CompanyCountV4 = row.IntValue("CompanyCount");
                });

            //individual count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @IndividualCount INT= 0

                --get individual count
                SELECT @IndividualCount = COUNT(Contacts.dCounter)
                FROM [" + _connection.Slug + @"].Contacts
                WHERE Contacts.dCompany = 0

                SELECT @IndividualCount AS IndividualCount", delegate (DataRow row)
                {
                    // Counts contacts with dCompany 0 over the whole table. Unlike the company
                    // count, it has no Personnel join and does not exclude contact 200000000. A
                    // contact whose dCompany is NULL matches neither test, so it is counted as
                    // neither a company nor an individual. For example, contacts with dCompany 1,
                    // 0, 0 and NULL give 2 here.
                    entity.IndividualCountV4 = row.IntValue("IndividualCount");
                });

            //personnel count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @PersonnelCount INT= 0

                --get personnel count
                SELECT @PersonnelCount = COUNT(Personnel.dCounter)
                FROM [" + _connection.Slug + @"].Contacts
                     INNER JOIN [" + _connection.Slug + @"].Personnel ON(Personnel.dContactCounter = Contacts.dCounter
                                             AND ((Contacts.dCompany = 1)
                                              OR (Personnel.dIsContact = 0
                                                  AND Personnel.dPerson = 0)
                                              OR (Contacts.dCompany = 0
                                                  AND Personnel.dIsContact = 0
                                                  AND Personnel.dPerson = 1
                                                  AND Personnel.dRefName <> Contacts.dName)))
                WHERE Contacts.dCounter <> 200000000
                      AND Personnel.dFamilyName <> 'Manager'

                SELECT @PersonnelCount AS PersonnelCount", delegate (DataRow row)
                {
                    // Counts all personnel of companies, plus non-person and non-contact rows. For
                    // individuals, only extra person rows whose name differs from the contact name
                    // are counted. Contact 200000000 and rows with family name 'Manager' are left
                    // out.
                    entity.PersonnelCountV4 = row.IntValue("PersonnelCount");
                });

            //project counts
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectCount INT= 0
                DECLARE @Invoiced MONEY = 0
                DECLARE @Charge MONEY = 0              
                DECLARE @InvoiceWriteUp MONEY = 0
                DECLARE @ProjectManagerCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get project based counts, this will include financial information
                SELECT @ProjectCount = COUNT(Projects.dCounter), 
					@Invoiced = SUM(ISNULL(projects.dInvoiced,0)),
					@Charge = SUM(ISNULL(projects.dEstimatedValue,0)),					
					@InvoiceWriteUp = SUM(ISNULL(projects.dInvoiceMarkup,0)),
                    @ProjectManagerCount = SUM(CASE WHEN projects.dEmployeeCounter > 0 THEN 1 ELSE 0 END)

                FROM [" + _connection.Slug + @"].Projects
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @"
                WHERE Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                AND Projects.dCounter <> @OfficeProjectCounter

                SELECT @ProjectCount AS ProjectCount,
                    @Invoiced AS Invoiced,
                    @Charge As Charge,                  
                    @InvoiceWriteUp AS InvoiceWriteUp,
                    @ProjectManagerCount AS ProjectManagerCount", delegate (DataRow row)
                {
                    // Every figure here leaves out the project equal to @OfficeProjectCounter,
                    // which is counted separately as internal stages and tasks. Money columns
                    // treat NULL as 0 per project. ProjectManagerCount counts projects with
                    // dEmployeeCounter above 0. For example, three projects with employee counters
                    // 5, 0 and 12 give 2.
                    entity.ProjectCountV4 = row.IntValue("ProjectCount");
                    // dInvoiced is summed with NULL as 0, so projects with invoiced values of 100,
                    // NULL and 250 give 350. If no project passes the filters, SUM over no rows
                    // returns NULL, and that NULL replaces the 0 given in DECLARE, unlike COUNT,
                    // which returns 0. What DoubleValue returns for that NULL is decided by that
                    // helper. The MONEY variable keeps four decimal places before it becomes a
                    // double here.
                    entity.InvoicedTotalV4 = row.DoubleValue("Invoiced");
                    // Charge is the sum of dEstimatedValue, worked out in the same SELECT as the
                    // project count, so both figures always describe exactly the same projects.
                    // Changing the WHERE clause or the included-project join moves all five
                    // figures of this batch together.
                    entity.ChargeTotalV4 = row.DoubleValue("Charge");
                    // Write-up sums dInvoiceMarkup with NULL as 0. No sign filter is applied, so a
                    // negative markup lowers the total. For example, markups of 200 and -50 give
                    // 150.
                    entity.InvoiceWriteUpV4 = row.DoubleValue("InvoiceWriteUp");
                    // The CASE turns each project into 1 or 0 before SUM. A NULL dEmployeeCounter
                    // fails the > 0 test and falls to ELSE 0, so it is not counted. Because this
                    // is a SUM and not a COUNT, it becomes NULL rather than 0 when no project
                    // matches.
                    entity.ProjectManagerCountV4 = row.IntValue("ProjectManagerCount");
                });

            //budget total
            _connection.FirstRow(GetV4CommonQueryString() + @"                 
                DECLARE @Budget MONEY = 0                
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get project based counts, this will include financial information              
                SELECT @Budget = SUM(ISNULL(projects.dBudget,0))
                FROM [" + _connection.Slug + @"].Projects
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @"
                INNER JOIN [" + _connection.Slug + @"].combostatus ON Projects.dComboStatusCounter = comboStatus.dCounter
                WHERE Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                AND Projects.dCounter <> @OfficeProjectCounter
                AND LOWER(comboStatus.dDescription) NOT IN ('complete','unsuccessful','archive')


                SELECT  @Budget AS Budget", delegate (DataRow row)
                {
                    // LOWER makes the exclusion independent of case and collation, so 'Complete'
                    // and 'ARCHIVE' are both skipped. A project whose status description is NULL
                    // is dropped as well: LOWER(NULL) NOT IN (...) is unknown, and WHERE keeps
                    // only rows that test true. The project count above has no status filter, so
                    // this budget covers a subset of the projects counted there.
                    entity.BudgetTotalV4 = row.DoubleValue("Budget");
                    // Both budget fields get the same value. Only projects whose status
                    // description, lower-cased, is not 'complete', 'unsuccessful' or 'archive' are
                    // summed. The inner join to combostatus also drops any project with no
                    // matching status row.
                    entity.LegacyBudgetTotalV4 = row.DoubleValue("Budget");
                });


            //project in foreign currency
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectInForeignCurrencyCount INT= 0
                DECLARE @DefaultCurrencyId INT = (SELECT dCounter FROM [" + _connection.Slug + @"].Currency WHERE [dIsDefault] = 1)
                " + _connection.IncludedProjectsWithoutOffice() + @"

               SELECT @ProjectInForeignCurrencyCount = COUNT(dCounter) FROM [" + _connection.Slug + @"].Projects
               " + _connection.JoinIncludedProjects("Projects.dCounter") + @"
               WHERE dCurrId != @DefaultCurrencyId

                SELECT @ProjectInForeignCurrencyCount AS ProjectInForeignCurrencyCount", delegate (DataRow row)
                {
                    // Counts projects whose currency differs from the single row flagged
                    // dIsDefault. With no default row the variable is NULL, the comparison matches
                    // nothing, and the result is 0. With more than one default row, the subquery
                    // fails.
                    entity.ProjectInForeignCurrencyCountV4 = row.IntValue("ProjectInForeignCurrencyCount");
                });

            //invoice in foreign currency
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InvoiceInForeignCurrencyCount INT= 0
                DECLARE @DefaultCurrencyId INT = (SELECT dCounter FROM [" + _connection.Slug + @"].Currency WHERE [dIsDefault] = 1)
                " + _connection.IncludedProjectsWithoutOffice() + @"
                
               SELECT @InvoiceInForeignCurrencyCount = COUNT(dCounter) FROM [" + _connection.Slug + @"].Invoices
                " + _connection.JoinIncludedProjects("Invoices.dProjectCounter") + @"
               WHERE Invoices.[dProjectCounter] IN (SELECT [dCounter] FROM [" + _connection.Slug + @"].Projects WHERE dCurrId != @DefaultCurrencyId)

                SELECT @InvoiceInForeignCurrencyCount AS  InvoiceInForeignCurrencyCount", delegate (DataRow row)
                {
                    // An invoice counts when its project's currency is not the default. The same
                    // default-row rules as the project currency count apply.
                    entity.InvoiceInForeignCurrencyCountV4 = row.IntValue("InvoiceInForeignCurrencyCount");
                });


            //agreed fee total
            _connection.FirstRow(GetV4CommonQueryString() + @"
                DECLARE @AgreedFee MONEY = 0
                DECLARE @Fee MONEY = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get project based counts, this will include financial information
                SELECT @AgreedFee = SUM(ISNULL(ProjectDetails.dAgreedFee,0)),
                    @Fee = SUM(ISNULL(ProjectDetails.dFee,0))
                FROM [" + _connection.Slug + @"].ProjectDetails
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = ProjectDetails.dProjectCounter)
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @"
                WHERE Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                AND Projects.dCounter <> @OfficeProjectCounter
                AND ProjectDetails.dComboBillingCounter <> 1000000003


                SELECT @AgreedFee AS AgreedFee,
                    @Fee AS Fee", delegate (DataRow row)
                {
                    // Stage fees are summed with NULL as 0. Stages with billing counter 1000000003
                    // and the office project are left out.
                    entity.AgreedFeeTotalV4 = row.DoubleValue("AgreedFee");
                    // dFee is summed in the same pass as dAgreedFee, so both totals cover
                    // identical stages. The billing filter uses <>, so a stage with a NULL
                    // dComboBillingCounter is also dropped, because a comparison with NULL is
                    // never true. For example, stages with fees of 1000 (billing 5), 400 (billing
                    // NULL) and 300 (billing 1000000003) give 1000.
                    entity.FeeTotalV4 = row.DoubleValue("Fee");
                });

            //invoice owing total
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @Owing MONEY = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                SELECT @Owing = SUM(dTotalInclGST - dPaidTotalGST - dCreditTotalGST)
                FROM [" + _connection.Slug + @"].Invoices
                INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Invoices.dProjectCounter)
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE dInvoiceType = 'I'
                AND dStatus <> 'DRAFT'
                AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                AND Projects.dCounter <> @OfficeProjectCounter

                SELECT @Owing AS Owing", delegate (DataRow row)
                {
                    // Owing per invoice is the total including GST, less paid, less credited. For
                    // example, 1100 - 600 - 100 gives 400. Only non-draft invoices of type 'I' are
                    // included. A row with NULL in any of the three columns adds nothing to the
                    // sum.
                    entity.InvoiceOwingTotalV4 = row.DoubleValue("Owing");
                });

            //standard cost
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StandardCost MONEY = 0
                DECLARE @ActualCost MONEY = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get standard cost
                SELECT @StandardCost = SUM(dNoUnits * dBudgetCost), @ActualCost = SUM(dOHCost * dNoUnits)
                FROM [" + _connection.Slug + @"].Costs
                INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Costs.dProjectCounter)
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE Costs.dStatus IN ('a', 's')
                

                SELECT @StandardCost AS StandardCost,
                        @ActualCost AS ActualCost", delegate (DataRow row)
                {
                    // Only costs with status 'a' or 's' are summed, each as units times the
                    // per-unit rate. For example, 4 units at a budget cost of 50 add 200 to
                    // StandardCost. If any unit or rate value is NULL, that row adds nothing.
                    entity.StandardCostV4 = row.DoubleValue("StandardCost");
                    // dOHCost times dNoUnits over the same rows as StandardCost, so 4 units at a
                    // dOHCost of 30 add 120. Neither sum has an office filter or an office-project
                    // exclusion, so they take costs from every project the included-project
                    // fragment admits. The project and fee totals, by contrast, also require
                    // dOfficeCounter to be in MultiOfficeIds.
                    entity.ActualCostV4 = row.DoubleValue("ActualCost");
                });

            //standard cost with standard OT
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StandardCostStandardOvertime MONEY = 0
                DECLARE @ActualCostStandardOvertime MONEY = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get standard cost
                SELECT @StandardCostStandardOvertime = SUM(dNoUnits * dBudgetCost),
						@ActualCostStandardOvertime = SUM(dNoUnits * dOHCost)
                FROM [" + _connection.Slug + @"].Costs
                INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Costs.dProjectCounter)
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE Costs.dStatus IN ('a', 's') and Costs.dOTRateCounter in (100000000, 0);
                

                SELECT @StandardCostStandardOvertime AS StandardCostStandardOvertime,
                        @ActualCostStandardOvertime AS ActualCostStandardOvertime", delegate (DataRow row)
                {
                    // These are the cost rows whose dOTRateCounter is 100000000 or 0. The next
                    // query takes the complement. Rows with a NULL dOTRateCounter fall into
                    // neither, so the two parts add up to the totals above only when no such rows
                    // exist.
                    entity.StandardCostStandardOvertimeV4 = row.DoubleValue("StandardCostStandardOvertime");
                    // The semicolon after the WHERE only ends the statement; the final SELECT
                    // still runs in the same batch and reads the variables. For example, a cost
                    // with dOTRateCounter 0, 2 units, dBudgetCost 40 and dOHCost 35 adds 80 to the
                    // standard figure and 70 to the actual figure here, and nothing to the
                    // non-standard pair below.
                    entity.ActualCostStandardOvertimeV4 = row.DoubleValue("ActualCostStandardOvertime");
                });

            //standard cost with non standard OT
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StandardCostNonStandardOvertime MONEY = 0
                DECLARE @ActualCostNonStandardOvertime MONEY = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get standard cost
                SELECT @StandardCostNonStandardOvertime = SUM(dNoUnits * dBudgetCost),
						@ActualCostNonStandardOvertime = SUM(dNoUnits * dOHCost)
                FROM [" + _connection.Slug + @"].Costs
                INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Costs.dProjectCounter)
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE Costs.dStatus IN ('a', 's') and Costs.dOTRateCounter not in (100000000, 0);
                

                SELECT @StandardCostNonStandardOvertime AS StandardCostNonStandardOvertime,
                        @ActualCostNonStandardOvertime AS ActualCostNonStandardOvertime", delegate (DataRow row)
                {
                    // The complement of the previous query: overtime rate counters other than
                    // 100000000 and 0. NOT IN also excludes NULL counters.
                    entity.StandardCostNonStandardOvertimeV4 = row.DoubleValue("StandardCostNonStandardOvertime");
                    // When no cost has a NULL overtime counter, the standard and non-standard
                    // pairs add up to the totals. If the standard-overtime part is 80 and the
                    // non-standard part is 150, StandardCostV4 is 230. Either part becomes NULL
                    // rather than 0 when it has no rows, because SUM over no rows is NULL.
                    entity.ActualCostNonStandardOvertimeV4 = row.DoubleValue("ActualCostNonStandardOvertime");
                });

            //phase count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @PhasesCount INT= 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get phases count
                SELECT @PhasesCount = COUNT(Projects.dCounter)
                FROM [" + _connection.Slug + @"].Projects
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE Projects.dUsePhases = 1
                AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                AND Projects.dCounter <> @OfficeProjectCounter

                SELECT @PhasesCount AS PhaseCount", delegate (DataRow row)
                {
                    // Projects using phases, excluding the office project.
                    entity.PhaseCountV4 = row.IntValue("PhaseCount");
                });

            //stage count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StageCount INT= 0
                DECLARE @ProjectStageManager INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get stages count
                SELECT @StageCount = COUNT(ProjectDetails.dCounter),
                    @ProjectStageManager = SUM(CASE WHEN ProjectDetails.dEmployeeCounter > 0 THEN 1 ELSE 0 END)
                FROM [" + _connection.Slug + @"].ProjectDetails
                     INNER JOIN [" + _connection.Slug + @"].Projects ON Projects.dCounter = ProjectDetails.dProjectCounter
                     " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                     INNER JOIN [" + _connection.Slug + @"].ComboStatus ON ProjectDetails.dComboStatusCounter = ComboStatus.dCounter
                     INNER JOIN [" + _connection.Slug + @"].ComboStatus ProjectStatus ON Projects.dComboStatusCounter = ProjectStatus.dCounter
                     LEFT OUTER JOIN [" + _connection.Slug + @"].PhaseLink ON PhaseLink.dSubCounter = ProjectDetails.dCounter
                     LEFT OUTER JOIN [" + _connection.Slug + @"].Phases ON Phases.dCounter = PhaseLink.dPhaseCounter
                WHERE ProjectDetails.dProjectCounter NOT IN(0, 1000000000)
                     AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                     AND (ProjectDetails.dName <> 'Unallocated Costs'
                          OR ProjectDetails.dCounter IN
                (
                    SELECT dSubProjectCounter
                    FROM [" + _connection.Slug + @"].Costs
                ))

                SELECT @StageCount AS StageCount,
                       @ProjectStageManager AS ProjectStageManager", delegate (DataRow row)
                {
                    // This query excludes the fixed project counters 0 and 1000000000 through
                    // dProjectCounter, where the other project-scoped totals compare with
                    // @OfficeProjectCounter. PhaseLink and Phases are outer-joined, so a stage
                    // with no phase is kept, and no filter reads their columns. ComboStatus is
                    // joined twice: once for the stage under its own name and once for the stage's
                    // project under the alias ProjectStatus.
                    entity.StageCountV4 = row.IntValue("StageCount");
                    // Stages named 'Unallocated Costs' count only when some cost row points at
                    // them. The inner joins to both status tables drop stages or projects with no
                    // matching status. ProjectStageManager counts stages with dEmployeeCounter
                    // above 0.
                    entity.ProjectStageManagerCountV4 = row.IntValue("ProjectStageManager");
                });

            //task count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @TaskCount INT= 0
				" + _connection.IncludedProjectsWithoutOffice() + @"

				, budget_sorting (dSort, dSubCounter, dTaskCounter) AS (Select max(IsNull(dSort, 999999)) as [dSort], dSubCounter, dTaskCounter from [" + _connection.Slug + @"].budgets Group by dSubCounter, dTaskCounter)
				, budget_tasks (dTaskCounter) AS (select distinct dTypeCounter from [" + _connection.Slug + @"].costs where dCostIDCounter = 1000000000)

                --get task information
                SELECT @TaskCount = COUNT(TaskQuery.ProjectCounter)
                FROM
                (
                    SELECT DISTINCT
                           Costs.dProjectCounter AS ProjectCounter, Costs.dSubProjectCounter, ComboActivity.dCounter, ComboActivity.dActivity, ComboActivity.dUtilised, ComboActivity.dActive, ComboActivity.dEDate, ComboActivity.dEUser, ComboActivity.dUDate, ComboActivity.dUUser,
                           IsNUll((select max(dSort) from [" + _connection.Slug + @"].budgets where budgets.dSubCounter = costs.dSubProjectCounter and budgets.dTaskCounter = comboactivity.dCounter),999999) as [Sort]
                    FROM [" + _connection.Slug + @"].Costs
                         INNER JOIN [" + _connection.Slug + @"].Projects ON Projects.dCounter = Costs.dProjectCounter
                                                AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                                AND Projects.dCounter <> 1000000000
                         " + _connection.JoinIncludedProjects("Projects.dCounter") + @"     
                         INNER JOIN [" + _connection.Slug + @"].ComboActivity ON Costs.dTypeCounter = ComboActivity.dCounter
                    WHERE Costs.dCostIDCounter = 1000000000
                    UNION
                    SELECT DISTINCT
                           ProjectDetails.dProjectCounter AS ProjectCounter, ProjectDetails.dCounter AS [dSubProjectCounter], ComboActivity.dCounter, ComboActivity.dActivity, ComboActivity.dUtilised, ComboActivity.dActive, ComboActivity.dEDate, ComboActivity.dEUser, ComboActivity.dUDate, ComboActivity.dUUser,
                           IsNull(budget_sorting.dSort, 999999) as [Sort]
                    FROM [" + _connection.Slug + @"].ComboActivity
                         INNER JOIN [" + _connection.Slug + @"].ProjectDetails ON ProjectDetails.dCounter = ComboActivity.dOfficeSubCounter
                         INNER JOIN [" + _connection.Slug + @"].Projects ON Projects.dCounter = ProjectDetails.dProjectCounter
                                                AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                                AND Projects.dCounter <> 1000000000
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                    LEFT OUTER JOIN budget_sorting ON budget_sorting.dSubCounter = ProjectDetails.dCounter and budget_sorting.dTaskCounter = comboactivity.dCounter
				    LEFT OUTER JOIN budget_tasks on ComboActivity.dCounter = budget_tasks.dTaskCounter
                    WHERE (ComboActivity.dActive = 1 or budget_tasks.dTaskCounter IS NOT NULL)
                ) AS TaskQuery

                SELECT @TaskCount AS TaskCount", delegate (DataRow row)
                {
                    // Each distinct combination of project, stage and task is one row. Cost-linked
                    // tasks come from costs with dCostIDCounter 1000000000. Stage-attached tasks
                    // count only if active, or if used by such a cost. Because Sort and the audit
                    // columns are part of the DISTINCT, a pair whose values differ between the two
                    // UNION branches is counted twice.
                    entity.TaskCountV4 = row.IntValue("TaskCount");
                });

            //project contact count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectContactCount INT= 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get project contacts
                SELECT @ProjectContactCount = COUNT(ProjectContacts.dCounter)
                FROM [" + _connection.Slug + @"].ProjectContacts 
                    INNER JOIN [" + _connection.Slug + @"].Projects on ProjectContacts.dProjectCounter = Projects.dCounter AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
	                LEFT OUTER JOIN [" + _connection.Slug + @"].Personnel on ProjectContacts.dPersonnelCounter = Personnel.dCounter
                    LEFT OUTER JOIN [" + _connection.Slug + @"].ComboBusiness on ProjectContacts.dComboBusinessCounter = ComboBusiness.dCounter

                SELECT @ProjectContactCount AS ProjectContactCount", delegate (DataRow row)
                {
                    // The outer joins do not filter, so every project contact on an included
                    // project in the migrated offices counts, even with no personnel or role row.
                    entity.ProjectContactCountV4 = row.IntValue("ProjectContactCount");
                });

            //reminder count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ReminderCount INT= 0

                --get reminders
                SELECT @ReminderCount = COUNT(Reminders.dCounter)
                FROM [" + _connection.Slug + @"].Reminders 
                INNER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Reminders.dSecurityAccessCounter) 
                INNER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)

                SELECT @ReminderCount AS ReminderCount", delegate (DataRow row)
                {
                    // The inner joins drop reminders whose access row or employee row is missing.
                    entity.ReminderCountV4 = row.IntValue("ReminderCount");
                });

            // rate variation count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @RateVariationCount INT = 0

                --get rate variations
                SELECT @RateVariationCount = Count(DISTINCT RatesAll.dCounter)
                FROM [" + _connection.Slug + @"].RatesMaster
                    INNER JOIN [" + _connection.Slug + @"].RatesAll ON (RatesAll.dRatesMasterId = RatesMaster.dCounter)
                WHERE RatesAll.dProjectCounter = 0 
                AND RatesAll.dSubCounter = 0

                SELECT @RateVariationCount AS RateVariationCount", delegate (DataRow row)
                {
                    // Account-wide variations only: RatesAll rows with no project and no stage.
                    entity.RateVariationCountV4 = row.IntValue("RateVariationCount");
                });

            // rate variation for proect count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectRateVariationCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                SELECT @ProjectRateVariationCount = Count(DISTINCT RatesAll.dCounter)
                FROM [" + _connection.Slug + @"].RatesMaster
                    INNER JOIN [" + _connection.Slug + @"].RatesAll ON (RatesAll.dRatesMasterId = RatesMaster.dCounter)
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (RatesAll.dProjectCounter = Projects.dCounter)
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE RatesAll.dProjectCounter > 0 
                AND RatesAll.dSubCounter = 0
                AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")

                SELECT @ProjectRateVariationCount AS ProjectRateVariationCount", delegate (DataRow row)
                {
                    // Project-level variations: a project set and no stage, on included projects
                    // in the migrated offices.
                    entity.ProjectRateVariationCountV4 = row.IntValue("ProjectRateVariationCount");
                });

            // rate variation for stage count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StageRateVariationCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                SELECT @StageRateVariationCount = Count(DISTINCT RatesAll.dCounter)
                FROM [" + _connection.Slug + @"].RatesMaster
                    INNER JOIN [" + _connection.Slug + @"].RatesAll ON (RatesAll.dRatesMasterId = RatesMaster.dCounter)
                    INNER JOIN [" + _connection.Slug + @"].ProjectDetails ON (ProjectDetails.dCounter = RatesAll.dSubCounter)
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (ProjectDetails.dProjectCounter = Projects.dCounter)
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE RatesAll.dProjectCounter = 0 
                AND RatesAll.dSubCounter > 0
                AND ProjectDetails.dProjectCounter > 0
                AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")

                SELECT @StageRateVariationCount AS StageRateVariationCount", delegate (DataRow row)
                {
                    // Stage-level variations: a stage set and no project, with the stage's project
                    // checked against the migrated offices.
                    entity.StageRateVariationCountV4 = row.IntValue("StageRateVariationCount");
                });

            //custom field count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @CustomFieldCount INT = 0

                --get custom fields
                SELECT @CustomFieldCount = COUNT(dCounter)
                FROM [" + _connection.Slug + @"].Attributes

                SELECT @CustomFieldCount AS CustomFieldCount", delegate (DataRow row)
                {
                    // Counts every Attributes row, whether or not anything refers to it. No
                    // office, project or included-set filter applies, so the figure depends only
                    // on the schema named by Slug.
                    entity.CustomFieldCountV4 = row.IntValue("CustomFieldCount");
                });

            //budget count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @BudgetCount INT= 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get budgets
                SELECT @BudgetCount = COUNT(BudgetData.dCounter) 
                FROM (
                    SELECT Budgets.dCounter
                        FROM [" + _connection.Slug + @"].Budgets
                             INNER JOIN [" + _connection.Slug + @"].RatesAll ON RatesAll.dCounter = Budgets.dRateCounter
                             INNER JOIN [" + _connection.Slug + @"].Projects ON Projects.dCounter = Budgets.dProjectCounter AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                             " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                             INNER JOIN [" + _connection.Slug + @"].ProjectDetails ON ProjectDetails.dCounter = Budgets.dSubCounter
                             LEFT OUTER JOIN [" + _connection.Slug + @"].ComboActivity ON Budgets.dTaskCounter = ComboActivity.dCounter
                        WHERE(Budgets.dTaskCounter = 0
                              OR Budgets.dTaskCounter IN
                        (
                            SELECT dCounter
                            FROM [" + _connection.Slug + @"].ComboActivity
                        ))
                             AND (Budgets.dEmployeeCounter = 0
                                  OR Budgets.dEmployeeCounter IN
                        (
                            SELECT dCounter
                            FROM [" + _connection.Slug + @"].Employees
                        ))

                        UNION

                        SELECT Budgets.dCounter
                            FROM " + _connection.Slug + @".Budgets
                                INNER JOIN " + _connection.Slug + @".Projects ON Projects.dCounter = Budgets.dProjectCounter and Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                                INNER JOIN " + _connection.Slug + @".ProjectDetails ON ProjectDetails.dCounter = Budgets.dSubCounter 
                                LEFT OUTER JOIN " + _connection.Slug + @".ComboActivity ON Budgets.dTaskCounter = ComboActivity.dCounter
                            WHERE
                                Budgets.dRateCounter = 0 AND
                                (Budgets.dTaskCounter = 0 OR Budgets.dTaskCounter IN (SELECT dCounter FROM " + _connection.Slug + @".ComboActivity))
                                AND (Budgets.dEmployeeCounter = 0 OR Budgets.dEmployeeCounter IN (SELECT dCounter FROM " + _connection.Slug + @".Employees))
                ) AS BudgetData

                SELECT @BudgetCount AS BudgetCount", delegate (DataRow row)
                {
                    // UNION deduplicates budget ids across two branches: budgets with an existing
                    // rate row, and budgets with rate counter 0. A task or employee counter must
                    // be 0 or point at an existing row.
                    entity.BudgetCountV4 = row.IntValue("BudgetCount");
                });

            //invoice count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InvoiceCount INT= 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get invoices
                SELECT @InvoiceCount = COUNT(Invoices.dCounter)
                FROM [" + _connection.Slug + @"].Invoices
                     INNER JOIN [" + _connection.Slug + @"].Projects ON Projects.dCounter = Invoices.dProjectCounter
                                            AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                            AND Projects.dCounter <> 1000000000
                                            AND Invoices.dStatus != 'DRAFT'
                " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 

                SELECT @InvoiceCount AS InvoiceCount", delegate (DataRow row)
                {
                    // Drafts and project 1000000000 are left out.
                    entity.InvoiceCountV4 = row.IntValue("InvoiceCount");
                });

            //Invoice payment count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InvoicePaymentCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get invoice payments
                SELECT @InvoicePaymentCount = COUNT(DISTINCT InvoicePay.dCounter)
                FROM " + _connection.Slug + @".Invoices
                    INNER JOIN " + _connection.Slug + @".InvoicePay ON Invoices.dCounter = InvoicePay.dInvoiceCounter
                    INNER JOIN " + _connection.Slug + @".Projects ON Projects.dCounter = Invoices.dProjectCounter AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @") AND Projects.dCounter <> @OfficeProjectCounter
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 

                SELECT @InvoicePaymentCount AS InvoicePaymentCount", delegate (DataRow row)
                {
                    // DISTINCT stops a payment from counting more than once through the joins. The
                    // office project's invoices are left out.
                    entity.InvoicePaymentCountV4 = row.IntValue("InvoicePaymentCount");
                });

            //staff count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StaffCount INT= 0

                --get staff
                SELECT @StaffCount = COUNT(Employees.dCounter)
                FROM [" + _connection.Slug + @"].Employees

                SELECT @StaffCount AS StaffCount", delegate (DataRow row)
                {
                    // Counts every Employees row with no office filter. Elsewhere in this method
                    // Employees also works as an existence check. A budget with an employee
                    // counter must match a row here, and reminders and staff notes are dropped
                    // unless the employee reached through SecurityAccess exists.
                    entity.StaffCountV4 = row.IntValue("StaffCount");
                });

            //bill count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @BillsCount INT= 0
                " + _connection.IncludedExpenses() + @"

                --get bills
                SELECT @BillsCount = COUNT(DISTINCT Id)
                FROM
                (

                --first get bills with no disbursements
                    SELECT Expenses.dCounter AS Id
                    FROM [" + _connection.Slug + @"].Expenses
                         " + _connection.JoinIncludedExpenses("Expenses.dCounter") + @" 
                         LEFT OUTER JOIN [" + _connection.Slug + @"].Costs ON(Costs.dExpenseCounter = Expenses.dCounter)
                    WHERE dExpClass = 'INVOICE'
                          AND Costs.dCounter IS NULL
                    UNION ALL

                --get bills that have items linked to this office
                    SELECT Costs.dExpenseCounter AS Id
                    FROM [" + _connection.Slug + @"].Costs
                         INNER JOIN [" + _connection.Slug + @"].Projects ON(Projects.dCounter = Costs.dProjectCounter)
                    WHERE Costs.dExpenseCounter IN
                (
                    SELECT dCounter
                    FROM [" + _connection.Slug + @"].Expenses
                    " + _connection.JoinIncludedExpenses("Expenses.dCounter") + @" 
                    WHERE dExpClass = 'INVOICE'
                )
                    UNION ALL

                --get bills that have undisbursed lines
                    SELECT Costs.dExpenseCounter AS Id
                    FROM [" + _connection.Slug + @"].Costs
                    WHERE Costs.dExpenseCounter IN
                (
                    SELECT dCounter
                    FROM [" + _connection.Slug + @"].Expenses
                    " + _connection.JoinIncludedExpenses("Expenses.dCounter") + @" 
                    WHERE dExpClass = 'INVOICE'
                )
                          AND Costs.dProjectCounter = 0
                ) BillsData

                SELECT @BillsCount AS BillCount", delegate (DataRow row)
                {
                    // The three branches are joined with UNION ALL, but COUNT(DISTINCT Id)
                    // collapses repeats. A bill is counted once whether it has no cost lines,
                    // lines on projects, or lines with project counter 0.
                    entity.BillCountV4 = row.IntValue("BillCount");
                });
            //transactions count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @TransactionCount INT= 0
                " + _connection.IncludedProjectsWithOffice() + @"

                --get transactions
                SELECT @TransactionCount = COUNT(DISTINCT Costs.dCounter)
                FROM " + _connection.Slug + @".Costs
                    INNER JOIN " + _connection.Slug + @".Projects ON Projects.dCounter = Costs.dProjectCounter AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                    INNER JOIN " + _connection.Slug + @".ProjectDetails ON ProjectDetails.dCounter = Costs.dSubProjectCounter 
                    LEFT OUTER JOIN " + _connection.Slug + @".RatesAll ON RatesAll.dCounter = Costs.dCostClassCounter 
                    INNER JOIN " + _connection.Slug + @".RatesAll RC ON RC.dCounter = Costs.dClassificationCounter 
                    INNER JOIN " + _connection.Slug + @".RatesAll RS ON RS.dCounter = Costs.dSellClassCounter 
                    INNER JOIN " + _connection.Slug + @".RatesMaster ON RC.dRatesMasterId = RatesMaster.dCounter AND RatesMaster.dComboCostId NOT IN (1000000006, 1000000008)
                    LEFT OUTER JOIN " + _connection.Slug + @".Expenses ON Expenses.dCounter = Costs.dExpenseCounter      
                    WHERE ((Costs.dProjectCounter <> 1000000000) OR (Costs.dProjectCounter = 1000000000 AND Costs.dDay >= @Date))

                SELECT @TransactionCount AS TransactionCount", delegate (DataRow row)
                {
                    // Costs on project 1000000000 count only from @Date onward; all other
                    // projects' costs count regardless of date. The inner joins drop costs with no
                    // stage, classification or sell-class rate row. Costs whose rate master has
                    // dComboCostId 1000000006 or 1000000008 are also dropped. DISTINCT guards
                    // against rows repeated by the joins.
                    entity.TransactionCountV4 = row.IntValue("TransactionCount");
                });
            //transactions count with non standard Overtime rate
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @TransactionNonStandardOvertimeCount INT= 0
 
                --get transactions with non standard Overtime rate
                " + _connection.IncludedProjectsWithOffice() + @"

                --get transactions
                SELECT @TransactionNonStandardOvertimeCount = COUNT(DISTINCT Costs.dCounter)
                FROM " + _connection.Slug + @".Costs
                    INNER JOIN " + _connection.Slug + @".Projects ON Projects.dCounter = Costs.dProjectCounter AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                    INNER JOIN " + _connection.Slug + @".ProjectDetails ON ProjectDetails.dCounter = Costs.dSubProjectCounter 
                    LEFT OUTER JOIN " + _connection.Slug + @".RatesAll ON RatesAll.dCounter = Costs.dCostClassCounter 
                    INNER JOIN " + _connection.Slug + @".RatesAll RC ON RC.dCounter = Costs.dClassificationCounter 
                    INNER JOIN " + _connection.Slug + @".RatesAll RS ON RS.dCounter = Costs.dSellClassCounter 
                    INNER JOIN " + _connection.Slug + @".RatesMaster ON RC.dRatesMasterId = RatesMaster.dCounter AND RatesMaster.dComboCostId NOT IN (1000000006, 1000000008)
                    LEFT OUTER JOIN " + _connection.Slug + @".Expenses ON Expenses.dCounter = Costs.dExpenseCounter      
                    WHERE ((Costs.dProjectCounter <> 1000000000) OR (Costs.dProjectCounter = 1000000000 AND Costs.dDay >= @Date))
                        AND Costs.dOTRateCounter not in (100000000, 0)

                SELECT @TransactionNonStandardOvertimeCount AS TransactionNonStandardOvertimeCount", delegate (DataRow row)
                {
                    // Same filters as the transaction count, narrowed to overtime rate counters
                    // other than 100000000 and 0, so this is never above that count.
                    entity.TransactionNonStandardOvertimeCountV4 = row.IntValue("TransactionNonStandardOvertimeCount");
                });

            //project notes count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ProjectNoteCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get project notes
                SELECT @ProjectNoteCount = COUNT(Notes.dCounter)
                FROM [" + _connection.Slug + @"].Notes 
                    LEFT OUTER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) 
                    LEFT OUTER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)
                    INNER JOIN [" + _connection.Slug + @"].NoteLink ON (NoteLink.dNoteCounter = Notes.dCounter)
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = NoteLink.dParentCounter)
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE NoteLink.dParentType = 3
                    AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                    AND Projects.dCounter <> @OfficeProjectCounter

                SELECT @ProjectNoteCount AS ProjectNoteCount", delegate (DataRow row)
                {
                    // Only links with parent type 3 on included projects in the migrated offices,
                    // excluding the office project.
                    entity.ProjectNoteCountV4 = row.IntValue("ProjectNoteCount");
                });
            //contact notes count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ContactNoteCount INT = 0

                " + _connection.IncludedProjectsWithoutOffice() + @",
                " + GetProjectNoteQuery() + @"

                --get contact notes

                SELECT @ContactNoteCount = COUNT(dCounter)
                FROM
                (                  
                    SELECT Notes.dCounter FROM [" + _connection.Slug + @"].Notes
                    INNER JOIN [" + _connection.Slug + @"].NoteLink  ON [" + _connection.Slug + @"].NoteLink.dNoteCounter = Notes.dCounter
                    INNER JOIN [" + _connection.Slug + @"].Personnel ON [" + _connection.Slug + @"].NoteLink.dParentCounter = Personnel.dCounter
                        WHERE
                    NoteLink.dNoteCounter  NOT IN (
                    SELECT NoteLink.dNoteCounter FROM [" + _connection.Slug + @"].NoteLink WHERE 
                    NoteLink.dParentType = 3
                    AND NoteLink.dParentCounter NOT IN (SELECT dProjectCounter FROM included_projects))
                    AND dParentType IN(1,2)
                    AND Personnel.dIsContact <> 0
                        UNION
				    SELECT Notes.dCounter FROM [" + _connection.Slug + @"].Notes
				    INNER JOIN [" + _connection.Slug + @"].NoteLink  ON [" + _connection.Slug + @"].NoteLink.dNoteCounter = Notes.dCounter
				    INNER JOIN [" + _connection.Slug + @"].Contacts ON [" + _connection.Slug + @"].NoteLink.dParentCounter = Contacts.dCounter
				    WHERE
                    NoteLink.dNoteCounter  NOT IN (
                    SELECT NoteLink.dNoteCounter FROM [" + _connection.Slug + @"].NoteLink WHERE 
                    NoteLink.dParentType = 3
                    AND NoteLink.dParentCounter NOT IN (SELECT dProjectCounter FROM included_projects))
                    AND dParentType = 1
                    AND Contacts.dCompany = 0
                ) OuterQuery

                SELECT @ContactNoteCount AS ContactNoteCount", delegate (DataRow row)
                {
                    // Notes also linked to a project outside included_projects are left out. UNION
                    // counts a note once, even when it is linked both to a contact person and to
                    // an individual contact.
                    entity.ContactNoteCountV4 = row.IntValue("ContactNoteCount");
                });

            //personnel note count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @PersonnelNoteCount INT = 0

                " + _connection.IncludedProjectsWithoutOffice() + @",
                " + GetProjectNoteQuery() + @"

                --get personnel notes
                SELECT @PersonnelNoteCount = COUNT(dCounter)
                FROM
                (	
                    SELECT Notes.dCounter FROM [" + _connection.Slug + @"].Notes
                    INNER JOIN [" + _connection.Slug + @"].NoteLink  ON [" + _connection.Slug + @"].NoteLink.dNoteCounter = Notes.dCounter
                    INNER JOIN [" + _connection.Slug + @"].Personnel ON [" + _connection.Slug + @"].NoteLink.dParentCounter = Personnel.dCounter
                      WHERE
                    NoteLink.dNoteCounter  NOT IN (
                                                    SELECT NoteLink.dNoteCounter FROM [" + _connection.Slug + @"].NoteLink WHERE 
                                                    NoteLink.dParentType = 3
                                                    AND NoteLink.dParentCounter NOT IN (
                                                                                         SELECT dProjectCounter FROM included_projects
                                                                                       )
                                                   )
                    AND dParentType = 2
                    AND Personnel.dIsContact = 0
                ) AS NoteQuery

                SELECT @PersonnelNoteCount AS PersonnelNoteCount", delegate (DataRow row)
                {
                    // Same exclusion as contact notes, limited to person links (type 2) whose
                    // personnel row is not a contact.
                    entity.PersonnelNoteCountV4 = row.IntValue("PersonnelNoteCount");
                });

            //invoice note count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @InvoiceNoteCount INT = 0

                " + _connection.IncludedProjectsWithoutOffice() + @",
                " + GetProjectNoteQuery() + @"


                --get invoice notes
                SELECT @InvoiceNoteCount = COUNT(dCounter)
                FROM 
                (
                 SELECT Notes.dCounter
                 FROM [" + _connection.Slug + @"].Notes 
                     LEFT OUTER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) 
                     LEFT OUTER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)
                     INNER JOIN [" + _connection.Slug + @"].NoteLink ON (NoteLink.dNoteCounter = Notes.dCounter)
                     INNER JOIN [" + _connection.Slug + @"].Invoices ON (Invoices.dCounter = NoteLink.dParentCounter)
                     INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Invoices.dProjectCounter)
                     LEFT OUTER JOIN all_project_notes ON (all_project_notes.dNoteCounter = Notes.dCounter)
                 WHERE NoteLink.dParentType = 11
                     AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                     AND all_project_notes.dNoteCounter IS NULL
               
                 UNION ALL    
               
                 SELECT Notes.dCounter
                 FROM [" + _connection.Slug + @"].Notes 
                     LEFT OUTER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) 
                     LEFT OUTER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)
                     INNER JOIN [" + _connection.Slug + @"].NoteLink ON (NoteLink.dNoteCounter = Notes.dCounter)
                     INNER JOIN [" + _connection.Slug + @"].Invoices ON (Invoices.dCounter = NoteLink.dParentCounter)
                     INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Invoices.dProjectCounter)
                     INNER JOIN imported_project_notes ON (imported_project_notes.dNoteCounter = Notes.dCounter)
                 WHERE NoteLink.dParentType = 11
                     AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")

                ) AS NoteQuery

                SELECT @InvoiceNoteCount AS InvoiceNoteCount", delegate (DataRow row)
                {
                    // The first branch takes invoice notes that are not in all_project_notes, the
                    // second those in imported_project_notes. UNION ALL keeps repeats, so a note
                    // meeting both branches counts twice.
                    entity.InvoiceNoteCountV4 = row.IntValue("InvoiceNoteCount");
                });


            //stage note count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StageNoteCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get stage notes
                SELECT @StageNoteCount = COUNT(Notes.dCounter)
                FROM [" + _connection.Slug + @"].Notes 
                    LEFT OUTER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) 
                    LEFT OUTER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)
                    INNER JOIN [" + _connection.Slug + @"].NoteLink ON (NoteLink.dNoteCounter = Notes.dCounter)
                    INNER JOIN [" + _connection.Slug + @"].ProjectDetails ON (ProjectDetails.dCounter = NoteLink.dParentCounter)
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = ProjectDetails.dProjectCounter)
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE NoteLink.dParentType = 14
                    AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")

                SELECT @StageNoteCount AS StageNoteCount", delegate (DataRow row)
                {
                    // Notes linked with parent type 14 to stages of included projects in the
                    // migrated offices.
                    entity.StageNoteCountV4 = row.IntValue("StageNoteCount");
                });

            //transaction note count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @TransactionNoteCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @"

                --get transaction notes
                SELECT @TransactionNoteCount = COUNT(Notes.dCounter)
                FROM [" + _connection.Slug + @"].Notes 
                    LEFT OUTER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) 
                    LEFT OUTER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)
                    INNER JOIN [" + _connection.Slug + @"].NoteLink ON (NoteLink.dNoteCounter = Notes.dCounter)
                    INNER JOIN [" + _connection.Slug + @"].Disputes ON (Disputes.dCounter = NoteLink.dParentCounter)
                    INNER JOIN [" + _connection.Slug + @"].Costs ON (Costs.dCounter = Disputes.dTransactionId)
                    INNER JOIN [" + _connection.Slug + @"].Projects ON (Projects.dCounter = Costs.dProjectCounter)
                    " + _connection.JoinIncludedProjects("Projects.dCounter") + @" 
                WHERE NoteLink.dParentType = 15
                    AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")

                SELECT @TransactionNoteCount AS TransactionNoteCount", delegate (DataRow row)
                {
                    // Notes linked with parent type 15 to disputes, reached through the disputed
                    // cost's project.
                    entity.TransactionNoteCountV4 = row.IntValue("TransactionNoteCount");
                });

            //staff note count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @StaffNoteCount INT = 0
                " + _connection.IncludedProjectsWithoutOffice() + @",
                " + GetProjectNoteQuery() + @"
    
                --get staff notes
                SELECT @StaffNoteCount = COUNT(dCounter)
                FROM (
                    SELECT Notes.dCounter FROM [" + _connection.Slug + @"].Notes
						INNER JOIN [" + _connection.Slug + @"].SecurityAccess ON (SecurityAccess.dCounter = Notes.dOperatorId) 
                        INNER JOIN [" + _connection.Slug + @"].Employees ON (Employees.dCounter = SecurityAccess.dEmployeeCounter)
						INNER JOIN [" + _connection.Slug + @"].NoteLink  ON [" + _connection.Slug + @"].NoteLink.dNoteCounter = Notes.dCounter						
						  WHERE
						NoteLink.dNoteCounter  NOT IN (
						SELECT NoteLink.dNoteCounter FROM [" + _connection.Slug + @"].NoteLink WHERE 
						NoteLink.dParentType = 3
						AND NoteLink.dParentCounter NOT IN (SELECT dProjectCounter FROM included_projects))
						AND dParentType in (12,16)
                ) NotesQuery

                SELECT @StaffNoteCount AS StaffNoteCount", delegate (DataRow row)
                {
                    // Notes with parent type 12 or 16 made by an existing employee. Notes also
                    // linked to a non-included project are left out.
                    entity.StaffNoteCountV4 = row.IntValue("StaffNoteCount");
                });

            //contract staff cost error
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @ContractCostError BIT = 0

                --get contract staff cost error
                SELECT TOP 1 @ContractCostError = 1
                FROM [" + _connection.Slug + @"].EmployeeSalary
                WHERE dTypeCounter = 100000004
                AND (dSuper > 0 OR dSalaryPlus > 0)

                SELECT @ContractCostError AS ContractCostError", delegate (DataRow row)
                {
                    // Stays false unless at least one salary row of type 100000004 has dSuper or
                    // dSalaryPlus above 0. TOP 1 is enough because only the existence of such a
                    // row matters.
                    entity.ContractorCostError = row.BooleanValue("ContractCostError");
                });

            //transmittal count
            _connection.FirstRow(GetV4CommonQueryString() + @"
                    DECLARE @TransmittalCount INT = 0
                    " + _connection.IncludedProjectsWithoutOffice() + @"
            
            SELECT @TransmittalCount = COUNT(dCounter)
            FROM " + _connection.Slug + @".Transmittals
            " + _connection.JoinIncludedProjects("Transmittals.dProjectCounter") + @"
            
            SELECT @TransmittalCount AS TransmittalCount", delegate (DataRow row)
                {
                    // Only transmittals on included projects, with no office filter here.
                    entity.TransmittalCountV4 = row.IntValue("TransmittalCount");
                });

            //forecast count
            _connection.FirstRow(GetV4CommonQueryString() + @"
                    DECLARE @ForecastCount INT = 0
                    " + _connection.IncludedProjectDetailsWithOffice() + @"
            
            SELECT @ForecastCount = COUNT(f.dCounter)
            FROM " + _connection.Slug + @".Forecast AS f
            LEFT JOIN " + _connection.Slug + @".ProjectDetails AS s on s.dCounter = f.dSubCounter 
            " + _connection.JoinIncludedProjectDetails("f.dSubCounter") + @"
            WHERE f.dForecast > 0 AND s.dCounter IS NOT NULL AND f.dForecastDate >= CONVERT(datetime, '" + currentMonth.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + @"', 112)
            
            SELECT @ForecastCount AS ForecastCount", delegate (DataRow row)
                {
                    // Counts only positive forecasts dated on or after the first of the current
                    // local month. A forecast whose stage row does not exist is dropped by the
                    // "s.dCounter IS NOT NULL" test.
                    entity.ForecastCountV4 = row.IntValue("ForecastCount");
                });

            //forecast amount
            _connection.FirstRow(GetV4CommonQueryString() + @"
                    DECLARE @ForecastAmount MONEY = 0
                    " + _connection.IncludedProjectDetailsWithOffice() + @"

            SELECT @ForecastAmount = SUM(f.dForecast)
            FROM " + _connection.Slug + @".Forecast AS f
            LEFT JOIN " + _connection.Slug + @".ProjectDetails AS s on s.dCounter = f.dSubCounter 
            " + _connection.JoinIncludedProjectDetails("f.dSubCounter") + @"
            WHERE s.dCounter IS NOT NULL AND f.dForecastDate >= CONVERT(datetime, '" + currentMonth.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + @"', 112)
            
            SELECT @ForecastAmount AS ForecastAmount", delegate (DataRow row)
                {
                    // Unlike the forecast count, there is no dForecast > 0 filter here, so zero
                    // and negative forecasts still add to the amount. Count and amount therefore
                    // cover different row sets. The LEFT JOIN with "s.dCounter IS NOT NULL"
                    // behaves as an inner join, so forecasts whose stage row is gone are left out.
                    entity.ForecastAmountV4 = row.DoubleValue("ForecastAmount");
                });

            //office count
            _connection.FirstRow(GetV4CommonQueryString() + @" 
                DECLARE @OfficeCount INT= 0

                --get migrated offices
                SELECT @OfficeCount = COUNT(dCounter)
                FROM " + _connection.Slug + @".Offices
                WHERE dCounter IN (" + _connection.MultiOfficeIds + @")

                SELECT @OfficeCount AS OfficeCount", delegate (DataRow row)
                {
                    // Counts only offices in MultiOfficeIds that actually exist in the table.
                    entity.OfficeCountV4 = row.IntValue("OfficeCount");
                });

            // Every batch has run by this point, and the record is returned as it stands. Date was
            // set before the first batch, so it marks when counting began, not when it finished.
            // The counts and totals come from separate batches, so rows written to the source
            // tables while this method runs can land in some figures and not in others.
            return entity;
        }
        #endregion
    }
}
