/*
 * Collects the current counts and money totals of one organisation's data, which the code labels
 * V5, and writes them into the V5 properties of a MigrationDataValidation that already carries the
 * V4 side. getV5Data builds one T-SQL batch with string.Format and runs it through
 * _unitOfWork.Database.SqlQuery, which maps the single result row onto a MigrationDataValidation
 * by column name. It then adds a legacy budget total read through _legacyUnitOfWork and copies
 * every value onto the caller's object. Early in the batch, SELECTs look up the project named
 * 'Internal', the default currency and the overtime named 'Standard', and later statements exclude
 * or compare against those ids, so those lookups must stay ahead of the statements that read them.
 * Three of the copied counts depend on the V4 counts already present in the object passed in.
 */
using System;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Fills and returns the same v4Data instance rather than a new one. organisationId is
        /// written straight into the script text as {0}, and connection is used only for its
        /// Timezone when the forecast month start is worked out. Because the script goes through
        /// string.Format, any literal brace added to the SQL must be doubled, or Format throws a
        /// FormatException before anything reaches the database.
        /// </summary>
        private MigrationDataValidation getV5Data(AccountConnection connection, long organisationId, MigrationDataValidation v4Data)
        {
            // Forecasts dated on or after this value are counted and summed. The current UTC time
            // goes through AsLocalTime with connection.Timezone, .Date drops the time of day, and
            // FirstDayOfMonth is applied to the result. The value is later written with the
            // "yyyyMMdd" pattern and InvariantCulture, so the eight digits don't depend on the
            // thread's culture, and that is the form CONVERT style 112 reads back into a datetime.
            var monthStartDate = DateTime.UtcNow.AsLocalTime(connection.Timezone).Date.FirstDayOfMonth();

            #region Query

            // Positional arguments fill the placeholders in the script below. {0} is the
            // organisation, {1} is the creator name whose firm-wide rate variations are left out,
            // and {2} is the month start formatted as "yyyyMMdd" for CONVERT. {3} to {6} and
            // {7} to {10} are the transaction status ids for the standard and non-standard
            // overtime cost sums. Adding a placeholder means adding its argument in exactly that
            // position.
            var query = _unitOfWork.Database.SqlQuery<MigrationDataValidation>(string.Format(@"
                DECLARE @OrgId INT= {0}
                DECLARE @InternalProjectName VARCHAR(8) = 'Internal'
                DECLARE @InternalProjectId INT = 0
                DECLARE @ProjectCount INT= 0
                DECLARE @CompanyCount INT= 0
                DECLARE @IndividualCount INT= 0
                DECLARE @PersonnelCount INT= 0
                DECLARE @PhaseCount INT= 0
                DECLARE @StageCount INT= 0
                DECLARE @TaskCount INT= 0
                DECLARE @BudgetCount INT= 0
                DECLARE @InvoiceCount INT= 0
                DECLARE @StaffCount INT= 0
                DECLARE @BillCount INT= 0
                DECLARE @CostCentreCount INT= 0
                DECLARE @DisciplineCount INT= 0
                DECLARE @RateCount INT= 0
                DECLARE @OvertimeRateCount INT= 0
                DECLARE @TaxCount INT= 0
                DECLARE @CurrencyCount INT= 0
                DECLARE @ProjectStatusCount INT= 0
                DECLARE @ExpenseTypesCount INT= 0
                DECLARE @PaymentTermsCount INT= 0
                DECLARE @PaymentTypesCount INT= 0
                DECLARE @SuccessFactorCount INT= 0
                DECLARE @ReasonCodeCount INT= 0
                DECLARE @ProjectManagerCount INT=0
                DECLARE @ProjectStageManagerCount INT=0
                DECLARE @ProjectContactCount INT= 0
                DECLARE @ReminderCount INT= 0
                DECLARE @ProjectRateLineCount INT= 0
                DECLARE @AttributeCount INT= 0
                DECLARE @TransactionCount INT= 0
                DECLARE @ProjectPrefixCount INT= 0
                DECLARE @InvoicePrefixCount INT= 0
                DECLARE @SalutationCount INT= 0
                DECLARE @RoleCount INT = 0
                DECLARE @ContactStatusCount INT = 0
                DECLARE @RateGroupCount INT = 0
                DECLARE @ExpenseTypeCount INT = 0
                DECLARE @PaymentTermCount INT = 0
                DECLARE @PaymentTypeCount INT = 0
                DECLARE @ProjectTaskCount INT = 0
                DECLARE @InternalStageCount INT = 0
                DECLARE @InternalTaskCount INT = 0
                DECLARE @RateVariationCount INT = 0 
                DECLARE @ProjectRateVariationCount INT = 0 
                DECLARE @StageRateVariationCount INT = 0 
                DECLARE @CustomFieldCount INT = 0
                DECLARE @InvoicePaymentCount INT = 0
                DECLARE @ProjectNoteCount INT = 0
                DECLARE @ContactNoteCount INT = 0
                DECLARE @PersonnelNoteCount INT = 0
                DECLARE @InvoiceNoteCount INT = 0
                DECLARE @StageNoteCount INT = 0
                DECLARE @TransactionNoteCount INT = 0
                DECLARE @TransactionNonStandardOvertimeCount INT = 0
                DECLARE @StaffNoteCount INT = 0                
                DECLARE @AgreedFee FLOAT = 0
                DECLARE @Fee FLOAT = 0
                DECLARE @Invoiced FLOAT = 0
                DECLARE @Owing FLOAT = 0
                DECLARE @Charge FLOAT = 0
                DECLARE @StandardCost FLOAT = 0
                DECLARE @ActualCost FLOAT = 0
                DECLARE @NetResidual FLOAT = 0
                DECLARE @Budget FLOAT = 0
                DECLARE @InvoiceWriteUp FLOAT = 0
                DECLARE @OfficeExpenses FLOAT = 0
                DECLARE @TransmittalsCount INT = 0
                DECLARE @ForecastCount INT = 0
                DECLARE @ForecastAmount FLOAT = 0
                DECLARE @ForecastCurrentMonth DateTime
                DECLARE @OfficeCount INT = 0
                DECLARE @DefaultCurrencyId INT = 0
                DECLARE @ProjectInForeignCurrencyCount INT = 0
                DECLARE @InvoiceInForeignCurrencyCount INT = 0

                DECLARE @StandardOvertimeId INT = 0
				DECLARE @StandardCostStandardOvertime FLOAT = 0
				DECLARE @StandardCostNonStandardOvertime FLOAT = 0
				DECLARE @ActualCostStandardOvertime FLOAT = 0
				DECLARE @ActualCostNonStandardOvertime FLOAT = 0

                SELECT @InternalProjectId = Id
                FROM Projects
                WHERE Name = @InternalProjectName
                AND OrganisationId = @OrgId

                SELECT @ProjectPrefixCount = COUNT(Id)
                FROM Numberings
                WHERE OrganisationId = @OrgId
                AND NumberingType = 'Project' 
                AND Prefix NOT IN ('- Number only -', '- yyyy -') --ignore onboarded ones

                SELECT @InvoicePrefixCount = COUNT(Id)
                FROM Numberings
                WHERE OrganisationId = @OrgId
                AND NumberingType = 'Invoice' 
                AND Prefix <> 'INV'

                SELECT @SalutationCount = COUNT(Id)
                FROM Salutations
                WHERE OrganisationId = @OrgId

                SELECT @RoleCount = COUNT(Id)
                FROM Roles
                WHERE OrganisationId = @OrgId

                SELECT @ContactStatusCount = COUNT(Id)
                FROM ContactStatus
                WHERE OrganisationId = @OrgId

                SELECT @RateCount = COUNT(Id)
                FROM Rates
                WHERE OrganisationId = @OrgId
                AND TypeId NOT IN (50, 51, 99)

                SELECT @RateGroupCount = COUNT(Id)
                FROM RateGroups
                WHERE OrganisationId = @OrgId

                SELECT @OvertimeRateCount = COUNT(Id)
                FROM Overtimes
                WHERE OrganisationId = @OrgId

                SELECT @CurrencyCount = COUNT(Id)
                FROM Currencies
                WHERE OrganisationId = @OrgId

                SELECT @ProjectStatusCount = COUNT(Id)
                FROM ProjectStatus
                WHERE OrganisationId = @OrgId
                AND IsDefault = 0

                SELECT @CostCentreCount = COUNT(Id)
                FROM CostCentres
                WHERE OrganisationId = @OrgId

                SELECT @DisciplineCount = COUNT(Id)
                FROM Disciplines
                WHERE OrganisationId = @OrgId

                SELECT @ExpenseTypeCount = COUNT(Id)
                FROM ExpenseTypes
                WHERE OrganisationId = @OrgId

                SELECT @PaymentTermCount = COUNT(Id)
                FROM InvoiceTerms
                WHERE OrganisationId = @OrgId

                SELECT @PaymentTypeCount = COUNT(Id)
                FROM PaymentTypes
                WHERE OrganisationId = @OrgId

                SELECT @SuccessFactorCount = COUNT(Id)
                FROM ProposalSuccessFactors
                WHERE OrganisationId = @OrgId

                SELECT @ReasonCodeCount = COUNT(Id)
                FROM ReasonCodes
                WHERE OrganisationId = @OrgId

                SELECT @ProjectTaskCount = COUNT(Id)
                FROM TimesheetTasks
                WHERE OrganisationId = @OrgId

                SELECT @InternalStageCount = COUNT(Id)
                FROM Stages
                WHERE OrganisationId = @OrgId
                AND ProjectId = @InternalProjectId

                SELECT @InternalTaskCount = COUNT(Id)
                FROM Tasks
                WHERE OrganisationId = @OrgId
                AND ProjectId = @InternalProjectId



                SELECT @CompanyCount = COUNT(Id)
                FROM Contacts
                WHERE OrganisationId = @OrgId
                AND IsStaff = 0
                AND ContactTypeId = 20

                SELECT @IndividualCount = COUNT(Id)
                FROM Contacts
                WHERE OrganisationId = @OrgId
                AND IsStaff = 0
                AND ContactTypeId = 21

                SELECT @PersonnelCount = COUNT(Id)
                FROM Contacts
                WHERE OrganisationId = @OrgId
                AND IsStaff = 0
                AND ContactTypeId = 31

                SELECT @StaffCount = COUNT(Id)
                FROM Contacts
                WHERE OrganisationId = @OrgId
                AND IsStaff = 1
                AND FirstName <> 'Synergy'
                AND LastName <> 'Admin'
                
                SELECT @DefaultCurrencyId= Id
                FROM Currencies
                WHERE OrganisationId = @OrgId
                AND IsDefault = 1


                SELECT @ProjectCount = COUNT(Id), 
				    @Invoiced = SUM(Projects.InvoiceTotalExTax + Projects.CreditTotalExTax + Projects.CreditReturningFeeTotalExTax),
				    @Owing = SUM(Projects.OwingTotalIncTax),
				    @Charge =  SUM(Projects.TransactionOriginalValue),
				    @StandardCost = SUM(Projects.TransactionBudgetCost),
				    @ActualCost = SUM(Projects.TransactionActualCost),
				    @NetResidual = SUM(Projects.NetResidual)
                FROM Projects
                WHERE OrganisationId = @OrgId
                AND Id <> @InternalProjectId
                AND Projects.IsTemplate = 0

                SELECT @Budget = Sum(Total) 
                FROM TaskRateStaffs 
                WHERE StageId in (
                        SELECT Stages.Id 
                        FROM Stages 
                        INNER JOIN Projects ON Stages.ProjectId = Projects.Id
                        INNER JOIN ProjectStatus ON ProjectStatus.Id = Projects.StatusId
                        WHERE Stages.OrganisationId = @OrgId AND IsBudgetAutoGenerated = 0
                        AND LOWER(ProjectStatus.Name) NOT IN ('complete','unsuccessful','archive')

                )

                SELECT @Fee = SUM(Stages.Fee), 
				    @AgreedFee = SUM(Stages.AgreedFee)
                FROM Stages
                WHERE OrganisationId = @OrgId
                AND ProjectId <> @InternalProjectId
                AND Stages.FeeTypeId <> 20


                SELECT @InvoiceWriteUp = SUM(Transactions.RevenueMarkupExTax)
                FROM Transactions
                WHERE OrganisationId = @OrgId
                AND ProjectId <> @InternalProjectId
            

                SELECT @PhaseCount = COUNT(Id)
                FROM Projects
                WHERE OrganisationId = @OrgId
                AND Id <> @InternalProjectId
                AND EnablePhases = 1

                SELECT @StageCount = COUNT(Id)
                FROM Stages
                WHERE OrganisationId = @OrgId
                AND ProjectId <> @InternalProjectId
                AND Stages.IsTemplate = 0

                SELECT @TaskCount = COUNT(Tasks.Id)
                FROM Tasks
                INNER JOIN Projects ON Projects.Id = Tasks.ProjectId
                WHERE Tasks.OrganisationId = @OrgId
                AND Tasks.ProjectId <> @InternalProjectId
                AND Tasks.MigrationBudgetCreatedTask = 0
                AND Projects.IsTemplate = 0

                SELECT @ProjectManagerCount = COUNT(ProjectContacts.Id)
                FROM ProjectContacts
                INNER JOIN Projects ON Projects.Id = ProjectContacts.ProjectId
                WHERE ProjectContacts.OrganisationId = @OrgId
                AND ProjectContacts.IsManager = 1
                AND ProjectContacts.IsStageManager = 0
                AND Projects.IsTemplate = 0

                SELECT @ProjectStageManagerCount = COUNT(ProjectContacts.Id)
                FROM ProjectContacts
                INNER JOIN Projects ON Projects.Id = ProjectContacts.ProjectId
                WHERE ProjectContacts.OrganisationId = @OrgId
                AND ProjectContacts.IsManager = 0
                AND ProjectContacts.IsStageManager = 1
                AND Projects.IsTemplate = 0

                SELECT @ProjectContactCount = COUNT(ProjectContacts.Id)
                FROM ProjectContacts
				INNER JOIN Contacts on Contacts.Id = ProjectContacts.ContactId
                WHERE ProjectContacts.OrganisationId = @OrgId
                AND ProjectContacts.IsManager = 0
                AND ProjectContacts.IsStageManager = 0
				AND Contacts.IsStaff = 0

                
                SELECT @BillCount = COUNT(Id)
                FROM Bills
                WHERE OrganisationId = @OrgId
                
                SELECT @RateVariationCount = COUNT(RateVariations.Id)
                FROM RateVariations
                INNER JOIN Rates ON (Rates.Id = RateVariations.RateId)
                WHERE RateVariations.OrganisationId = @OrgId
                AND ProjectId = 0
                AND StageId = 0
                AND Rates.TypeId NOT IN (50, 51, 99)
                AND RateVariations.CreatedBy <> '{1}'
                
                SELECT @ProjectRateVariationCount = COUNT(Id)
                FROM RateVariations
                WHERE OrganisationId = @OrgId
                AND ProjectId > 0
                AND StageId = 0
                
                SELECT @StageRateVariationCount = COUNT(Id)
                FROM RateVariations
                WHERE OrganisationId = @OrgId
                AND ProjectId = 0
                AND StageId > 0
                
                SELECT @CustomFieldCount = COUNT(Id)
                FROM CustomFields
                WHERE OrganisationId = @OrgId
                
                SELECT @BudgetCount = COUNT(Id)
                FROM TaskRateStaffs 
                WHERE StageId in (
                        SELECT Id 
                        FROM Stages 
                        WHERE OrganisationId = @OrgId and IsBudgetAutoGenerated = 0)
                
                SELECT @InvoiceCount = COUNT(Id)
                                FROM Invoices
                                WHERE OrganisationId = @OrgId
                
                SELECT @InvoicePaymentCount = COUNT(Id)
                                FROM InvoicePayments
                                WHERE OrganisationId = @OrgId
                
                SELECT @TransactionCount = COUNT(Id)
                FROM Transactions
                                WHERE OrganisationId = @OrgId
                                AND TransactionTypeId <> 700
                
                                SELECT @ReminderCount = COUNT(Id)
                                FROM ToDos
                                WHERE OrganisationId = @OrgId

                SELECT @TransactionNonStandardOvertimeCount = COUNT(Transactions.Id)
                FROM Transactions
                                WHERE Transactions.OrganisationId = @OrgId 
                                AND Transactions.OvertimeId NOT IN 
                                    (SELECT Id FROM Overtimes WHERE OrganisationId = @OrgId AND IsDefault = 1)
                
                SELECT @ProjectNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND NoteLinks.ProjectId > 0
                
                SELECT @ContactNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                INNER JOIN Contacts ON (NoteLinks.ContactId = Contacts.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND Contacts.ContactTypeId in (20,21)
                
                SELECT @PersonnelNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                INNER JOIN Contacts ON (NoteLinks.ContactId = Contacts.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND Contacts.ContactTypeId in (31)
                
                SELECT @InvoiceNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND NoteLinks.InvoiceId > 0
                
                SELECT @StageNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND NoteLinks.StageId > 0
                
                SELECT @TransactionNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND NoteLinks.TransactionId > 0
                
                SELECT @StaffNoteCount = COUNT(Notes.Id)
                FROM Notes
                INNER JOIN NoteLinks ON (NoteLinks.NoteId = Notes.Id)
                                WHERE Notes.OrganisationId = @OrgId
                AND NoteLinks.StaffId > 0
                
                SELECT @TransmittalsCount = COUNT(Transmittals.Id)
                FROM Transmittals
                WHERE OrganisationId = @OrgId
                
                SET @ForecastCurrentMonth = CONVERT(datetime, '{2}', 112)
                
                SELECT  @ForecastCount = COUNT(Forecasts.Id),
                        @ForecastAmount = SUM(Forecasts.Amount)
                FROM Forecasts
                INNER JOIN Stages on Stages.Id = Forecasts.StageId
                WHERE Stages.OrganisationId = @OrgId AND Stages.ForecastDistributionTypeId = 2 AND Forecasts.Date >= @ForecastCurrentMonth
                
                SELECT @OfficeCount = COUNT(Id)
                FROM Offices
                WHERE Offices.OrganisationId = @OrgId

                SELECT @ProjectInForeignCurrencyCount = COUNT(Id)
                FROM Projects
                WHERE CurrencyId != @DefaultCurrencyId
                AND OrganisationId = @OrgId

                SELECT @InvoiceInForeignCurrencyCount = COUNT(Id)
                FROM Invoices
                WHERE CurrencyId != @DefaultCurrencyId
                AND OrganisationId = @OrgId

                SELECT @StandardOvertimeId = Id
	            FROM Overtimes
	            WHERE Name = 'Standard'
	            AND OrganisationId = @OrgId

                SELECT @StandardCostStandardOvertime = SUM(Units * StandardCost),
		                @ActualCostStandardOvertime = SUM(Units * ActualCost)
	                FROM Transactions
	                WHERE OrganisationId = @OrgId
	                AND OvertimeId = @StandardOvertimeId
	                AND ProjectId <> @InternalProjectId
	                AND StatusId IN ({3}, {4}, {5}, {6})

                SELECT @StandardCostNonStandardOvertime = SUM(Units * StandardCost),
		                @ActualCostNonStandardOvertime = SUM(Units * ActualCost)
	                FROM Transactions
	                WHERE OrganisationId = @OrgId
	                AND OvertimeId <> @StandardOvertimeId
	                AND ProjectId <> @InternalProjectId
	                AND StatusId IN ({7}, {8}, {9}, {10})


                SELECT  @ProjectPrefixCount AS ProjectPrefixCountV5,
                        @InvoicePrefixCount AS InvoicePrefixCountV5,
                        @SalutationCount AS SalutationCountV5,
                        @RoleCount AS RoleCountV5,
                        @ContactStatusCount AS ContactStatusCountV5,
                        @RateCount AS RateCountV5,
                        @RateGroupCount As RateGroupCountV5,
                        @OvertimeRateCount AS OvertimeRateCountV5,
                        @CurrencyCount AS CurrencyCountV5,
                        @ProjectStatusCount AS ProjectStatusCountV5,
                        @CostCentreCount AS CostCentreCountV5,
                        @DisciplineCount AS DisciplineCountV5,
                        @ExpenseTypeCount AS ExpenseTypeCountV5,
                        @PaymentTermCount AS PaymentTermCountV5,
                        @PaymentTypeCount AS PaymentTypeCountV5,
                        @SuccessFactorCount AS SuccessFactorCountV5,
                        @ReasonCodeCount AS ReasonCodeCountV5,
                        @ProjectTaskCount AS ProjectTaskCountV5,
                        @InternalStageCount AS InternalStageCountV5,
                        @InternalTaskCount AS InternalTaskCountV5,


                        @CompanyCount AS CompanyCountV5,
                        @IndividualCount AS IndividualCountV5,
                        @PersonnelCount AS PersonnelCountV5,
                        @StaffCount AS StaffCountV5,

                        @ProjectCount AS ProjectCountV5,
                        @PhaseCount AS PhaseCountV5,
                        @StageCount AS StageCountV5,
                        @TaskCount AS TaskCountV5,
                        @ProjectManagerCount AS ProjectManagerCountV5,
                        @ProjectStageManagerCount AS ProjectStageManagerCountV5,
                        @ProjectContactCount AS ProjectContactCountV5,
                        @BillCount AS BillCountV5,
                        @RateVariationCount AS RateVariationCountV5,
                        @ProjectRateVariationCount AS ProjectRateVariationCountV5,
                        @StageRateVariationCount AS StageRateVariationCountV5,
                        
                        @CustomFieldCount AS CustomFieldCountV5,
                        
                        @BudgetCount AS BudgetCountV5,
                        
                        @InvoiceCount AS InvoiceCountV5,
                        @InvoicePaymentCount AS InvoicePaymentCountV5,
                        
                        @TransactionCount AS TransactionCountV5,
                        @TransactionNonStandardOvertimeCount AS TransactionNonStandardOvertimeCountV5,
                        @ProjectNoteCount AS ProjectNoteCountV5,
                        @ContactNoteCount AS ContactNoteCountV5,
                        @PersonnelNoteCount AS PersonnelNoteCountV5,
                        @InvoiceNoteCount AS InvoiceNoteCountV5, 
                        @StageNoteCount AS StageNoteCountV5,
                        @TransactionNoteCount AS TransactionNoteCountV5,
                        @StaffNoteCount AS StaffNoteCountV5,
                        
                        ISNULL(@Fee, 0) AS FeeTotalV5,
                        ISNULL(@AgreedFee, 0) AS AgreedFeeTotalV5,
                        ISNULL(@Invoiced, 0) AS InvoicedTotalV5,
                        ISNULL(@Owing, 0) AS InvoiceOwingTotalV5,
                        ISNULL(@Charge, 0) AS ChargeTotalV5,
                        ISNULL(@StandardCost, 0) AS StandardCostV5,
                        ISNULL(@ActualCost, 0) AS ActualCostV5,
                        ISNULL(@NetResidual, 0) AS NetResidualV5,
                        ISNULL(@Budget, 0) AS BudgetTotalV5,
                        ISNULL(@InvoiceWriteUp, 0) AS InvoiceWriteUpV5,
                        ISNULL(@TransmittalsCount, 0) AS TransmittalCountV5,
                        @ReminderCount AS ReminderCountV5,
                        ISNULL(@ForecastCount, 0) AS ForecastCountV5,
                        ISNULL(@ForecastAmount, 0) AS ForecastAmountV5,
                        @OfficeCount AS OfficeCountV5,
                        @ProjectInForeignCurrencyCount AS ProjectInForeignCurrencyCountV5,
                        @InvoiceInForeignCurrencyCount AS InvoiceInForeignCurrencyCountV5,

                        ISNULL(@StandardCostStandardOvertime, 0) AS StandardCostStandardOvertimeV5,
						ISNULL(@StandardCostNonStandardOvertime, 0) AS StandardCostNonStandardOvertimeV5,
						ISNULL(@ActualCostStandardOvertime, 0) AS ActualCostStandardOvertimeV5,
						ISNULL(@ActualCostNonStandardOvertime, 0) AS ActualCostNonStandardOvertimeV5
                ", 
                organisationId, 
                "appdeveloper",
                monthStartDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
                20L, 
                50L,
                55L,
                60L,
                20L, 
                50L,
                55L,
                60L)
            );

            #endregion

            // The legacy budget total is not produced by the script: it comes from a separate
            // repository call and is summed in memory on the next lines, then copied along with
            // the rest.
            var v5Budget = _legacyUnitOfWork.LegacyBudgetReport.GetAllForTable(organisationId);
            // FirstOrDefault enumerates the raw query, and that is when the batch is sent. The
            // SELECTs that assign variables return no result set, so only the final SELECT comes
            // back, and it has no FROM, so it yields exactly one row. Each COUNT is 0 when nothing
            // matches, but SUM over no rows is NULL, which is why the sums are wrapped in ISNULL
            // before mapping. Where a lookup such as the internal project matches several rows,
            // the variable takes the value of one of them.
            var v5Data = query.FirstOrDefault();
            // Sum over an empty sequence gives 0, so an organisation with no legacy budget rows
            // gets 0 here rather than an exception.
            v5Data.LegacyBudgetTotalV5 = v5Budget.Sum(budget => budget.Total);

            // Everything inside copies values from the query row onto v4Data. When no row is
            // returned, v4Data goes back to the caller with its V5 properties untouched.
            if (v5Data != null)
            {
                // The project prefix count leaves out Numberings whose Prefix is one of the two
                // onboarding formats listed in the script. The invoice prefix count on the next
                // line leaves out only the prefix 'INV'.
                v4Data.ProjectPrefixCountV5 = v5Data.ProjectPrefixCountV5;
                v4Data.InvoicePrefixCountV5 = v5Data.InvoicePrefixCountV5;
                v4Data.SalutationCountV5 = v5Data.SalutationCountV5;
                // Salutations and roles are plain counts of the organisation's rows, with no
                // further filter.
                v4Data.RoleCountV5 = v5Data.RoleCountV5;
                //this is a fix to shows 0 on v5 if there is no data on v4
                if(v4Data.ContactStatusCountV4 == 0)
                {
                    // The V4 count must already be set on v4Data before this method runs, because
                    // these branches read it. If it were still at its default of 0, the V5 value
                    // would show 0 whatever the database holds.
                    v4Data.ContactStatusCountV5 = 0;
                }
                else
                {
                    // For example, a V4 count of 2 and a V5 count of 3 copy 3 here, while a V4
                    // count of 0 with the same V5 count of 3 gives 0 above.
                    v4Data.ContactStatusCountV5 = v5Data.ContactStatusCountV5;
                }
                // The rate count leaves out rates whose TypeId is 50, 51 or 99. Rate groups and
                // overtimes are counted without a filter.
                v4Data.RateCountV5 = v5Data.RateCountV5;
                v4Data.RateGroupCountV5 = v5Data.RateGroupCountV5;
                v4Data.OvertimeRateCountV5 = v5Data.OvertimeRateCountV5;

                //this is a fix to shows 0 on v5 if there is no data on v4
                if (v4Data.CurrencyCountV4 == 0)
                {
                    // This is the same rule as for contact statuses. The currency count itself
                    // includes the default currency, because the script's currency count doesn't
                    // filter on IsDefault.
                    v4Data.CurrencyCountV5 = 0;
                }
                else
                {
                    v4Data.CurrencyCountV5 = v5Data.CurrencyCountV5;
                }
                // Only project statuses with IsDefault = 0 are counted, so the built-in statuses
                // don't inflate the V5 side.
                v4Data.ProjectStatusCountV5 = v5Data.ProjectStatusCountV5;
                // Cost centres, disciplines, expense types, payment terms (read from
                // InvoiceTerms), payment types and success factors are each a plain count of the
                // organisation's rows.
                v4Data.CostCentreCountV5 = v5Data.CostCentreCountV5;
                v4Data.DisciplineCountV5 = v5Data.DisciplineCountV5;
                v4Data.ExpenseTypeCountV5 = v5Data.ExpenseTypeCountV5;
                v4Data.PaymentTermCountV5 = v5Data.PaymentTermCountV5;
                v4Data.PaymentTypeCountV5 = v5Data.PaymentTypeCountV5;
                v4Data.SuccessFactorCountV5 = v5Data.SuccessFactorCountV5;
                //this is a fix to shows 0 on v5 if there is no data on v4
                if (v4Data.ReasonCodeCountV4 == 0)
                {
                    // Reason codes follow the same zero-when-V4-is-zero rule as contact statuses
                    // and currencies.
                    v4Data.ReasonCodeCountV5 = 0;
                }
                else
                {
                    v4Data.ReasonCodeCountV5 = v5Data.ReasonCodeCountV5;
                }
                // ProjectTaskCount counts TimesheetTasks rows. The internal stage and task counts
                // take only rows whose ProjectId equals the internal project's id; if no project
                // is named 'Internal', that id stays 0, and these counts cover rows with ProjectId
                // 0.
                v4Data.ProjectTaskCountV5 = v5Data.ProjectTaskCountV5;
                v4Data.InternalStageCountV5 = v5Data.InternalStageCountV5;
                v4Data.InternalTaskCountV5 = v5Data.InternalTaskCountV5;
                v4Data.CompanyCountV5 = v5Data.CompanyCountV5;
                v4Data.IndividualCountV5 = v5Data.IndividualCountV5;
                v4Data.PersonnelCountV5 = v5Data.PersonnelCountV5;
                v4Data.StaffCountV5 = v5Data.StaffCountV5;

                v4Data.ProjectCountV5 = v5Data.ProjectCountV5;
                // PhaseCount counts projects that have EnablePhases set, not individual phases.
                v4Data.PhaseCountV5 = v5Data.PhaseCountV5;
                // Stages exclude the internal project and template stages. Tasks exclude the
                // internal project, tasks flagged MigrationBudgetCreatedTask, and tasks on
                // template projects.
                v4Data.StageCountV5 = v5Data.StageCountV5;
                v4Data.TaskCountV5 = v5Data.TaskCountV5;
                // Managers need IsManager = 1 and IsStageManager = 0, and stage managers need the
                // reverse, so a ProjectContacts row with both flags set is counted in neither.
                // Both counts leave out template projects.
                v4Data.ProjectManagerCountV5 = v5Data.ProjectManagerCountV5;
                v4Data.ProjectStageManagerCountV5 = v5Data.ProjectStageManagerCountV5;
                // Project contacts need both manager flags clear and a non-staff contact. Unlike
                // the manager counts, this one has no template-project filter.
                v4Data.ProjectContactCountV5 = v5Data.ProjectContactCountV5;
                v4Data.BillCountV5 = v5Data.BillCountV5;

                // Firm-wide variations need ProjectId = 0 and StageId = 0, a rate type outside 50,
                // 51 and 99, and a creator other than the name passed as {1}. Project variations
                // need ProjectId > 0 with StageId = 0, and stage variations need the reverse, so a
                // row with both ids set is counted in none of the three.
                v4Data.RateVariationCountV5 =v5Data. RateVariationCountV5;
                v4Data.ProjectRateVariationCountV5 =v5Data. ProjectRateVariationCountV5;
                v4Data.StageRateVariationCountV5 =v5Data. StageRateVariationCountV5;
                v4Data.CustomFieldCountV5 = v5Data.CustomFieldCountV5;
                v4Data.BudgetCountV5 =v5Data. BudgetCountV5;


                // Invoices and invoice payments are plain counts for the organisation.
                v4Data.InvoiceCountV5 = v5Data.InvoiceCountV5;
                v4Data.InvoicePaymentCountV5 = v5Data.InvoicePaymentCountV5;
                v4Data.StaffCountV5 = v5Data.StaffCountV5;
                // The transaction count leaves out TransactionTypeId 700 and includes the internal
                // project.
                v4Data.TransactionCountV5 = v5Data.TransactionCountV5;
                v4Data.TransactionNonStandardOvertimeCountV5 = v5Data.TransactionNonStandardOvertimeCountV5;
                // Each note count joins Notes to NoteLinks, so a note with several matching links
                // is counted once per link, and a note linked to both a project and a stage
                // appears in both counts. Contact notes take contact types 20 and 21, and
                // personnel notes take type 31.
                v4Data.ProjectNoteCountV5 = v5Data.ProjectNoteCountV5;
                v4Data.ContactNoteCountV5 = v5Data.ContactNoteCountV5;
                v4Data.InvoiceNoteCountV5 = v5Data.InvoiceNoteCountV5;
                v4Data.StageNoteCountV5 = v5Data.StageNoteCountV5;
                v4Data.PersonnelNoteCountV5 = v5Data.PersonnelNoteCountV5;
                v4Data.TransactionNoteCountV5 = v5Data.TransactionNoteCountV5;
                v4Data.StaffNoteCountV5 = v5Data.StaffNoteCountV5;
                v4Data.ReminderCountV5 = v5Data.ReminderCountV5;

                // Fee and AgreedFee sum Stages outside the internal project whose FeeTypeId is not
                // 20. There is no template filter here, unlike the stage count.
                v4Data.FeeTotalV5 = v5Data.FeeTotalV5;
                v4Data.AgreedFeeTotalV5 = v5Data.AgreedFeeTotalV5;
                v4Data.InvoicedTotalV5 = v5Data.InvoicedTotalV5;
                v4Data.InvoiceOwingTotalV5 = v5Data.InvoiceOwingTotalV5;
                v4Data.ChargeTotalV5 = v5Data.ChargeTotalV5;
                // StandardCost is read from the projects' TransactionBudgetCost column, and
                // ActualCost from TransactionActualCost.
                v4Data.StandardCostV5 = v5Data.StandardCostV5;
                v4Data.ActualCostV5 = v5Data.ActualCostV5;
                v4Data.NetResidualV5 = v5Data.NetResidualV5;
                v4Data.BudgetTotalV5 = v5Data.BudgetTotalV5;
                v4Data.LegacyBudgetTotalV5 = v5Data.LegacyBudgetTotalV5;
                // The write-up sums RevenueMarkupExTax over all transactions outside the internal
                // project, with no status filter.
                v4Data.InvoiceWriteUpV5 = v5Data.InvoiceWriteUpV5;
                v4Data.TransmittalCountV5 = v5Data.TransmittalCountV5;
                // Forecasts count and sum only rows on stages with ForecastDistributionTypeId = 2,
                // dated on or after the month start passed as {2}. The count is 0 and the amount
                // is 0 when none match.
                v4Data.ForecastCountV5 = v5Data.ForecastCountV5;
                v4Data.ForecastAmountV5 = v5Data.ForecastAmountV5;
                // Offices are a plain count of the organisation's rows.
                v4Data.OfficeCountV5 = v5Data.OfficeCountV5;

                // Both counts compare CurrencyId with the default currency's id. If no currency
                // has IsDefault = 1, that id stays 0, and every project or invoice with a non-zero
                // CurrencyId counts as foreign.
                v4Data.ProjectInForeignCurrencyCountV5 = v5Data.ProjectInForeignCurrencyCountV5;
                v4Data.InvoiceInForeignCurrencyCountV5 = v5Data.InvoiceInForeignCurrencyCountV5;

                // Each sum is Units times the cost per transaction, outside the internal project,
                // with StatusId among the four ids passed as {3} to {6} or {7} to {10}. Standard
                // means OvertimeId equals the id of the overtime named 'Standard', and
                // non-standard means any other id. A transaction with a NULL OvertimeId fails both
                // comparisons in SQL and lands in neither sum.
                v4Data.StandardCostStandardOvertimeV5 = v5Data.StandardCostStandardOvertimeV5;
                v4Data.ActualCostStandardOvertimeV5 = v5Data.ActualCostStandardOvertimeV5;
                v4Data.StandardCostNonStandardOvertimeV5 = v5Data.StandardCostNonStandardOvertimeV5;
                v4Data.ActualCostNonStandardOvertimeV5 = v5Data.ActualCostNonStandardOvertimeV5;
            }

            // The caller gets back the object it passed in, with its V5 properties now filled.
            return v4Data;            
        }        
    }
}
