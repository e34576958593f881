/*
 * Combines table-storage access with a legacy database connection in one unit of work. The
 * constructor stores the current user and creates most legacy repositories directly, while the
 * key-translation and budget-report repositories are registered in Initialize and fetched through
 * Resolve on each property read. ProjectNumbers, InvoiceNumbers, CreditNumbers and OvertimeRates
 * all query through the connection given to SetConnection, so it must be set before any of them is
 * called. Each of them turns office settings, parameter rows and prefix tables into NumberConfig
 * or Overtime lists.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete.Legacy
{
    public partial class LegacyUnitOfWork : TableStorageContext, ILegacyUnitOfWork
    {
        /// <summary>
        /// The base context is given the name "StorageConnectionString". The repositories assigned
        /// below are built with no arguments, unlike the two table-backed ones that Initialize
        /// registers.
        /// </summary>
        public LegacyUnitOfWork(ICurrentUser currentUser) : base("StorageConnectionString")
        {
            CurrentUser = currentUser;

            Company = new LegacyCompanyRepository();
            Accounts = new LegacyAccountsRepository();
            Categories = new LegacyCategoriesRepository();
            Contacts = new LegacyContactsRepository();
            Salutations = new LegacySalutationsRepository();
            Rates = new LegacyRatesRepository();
            ContactCategories = new LegacyContactCategoriesRepository();
            ProjectStatus = new LegacyProjectStatusRepository();
            Projects = new LegacyProjectsRepository();
            ProjectContacts = new LegacyProjectContactsRepository();
            FinancialHistory = new LegacyFinancialHistoryRepository();
            ContactStatus = new LegacyContactStatusRepository();
            Attributes = new LegacyAttributesRepository();
            Notes = new LegacyNotesRepository();
            Reminders = new LegacyRemindersRepository();
            Transmittals = new LegacyTransmittalRepository();
            Forecasts = new LegacyForecastRepository();
            TaxRules = new LegacyTaxRulesRepository();
            TaxLines = new LegacyTaxRuleLinesRepository();
            TaxRates = new LegacyTaxRatesRepository();
            TaxRounding = new LegacyTaxRoundingRepository();
        }

        /// <summary>
        /// Each registration names its table, says how to build the repository from the table
        /// object, and maps an entity to its key. Here the partition joins the organisation id with
        /// the legacy table name and the row part is the legacy id, so translations are grouped per
        /// organisation and table.
        /// </summary>
        protected override void Initialize()
        {
            Register<IKeyTranslationsRepository, KeyTranslation>("KeyTransations")
                .Repository(t => new KeyTranslationsRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId.ToString(), o.Table), o.LegacyId.ToString()));

            // Budget reports share one partition per organisation under the fixed segment
            // "budget", and BudgetId supplies the row part.
            Register<ILegacyBudgetReportsRepository, LegacyBudgetReport>("LegacyBudgetTranslations")
                .Repository(t => new LegacyBudgetReportsRepository(t))
                .MapKey(o => TableKey.ParseOrCreate(o.Id, PartitionKey.Combine(o.OrganisationId.ToString(), "budget"), o.BudgetId.ToString()));
        }

        /// <summary>
        /// Holds null until SetConnection runs. Every numbering and overtime method dereferences it
        /// without a check.
        /// </summary>
        private AccountConnection _connection;
        /// <summary>
        /// Replaces any earlier connection, so later queries go to the newly given database.
        /// </summary>
        public void SetConnection(AccountConnection connection)
        {
            _connection = connection;
        }

        public AccountConnection GetConnection()
        {
            return _connection;
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public ICurrentUser CurrentUser { get; private set; }
        public ILegacyAccountsRepository Accounts { get; set; }
        public ILegacyCategoriesRepository Categories { get; set; }
        public ILegacyContactsRepository Contacts { get; set; }
        public ILegacySalutationsRepository Salutations { get; set; }
        public ILegacyRatesRepository Rates { get; set; }
        public ILegacyContactCategoriesRepository ContactCategories { get; set; }
        /// <summary>
        /// Not cached in a field: each get calls Resolve for the type registered in Initialize.
        /// </summary>
        public IKeyTranslationsRepository KeyTransations
        {
            get
            {
                return Resolve<IKeyTranslationsRepository, KeyTranslation>();
            }
        }

        public ILegacyBudgetReportsRepository LegacyBudgetReport
        {
            get
            {
                return Resolve<ILegacyBudgetReportsRepository, LegacyBudgetReport>();
            }
        }

        public ILegacyProjectStatusRepository ProjectStatus { get; set; }
        public ILegacyProjectsRepository Projects { get; set; }
        public ILegacyProjectContactsRepository ProjectContacts { get; set; }
        public ILegacyFinancialHistoryRepository FinancialHistory { get; set; }
        public ILegacyContactStatusRepository ContactStatus { get; set; }
        public ILegacyCompanyRepository Company { get; set; }
        public ILegacyAttributesRepository Attributes { get; set; }
        public ILegacyNotesRepository Notes { get; set; }
        public ILegacyRemindersRepository Reminders { get; set; }

        public ILegacyForecastRepository Forecasts { get; set; }
        public ILegacyTaxRulesRepository TaxRules { get; set; }
        public ILegacyTaxRuleLinesRepository TaxLines { get; set; }
        public ILegacyTaxRatesRepository TaxRates { get; set; }
        public ILegacyTaxRoundingRepository TaxRounding { get; set; }

        /// <summary>
        /// Builds project number settings from the first office's default prefix counter, three
        /// parameters and the ProjectPrefix table. Every entry shares the one numberFormat worked
        /// out below.
        /// </summary>
        public List<NumberConfig> ProjectNumbers()
        {
            var data = new List<NumberConfig>();

            // These defaults stay in force for any setting whose row callback is not run.
            var defaultPrefix = 0l;
            var divider = "";
            var maxNumber = "9999";
            var fillZeros = true;

            _connection
                 .FirstRow($"select top 1 dPrefixCounter from {_connection.Slug}.offices WHERE offices.dCounter = {FirstOfficeId}",
                      row => defaultPrefix = row.IntValue("dPrefixCounter"));

            _connection.SynergyParameter("SYNERGY_SETTING_PROJECT_DIVIDER", row => divider = row.StringValue("dValue"));
            _connection.SynergyParameter("SYNERGY_SETTING_PROJECT_NUMBER_MAX", row => maxNumber = row.StringValue("dValue"));
            _connection.SynergyParameter("SYNERGY_SETTING_PROJECT_NUMBER_FILL_ZEROS", row => fillZeros = row.StringValue("dValue").ToLower() == "y");

            // Each "9" in the maximum becomes "0", so "9999" gives "0000". When zero filling is
            // off, the zeros become "#", giving "####". The last character is then cut off, giving
            // "###", and Suffix is called with "0".
            var numberFormat = maxNumber.Replace("9", "0")
                .When(() => !fillZeros, s => s.Replace("0", "#").Substring(0, s.Length - 1).Suffix("0", true));

            // A stored default counter of 0 or 1 adds the built-in year-based entry with Id 1.
            // When the counter is 1, a ProjectPrefix row with dCounter 1 is also marked default by
            // the comparison below.
            if (defaultPrefix == 1 || defaultPrefix == 0)
            {
                data.Add(new NumberConfig
                {
                    Id = 1,
                    Prefix = "- yyyy" + divider + " -",
                    IsDefault = true,
                    IsActive = true,
                    Format = numberFormat,
                });
            }

            _connection.ForEachRow($"select * from {_connection.Slug}.ProjectPrefix",
                 row =>
                 {
                     // Suffix gets the divider and a flag that is true only when the divider is
                     // non-empty and the prefix does not already end with it. With divider "-",
                     // the flag is true for "AB" and false for "AB-".
                     var prefix = row.StringValue("dPrefix");
                     data.Add(new NumberConfig
                     {
                         Id = row.LongValue("dCounter"),
                         Prefix = prefix.Suffix(
                             divider, (!string.IsNullOrEmpty(divider) && (!prefix.EndsWith(divider)))),
                         IsDefault = row.IntValue("dCounter") == defaultPrefix,
                         Format = numberFormat,
                         IsActive = row.BooleanValue("dActive"),
                     });
                 });

            return data;
        }

        /// <summary>
        /// Builds invoice number settings. The default entry comes first, followed by other office
        /// prefixes and prefixes already used on type 'I' invoices within the offices in
        /// MultiOfficeIds. Rows that match the default prefix are left out of both later queries.
        /// </summary>
        public List<NumberConfig> InvoiceNumbers()
        {
            var data = new List<NumberConfig>();

            // These literal values remain only if the office lookup's callback does not run.
            var defaultNumber = new NumberConfig
            {
                Id = 1,
                Prefix = "000",
                Format = "00000",
                StartFrom = 1,
                IsDefault = true,
                IsActive = true
            };

            _connection
                .FirstRow($"select top 1 dInvNoUseDefault, dInvNoPrefix, dInvNoStart from {_connection.Slug}.offices where dCounter = {FirstOfficeId}",
                    row =>
                    {
                        // The office's own prefix and start are used unless it is a real office
                        // (non-zero id) that has dInvNoUseDefault set. In that case the
                        // settings are read from office 0 instead.
                        if (FirstOfficeId != 0 && row.BooleanValue("dInvNoUseDefault"))
                        {
                            _connection
                                .FirstRow($"select top 1 dInvNoUseDefault, dInvNoPrefix, dInvNoStart from {_connection.Slug}.offices where dCounter = 0",
                                row2 =>
                                {
                                    defaultNumber.Prefix = row2.StringValue("dInvNoPrefix");
                                    defaultNumber.StartFrom = row2.IntValue("dInvNoStart");
                                });
                        }
                        else
                        {
                            defaultNumber.Prefix = row.StringValue("dInvNoPrefix");
                            defaultNumber.StartFrom = row.IntValue("dInvNoStart");
                        }
                    });

            // Added before the other entries so it keeps Id 1. The Count-based ids below then
            // start at 2 and go up by one per added row.
            data.Add(defaultNumber);

            // Single quotes are doubled so the prefix can sit inside the SQL string literal, for
            // example O'B becomes O''B. A null prefix is compared as an empty string.
            var escapedPrefix = (defaultNumber.Prefix ?? "").Replace("'", "''");

            // Only offices that do not use the default numbering contribute their own prefix here.
            _connection
                .ForEachRow($"select distinct dInvNoPrefix from {_connection.Slug}.offices where dCounter IN ({_connection.MultiOfficeIds}) and dInvNoPrefix !='{escapedPrefix}' and dInvNoUseDefault = 0",
                    row =>
                    {
                        var prefix = new NumberConfig
                        {
                            Id = data.Count + 1,
                            Prefix = row.StringValue("dInvNoPrefix"),
                            Format = "00000",
                            StartFrom = 1,
                            IsDefault = false,
                            IsActive = true
                        };

                        data.Add(prefix);
                    });

            // Picks up prefixes that appear on existing invoices of projects in the listed
            // offices, even when no office has that prefix configured.
            _connection
                .ForEachRow($"select distinct Invoices.dPrefix from {_connection.Slug}.invoices INNER JOIN {_connection.Slug}.Projects ON invoices.dProjectCounter = projects.dCounter and projects.dOfficeCounter IN ({_connection.MultiOfficeIds}) where Invoices.dInvoiceType = 'I' and Invoices.dPrefix !='{escapedPrefix}'",
                    row =>
                    {
                        var prefix = new NumberConfig
                        {
                            Id = data.Count + 1,
                            Prefix = row.StringValue("dPrefix"),
                            Format = "00000",
                            StartFrom = 1,
                            IsDefault = false,
                            IsActive = true
                        };

                        data.Add(prefix);
                    });

            return data;
        }

        /// <summary>
        /// Follows the same steps as InvoiceNumbers but uses the credit-note columns and has no
        /// invoice-history query. Its default entry starts with Id 2 and prefix "C00".
        /// </summary>
        public List<NumberConfig> CreditNumbers()
        {
            var data = new List<NumberConfig>();

            var defaultNumber = new NumberConfig
            {
                Id = 2,
                Prefix = "C00",
                Format = "00000",
                StartFrom = 1
            };

            _connection
                .FirstRow($"select top 1 dCreditNoUseDefault, dCreditNoPrefix, dCreditNoStart from {_connection.Slug}.offices where dCounter = {FirstOfficeId}",
                    row =>
                    {
                        // The same choice as for invoices applies: a real office flagged to use
                        // defaults takes prefix and start from office 0. Otherwise it uses its own
                        // values.
                        if (FirstOfficeId != 0 && row.BooleanValue("dCreditNoUseDefault"))
                        {
                            _connection
                                .FirstRow($"select top 1 dCreditNoUseDefault, dCreditNoPrefix, dCreditNoStart from {_connection.Slug}.offices where dCounter = 0",
                                row2 =>
                                {
                                    defaultNumber.Prefix = row2.StringValue("dCreditNoPrefix");
                                    defaultNumber.StartFrom = row2.IntValue("dCreditNoStart");
                                });
                        }
                        else
                        {
                            defaultNumber.Prefix = row.StringValue("dCreditNoPrefix");
                            defaultNumber.StartFrom = row.IntValue("dCreditNoStart");
                        }
                    });

            data.Add(defaultNumber);

            // Quotes are doubled for the SQL literal, as in InvoiceNumbers.
            var escapedPrefix = (defaultNumber.Prefix ?? "").Replace("'", "''");

            _connection
                .ForEachRow($"select distinct dCreditNoPrefix from {_connection.Slug}.offices where dCounter IN ({_connection.MultiOfficeIds}) and dCreditNoPrefix !='{escapedPrefix}' and dCreditNoUseDefault = 0",
                    row =>
                    {
                        // Ids are Count plus 2, so with only the default present the first extra
                        // prefix gets 3 and the next gets 4.
                        var prefix = new NumberConfig
                        {
                            Id = data.Count + 2,
                            Prefix = row.StringValue("dCreditNoPrefix"),
                            Format = "00000",
                            StartFrom = 1,
                            IsDefault = false,
                            IsActive = true
                        };

                        data.Add(prefix);
                    });

            return data;
        }
        /// <summary>
        /// Reads every ComboOT row into an Overtime. The list passed to Tee is the one the row
        /// callback fills.
        /// </summary>
        public List<Overtime> OvertimeRates()
        {
            return new List<Overtime>().Tee(list => _connection
                .ForEachRow($"select * from {_connection.Slug}.ComboOT",
                 row =>
                 {
                     var otCounter = row.LongValue("dCounter");
                     // Any row other than dCounter 100000000 with a null dOTCost throws from
                     // inside the row callback, naming the counter. The row with counter 100000000
                     // may have a null cost and is still read through DecimalValue.
                     if (otCounter != 100000000 && row.IsNull("dOTCost"))
                     {
                         throw new Exception($"Cost Factor not set for Overtime Rate: {otCounter}");
                     }

                     list.Add(new Overtime
                     {
                         Id = otCounter,
                         Cost = row.DecimalValue("dOTCost"),
                         Rate = row.DecimalValue("dOTRate"),
                         IsActive = row.BooleanValue("dActive"),
                         Name = row.StringValue("dDescription"),
                     });
                 }));
        }
    }
}
