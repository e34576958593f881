/*
 * Part of the legacy unit of work that reads reconciliation and billing figures from the older
 * database by sending raw SQL through the shared _connection helper. Each reconciliation query
 * runs the text from SetMigrateFromDate first, limits projects to the offices in MultiOfficeIds
 * and the FilterProjectsWithouOffice condition, and groups or lists by project. It then hands
 * every row to MigrationDataDetailValidation.ConvertFromSQL with the same fieldName that also
 * forms part of the SELECT. Billing details and the license switch-off run against
 * LegacyAccountsRepository.LEGACY_CONNECTION_STRING, and schema names come from the connection's
 * Slug.
 */
using Unity;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Identity;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Admin;
using Bralario.Models.Admin.Legacy;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using System.Linq;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// Returns one row per project, with the raw Projects column named by fieldName as V4Total,
        /// ordered by project number; no aggregation happens here.
        /// </summary>
        public List<MigrationDataDetailValidation> GetProjectReconciliationData(long organisationId, string fieldName)
        {
            var reconciliationData = new List<MigrationDataDetailValidation>();

            // Budget is compared only for projects whose lower-cased status description is not
            // complete, unsuccessful or archive; any other field is compared across all projects.
            if (fieldName == "dBudget")
            {
                // Closing brackets in Slug are doubled so the schema name stays inside its bracket
                // delimiters; a slug "a]b" becomes [a]]b].
                _connection.ForEachRow(@"
                                    " + _connection.SetMigrateFromDate() + @"
                                    SELECT Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType, Projects." + fieldName + @" AS V4Total
                                    FROM [" + _connection.Slug?.Replace("]", "]]") + @"].Projects
                                    INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ComboStatus ON (ComboStatus.dCounter = Projects.dComboStatusCounter)
                                    WHERE Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                    AND Projects.dCounter <> 1000000000
                                    AND " + _connection.FilterProjectsWithouOffice() + @"
                                    AND LOWER(ComboStatus.dDescription) NOT IN ('complete','unsuccessful','archive')
                                    ORDER BY Projects.dProjectNumber", (ds) =>
                {
                    // fieldName is passed with every row, the same value used in the SELECT.
                    var row = MigrationDataDetailValidation.ConvertFromSQL(ds, fieldName);
                    reconciliationData.Add(row);
                }
                );
            }
            else
            {   //show all projects
                // Same query as the budget branch without the status filter, so complete,
                // unsuccessful and archived projects are included.
                _connection.ForEachRow(@"
                                    " + _connection.SetMigrateFromDate() + @"
                                    SELECT Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType, Projects." + fieldName + @" AS V4Total
                                    FROM [" + _connection.Slug?.Replace("]", "]]") + @"].Projects
                                    INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ComboStatus ON (ComboStatus.dCounter = Projects.dComboStatusCounter)
                                    WHERE Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                    AND Projects.dCounter <> 1000000000
                                    AND " + _connection.FilterProjectsWithouOffice() + @"
                                    ORDER BY Projects.dProjectNumber", (ds) =>
                {
                    var row = MigrationDataDetailValidation.ConvertFromSQL(ds, fieldName);
                    reconciliationData.Add(row);
                }
                );
            }
            return reconciliationData;
        }

        /// <summary>
        /// Sums the ProjectDetails column named by fieldName per project and counts nulls as zero,
        /// so details of 100, NULL and 50 give V4Total 150. The inner join leaves out projects with
        /// no detail rows, and details with billing counter 1000000003 are not counted; a project
        /// whose details are all of that kind does not appear.
        /// </summary>
        public List<MigrationDataDetailValidation> GetProjectFeeReconciliationData(long organisationId, string fieldName)
        {
            var reconciliationData = new List<MigrationDataDetailValidation>();

            _connection.ForEachRow(@"
                                    " + _connection.SetMigrateFromDate() + @"
                                    SELECT Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType, SUM(ISNULL(ProjectDetails." + fieldName + @", 0)) AS V4Total
                                    FROM [" + _connection.Slug?.Replace("]", "]]") + @"].Projects
                                    INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ComboStatus ON (ComboStatus.dCounter = Projects.dComboStatusCounter)
                                    INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ProjectDetails on (Projects.dCounter = ProjectDetails.dProjectCounter)
                                    WHERE Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                    AND Projects.dCounter <> 1000000000
                                    AND ProjectDetails.dComboBillingCounter <> 1000000003
                                    AND " + _connection.FilterProjectsWithouOffice() + @"
                                    GROUP BY Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType
                                    ORDER BY Projects.dProjectNumber", (ds) =>
            {
                var row = MigrationDataDetailValidation.ConvertFromSQL(ds, fieldName);
                reconciliationData.Add(row);
            }
            );

            return reconciliationData;
        }
        /// <summary>
        /// Lists salary rows of type 100000004 that carry a positive super or salary-plus amount,
        /// one entry per row, ordered by staff name.
        /// </summary>
        public List<MigrationDataContractorCostError> GetReconciliationContractorCostErrors(long organisationId)
        {
            var reconciliationDataErrors = new List<MigrationDataContractorCostError>();
            // Unlike the project queries, this one has no office filter and does not run
            // SetMigrateFromDate first.
            _connection.ForEachRow(@"SELECT Employees.dRefName, EmployeeSalary.dFromDate, EmployeeSalary.dToDate, EmployeeSalary.dSuper, EmployeeSalary.dSalaryPlus
                                    FROM [" + _connection.Slug?.Replace("]", "]]") + @"].EmployeeSalary
                                    INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].Employees ON (Employees.dCounter = EmployeeSalary.dEmployeeCounter)
                                    WHERE EmployeeSalary.dTypeCounter = 100000004
                                    AND (EmployeeSalary.dSuper > 0 OR EmployeeSalary.dSalaryPlus > 0)
                                    ORDER BY Employees.dRefName", (ds) =>
            {
                // dFromDate must not be null, because .Value throws InvalidOperationException on a
                // null date. A null dToDate becomes a far-future end date, so an open-ended salary
                // row reads as running indefinitely.
                var row = new MigrationDataContractorCostError
                {
                    StaffName = ds.StringValue("dRefName"),
                    StartDate = ds.DateValue("dFromDate").Value,
                    EndDate = ds.DateValue("dToDate") ?? new DateTime(2999, 12, 31),
                    Super = ds.DecimalValue("dSuper"),
                    SalaryExtras = ds.DecimalValue("dSalaryPlus")
                };
                reconciliationDataErrors.Add(row);
            }
            );
            return reconciliationDataErrors;
        }

        /// <summary>
        /// Sums the invoice column named by fieldName per project over invoices of type 'I' that
        /// are not in DRAFT status. Projects with no such invoices do not appear, so a caller sees
        /// absence rather than zero.
        /// </summary>
        public List<MigrationDataDetailValidation> GetInvoiceReconciliationData(long organisationId, string fieldName)
        {
            var reconciliationData = new List<MigrationDataDetailValidation>();

            _connection.ForEachRow(@"
                                        " + _connection.SetMigrateFromDate() + @"
                                        SELECT Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType, SUM(" + fieldName + @") AS V4Total
                                        FROM [" + _connection.Slug?.Replace("]", "]]") + @"].Invoices
                                        INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].Projects ON (Projects.dCounter = Invoices.dProjectCounter)
                                        INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ComboStatus ON (ComboStatus.dCounter = Projects.dComboStatusCounter)
                                        WHERE dInvoiceType = 'I'
                                        AND dStatus <> 'DRAFT'
                                        AND Projects.dCounter <> 1000000000
                                        AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                        AND " + _connection.FilterProjectsWithouOffice() + @"
                                        GROUP BY Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType
                                        ORDER BY Projects.dProjectNumber", (ds) =>
            {
                var row = MigrationDataDetailValidation.ConvertFromSQL(ds, fieldName);
                reconciliationData.Add(row);
            }
            );

            return reconciliationData;
        }

        /// <summary>
        /// Sums the cost column named by fieldName per project for costs with status 'a' or 's'.
        /// Unlike the project queries, it keeps only project counters strictly above 1000000000, so
        /// that counter and any lower one are excluded.
        /// </summary>
        public List<MigrationDataDetailValidation> GetCostsReconciliationData(long organisationId, string fieldName)
        {
            var reconciliationData = new List<MigrationDataDetailValidation>();

            _connection.ForEachRow(@"
                                        " + _connection.SetMigrateFromDate() + @"
                                        SELECT Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType, SUM(" + fieldName + @") AS V4Total
                                        FROM [" + _connection.Slug?.Replace("]", "]]") + @"].Costs
                                        INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].Projects ON (Projects.dCounter = Costs.dProjectCounter)
                                        INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ComboStatus ON (ComboStatus.dCounter = Projects.dComboStatusCounter)
                                        WHERE Projects.dCounter > 1000000000 AND dStatus IN ('a', 's')
                                        AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                        AND " + _connection.FilterProjectsWithouOffice() + @"
                                        GROUP BY Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType
                                        ORDER BY Projects.dProjectNumber", (ds) =>
            {
                var row = MigrationDataDetailValidation.ConvertFromSQL(ds, fieldName);
                reconciliationData.Add(row);
            }
            );

            return reconciliationData;
        }

        public List<MigrationDataDetailValidation> GetOvertimeCostsReconciliationData(long organisationId, string fieldName, bool isStandardOvertime)
        {
            var reconciliationData = new List<MigrationDataDetailValidation>();

            // Standard overtime means a rate counter of 100000000 or 0, and the other call takes
            // the rest. Costs whose dOTRateCounter is NULL match neither clause under SQL IN and
            // NOT IN, so the two results together can total less than GetCostsReconciliationData.
            var otTypeClause = isStandardOvertime
                ? "AND Costs.dOTRateCounter IN (100000000, 0)"
                : "AND Costs.dOTRateCounter NOT IN (100000000, 0)";
            
            // The chosen clause is placed between the status filter and the office filter; apart
            // from it, the query matches GetCostsReconciliationData.
            _connection.ForEachRow(@"
                                        " + _connection.SetMigrateFromDate() + @"
                                        SELECT Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType, SUM(" + fieldName + @") AS V4Total
                                        FROM [" + _connection.Slug?.Replace("]", "]]") + @"].Costs
                                        INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].Projects ON (Projects.dCounter = Costs.dProjectCounter)
                                        INNER JOIN [" + _connection.Slug?.Replace("]", "]]") + @"].ComboStatus ON (ComboStatus.dCounter = Projects.dComboStatusCounter)
                                        WHERE Projects.dCounter > 1000000000 AND dStatus IN ('a', 's')
                                        " + otTypeClause + @"
                                        AND Projects.dOfficeCounter IN (" + _connection.MultiOfficeIds + @")
                                        AND " + _connection.FilterProjectsWithouOffice() + @"
                                        GROUP BY Projects.dProjectNumber, Projects.dName, ComboStatus.dStatusType
                                        ORDER BY Projects.dProjectNumber", (ds) =>
            {
                var row = MigrationDataDetailValidation.ConvertFromSQL(ds, fieldName);
                reconciliationData.Add(row);
            }
            );

            return reconciliationData;
        }
        /// <summary>
        /// Builds the license's billing summary from two single-row queries on the legacy accounts
        /// database, both keyed by the connection's LegacyId; each callback only writes into the
        /// shared result object.
        /// </summary>
        public LegacyBillingDetails GetLegacyBillingDetails()
        {
            var result = new LegacyBillingDetails();
            // The billing cycle is a left outer join, so a license with no cycle row still fills
            // the other fields.
            _connection.FirstRow(@"
                    select 
                    synergyLicense.dSlug
                    , synergylicense.dCounter
                    , synergylicense.dIsActive
                    , synergylicense.dExpireDate
                    , synergylicense.dBillingCycleCounter
                    , BillingCycle.Months
                    from gartanor.synergylicense 
                    LEFT OUTER JOIN billing.BillingCycle on synergylicense.dBillingCycleCounter = BillingCycle.Id
                    where dCounter = " + _connection.LegacyId + @"
                ", LegacyAccountsRepository.LEGACY_CONNECTION_STRING, row =>
            {

                result.LegacyId = row.LongValue("dCounter");
                result.Slug = row.StringValue("dSlug");
                // A missing expiry date falls back to the current local time.
                result.Expires = row.DateValue("dExpireDate") ?? DateTime.Now;
                result.IsActive = row.BooleanValue("dIsActive");
                result.MonthCycle = row.IntValue("Months");
            }
            );

            // Takes the latest invoice by due date among those with a positive subtotal, so
            // zero-value invoices never become the last invoice.
            _connection.FirstRow(@"
                    select top 1 DueDate, PaidStatus, PaymentID, SubTotal, TotalAmount, Tax from billing.invoiceheader 
                    where licenseid = " + _connection.LegacyId + @" and SubTotal > 0  order by DueDate desc
                ", LegacyAccountsRepository.LEGACY_CONNECTION_STRING, row =>
                    {
                        result.PaidStatus = row.BooleanValue("PaidStatus");
                        result.LastInvoiceExTax =  row.DecimalValue("SubTotal");
                        var tax = row.DecimalValue("Tax");
                        // Manual payments add Tax to SubTotal, and otherwise TotalAmount is used:
                        // a manual invoice with SubTotal 100 and Tax 10 gives 110, whatever
                        // TotalAmount holds.
                        if (row.StringValue("PaymentID") == "manual")
                        {
                            result.LastInvoiceIncTax = result.LastInvoiceExTax + row.DecimalValue("Tax");
                        }
                        else
                        {
                            result.LastInvoiceIncTax = row.DecimalValue("TotalAmount");
                        }
                        result.LastInvoiceDate = row.DateValue("DueDate") ?? DateTime.Now;

                        // An unpaid last invoice reports zero amounts but keeps its date, with
                        // PaidStatus false.
                        if (result.PaidStatus == false)
                        {
                            result.LastInvoiceExTax = 0;
                            result.LastInvoiceIncTax = 0;
                        }

            }
            );
            return result;
        }
        /// <summary>
        /// Clears the stored card token and turns off RememberCard and DrawDown for every tenant
        /// account whose Slug equals the given slug. Single quotes in the slug are doubled so it
        /// stays inside the SQL string literal.
        /// </summary>
        public void SwitchOffLicenseInVersion4(LegacyBillingDetails legacyBillingDetails)
        {
            // Runs as a single UPDATE with no return value; zero, one or many rows may change,
            // depending on how many accounts share the slug.
            _connection.ExecuteQuery(@"
                UPDATE gartanor.tenantAccounts 
                SET EWayTokenID = '', RememberCard = 0, DrawDown = 0  
                where Slug = '" + legacyBillingDetails.Slug?.Replace("'", "''") + @"'          
            ", LegacyAccountsRepository.LEGACY_CONNECTION_STRING
            );
        }
        /// <summary>
        /// Returns every row of the slug's TransmittalMethods table, active or not, in the order
        /// the database returns them.
        /// </summary>
        public List<Item> DeliveryMethods()
        {
            var returnList = new List<Item>();
            // Only dCounter, dCode, dDescription and dActive are mapped into each Item, although
            // all columns are selected.
            _connection.ForEachRow("select * from " + _connection.Slug + ".TransmittalMethods", row
                => returnList.Add(new Item
                {
                    Id = row.LongValue("dCounter"),
                    Code = row.StringValue("dCode"),
                    Description = row.StringValue("dDescription"),
                    IsActive = row.BooleanValue("dActive")
                }
                ));
            return returnList;
        }
        public ILegacyTransmittalsRepository Transmittals { get; set; }

        /// <summary>
        /// Parses MultiOfficeIds into longs and takes the first. -1 comes back only when parsing
        /// yields null; an empty list gives 0, because FirstOrDefault on long returns 0 before ??
        /// is applied.
        /// </summary>
        public long FirstOfficeId
        {
            get
            {
                return (_connection.MultiOfficeIds).ConvertToListOfLong()?.FirstOrDefault() ?? -1;
            }
        }
    }
}
