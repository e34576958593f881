/*
 * Copies one organisation's legacy setup data into the current model: invoice terms, payment
 * types, success factors, reason codes, timesheet tasks, office stages, tax rules and office
 * tasks. Each method reads legacy rows and passes them to migrateMissingRows with a table name and
 * a delegate. The delegate builds the new entity, saves it and stores the saved Id in the
 * KeyTranslation it returns. Several methods then promote the first active row to default when
 * none is marked. Office tasks resolve their stage through translations stored under
 * "officestages", so migrateOfficeStages must run first for the same organisation.
 */
using System;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Models.Legacy;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Business.Admin.Concrete {
    public partial class LegacyAccountService : ILegacyAccountService {

        /// <summary>
        /// Each legacy payment term becomes an InvoiceTerm, with the legacy integer value as the
        /// number of days in the term.
        /// </summary>
        private void migrateInvoiceTerms(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import payment terms.
            var importPaymentTypes = this._legacyUnitOfWork.PaymentTerms();

            // The delegate is called once per row that migrateMissingRows hands it. SaveChanges
            // runs before item1.Id is read, so the translation records the Id of the stored row.
            this.migrateMissingRows<Item>(
                importPaymentTypes,
                connection,
                "invoiceterms",
                delegate (Item item, KeyTranslation key) {
                    // Any item whose IntValue is exactly 30 is marked default, so several rows can
                    // end up as defaults and none may.
                    Bralario.Models.InvoiceTerm invoiceTerm = (
                        new Bralario.Models.InvoiceTerm {
                            OrganisationId = organisationId,
                            Description = item.Description,
                            IsActive = item.IsActive,
                            Term = item.IntValue,
                            IsDefault = item.IntValue == 30L
                        }
                    );
                    Bralario.Models.InvoiceTerm item1 = this._unitOfWork.InvoiceTerms.Create(invoiceTerm);
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = item1.Id;

                    return key;
                });

            // Make sure a default invoice term is set.
            if (this._unitOfWork.InvoiceTerms.All(organisationId).Where(c => c.IsDefault).FirstOrDefault() == null) {
                // If no imported or existing term is default, the first active term is promoted.
                // If there are no active terms, the organisation is left without a default.
                Bralario.Models.InvoiceTerm invoiceTerm = this._unitOfWork.InvoiceTerms.All(organisationId).Where(c => c.IsActive).FirstOrDefault();
                if (invoiceTerm != null) {
                    invoiceTerm.IsDefault = true;
                    this._unitOfWork.InvoiceTerms.Update(invoiceTerm);
                }
            }
        }

        /// <summary>
        /// Legacy payment types become PaymentType rows. Unlike invoice terms, Create here also
        /// takes the organisation Id.
        /// </summary>
        private void migratePaymentTypes(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import payment types.
            var importPaymentTypes = this._legacyUnitOfWork.PaymentTypes();

            this.migrateMissingRows<Item>(
                importPaymentTypes,
                connection,
                "paymenttypes",
                delegate (Item item, KeyTranslation key) {
                    // The default is chosen by an exact, case-sensitive match on the description
                    // "Direct Transfer". Any other spelling leaves it to the fallback below.
                    Bralario.Models.PaymentType paymentType = (
                        new Bralario.Models.PaymentType {
                            OrganisationId = organisationId,
                            Description = item.Description,
                            IsActive = item.IsActive,
                            IsDefault = item.Description == "Direct Transfer"
                        }
                    );
                    Bralario.Models.PaymentType item1 = this._unitOfWork.PaymentTypes.Create(organisationId, paymentType);
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = item1.Id;

                    return key;
                });

            // Make sure a default payment type is set.
            if (this._unitOfWork.PaymentTypes.All(organisationId).Where(c => c.IsDefault).FirstOrDefault() == null) {
                // This fallback mirrors the invoice terms case: the first active payment type
                // becomes default only when none is set.
                Bralario.Models.PaymentType paymentType = this._unitOfWork.PaymentTypes.All(organisationId).Where(c => c.IsActive).FirstOrDefault();
                if (paymentType != null) {
                    paymentType.IsDefault = true;
                    this._unitOfWork.PaymentTypes.Update(paymentType);
                }
            }
        }

        /// <summary>
        /// Success factors keep both legacy numbers: IntValue goes to Factor and DecimalValue to
        /// Decimal. No default is enforced for them.
        /// </summary>
        private void migrateSuccessFactors(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import success factors
            var importSuccessFactors = this._legacyUnitOfWork.SuccessFactors();

            this.migrateMissingRows<Item>(
                importSuccessFactors,
                connection,
                "successfactors",
                delegate (Item item, KeyTranslation key) {
                    Bralario.Models.ProposalSuccessFactor proposalFactor = (
                        new Bralario.Models.ProposalSuccessFactor {
                            OrganisationId = organisationId,
                            Description = item.Description,
                            IsActive = item.IsActive,
                            Factor = item.IntValue,
                            Decimal = item.DecimalValue
                        }
                    );
                    Bralario.Models.ProposalSuccessFactor item1 = this._unitOfWork.ProposalSuccessFactors.Create(proposalFactor);
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = item1.Id;

                    return key;
                });
        }

        /// <summary>
        /// Reason codes either come from the legacy data or, when there are none, from the standard
        /// onboarded set.
        /// </summary>
        private void migrateReasonCodes(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import reason codes
            var importReasonCodes = this._legacyUnitOfWork.ReasonCodes();

            // With zero legacy rows, the standard codes are onboarded and saved, and the method
            // returns early. This skips translation and the default check below.
            if (importReasonCodes.Count == 0) {
                this._unitOfWork.ReasonCodes.Onboard(organisationId);
                this._unitOfWork.SaveChanges();
                return;
            }

            this.migrateMissingRows<Item>(
                importReasonCodes,
                connection,
                "reasoncodes",
                delegate (Item item, KeyTranslation key) {
                    // The code "ADMN" makes a row default. The comparison is exact, so other
                    // casing does not match.
                    Bralario.Models.ReasonCode reasonCode = (
                        new Bralario.Models.ReasonCode {
                            OrganisationId = organisationId,
                            Description = item.Description,
                            IsActive = item.IsActive,
                            Code = item.Code,
                            IsDefault = item.Code == "ADMN"
                        }
                    );
                    Bralario.Models.ReasonCode item1 = this._unitOfWork.ReasonCodes.Create(reasonCode);
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = item1.Id;

                    return key;
                });

            // Make sure a default reason code is set.
            if (this._unitOfWork.ReasonCodes.GetAll(organisationId).Where(c => c.IsDefault).FirstOrDefault() == null) {
                // The default fallback is the same as for the other lookups: the first active
                // reason code is promoted when none is default.
                Bralario.Models.ReasonCode t = this._unitOfWork.ReasonCodes.GetAll(organisationId).Where(c => c.IsActive).FirstOrDefault();
                if (t != null) {
                    t.IsDefault = true;
                    this._unitOfWork.ReasonCodes.Update(t);
                }
            }
        }

        /// <summary>
        /// Legacy project tasks become TimesheetTasks. Description maps to Name and BoolValue
        /// decides whether time on the task counts as utilised. The translation table name here is
        /// "projecttask".
        /// </summary>
        private void migrateProjectTasks(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import project tasks
            var importProjectTasks = this._legacyUnitOfWork.ProjectTasks();

            this.migrateMissingRows<Item>(
                importProjectTasks,
                connection,
                "projecttask",
                delegate (Item item, KeyTranslation key) {
                    Bralario.Models.TimesheetTask task = (
                        new Bralario.Models.TimesheetTask {
                            OrganisationId = organisationId,
                            Name = item.Description,
                            IsActive = item.IsActive,
                            IsUtilised = item.BoolValue
                        }
                    );
                    Bralario.Models.TimesheetTask item1 = this._unitOfWork.TimesheetTasks.Create(task);
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = item1.Id;

                    return key;
                });
        }

        /// <summary>
        /// Legacy office stages become Stage rows under the organisation's office project, in the
        /// order migrateMissingRows supplies them.
        /// </summary>
        private void migrateOfficeStages(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import office stages
            var importOfficeStages = this._legacyUnitOfWork.OfficeStages();

            // Both counters are captured by the delegate and persist across calls. The first stage
            // gets Position 1 and Sort 20, the second 2 and 30, the third 3 and 40.
            int sort = 20;
            int stagePosition = 1;
            this.migrateMissingRows<Item>(
                importOfficeStages,
                connection,
                "officestages",
                delegate (Item item, KeyTranslation key) {
                    // The office project is looked up again for every row. A missing office
                    // project throws and stops the migration at that row.
                    Project officeProject = this._unitOfWork.Projects.GetOffice(organisationId);
                    if (officeProject == null) {
                        throw new Exception("Failed to find the office project");
                    }

                    // The stage joins the first phase of the office project; this is null if the
                    // project has no phases.
                    Phase phase = this._unitOfWork.Phases.AllforProject(organisationId, officeProject.Id).FirstOrDefault();
                    // The status must be the organisation's default status with StatusTypeId 20.
                    // SetStatus below reads its fields, as the initialiser reads fee.Id and
                    // tax.Id, so each of these lookups must find a row.
                    ProjectStatus status = this._unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(s => s.StatusTypeId == 20L && s.IsDefault == true).FirstOrDefault();
                    FeeType fee = this._unitOfWork.FeeTypes.GetNonBilledFeeType();
                    TaxRule tax = this._unitOfWork.TaxRules.GetDefault(organisationId);
                    Stage stage = this._unitOfWork.Stages.Create(organisationId, delegate (Stage s) {
                        s.Phase = phase;
                        s.Name = item.Name;
                        s.Project = officeProject;
                        s.OfficeId = officeProject.OfficeId;
                        s.Note = "";
                        s.Total = Decimal.Zero;
                        s.ContractAmount = Decimal.Zero;
                        s.ContractPercent = Decimal.Zero;
                        s.CapValue = Decimal.Zero;
                        s.FeeTypeId = fee.Id;
                        s.TaxRuleId = tax.Id;
                        s.SetStatus(status.Id, status.StatusTypeId);
                        s.SpecificTasksOnly = true;
                        s.Position = stagePosition;
                        // Only a stage whose name equals the localised Strings.Leave text is
                        // flagged as leave and excluded from utilisation by default.
                        s.DefaultExcludeFromUtilisation = s.Name == Strings.Leave;
                        s.DefaultIsUtilised = false;
                        s.IsActive = item.IsActive;
                        s.Sort = sort;
                        s.IsLeave = s.Name == Strings.Leave;
                    });

                    // The counters advance only after Create returns, so a failed row does not use
                    // up a position.
                    stagePosition++;
                    sort += 10;

                    // Saving here assigns stage.Id before it is written into the translation.
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = stage.Id;

                    return key;
                });
        }

        /// <summary>
        /// Migrate tax rules.
        /// </summary>
        private void migrateTaxRules(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // All four legacy tax tables are loaded once up front. The delegate then matches
            // roundings, lines and rates in memory.
            var importTaxRules = this._legacyUnitOfWork.TaxRules.FindAll(connection);
            var importTaxLines = this._legacyUnitOfWork.TaxLines.FindAll(connection);
            var importTaxRates = this._legacyUnitOfWork.TaxRates.FindAll(connection);
            var importTaxRoundings = this._legacyUnitOfWork.TaxRounding.FindAll(connection);

            // Onboard Tax Rules if existing setup is different from legacy setup
            var countryCode = this._unitOfWork.Organisations.GetById(organisationId).Address.Country;

            // A country is required because the default tax rules onboarded below depend on it.
            if (string.IsNullOrEmpty(countryCode)) {
                throw new Exception("Organisation country not set");
            }

            //Check if tax rules for org and legacy are the same
            var previousTaxRules = this._unitOfWork.TaxRules.GetAll(organisationId);
            var previousTaxLines = this._unitOfWork.TaxLines.All(organisationId);
            // Only counts are compared. For example, 3 legacy rules and 5 lines against 3 existing
            // rules and 5 lines returns immediately, even if the contents differ.
            if (importTaxRules.Count() == previousTaxRules.Count() &&
                importTaxLines.Count() == previousTaxLines.Count()) {
                return;
            }

            // Country defaults are onboarded and saved before the standard-rules check. An account
            // with standard rules therefore still receives them, and the method then stops.
            this._unitOfWork.TaxRules.Onboard(organisationId, countryCode);
            if (WellKnownConstants.CountryIsUnitedKingdom(countryCode)) {
                this._unitOfWork.TaxRules.OnboardMigrationsFromUnitedKingdom(organisationId);
            }

            this._unitOfWork.SaveChanges();

            // Don't migrate if the accounts tax rules are standard!
            if (this._legacyUnitOfWork.IsStandardTaxRules()) {
                return;
            }

            // Two fixed legacy rule Ids are left out of the copy.
            var migratingImportTaxRules = importTaxRules.Where(a => a.Id != 10000000L && a.Id != 10000200L).ToList();

            this.migrateMissingRows<Bralario.Models.Legacy.TaxRule>(
                migratingImportTaxRules,
                connection,
                "taxrules",
                delegate (Bralario.Models.Legacy.TaxRule item, KeyTranslation key) {
                    // Each rule's rounding settings come from the legacy rounding row whose Id
                    // equals its RoundingCounter. That row must exist, because its fields are read
                    // without a null check.
                    var taxRounding = importTaxRoundings.Where(a => a.Id == item.RoundingCounter).FirstOrDefault();

                    Bralario.Models.TaxRule taxRule = (
                        new Bralario.Models.TaxRule {
                            OrganisationId = organisationId,
                            Code = item.Code,
                            Description = item.Description,
                            IsActive = item.Active,
                            RoundingAbove = taxRounding.RoundingAbove,
                            RoundingBelow = taxRounding.RoundingBelow,
                            RoundingPrecision = taxRounding.RoundingPrecision,
                            RoundingUnit = taxRounding.RoundingUnit
                        }
                    );

                    // The rule is saved first so taxRule.Id exists for the tax lines created
                    // below.
                    taxRule = this._unitOfWork.TaxRules.Create(organisationId, taxRule);
                    this._unitOfWork.SaveChanges();

                    // Each legacy line of this rule becomes one TaxLine. The line contributes
                    // Sequence and PreSubTotal, and its linked rate supplies code, dates, limits,
                    // method and rate.
                    foreach (var legacyTaxLine in importTaxLines.Where(a => a.TaxRuleId == item.Id).ToList()) {

                        var taxRate = importTaxRates.FirstOrDefault(a => a.Id == legacyTaxLine.TaxRateId);

                        if (taxRate == null) {
                            // A line pointing at a missing rate stops the whole migration, and the
                            // message includes both the line Id and the rate Id.
                            throw new Exception(string.Format("Tax line id {0} has invalid tax rate id {1}", legacyTaxLine.Id, legacyTaxLine.TaxRateId));
                        }

                        // A missing start date becomes DateTime.MinValue, which makes the line
                        // effective from the earliest date. Sequence and Method are stored as
                        // long.
                        var taxLine = new Bralario.Models.TaxLine {
                            OrganisationId = organisationId,
                            Code = taxRate.Code,
                            Description = taxRate.Description,
                            From = taxRate.From ?? DateTime.MinValue,
                            To = taxRate.To,
                            IsActive = taxRate.Active,
                            Max = taxRate.Max,
                            Method = (long)taxRate.Method,
                            Min = taxRate.Min,
                            PreSubTotal = legacyTaxLine.PreSubTotal,
                            Rate = taxRate.Rate,
                            Sequence = (long)legacyTaxLine.Sequence,
                            TaxRuleId = taxRule.Id
                        };

                        taxLine = this._unitOfWork.TaxLines.Create(organisationId, taxLine);
                        this._unitOfWork.SaveChanges();
                    }

                    // The translation points at the new rule, not at its lines.
                    key.KeylongValue = taxRule.Id;

                    return key;
                });
        }

        /// <summary>
        /// Legacy office tasks become Task rows under the office stages created by
        /// migrateOfficeStages.
        /// </summary>
        private void migrateOfficeTasks(Bralario.Models.Legacy.AccountConnection connection, long organisationId) {
            // Get the import office tasks
            var importOfficeTasks = this._legacyUnitOfWork.OfficeTasks();

            // Get the office stage keytranslations
            var keys = this._legacyUnitOfWork.KeyTransations.GetAllForTable("officestages", organisationId).ToList();

            // These counters work like the stage counters: they are shared across delegate calls,
            // so tasks get positions 1, 2, 3 and sorts 20, 30, 40 in processing order.
            int sort = 20;
            int position = 1;
            this.migrateMissingRows<Item>(
                importOfficeTasks,
                connection,
                "officetasks",
                delegate (Item item, KeyTranslation key) {
                    Project officeProject = this._unitOfWork.Projects.GetOffice(organisationId);

                    // The legacy task's IntValue holds its legacy stage Id, which is resolved
                    // through the office stage translations loaded before the loop.
                    var k = keys.Where(s => s.LegacyId == item.IntValue).FirstOrDefault();
                    if (k == null) {
                        // A task whose stage was never translated stops the migration.
                        throw new Exception(string.Format("Office stage not found {0}", item.IntValue));
                    }

                    // A translation whose stored stage Id no longer resolves also stops the
                    // migration.
                    var stage = this._unitOfWork.Stages.GetById(organisationId, k.KeylongValue);
                    if (stage == null) {
                        throw new Exception(string.Format("Stage not found {0}", k.KeylongValue));
                    }

                    Bralario.Models.Task task = this._unitOfWork.Tasks.Create(organisationId, stage, delegate (Bralario.Models.Task t) {
                        t.Stage = stage;
                        t.Project = officeProject;
                        t.OfficeId = officeProject.OfficeId;
                        t.Name = item.Description;
                        t.Note = "";
                        t.Position = position;
                        t.Sort = sort;
                        t.IsUtilised = false;
                        t.IsActive = item.IsActive;
                    });

                    // The counters advance only after the task has been created.
                    position++;
                    sort += 10;

                    // SaveChanges assigns task.Id before it goes into the translation.
                    this._unitOfWork.SaveChanges();

                    key.KeylongValue = task.Id;

                    return key;
                });

            // Update workbreakdown
            var o = this._unitOfWork.Projects.GetOffice(organisationId);
            // Once all tasks exist, positions across the office project's work breakdown are
            // recalculated and saved. The office project must exist here, because o.Id is read
            // without a null check.
            this._unitOfWork.WorkBreakdown.UpdatePositions(organisationId, o.Id, true);
            this._unitOfWork.SaveChanges();
        }
    }
}
