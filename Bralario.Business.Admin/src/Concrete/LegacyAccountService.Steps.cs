/*
 * Drives the migration of a legacy account into an organisation in named sections and supplies the
 * row loops that the section steps use. Migrate points the legacy unit of work at the account's
 * connection and runs one section, all of them, or one that chains to the next, saving after each.
 * Inside a section, migrateMissingRows copies only rows that have no key translation yet, so a
 * stopped run can be restarted, while migrateRows goes over every row. Both loops report progress
 * through updateStatus and reset the unit of work in batches, calling refresh so that callers can
 * reload what they hold.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// How many rows are migrated between two resets of the unit of work.
        /// </summary>
        private const int ROWS_PER_RESET = 30;

        /// <summary>
        /// The migration in the order its key translations need: each section only reads keys
        /// that an earlier section wrote. A section named "name-next" runs and then queues the
        /// section after it; a bare name runs alone; an empty section runs them all.
        /// </summary>
        private List<KeyValuePair<string, Action<AccountConnection, long>>> migrationSections()
        {
            // List order is run order: an empty section runs from index 0 to the end, and a -next
            // section queues the entry after it by index, so inserting an entry here changes both.
            return new List<KeyValuePair<string, Action<AccountConnection, long>>>
            {
                new KeyValuePair<string, Action<AccountConnection, long>>("config", (connection, organisationId) =>
                {
                    migrateCompany(connection, organisationId);
                    migrateCurrencies(connection, organisationId);
                    migrateProjectNumbers(connection, organisationId);
                    migrateInvoiceAndCreditNumbers(connection, organisationId);
                    // Runs only after the project, invoice and credit numbers above are migrated,
                    // just as upgradeRateGroups follows migrateRateGroups.
                    updateNumberingRules(organisationId);
                    migrateOffices(connection, organisationId);
                    migrateTaxRules(connection, organisationId);
                    migrateRates(connection, organisationId);
                    migrateOvertimeRates(connection, organisationId);
                    migrateRateGroups(connection, organisationId);
                    upgradeRateGroups(organisationId);
                    migrateCostCentres(connection, organisationId);
                    migrateDisciplines(connection, organisationId);
                    migrateExpenseTypes(connection, organisationId);
                    migrateInvoiceTerms(connection, organisationId);
                    migratePaymentTypes(connection, organisationId);
                    migrateSuccessFactors(connection, organisationId);
                    migrateReasonCodes(connection, organisationId);
                    migrateProjectTasks(connection, organisationId);
                    migrateOfficeStages(connection, organisationId);
                    migrateOfficeTasks(connection, organisationId);
                    migrateSalutations(connection, organisationId);
                    migrateCategories(connection, organisationId);
                    migrateContactStatus(connection, organisationId);
                    migrateProjectStatus(connection, organisationId);
                    migrateFinancialControls(connection, organisationId);
                    migrateDrawingRegisterPrefixes(connection, organisationId);
                    importReportsAndWordTemplates(connection, organisationId);
                }),
                new KeyValuePair<string, Action<AccountConnection, long>>("contacts", (connection, organisationId) =>
                {
                    migrateEmployees(connection, organisationId);
                    migrateUsers(connection, organisationId);
                    migrateContacts(connection, organisationId);
                    migratePersonnel(connection, organisationId);
                    migratePersonnelHistory(connection, organisationId);
                    migrateContactAudits(connection, organisationId);
                    migrateContactFolderTemplates(connection, organisationId);
                    migrateStaffFolderTemplates(connection, organisationId);
                    addSynergyAdmins(organisationId);
                }),
                new KeyValuePair<string, Action<AccountConnection, long>>("projects", (connection, organisationId) =>
                {
                    migrateProjects(connection, organisationId);
                    migratePhases(connection, organisationId);
                    migrateProjectDetails(connection, organisationId);
                    migrateTasks(connection, organisationId);
                    migrateWorkbreakdown(connection, organisationId);
                    migrateWorkbreakdownTemplates(connection, organisationId);
                    migrateProjectFolderTemplates(connection, organisationId);
                    migrateProjectContacts(connection, organisationId);
                    migrateProjectAudits(connection, organisationId);
                    migrateRateLines(connection, organisationId);
                    migrateBudget(connection, organisationId);
                    migrateForecast(connection, organisationId, connection.SubscriptionId);
                    updateForecastConfiguration(connection, organisationId);
                }),
                new KeyValuePair<string, Action<AccountConnection, long>>("financials", (connection, organisationId) =>
                {
                    // Two passes over invoices, first with the flag false and then true, and both
                    // come before lines, payments and the bill status update.
                    migrateInvoice(connection, organisationId, false);
                    migrateInvoice(connection, organisationId, true);
                    migrateInvoiceLine(connection, organisationId);
                    migrateInvoicePayments(connection, organisationId);
                    migrateBills(connection, organisationId);
                    migrateTransactions(connection, organisationId);
                    updateBillStatus(connection, organisationId);
                }),
                new KeyValuePair<string, Action<AccountConnection, long>>("documents", (connection, organisationId) =>
                {
                    migrateAttributes(connection, organisationId);
                    migrateNotes(connection, organisationId);
                    migrateReminders(connection, organisationId);
                    migrateTransmittals(connection, organisationId);
                }),
                new KeyValuePair<string, Action<AccountConnection, long>>("recalculate", (connection, organisationId) =>
                {
                    archiveProjects(connection, organisationId);
                    migrateProjectFinancials(connection, organisationId, false);
                })
            };
        }

        /// <summary>
        /// Runs the migration of the legacy account legacyId into the organisation. Returns true
        /// once the last section has run, false when a later section was queued instead.
        /// </summary>
        public bool Migrate(long subscriptionId, long organisationId, long legacyId, string multiOfficeIds, string section = "")
        {
            // A missing connection stops the migration before any status is written.
            AccountConnection connection = _legacyUnitOfWork.Accounts.GetConnectionString(legacyId);
            if (connection == null)
            {
                throw new Exception("Failed to connect to the legacy database");
            }
            // These ids are set on the connection because the row loops read OrganisationId and
            // SubscriptionId from it, not from the arguments.
            connection.SubscriptionId = subscriptionId;
            connection.OrganisationId = organisationId;
            connection.MultiOfficeIds = multiOfficeIds;
            _legacyUnitOfWork.SetConnection(connection);

            var sections = migrationSections();
            // Example: projects-next sets queueNext and leaves the name projects; a bare projects
            // leaves queueNext false; an empty section keeps the full range.
            bool queueNext = !string.IsNullOrEmpty(section) && section.EndsWith("-next");
            string name = queueNext ? section.Substring(0, section.Length - "-next".Length) : section;

            int first = 0;
            int last = sections.Count - 1;
            if (!string.IsNullOrEmpty(name))
            {
                first = sections.FindIndex(s => s.Key == name);
                // Names must match exactly, case included, and the message shows the section as it
                // was passed, suffix and all.
                if (first < 0)
                {
                    throw new Exception("Unknown migration section " + section);
                }
                last = first;
            }

            for (int i = first; i <= last; i++)
            {
                updateStatus(subscriptionId, "Migrating " + sections[i].Key + "...");
                sections[i].Value(connection, organisationId);
                // Saving after each section commits its work before the next section starts, so a
                // failure in a later section leaves the earlier ones stored.
                _unitOfWork.SaveChanges();
            }

            // Example: financials-next runs financials, queues documents-next and returns false
            // without writing Migrated, while recalculate-next has no successor and ends as
            // Migrated. A bare section name also ends as Migrated and returns true, even though
            // the later sections did not run.
            if (queueNext && last < sections.Count - 1)
            {
                ProcesssNextSection(subscriptionId, organisationId, sections[last + 1].Key + "-next");
                return false;
            }

            updateStatus(subscriptionId, "Migrated");
            return true;
        }

        /// <summary>
        /// Migrates every row that has no key translation for this table yet and records the new
        /// row's key. The unit of work is reset every ROWS_PER_RESET rows and after a failed row,
        /// and refresh then reloads what the caller keeps from it.
        /// </summary>
        private void migrateMissingRows<T>(IEnumerable<T> import, AccountConnection connection, string name, Func<T, KeyTranslation, KeyTranslation> process,
            Action refresh = null, bool supressTimestampUpdate = false, bool disableForeignKeys = false,
            bool errorOnCreateFailure = true, bool logErrors = true, bool suppressLogAttempt = false) where T : BaseLegacyModel
        {
            // The rows are materialised once so that their count can drive the percentage.
            List<T> rows = import.ToList();
            // These are the legacy ids already translated for this table and organisation; rows
            // with them are skipped, so a repeated run resumes where the last one stopped.
            var migrated = new HashSet<long>(_legacyUnitOfWork.KeyTransations.GetAllForTable(name, connection.OrganisationId).Select(k => k.LegacyId));
            int count = 0;
            int sinceReset = 0;
            decimal percent = -1;

            foreach (T row in rows)
            {
                // Counted before the skip, so the percentage reflects the position among all rows,
                // skipped ones included.
                count++;
                if (migrated.Contains(row.Id))
                {
                    continue;
                }

                // Cancellation is checked only for rows that will be processed, so a pass over
                // rows that are all migrated never checks it.
                checkForCancellation(connection);

                // Math.Round on a decimal rounds halves to even, so row 10 of 400 gives 2.5 and
                // reports 2. The status is written only when the rounded value changes, and
                // because percent starts at -1 the first processed row always reports.
                var newpercent = Math.Round((new decimal(100) * count) / rows.Count, 0);
                if (percent != newpercent)
                {
                    percent = newpercent;
                    updateStatus(connection.SubscriptionId, "Importing " + name + " " + percent.ToString("N") + "%");
                }

                if (!suppressLogAttempt)
                {
                    TraceLogger.LogTrace(string.Format("Migrating {0} {1}", name, row.Id));
                }

                // Pre-filled for process, which may fill it in and return it, return another key,
                // or return null to record nothing.
                KeyTranslation key = new KeyTranslation()
                {
                    LegacyId = row.Id,
                    Table = name,
                    OrganisationId = connection.OrganisationId
                };

                try
                {
                    if (supressTimestampUpdate)
                    {
                        // The flag is raised only around process and is lowered on both the
                        // success path and the failure path.
                        _unitOfWork.SuppressTimestampUpdate = true;
                    }
                    key = process(row, key);
                }
                catch (Exception ex)
                {
                    if (supressTimestampUpdate)
                    {
                        _unitOfWork.SuppressTimestampUpdate = false;
                    }
                    // After a failure the unit of work is reset and the batch counter restarted,
                    // and refresh runs even when the exception is rethrown below.
                    _unitOfWork.Reset();
                    sinceReset = 0;
                    refresh?.Invoke();

                    // When failures are tolerated, the row gets no key translation, so a later run
                    // tries it again.
                    if (errorOnCreateFailure)
                    {
                        throw new Exception(string.Format("Failed to migrate {0} {1}: {2}", name, row.Id, ex.Message), ex);
                    }
                    if (logErrors)
                    {
                        TraceLogger.LogError(string.Format("Failed to migrate {0} {1}: {2}", name, row.Id, ex.GetAllExceptionMessages()));
                    }
                    continue;
                }
                if (supressTimestampUpdate)
                {
                    _unitOfWork.SuppressTimestampUpdate = false;
                }

                // A null key records nothing for the row, yet the row still counts toward the
                // batch below.
                if (key != null)
                {
                    _legacyUnitOfWork.KeyTransations.Create(key);
                    migrated.Add(row.Id);
                }

                // Only processed rows count toward the batch, not skipped ones. Rows after the
                // last full batch stay pending until the next save, such as the one Migrate makes
                // after each section.
                if (++sinceReset >= ROWS_PER_RESET)
                {
                    _unitOfWork.SaveChanges();
                    _unitOfWork.Reset();
                    sinceReset = 0;
                    refresh?.Invoke();
                }
            }
        }

        /// <summary>
        /// Runs process on every row, resetting the unit of work every rowsPerReset rows and then
        /// calling refresh. An exception from process stops the pass.
        /// </summary>
        private void migrateRows<T>(IEnumerable<T> import, AccountConnection connection, string name, Action<T> process,
            Action refresh = null, bool supressTimestampUpdate = false, int rowsPerReset = ROWS_PER_RESET)
        {
            List<T> rows = import.ToList();
            int count = 0;
            decimal percent = -1;

            foreach (T row in rows)
            {
                checkForCancellation(connection);

                // Unlike in migrateMissingRows, no row is skipped, and this single counter drives
                // both the percentage and the batch test below.
                var newpercent = Math.Round((new decimal(100) * ++count) / rows.Count, 0);
                if (percent != newpercent)
                {
                    percent = newpercent;
                    updateStatus(connection.SubscriptionId, name + " " + percent.ToString("N") + "%");
                }

                if (supressTimestampUpdate)
                {
                    _unitOfWork.SuppressTimestampUpdate = true;
                }
                process(row);
                if (supressTimestampUpdate)
                {
                    _unitOfWork.SuppressTimestampUpdate = false;
                }

                // Example: 65 rows with rowsPerReset 30 save and reset after rows 30 and 60, and
                // the last 5 stay pending for the caller's save.
                if (count % rowsPerReset == 0)
                {
                    _unitOfWork.SaveChanges();
                    _unitOfWork.Reset();
                    refresh?.Invoke();
                }
            }
        }

        /// <summary>
        /// Writes the progress text straight to the subscription row, so tracked entities of the
        /// unit of work are neither saved nor discarded by it.
        /// </summary>
        private void updateStatus(long subscriptionId, string status)
        {
            // The {0} and {1} placeholders become SQL parameters, and the command runs at once
            // instead of waiting for SaveChanges.
            _unitOfWork.Database.ExecuteSqlCommand("UPDATE Subscriptions SET MigrationStatus = {0} WHERE Id = {1}", status, subscriptionId);
        }

        /// <summary>
        /// Where a demonstration admin is configured (DemoAdminEmail), adds that admin to the
        /// migrated organisation and obfuscates its staff records.
        /// </summary>
        private void setupDemoEnvironment(long subscriptionId, long organisationId)
        {
            string email = ConfigurationManager.AppSettings["DemoAdminEmail"];
            // Without DemoAdminEmail nothing happens; DemoAdminUserName may be absent and is
            // passed on as it was read.
            if (string.IsNullOrEmpty(email))
            {
                return;
            }

            addDemoAdmin(organisationId, email, ConfigurationManager.AppSettings["DemoAdminUserName"]);
            demonstrationRepository.ObfuscateStaffRecords(organisationId);
        }
    }
}
