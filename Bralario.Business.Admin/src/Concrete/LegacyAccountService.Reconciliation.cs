/*
 * Builds per-project reconciliation reports for one organisation by comparing totals read through
 * the legacy unit of work with totals queried by raw SQL from the current database. Each public
 * method loads the organisation, resolves a legacy connection from its subscription's legacy id,
 * and installs it with SetConnection before any legacy query runs, because the V4 helpers depend
 * on that shared connection state and pass none of their own. GetMigrationReconciliationDetailData
 * maps a detail type to one V4 query and one V5 query and hands both lists to CompareV4ToV5Totals,
 * which keeps only projects whose totals differ or have no V5 row. Every V5 query leaves out the
 * organisation's project named 'Internal'.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;
using Office = Bralario.Models.Admin.Legacy.Office;



namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Returns the first stored summary row for the organisation from the table unit of work,
        /// or null when there is none. It reads no legacy data and sets no connection.
        /// </summary>
        public MigrationDataValidation GetMigrationReconciliationData(long organisationId)
        {
            return _tableUnitOfWork.MigrationDataValidation.All(organisationId).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when the organisation does not exist and throws when no legacy connection
        /// can be resolved. An unrecognised detailType matches no case, so the result is an empty
        /// list.
        /// </summary>
        public List<MigrationDataDetailValidation> GetMigrationReconciliationDetailData(long organisationId, string detailType)
        {
            // Both lists start empty so that an unmatched detailType still reaches
            // CompareV4ToV5Totals, which then finds nothing to compare.
            var v4DataDetails = new List<MigrationDataDetailValidation>();
            var v5DataDetails = new List<MigrationDataDetailValidation>();

            var org = _unitOfWork.Organisations.GetById(organisationId);
            if (org == null)
            {
                return null;
            }

            var connection = _legacyUnitOfWork.Accounts.GetConnectionString(org.Subscription.LegacyId);
            if (connection == null)
            {
                throw new Exception("Failed to connect to the legacy database");
            }
            // Only this method sets the multi-office ids and the migrate-from date on the
            // connection. It does so before SetConnection so that the legacy queries below see
            // both values.
            connection.MultiOfficeIds = org.LegacyMultiOfficeIds;

            var subscription = _unitOfWork.Subscriptions.GetById(org.SubscriptionId);
            // When the subscription has no migration date, the connection keeps whatever
            // MigrateFromDate value GetConnectionString gave it.
            if (subscription.MigrationFromDate != null)
            {
                connection.MigrateFromDate = (DateTime)subscription.MigrationFromDate;
            }

            // This must run before the switch, because the V4 helpers query the legacy unit of
            // work with whatever connection it currently holds.
            _legacyUnitOfWork.SetConnection(connection);

            // ToLower makes the match case-insensitive, so "Fee" and "FEE" both select the fee
            // case. A null detailType throws here.
            switch (detailType.ToLower())
            {
                case "fee":
                    // V4 helpers receive a legacy column name or expression. The fee V5 helper
                    // receives a Stages column name and sums it per project.
                    v4DataDetails = GetV4ProjectFeeReconciliationData(organisationId, "dFee");
                    v5DataDetails = GetV5DetailFeeReconciliationData(organisationId, "Fee");
                    break;
                case "agreed fee":
                    v4DataDetails = GetV4ProjectFeeReconciliationData(organisationId, "dAgreedFee");
                    v5DataDetails = GetV5DetailFeeReconciliationData(organisationId, "AgreedFee");
                    break;
                case "invoiced total":
                    v4DataDetails = GetV4ProjectReconciliationData(
                        organisationId,
                        "dInvoiced");
                    // The V5 total adds three project columns, so invoiced totals include credits
                    // and returning-fee credits.
                    v5DataDetails = GetV5DetailReconciliationData(
                        organisationId,
                        "InvoiceTotalExTax + CreditTotalExTax + CreditReturningFeeTotalExTax");
                    break;
                case "invoice owing":
                    // Owing is computed from legacy invoice rows as total including GST, minus the
                    // paid and credit totals.
                    v4DataDetails = GetV4InvoiceReconciliationData(
                        organisationId,
                        "dTotalInclGST - dPaidTotalGST - dCreditTotalGST");

                    v5DataDetails = GetV5DetailReconciliationData(
                        organisationId,
                        "OwingTotalIncTax");
                    break;
                case "charge":
                    v4DataDetails = GetV4ProjectReconciliationData(organisationId, "dEstimatedValue");
                    v5DataDetails = GetV5DetailReconciliationData(organisationId, "TransactionOriginalValue");
                    break;
                case "standard cost":
                    v4DataDetails = GetV4CostsReconciliationData(organisationId, "dNoUnits * dBudgetCost");
                    v5DataDetails = GetV5DetailReconciliationData(organisationId, "TransactionBudgetCost");
                    break;
                case "actual cost":
                    v4DataDetails = GetV4CostsReconciliationData(organisationId, "dOHCost * dNoUnits");
                    v5DataDetails = GetV5DetailReconciliationData(organisationId, "TransactionActualCost");
                    break;
                case "budget":
                    v4DataDetails = GetV4ProjectReconciliationData(organisationId, "dBudget");
                    // Budget and invoice write-up use dedicated V5 queries that build their own
                    // totals instead of taking a field name.
                    v5DataDetails = GetV5BudgetReconciliationData(organisationId);
                    break;
                case "invoice write up":
                    v4DataDetails = GetV4ProjectReconciliationData(organisationId, "dInvoiceMarkup");
                    v5DataDetails = GetV5InvoiceWriteUpReconciliationData(organisationId);
                    break;
                case "standard cost - standard overtime":
                    // The boolean selects standard overtime (true) or every other overtime (false)
                    // on both sides. Each pair multiplies units by the matching standard or actual
                    // cost.
                    v4DataDetails = GetV4OvertimeCostsReconciliationData(organisationId, "dNoUnits * dBudgetCost", true);
                    v5DataDetails = GetV5OvertimeCostsReconciliationData(organisationId, "Transactions.Units * Transactions.StandardCost", true);
                    break;
                case "standard cost - non standard overtime":
                    v4DataDetails = GetV4OvertimeCostsReconciliationData(organisationId, "dNoUnits * dBudgetCost", false);
                    v5DataDetails = GetV5OvertimeCostsReconciliationData(organisationId, "Transactions.Units * Transactions.StandardCost", false);
                    break;
                case "actual cost - standard overtime":
                    v4DataDetails = GetV4OvertimeCostsReconciliationData(organisationId, "dOHCost * dNoUnits", true);
                    v5DataDetails = GetV5OvertimeCostsReconciliationData(organisationId, "Transactions.Units * Transactions.ActualCost", true);
                    break;
                case "actual cost - non standard overtime":
                    v4DataDetails = GetV4OvertimeCostsReconciliationData(organisationId, "dOHCost * dNoUnits", false);
                    v5DataDetails = GetV5OvertimeCostsReconciliationData(organisationId, "Transactions.Units * Transactions.ActualCost", false);
                    break;
            }

            return CompareV4ToV5Totals(v4DataDetails, v5DataDetails);
        }

        /// <summary>
        /// Returns null when the organisation is missing and throws when no legacy connection is
        /// found. It sets neither the multi-office ids nor the migrate-from date before the legacy
        /// query runs.
        /// </summary>
        public List<MigrationDataContractorCostError> GetReconciliationContractorCostErrors(long organisationId)
        {
            // The empty list is discarded and replaced by the legacy unit of work's result.
            var contractorCosts = new List<MigrationDataContractorCostError>();

            var org = _unitOfWork.Organisations.GetById(organisationId);
            if (org == null)
            {
                return null;
            }

            var connection = _legacyUnitOfWork.Accounts.GetConnectionString(org.Subscription.LegacyId);
            if (connection == null)
            {
                throw new Exception("Failed to connect to the legacy database");
            }

            _legacyUnitOfWork.SetConnection(connection);

            contractorCosts = _legacyUnitOfWork.GetReconciliationContractorCostErrors(organisationId);

            return contractorCosts;
        }

        /// <summary>
        /// After the legacy connection is set, the organisation's legacy multi-office ids are
        /// passed to GetOffices. Returns null for an unknown organisation.
        /// </summary>
        public List<Office> GetOfficesForImport(long organisationId)
        {
            var offices = new List<Office>();
            //Get organisation
            var org = _unitOfWork.Organisations.GetById(organisationId);
            if (org == null)
            {
                return null;
            }
            // Get the legacy Account
            var connection = _legacyUnitOfWork.Accounts.GetConnectionString(org.Subscription.LegacyId);
            if (connection == null)
            {
                throw new Exception("Failed to connect to the legacy database");
            }
            _legacyUnitOfWork.SetConnection(connection);

            return GetOffices(org.LegacyMultiOfficeIds);
        }

        /// <summary>
        /// Like the other V4 wrappers below, this forwards the field name unchanged and relies on
        /// the connection set by the caller.
        /// </summary>
        private List<MigrationDataDetailValidation> GetV4ProjectReconciliationData(long organisationId, string fieldName)
        {
            return _legacyUnitOfWork.GetProjectReconciliationData(organisationId, fieldName);
        }

        private List<MigrationDataDetailValidation> GetV4ProjectFeeReconciliationData(long organisationId, string fieldName)
        {
            return _legacyUnitOfWork.GetProjectFeeReconciliationData(organisationId, fieldName);
        }

        private List<MigrationDataDetailValidation> GetV4InvoiceReconciliationData(long organisationId, string fieldName)
        {
            return _legacyUnitOfWork.GetInvoiceReconciliationData(organisationId, fieldName);
        }

        private List<MigrationDataDetailValidation> GetV4CostsReconciliationData(long organisationId, string fieldName)
        {
            return _legacyUnitOfWork.GetCostsReconciliationData(organisationId, fieldName);
        }

        /// <summary>
        /// isStandardOvertime is passed through so the legacy side splits overtime the same way as
        /// the V5 query.
        /// </summary>
        private List<MigrationDataDetailValidation> GetV4OvertimeCostsReconciliationData(long organisationId, string fieldName, bool isStandardOvertime)
        {
            return _legacyUnitOfWork.GetOvertimeCostsReconciliationData(organisationId, fieldName, isStandardOvertime);
        }

        private List<MigrationDataDetailValidation> GetV5DetailReconciliationData(long organisationId, string fieldName)
        {
            //Get reconciliation data details from V5 Projects table
            return _unitOfWork.Database.SqlQuery<MigrationDataDetailValidation>($@"
                DECLARE @OrgId INT= {organisationId}
                DECLARE @InternalProjectName VARCHAR(8) = 'Internal'
                DECLARE @InternalProjectId INT = 0

                SELECT @InternalProjectId = Id
                FROM Projects
                WHERE Name = @InternalProjectName
                AND OrganisationId = @OrgId

                SELECT Projects.Number AS ProjectNumber, {fieldName} AS V5Total
                FROM Projects
                WHERE OrganisationId = @OrgId
                AND Id <> @InternalProjectId").ToList();
        }

        private List<MigrationDataDetailValidation> GetV5BudgetReconciliationData(long organisationId)
        {
            //Get reconciliation data details from V5 Stages and TaskRateStaffs tables
            return _unitOfWork.Database.SqlQuery<MigrationDataDetailValidation>($@"
                DECLARE @OrgId INT= {organisationId}
                DECLARE @InternalProjectName VARCHAR(8) = 'Internal'
                DECLARE @InternalProjectId INT = 0

                SELECT @InternalProjectId = Id
                FROM Projects
                WHERE Name = @InternalProjectName
                AND OrganisationId = @OrgId

                SELECT p.Number AS ProjectNumber, SUM(t.Total) AS V5Total
                FROM Projects AS p
				INNER JOIN Stages AS s ON s.ProjectId = p.Id
				INNER JOIN TaskRateStaffs AS t ON t.StageId = s.Id
                INNER JOIN ProjectStatus AS ps ON ps.Id = p.StatusId
                WHERE p.OrganisationId = @OrgId
                AND p.Id <> @InternalProjectId
                AND p.Id NOT IN (SELECT DISTINCT ProjectId FROM Stages WHERE OrganisationId = {organisationId} AND IsBudgetAutoGenerated = 1)
                AND LOWER(ps.Name) NOT IN ('complete','unsuccessful','archive')
                GROUP BY p.Number").ToList();
        }

        /// <summary>
        /// Sums the named Stages column per project, skipping stages whose FeeTypeId is 20.
        /// Grouping by ProjectId as well as Number yields separate rows when two projects share a
        /// number; the comparison then uses only the first of them.
        /// </summary>
        private List<MigrationDataDetailValidation> GetV5DetailFeeReconciliationData(long organisationId, string fieldName)
        {
            //Get reconciliation data details from V5 Stages table
            return _unitOfWork.Database.SqlQuery<MigrationDataDetailValidation>($@"
                DECLARE @OrgId INT= {organisationId}
                DECLARE @InternalProjectName VARCHAR(8) = 'Internal'
                DECLARE @InternalProjectId INT = 0

                SELECT @InternalProjectId = Id
                FROM Projects
                WHERE Name = @InternalProjectName
                AND OrganisationId = @OrgId


                SELECT Projects.Number AS ProjectNumber, SUM(Stages.{fieldName}) AS V5Total
                FROM Projects
                INNER JOIN  Stages ON Projects.Id =  Stages.ProjectId
                WHERE Projects.OrganisationId = @OrgId
                AND Projects.Id <> @InternalProjectId
                AND Stages.FeeTypeId <> 20
                GROUP BY ProjectId, Projects.Number").ToList();
        }

        /// <summary>
        /// Sums RevenueMarkupExTax over all of a project's transactions with no status filter,
        /// unlike the overtime query. Projects without transactions produce no row.
        /// </summary>
        private List<MigrationDataDetailValidation> GetV5InvoiceWriteUpReconciliationData(long organisationId)
        {
            //Get reconciliation data details from V5 Transactions table
            return _unitOfWork.Database.SqlQuery<MigrationDataDetailValidation>($@"
                DECLARE @OrgId INT= {organisationId}
                DECLARE @InternalProjectName VARCHAR(8) = 'Internal'
                DECLARE @InternalProjectId INT = 0

                SELECT @InternalProjectId = Id
                FROM Projects
                WHERE Name = @InternalProjectName
                AND OrganisationId = @OrgId

                SELECT Projects.Number AS ProjectNumber, SUM(Transactions.RevenueMarkupExTax) AS V5Total
                FROM Projects
			    INNER JOIN Transactions ON (Projects.Id = Transactions.ProjectId)
                WHERE Projects.OrganisationId = @OrgId
                AND Projects.Id <> @InternalProjectId
			    GROUP BY Projects.Number").ToList();
        }

        /// <summary>
        /// Transactions are limited to the Draft, Pending, Approved and Ready statuses, whose enum
        /// values are written into the SQL as integers. The standard overtime id is looked up by
        /// the name 'Standard'. If that lookup finds nothing, the id stays 0: the standard case
        /// then matches only rows with OvertimeId 0, and the other case matches all remaining rows.
        /// </summary>
        private List<MigrationDataDetailValidation> GetV5OvertimeCostsReconciliationData(long organisationId, string fieldName, bool isStandardOvertime)
        {
            // For example, true yields "AND OvertimeId = @StandardOvertimeId" and false yields the
            // <> form, so the two cases split the transactions between them.
            string overtimeQuery = isStandardOvertime ? "AND OvertimeId = @StandardOvertimeId" : "AND OvertimeId <> @StandardOvertimeId";
            //Get reconciliation data details from V5 Transactions table
            return _unitOfWork.Database.SqlQuery<MigrationDataDetailValidation>($@"
                DECLARE @OrgId INT= {organisationId}
                DECLARE @InternalProjectName VARCHAR(8) = 'Internal'
                DECLARE @InternalProjectId INT = 0
                DECLARE @StandardOvertimeId INT = 0

                SELECT @InternalProjectId = Id
                FROM Projects
                WHERE Name = @InternalProjectName
                AND OrganisationId = @OrgId

                SELECT @StandardOvertimeId = Id
                FROM Overtimes
                WHERE Name = 'Standard'
                AND OrganisationId = @OrgId

                SELECT Projects.Number AS ProjectNumber, SUM({fieldName}) AS V5Total
                FROM Transactions
                INNER JOIN Projects ON (Projects.Id = Transactions.ProjectId)
                WHERE Transactions.OrganisationId = @OrgId
                AND Projects.Id <> @InternalProjectId
                {overtimeQuery}
                AND Transactions.StatusId IN ({(int)TransactionStatusType.Draft}, {(int)TransactionStatusType.Pending}, {(int)TransactionStatusType.Approved}, {(int)TransactionStatusType.Ready})
                GROUP BY Projects.Number").ToList();
        }

        /// <summary>
        /// Compare Legacy Project Values with V5 Project Values and return data differences
        /// </summary>
        private List<MigrationDataDetailValidation> CompareV4ToV5Totals(List<MigrationDataDetailValidation> v4Totals, List<MigrationDataDetailValidation> v5Totals)
        {
            // Only V4 rows drive the loop, so a project that exists only in V5 is never reported.
            // Matched rows with equal totals are dropped. Reported rows are the V4 objects
            // themselves, updated in place with the V5 total and the variance.
            List<MigrationDataDetailValidation> resultSet = new List<MigrationDataDetailValidation>();

            v4Totals.ForEach(v4 =>
            {
                // Finds the V5 row by project number with a linear search for each V4 row. When
                // several V5 rows share a number, only the first is used.
                var v5 = v5Totals.Where(row => row.ProjectNumber == v4.ProjectNumber).FirstOrDefault();
                if (v5 != null)
                {
                    // The comparison is exact, so any difference at all lists the project. For
                    // example, V4 100 and V5 80 gives a variance of 20.
                    if (v4.V4Total != v5.V5Total)
                    {
                        v4.V5Total = v5.V5Total;
                        v4.Variance = v4.V4Total - v4.V5Total;
                        resultSet.Add(v4);
                    }
                }
                else
                {
                    // A project with no V5 row is reported with a V5 total of 0, so its variance
                    // equals its V4 total. For example, V4 50 gives a variance of 50.
                    v4.V5Total = 0;
                    v4.Variance = v4.V4Total - v4.V5Total;
                    resultSet.Add(v4);
                }
            });

            return resultSet;
        }
    }
}
