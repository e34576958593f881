/*
 * Copies legacy invoice payments and invoice lines into the current data model for one
 * organisation. Each method loads the key translations of the legacy tables it refers to as
 * dictionaries keyed by legacy id. It then hands the legacy rows to migrateMissingRows with a
 * per-row delegate. That delegate resolves foreign keys, builds the new entity through the unit of
 * work, saves it, and returns the translation key holding the new id. Both delegates throw when a
 * required reference has no translation, so invoices, projects, stages, cost centres, disciplines,
 * staff and offices must have translations recorded before these run.
 */
using System;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin;
using Bralario.Infrastructure.Extensions;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Models.Legacy;
using Bralario.Models.Legacy;
using InvoiceLine = Bralario.Models.Legacy.InvoiceLine;


namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Migrates legacy invoice payments under the "invoicepayments" table name, linking each
        /// one to the new invoice found through the "invoices" translations.
        /// </summary>
        private void migrateInvoicePayments(AccountConnection connection, long organisationId)
        {
            var invoicePayments = _legacyUnitOfWork.InvoicePayments();
            // ToDictionary throws ArgumentException if two translations share a LegacyId, so
            // translations must be unique per legacy id for this organisation.
            var invoiceKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId).ToDictionary(x => x.LegacyId, x => x);
            // This cached list is reused by every row. It is a captured variable, so the reload
            // delegate below can replace it for later rows.
            var paymentTypes = _unitOfWork.PaymentTypes.All(organisationId).ToList();

            migrateMissingRows<Bralario.Models.Legacy.InvoicePayment>(invoicePayments, connection, "invoicepayments", delegate (Bralario.Models.Legacy.InvoicePayment item, KeyTranslation key)
            {
                // A payment whose invoice has no translation aborts with an exception carrying the
                // invoice number and the legacy invoice id.
                var invoiceKey = GetKeyTranslationFromDictionary(invoiceKeys, item.InvoiceId);

                if (invoiceKey == null)
                {
                    throw new Exception(string.Format("Invoice Payment: Invoice not found -> {0} > {1}", item.InvoiceNumber, item.InvoiceId));
                }

                // The payment type is chosen by exact, case-sensitive Description match against
                // PayBy, then the default type, then the first type in the list. For example,
                // PayBy "Cheque" with no such description but a default "EFT" type yields "EFT".
                var paymentType = paymentTypes.Where(p => p.Description == item.PayBy).FirstOrDefault();

                if (paymentType == null)
                {
                    paymentType = paymentTypes.Where(p => p.IsDefault == true).FirstOrDefault();

                    if (paymentType == null)
                    {
                        paymentType = paymentTypes.FirstOrDefault();
                    }
                }

                // After the fallbacks above, this only fires when the organisation has no payment
                // types at all.
                if (paymentType == null)
                {
                    throw new Exception(string.Format("Invoice Payment: PAYBY found -> {0} ({1}) > {2}",
                        item.InvoiceNumber,
                        item.AmountIncTax,
                        item.PayBy));
                }

                // Create receives the organisation and the new invoice id, and the delegate fills
                // in the amount, date, note and chosen payment type.
                var payment = _unitOfWork.InvoicePayments.Create(organisationId, invoiceKey.KeylongValue, delegate (Bralario.Models.InvoicePayment item2)
                {
                    item2.AmountIncTax = item.AmountIncTax;
                     // When the legacy payment has no date, its creation time is used as the
                     // payment date.
                     item2.Date = item.Date ?? item.CreatedUTC;
                    item2.Note = item.Note;
                    item2.PaymentType = paymentType;
                });

                // Audit fields are copied onto the returned entity after Create, so the new record
                // carries the legacy creation and update values.
                payment.CreatedDate = item.CreatedUTC;
                payment.CreatedBy = item.CreatedBy;
                payment.UpdatedDate = item.UpdatedUTC;
                payment.UpdatedBy = item.UpdatedBy;

                // The flag is raised only for this save and lowered straight after, so later saves
                // run with it off.
                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The new Id is read after SaveChanges and stored in the translation key, which is
                // what later lookups use for this legacy payment.
                key.KeylongValue = payment.Id;

                return key;
            }, delegate
            {
                // This reload delegate replaces the captured payment type list with a fresh query
                // each time migrateMissingRows calls it.
                paymentTypes = _unitOfWork.PaymentTypes.All(organisationId).ToList();
            }, false, true);
        }
        /// <summary>
        /// Migrates legacy invoice lines under the "invoicestages" table name. It creates one
        /// invoice stage per row, with translated stage, status, cost centre, discipline, staff,
        /// office, invoice and tax references.
        /// </summary>
        private void migrateInvoiceLine(AccountConnection connection, long organisationId)
        {
            var invoiceLines = _legacyUnitOfWork.InvoiceLines();
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var stageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var statusKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectstatus", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var invoiceKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var costCentreKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("costcenters", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var disciplineKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("disciplines", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToDictionary(x => x.LegacyId, x => x);
            var taxRuleKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("taxrules", organisationId).ToDictionary(x => x.LegacyId, x => x);
            // These are the tax rules of the new system, matched later either by Code or by the
            // translated tax rule id.
            var taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();

            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // AddressId.Value throws InvalidOperationException if the organisation has no address.
            // The address country decides which tax rule mapping is applied below.
            var address = _unitOfWork.Addresses.GetAddressById(organisationId, organisation.AddressId.Value);
            var orgCountry = address.Country;

            migrateMissingRows<InvoiceLine>(invoiceLines, connection, "invoicestages", delegate (InvoiceLine item, KeyTranslation key)
            {
                 // Some InvoiceStage (line) records refer to a TaxRuleId that doesn't exist for some customers.
                var taxRuleKey = GetKeyTranslationFromDictionary(taxRuleKeys, item.TaxRuleId);

                // The project translation is only checked for existence here; the created stage
                // takes no value from it.
                var projectKey = GetKeyTranslationFromDictionary(projectKeys, item.ProjectId);

                if (projectKey == null)
                {
                    throw new Exception(string.Format("Invoice Stage: Project not found -> {0} > {1}", item.InvoiceNumber, item.ProjectId));
                }

                // Project Status has changed between client using versions 4.5 and 5.2
                // Since the interface now displays two Boolean values called 'Is Open' & 'Is Completed' (ProjectStatus.Open/IsCompleted)...
                //   ... we're unsure how to translate customer's old project key, so we're skipping for now by providing a default project status.
                long statusId = default(long);
                // Without a translated status, the organisation's default status with the same
                // StatusTypeId is used. This query runs again for every such row.
                var statusKey = GetKeyTranslationFromDictionary(statusKeys, item.StatusId);

                if (statusKey == null)
                {
                    var status = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(x => x.StatusTypeId == item.StatusTypeId && x.IsDefault == true).FirstOrDefault();

                    if (status == null)
                    {
                        throw new Exception(string.Format("Invoice Stage: Status not found -> {0} > {1}", item.Name, item.StatusId));
                    }

                    statusId = status.Id;
                }
                else
                {
                    statusId = statusKey.KeylongValue;
                }

                var stageKey = GetKeyTranslationFromDictionary(stageKeys, item.StageId);

                if (stageKey == null)
                {
                    throw new Exception(string.Format("Invoice Stage: Stage not found -> {0} > {1}", item.InvoiceNumber, item.StageId));
                }

                var costCentreKey = GetKeyTranslationFromDictionary(costCentreKeys, item.CostCentreId);

                if (costCentreKey == null)
                {
                    throw new Exception(string.Format("Invoice Stage: Cost Centre not found -> {0} > {1}", item.InvoiceNumber, item.CostCentreId));
                }

                var disciplineKey = GetKeyTranslationFromDictionary(disciplineKeys, item.DisciplineId);

                if (disciplineKey == null)
                {
                    throw new Exception(string.Format("Invoice Stage: Discipline not found -> {0} > {1}", item.InvoiceNumber, item.DisciplineId));
                }

                var invoiceKey = GetKeyTranslationFromDictionary(invoiceKeys, item.InvoiceId);

                if (invoiceKey == null)
                {
                    throw new Exception(string.Format("Invoice Stage: Invoice not found -> {0} > {1}", item.InvoiceNumber, item.InvoiceId));
                }

                // Staff is resolved from ManagerId, or from ProjectManagerId when that has no
                // translation. The row fails only when both miss, and the error reports ManagerId.
                var staffKey = GetKeyTranslationFromDictionary(staffKeys, item.ManagerId);

                if (item.ManagerId == 1000000000)
                {
                    // missing unchanged staff member from export
                    staffKey = GetKeyTranslationFromDictionary(staffKeys, 1000000000);
                }

                if (staffKey == null)
                {
                    staffKey = GetKeyTranslationFromDictionary(staffKeys, item.ProjectManagerId);

                    if (staffKey == null)
                    {
                        throw new Exception(string.Format("Invoice Stage: Staff not found -> {0} > {1}", item.InvoiceNumber, item.ManagerId));
                    }
                }

                var officeKey = GetKeyTranslationFromDictionary(officeKeys, item.OfficeId);

                if (officeKey == null)
                {
                    throw new Exception(string.Format("Failed to lookup invoice line office {0}", item.OfficeId));
                }

                // Create is given the new invoice id and a delegate that fills in the stage. The
                // audit fields are set on the returned entity afterwards.
                var invoiceStage = _unitOfWork.InvoiceStages.Create(organisationId, invoiceKey.KeylongValue,
                    delegate (InvoiceStage invoiceStage2)
                    {
                        invoiceStage2.StageId = stageKey.KeylongValue;
                        invoiceStage2.InvoiceId = invoiceKey.KeylongValue;
                        // This office comes from the already migrated invoice, but the assignment
                        // at the end of the delegate replaces it with the translated office of the
                        // line.
                        invoiceStage2.OfficeId = _unitOfWork.Invoices.GetById(organisationId, invoiceKey.KeylongValue).OfficeId;
                        invoiceStage2.Name = (item.Name);
                        invoiceStage2.Phase = (item.Phase);
                        invoiceStage2.PhaseDescription = (item.PhaseDescription);
                        invoiceStage2.Sort = (item.Sort);
                        invoiceStage2.ManagerId = staffKey.KeylongValue;
                        invoiceStage2.StatusId = statusId;
                        // Legacy fee type ids are mapped case by case to new fee type values. An
                        // id outside these cases leaves FeeTypeId unassigned by this delegate.
                        switch (item.FeeTypeId)
                    {
                                case 1000000001: invoiceStage2.FeeTypeId = 50; break;
                                case 1000000002: invoiceStage2.FeeTypeId = 10; break;
                                case 1000000003: invoiceStage2.FeeTypeId = 20; break;
                                case 1000000004: invoiceStage2.FeeTypeId = 30; break;
                                case 1000000005: invoiceStage2.FeeTypeId = 50; break;
                                case 1000000006: invoiceStage2.FeeTypeId = 50; break;
                                case 1000000007: invoiceStage2.FeeTypeId = 40; break;
                                case 1000000008: invoiceStage2.FeeTypeId = 30; break;
                            }
                        invoiceStage2.CostCentreId = costCentreKey.KeylongValue;
                        invoiceStage2.DisciplineId = (disciplineKey.KeylongValue);
                        invoiceStage2.AgreedFee = item.AgreedFee;
                        // InvoicedPercent is assigned twice, and the later value from
                        // item.InvoicedPercent is the one kept. AmountInvoicedPercent keeps
                        // item.Percent.
                        invoiceStage2.InvoicedPercent = item.Percent;
                        invoiceStage2.AmountInvoicedPercent = item.Percent;
                        invoiceStage2.Cap = item.Cap;
                        invoiceStage2.Budget = item.Budget;
                        invoiceStage2.Residual = item.Residual;
                        invoiceStage2.PreviouslyInvoiced = item.PreviouslyInvoiced;
                        invoiceStage2.InvoicedPercent = item.InvoicedPercent;

                        // Tax rule selection depends on the organisation's country, and for other
                        // countries TaxRule is not set here. Every lookup uses FirstOrDefault, so
                        // a code absent from the organisation's tax rules leaves TaxRule null.
                        if (WellKnownConstants.CountryIsAustralia(orgCountry) || WellKnownConstants.CountryIsNewZealand(orgCountry))
                        {
                            // Two specific legacy ids map to the GST and FRE codes. Any other id
                            // uses the translated rule, and an untranslated rule falls back to
                            // FRE.
                            if (item.TaxRuleId == 10000000)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == "GST").FirstOrDefault();
                            }
                            else if (item.TaxRuleId == 10000200)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == "FRE").FirstOrDefault();
                            }
                            else if (taxRuleKey != null)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).FirstOrDefault();
                            }
                            else
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == "FRE").FirstOrDefault();
                            }
                        }
                        else if (WellKnownConstants.CountryIsUnitedKingdom(orgCountry))
                        {
                            // UK rows map specific legacy ids to codes from Strings or to "HMRC",
                            // then fall back to the translated rule. Unlike the branch above there
                            // is no final fallback, so an unmatched, untranslated id leaves
                            // TaxRule unset.
                            if (item.TaxRuleId == 100000000 || item.TaxRuleId == 10000000)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeGST).FirstOrDefault();
                            }
                            else if (item.TaxRuleId == 100000002 || item.TaxRuleId == 10000200)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeZero).FirstOrDefault();
                            }
                            else if (item.TaxRuleId == 100000004)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeFree).FirstOrDefault();
                            }
                            else if (item.TaxRuleId == 100000006)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Code == "HMRC"
                                    ).FirstOrDefault();
                            }
                            else if (taxRuleKey != null)
                            {
                                invoiceStage2.TaxRule = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).FirstOrDefault();
                            }
                        }

                        // Rows of type "I" store their totals directly, with tax as the
                        // difference; for example, 100 ex and 110 inc give 10 tax.
                        if (item.InvoiceType == "I")
                        {
                            invoiceStage2.TotalExTax = item.TotalExTax;
                            invoiceStage2.TotalIncTax = item.TotalIncTax;
                            invoiceStage2.TotalTax = (item.TotalIncTax - item.TotalExTax);
                        }
                        else
                        {
                            // Any other type is stored as a credit: its amounts go to the Credits
                            // fields and the Totals restart at zero.
                            invoiceStage2.TotalExTax = 0;
                            invoiceStage2.TotalIncTax = 0;
                            invoiceStage2.TotalTax = 0;

                            invoiceStage2.CreditsExTax = item.TotalExTax;
                            invoiceStage2.CreditsIncTax = item.TotalIncTax;
                            invoiceStage2.CreditsTax = (item.TotalIncTax - item.TotalExTax);

                            if (item.ParentInvoiceId != 0)
                            {
                                // For a credit tied to a parent invoice, the Totals become the sum
                                // of earlier legacy lines (lower Id) on the same stage that belong
                                // to the parent invoice or share its parent. For example, earlier
                                // lines of 100/110 and 50/55 give 150 ex, 165 inc and then 15 tax.
                                invoiceLines.Where(p => (p.InvoiceId == item.ParentInvoiceId || p.ParentInvoiceId == item.ParentInvoiceId)
                                    && p.Id < item.Id && p.StageId == item.StageId).ToList().ForEach(previousInvoiceStage =>
                                    {
                                        invoiceStage2.TotalExTax += previousInvoiceStage.TotalExTax;
                                        invoiceStage2.TotalIncTax += previousInvoiceStage.TotalIncTax;
                                    }
                                    );

                                invoiceStage2.TotalTax = invoiceStage2.TotalIncTax - invoiceStage2.TotalExTax;
                            }
                        }

                        // This final assignment decides the stored OfficeId.
                        invoiceStage2.OfficeId = officeKey.KeylongValue;
                    }
                    );

                // As with payments, the legacy audit values are copied after Create and saved with
                // timestamp updates suppressed.
                invoiceStage.CreatedDate = item.CreatedUTC;
                invoiceStage.CreatedBy = item.CreatedBy;
                invoiceStage.UpdatedDate = item.UpdatedUTC;
                invoiceStage.UpdatedBy = item.UpdatedBy;

                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The saved stage id becomes the translation recorded for this legacy line.
                key.KeylongValue = invoiceStage.Id;

                return key;
            }, delegate
            {
                // This reload delegate refreshes the captured tax rule list used by the lookups
                // above.
                taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();
            }, false, true);
        }
    }
}
