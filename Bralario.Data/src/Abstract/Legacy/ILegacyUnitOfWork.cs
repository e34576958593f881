/*
 * Gathers access to one legacy account's data behind a single object. Some members are repository
 * properties, and their FindAll-style methods take an AccountConnection on every call. Others are
 * parameterless methods that return whole Lists, and SetConnection and GetConnection set and read
 * an AccountConnection on the unit of work itself. Beyond these reads, the object exposes record
 * counts, field-level reconciliation queries keyed by organisation id, and a licence pair built on
 * LegacyBillingDetails. The using aliases decide whether each reused model name comes from the
 * Admin.Legacy namespace or the Legacy namespace.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;
using Overtime = Bralario.Models.Admin.Legacy.Overtime;
using PersonnelHistory = Bralario.Models.Admin.Legacy.PersonnelHistory;
using Bill = Bralario.Models.Admin.Legacy.Bill;
using Folder = Bralario.Models.Admin.Legacy.Folder;
using Currency = Bralario.Models.Legacy.Currency;
using InvoiceLine = Bralario.Models.Legacy.InvoiceLine;
using InvoicePayment = Bralario.Models.Legacy.InvoicePayment;
using Invoice = Bralario.Models.Legacy.Invoice;
using Stage = Bralario.Models.Legacy.Stage;
using Transaction = Bralario.Models.Legacy.Transaction;

namespace Bralario.Data.Abstract.Legacy
{
    using Office = Bralario.Models.Admin.Legacy.Office;

    public interface ILegacyUnitOfWork
    {
        ILegacyCompanyRepository Company { get; }
        ILegacyAccountsRepository Accounts { get; }
        IKeyTranslationsRepository KeyTransations { get; }
        ILegacySalutationsRepository Salutations { get; }
        ILegacyContactStatusRepository ContactStatus { get; }
        ILegacyCategoriesRepository Categories { get; }
        ILegacyContactsRepository Contacts { get; }
        ILegacyRatesRepository Rates { get; }
        ILegacyContactCategoriesRepository ContactCategories { get; }
        ILegacyProjectStatusRepository ProjectStatus { get; }
        ILegacyProjectsRepository Projects { get; }
        ILegacyProjectContactsRepository ProjectContacts { get; }
        ILegacyFinancialHistoryRepository FinancialHistory { get; }
        ILegacyBudgetReportsRepository LegacyBudgetReport { get; }
        /// <summary>
        /// Unlike the repository properties, the list methods below take no connection argument.
        /// </summary>
        void SetConnection(AccountConnection connection);
        AccountConnection GetConnection();

        List<Bill> Bills();

        List<Employee> Users();

        List<Item> Tasks();

        ILegacyAttributesRepository Attributes { get; }
        ILegacyNotesRepository Notes { get; }


        List<Invoice> Invoices();
        ILegacyRemindersRepository Reminders { get; }

        List<InvoiceLine> InvoiceLines();

        List<InvoicePayment> InvoicePayments();

        List<RateLine> RateLines();

        List<Transaction> Transactions();

        List<Budget> Budgets();
        
        List<Item> ContactAudits();
        List<NumberConfig> ProjectNumbers();
        List<NumberConfig> InvoiceNumbers();
        List<NumberConfig> CreditNumbers();
        List<Folder> ProjectFolders();
        List<Folder> ContactFolders();
        List<Overtime> OvertimeRates();
        List<PersonnelHistory> PersonnelHistory();
        List<Employee> Employees();

        // Administration
        List<Item> CostCentres();
        List<Currency> Currencies();
        List<Item> Disciplines();
        List<Item> ExpenseTypes();
        List<Item> PaymentTerms();
        List<Item> PaymentTypes();
        List<Item> SuccessFactors();
        List<Item> ReasonCodes();
        List<Item> DeliveryMethods();
        List<Item> ProjectTasks();
        List<Item> OfficeTasks();
        List<Item> OfficeStages();
        List<Item> Phases();
        List<Stage> Stages();
        List<Item> ProjectAudits();
        /// <summary>
        /// EntityCounts is the only member here that takes both an AccountConnection and an
        /// organisation id, and it returns a single MigrationDataValidation rather than a List.
        /// </summary>
        MigrationDataValidation EntityCounts(AccountConnection connection, long organisationId);
        /// <summary>
        /// Each reconciliation query takes an organisation id and a field name and returns a List
        /// of MigrationDataDetailValidation rows. The overtime variant also takes an
        /// isStandardOvertime flag.
        /// </summary>
        List<MigrationDataDetailValidation> GetProjectReconciliationData(long organisationId, string fieldName);
        List<MigrationDataDetailValidation> GetProjectFeeReconciliationData(long organisationId, string fieldName);
        List<MigrationDataDetailValidation> GetInvoiceReconciliationData(long organisationId, string fieldName);
        List<MigrationDataDetailValidation> GetCostsReconciliationData(long organisationId, string fieldName);
        List<MigrationDataDetailValidation> GetOvertimeCostsReconciliationData(long organisationId, string fieldName, bool isStandardOvertime);
        /// <summary>
        /// Contractor cost errors are keyed by organisation id alone, with no field name.
        /// </summary>
        List<MigrationDataContractorCostError> GetReconciliationContractorCostErrors(long organisationId);

        // License
        LegacyBillingDetails GetLegacyBillingDetails();
        /// <summary>
        /// Takes the same LegacyBillingDetails type that GetLegacyBillingDetails returns.
        /// </summary>
        void SwitchOffLicenseInVersion4(LegacyBillingDetails legacyBillingDetails);

        /// <summary>
        /// Transmittals, Forecasts and the four tax repositories below have setters, unlike the
        /// get-only repository properties above, so they can be reassigned on an existing instance.
        /// </summary>
        ILegacyTransmittalsRepository Transmittals { get; set; }

        ILegacyForecastRepository Forecasts { get; set; }
        long FirstOfficeId { get; }

        List<Office> Offices();

        List<Item> RateGroups();

        ILegacyTaxRulesRepository TaxRules { get; set; }

        ILegacyTaxRuleLinesRepository TaxLines { get; set; }

        ILegacyTaxRatesRepository TaxRates { get; set; }

        ILegacyTaxRoundingRepository TaxRounding { get; set; }

        bool IsStandardTaxRules();
    }
}
