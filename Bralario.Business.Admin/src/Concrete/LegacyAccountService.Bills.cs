/*
 * Copies one organisation's legacy bills and bill lines into the current store, then locks open
 * bills whose item units are fully covered by transactions. migrateBills loads the key-translation
 * lists and tax rules once, then, per legacy bill, resolves contact, tax rule and expense type
 * ids, recomputes line totals with the tax-rule calculator and re-maps tax rules when the totals
 * disagree with the legacy bill. It saves the bill before creating its lines, because each line
 * needs the saved bill id. Each translation key handed in by migrateMissingRows is given the new
 * id it maps to. updateBillStatus works on saved bills, comparing two per-bill unit totals loaded
 * up front.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Blob;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Admin.Concrete.Legacy;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Migrates each legacy bill not yet copied, together with its lines, for the given
        /// organisation; the callback returns the key object after filling in the id of the new
        /// bill.
        /// </summary>
        private void migrateBills(AccountConnection connection, long organisationId)
        {
            var bills = _legacyUnitOfWork.Bills();
            // Translation lists pair a LegacyId with the new id in KeylongValue; loading them once
            // keeps every later lookup in memory.
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();
            var expenseTypeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("expensetypes", organisationId).ToList();
            var taxRuleKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("taxrules", organisationId).ToList();
            var taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();

            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            // The organisation must have an address: a null AddressId makes .Value throw before
            // any bill is read.
            var address = _unitOfWork.Addresses.GetAddressById(organisationId, organisation.AddressId.Value);
            var country = address.Country;

            // Stays 0 when the organisation has no expense types; otherwise it takes the id of the
            // first one returned.
            var defaultExpenseTypeId = (long)0;
            _unitOfWork.ExpenseTypes.GetAll(organisationId).IfFirstExistsThen(e => defaultExpenseTypeId = e.Id);

            migrateMissingRows(bills, connection, "bills", (item, key) =>
            {
                // Organisation defaults are fetched again for every bill, inside the callback.
                var tax = _unitOfWork.TaxRules.GetDefault(organisationId);
                var costCenter = _unitOfWork.CostCentres.GetDefault(organisationId);
                var discipline = _unitOfWork.Disciplines.GetDefault(organisationId);
                var contact = contactKeys.Where(b => b.LegacyId == item.ContactId).FirstOrDefault();

                // A bill whose contact has no translation stops with an exception naming both
                // legacy ids, before anything is created for it.
                if (contact == null)
                {
                    throw new Exception(String.Format("Bill: Contact {0} not found on bill {1}", item.ContactId, item.Id));
                }

                item.Lines.ForEach(l =>
                {
                    var taxRuleKey = taxRuleKeys.Where(x => x.LegacyId == l.TaxRuleId).FirstOrDefault();

                    // Tax rule resolution order is fixed legacy ids first, then the translated
                    // key, then the organisation default with a trace entry, else an exception.
                    // FirstOrDefault yields 0 when no rule with the wanted code exists. For a
                    // country outside these branches nothing runs, and NewTaxRuleId keeps whatever
                    // value it already had.
                    if (WellKnownConstants.CountryIsAustralia(country) || WellKnownConstants.CountryIsNewZealand(country))
                    {
                        if (l.TaxRuleId == 10000000)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == "GST").Select(s => s.Id).FirstOrDefault();
                        }
                        else if (l.TaxRuleId == 10000200)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == "FRE").Select(s => s.Id).FirstOrDefault();
                        }
                        else if (taxRuleKey != null)
                        {
                            // Filtering by Id means a translated id absent from taxRules gives 0
                            // rather than the translated value.
                            l.NewTaxRuleId = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).Select(x => x.Id).FirstOrDefault();
                        }
                        else if (tax != null)
                        {
                            TraceLogger.LogTrace(String.Format("Bill migration missing TaxRuleId, so assigning default tax rule: {0} to bill id {1} tax rule key is {2} additional info: InvoiceNumber {3} Note: {4}", tax.Id, item.Id, taxRuleKey, item.InvoiceNumber, item.Note));
                            l.NewTaxRuleId = tax.Id;
                        }
                        else
                        {
                            throw new Exception(String.Format("Bill: Tax rule {0} not found on bill {1}, and no default tax against organisation", l.TaxRuleId, item.Id));
                        }
                    }
                    else if (WellKnownConstants.CountryIsUnitedKingdom(country))
                    {
                        if (l.TaxRuleId == 100000000 || l.TaxRuleId == 10000000)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == Strings.TaxCodeGST).Select(s => s.Id).FirstOrDefault();
                        }
                        else if (l.TaxRuleId == 100000002 || l.TaxRuleId == 10000200)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == Strings.TaxCodeZero).Select(s => s.Id).FirstOrDefault();
                        }
                        else if (l.TaxRuleId == 100000004)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == Strings.TaxCodeFree).Select(s => s.Id).FirstOrDefault();
                        }
                        else if (l.TaxRuleId == 100000006)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == "HMRC").Select(s => s.Id).FirstOrDefault();
                        }
                        else if (taxRuleKey != null)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).Select(x => x.Id).FirstOrDefault();
                        }
                        else if (tax != null)
                        {
                            TraceLogger.LogTrace(String.Format("Bill migration missing TaxRuleId, so assigning default tax rule: {0} to bill id {1} tax rule key is {2} additional info: InvoiceNumber {3} Note: {4}", tax.Id, item.Id, taxRuleKey, item.InvoiceNumber, item.Note));
                            l.NewTaxRuleId = tax.Id;
                        }
                        else
                        {
                            throw new Exception(String.Format("Bill: Tax rule {0} not found on bill {1}", l.TaxRuleId, item.Id));
                        }

                    }

                    // Line totals are rebuilt from units, e.g. 3 units at 12.50 give a TotalExTax
                    // of 37.50, before tax is applied.
                    l.TotalExTax = l.Units * l.UnitValueExTax;
                    // Tax is worked out for the bill date, or for the current time when the legacy
                    // bill has no date.
                    var value = _unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, l.NewTaxRuleId, item.Date ?? DateTime.Now, l.TotalExTax);
                    l.TotalIncTax = value.ValueIncTax;
                    l.TotalTax = value.ValueTax;

                    // An expense type of 0, or one with no translation, falls back to
                    // defaultExpenseTypeId, which may itself be 0.
                    if (l.ExpenseTypeId == 0)
                    {
                        l.NewExpenseTypeId = defaultExpenseTypeId;
                    }
                    else
                    {
                        var expenseTypeKey = expenseTypeKeys.Where(b => b.LegacyId == l.ExpenseTypeId).FirstOrDefault();

                        l.NewExpenseTypeId = expenseTypeKey == null ? defaultExpenseTypeId : expenseTypeKey.KeylongValue;
                    }
                });

                var totalEx = item.Lines.Sum(t => t.TotalExTax);
                var totalInc = item.Lines.Sum(t => t.TotalIncTax);
                // Detects bills whose net matches but whose gross does not, compared at 2
                // decimals. E.g. lines sum to 100.00 ex tax and 100.00 inc tax while the legacy
                // bill holds net 100.00 and value 110.00, so tax was lost on some line.
                if (Math.Round(totalEx, 2) == Math.Round(item.ValueNet, 2) && Math.Round(totalInc, 2) != Math.Round(item.Value, 2))
                {
                    //GST was migrated as Tax Free in at least one record
                    item.Lines.ForEach(l =>
                    {
                        // Second pass uses EnteredTaxRuleId for the fixed ids but TaxRuleId for
                        // the key lookup. A line matching neither keeps the rule chosen in the
                        // first pass. This pass is not limited by country.
                        var taxRuleKey = taxRuleKeys.Where(x => x.LegacyId == l.TaxRuleId).FirstOrDefault();

                        if (l.EnteredTaxRuleId == 10000000)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == "GST").Select(s => s.Id).FirstOrDefault();
                        }
                        else if (l.EnteredTaxRuleId == 10000200)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Code == "FRE").Select(s => s.Id).FirstOrDefault();
                        }
                        else if (taxRuleKey != null)
                        {
                            l.NewTaxRuleId = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).Select(x => x.Id).FirstOrDefault();
                        }

                        var value = _unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, l.NewTaxRuleId, item.Date ?? DateTime.Now, l.TotalExTax);
                        l.TotalIncTax = value.ValueIncTax;
                        l.TotalTax = value.ValueTax;
                    });

                    totalInc = item.Lines.Sum(t => t.TotalIncTax);

                    // Third pass when gross still differs: IsGst forces GST onto every line,
                    // otherwise the translated key is used, and lines with neither get FRE.
                    if (Math.Round(totalInc, 2) != Math.Round(item.Value, 2))
                    {
                        item.Lines.ForEach(l =>
                        {
                            var taxRuleKey = taxRuleKeys.Where(x => x.LegacyId == l.TaxRuleId).FirstOrDefault();

                            if (item.IsGst)
                            {
                                l.NewTaxRuleId = taxRules.Where(x => x.Code == "GST").Select(s => s.Id).FirstOrDefault();
                            }
                            else if (taxRuleKey != null)
                            {
                                l.NewTaxRuleId = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).Select(x => x.Id).FirstOrDefault();
                            }
                            else
                            {
                                l.NewTaxRuleId = taxRules.Where(x => x.Code == "FRE").Select(s => s.Id).FirstOrDefault();
                            }

                            var value = _unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, l.NewTaxRuleId, item.Date ?? DateTime.Now, l.TotalExTax);
                            l.TotalIncTax = value.ValueIncTax;
                            l.TotalTax = value.ValueTax;
                        });

                        totalInc = item.Lines.Sum(t => t.TotalIncTax);
                    }
                }


                // Status precedence is Paid, then Locked, then AwaitingPayment.
                var created = _unitOfWork.Bills.Create(organisationId, newBill =>
                {
                    newBill.ContactId = contact.KeylongValue;
                    newBill.Date = item.Date ?? DateTime.Now;
                    newBill.OrganisationId = organisationId;
                    if (item.IsPaid)
                    {
                        newBill.StatusId = (long)EnumBillStatus.Paid;
                    }
                    else if (item.IsLocked)
                    {
                        newBill.StatusId = (long)EnumBillStatus.Locked;
                    }
                    else
                    {
                        newBill.StatusId = (long)EnumBillStatus.AwaitingPayment;
                    }

                    // Header totals come from the recomputed lines rounded to 2 decimals, not from
                    // the legacy ValueNet and Value.
                    newBill.SubTotal = Math.Round(item.Lines.Sum(l => l.TotalExTax), 2);
                    newBill.Tax = Math.Round(item.Lines.Sum(l => l.TotalTax), 2);
                    newBill.TotalIncTax = Math.Round(item.Lines.Sum(l => l.TotalIncTax), 2);
                    newBill.Notes = item.Note;
                    newBill.BillItems = new List<BillItem>();
                    newBill.BillNumber = item.InvoiceNumber;
                    newBill.ExportToConnect = item.SyncToConnect;
                    // A missing due date becomes the current time, as does a missing bill date
                    // above.
                    newBill.DueDate = item.DueDate ?? DateTime.Now;

                    newBill.IsLocked = item.IsLocked;
                    newBill.IsPaid = item.IsPaid;
                    newBill.CostCentreId = costCenter.Id;
                    newBill.DisciplineId = discipline.Id;
                    // Paid-by and paid-date are copied only for paid bills; PaidNotes is copied
                    // either way.
                    if (!newBill.IsPaid)
                    {
                        newBill.PaidBy = null;
                        newBill.PaidDate = null;
                    }
                    else
                    {
                        newBill.PaidBy = item.PaidBy;
                        newBill.PaidDate = item.PaidDate;
                    }
                    newBill.PaidNotes = item.PaidNote;
                });

                // Audit fields are overwritten from the legacy record after Create. The save runs
                // with SuppressTimestampUpdate set, and the flag is cleared again straight
                // afterwards.
                created.CreatedDate = item.CreatedUTC;
                created.CreatedBy = item.CreatedBy;
                created.UpdatedDate = item.UpdatedUTC;
                created.UpdatedBy = item.UpdatedBy;

                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // Saving first is what gives created.Id a value; the key then records that id for
                // this legacy bill.
                key.KeylongValue = (int)created.Id;


                // Lines go through their own migrateMissingRows under billlines, only after the
                // bill is saved, so BillId points at a stored bill.
                migrateMissingRows(item.Lines, connection, "billlines",
                    (lineItem, lineKey) =>
                    {
                        // Note is a required field on bill items, so empty or null legacy notes
                        // become Line.
                        if (String.IsNullOrEmpty(lineItem.Note))
                        {
                            //Note is a required field
                            lineItem.Note = "Line";
                        }

                        var createdItem = _unitOfWork.BillItems.Create(organisationId, newBillItem =>
                        {
                            newBillItem.OrganisationId = organisationId;
                            newBillItem.BillId = created.Id;
                            newBillItem.Units = lineItem.Units;
                            // Unit amount and totals are rounded separately. E.g. 3 units at 0.333
                            // give a UnitAmount of 0.33 but an AmountExTax of 1.00, from 0.999
                            // rounded.
                            newBillItem.UnitAmount = Math.Round(lineItem.UnitValueExTax, 2);
                            newBillItem.Notes = lineItem.Note;
                            newBillItem.PONumber = "";
                            newBillItem.TaxAmount = Math.Round(lineItem.TotalTax, 2);
                            newBillItem.TaxRuleId = lineItem.NewTaxRuleId;
                            newBillItem.AmountIncTax = Math.Round(lineItem.TotalIncTax, 2);
                            newBillItem.AmountExTax = Math.Round(lineItem.TotalExTax, 2);
                            newBillItem.BillOptionId = lineItem.BillingOption;
                            newBillItem.ExpenseTypeId = lineItem.NewExpenseTypeId;
                        });

                        // Each line is saved on its own, with timestamp updates suppressed only
                        // for that save.
                        _unitOfWork.SuppressTimestampUpdate = true;
                        _unitOfWork.SaveChanges();
                        _unitOfWork.SuppressTimestampUpdate = false;

                        // Records the new bill item id against this legacy line.
                        lineKey.KeylongValue = (int)createdItem.Id;

                        return lineKey;
                    },
                    () => { }, false, false);
                return key;
            },
            () =>
            {
                // This callback reloads taxRules from the store, replacing the list cached at the
                // start.
                taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();
            }, false, true);
        }

        /// <summary>
        /// Locks bills listed by GetBillIdsForMigration once their transaction units equal their
        /// item units, saving each change separately.
        /// </summary>
        private void updateBillStatus(AccountConnection connection, long organisationId)
        {
            // Timing entries mark each query stage; the false argument is passed through as given.
            var duration = new MeasureDuration("Updating bill status", false);

            var openBillIds = _unitOfWork.Bills.GetBillIdsForMigration(organisationId).ToList();

            duration.Progress("Get open bills");

            var billItemTotals = _unitOfWork.BillItems.GetBillItemsTotalUnitsForMigration(organisationId, openBillIds);

            duration.Progress("Get total bill item units");

            var billTransactionTotals = _unitOfWork.Transactions.GetBillTotalUnitTransactionForMigration(organisationId,
                openBillIds);

            duration.Progress("Get total transaction bill item units");

            // With no item totals or no transaction totals nothing can match, so the method
            // returns before touching the timestamp flag.
            if (!billItemTotals.Any() || !billTransactionTotals.Any())
            {
                return;
            }

            // Timestamp updates stay suppressed for the whole status loop and are re-enabled once
            // it ends.
            _unitOfWork.SuppressTimestampUpdate = true;

            // Bills are represented by objects holding only Id and OrganisationId, so no full bill
            // is loaded for the update.
            var openedBills = openBillIds.Select(bId => new Bralario.Models.Bill
            {
                Id = bId,
                OrganisationId = organisationId
            }).ToList();

            migrateRows(openedBills, connection, "Updating bill status", openBill =>
            {
                // Both dictionaries must contain the bill and the units must be equal. E.g. 5 item
                // units against 5 transaction units locks the bill, while 5 against 3 leaves it
                // unchanged.
                if (billItemTotals.ContainsKey(openBill.Id) && billTransactionTotals.ContainsKey(openBill.Id) &&
                    billItemTotals[openBill.Id].BillItemsTotalUnits == billTransactionTotals[openBill.Id].TotalUnits)
                {
                    // StatusId is set on the entity returned by Update, and the change is saved
                    // straight away for this bill.
                    _unitOfWork.Bills.Update(openBill).StatusId = (long)EnumBillStatus.Locked;
                    _unitOfWork.SaveChanges();
                }
            }, () => { }, false, 100);

            _unitOfWork.SuppressTimestampUpdate = false;

            // The final timing entry and Stop are reached only when the early return above was not
            // taken.
            duration.Progress("Updated all relevant bill status");
            duration.Stop();
        }
    }
}
