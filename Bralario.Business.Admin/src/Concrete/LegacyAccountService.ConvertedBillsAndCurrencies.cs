/*
 * Migrates legacy records for one organisation into the current model. A legacy transaction
 * becomes a locked bill with one line, and legacy currencies are matched to system currencies,
 * then created or updated as organisation currencies. Both methods pass their rows to the shared
 * migrateMissingRows helpers. The callbacks build each new entity, save it through _unitOfWork and
 * write its new Id into the legacy key record they return. Legacy contact, tax rule and expense
 * type ids are resolved through KeyTransations key tables, so a bill whose contact has no key row
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Data.Abstract.Legacy;
using Bralario.Logging;
using Bralario.Business.Common;
using Bralario.Data.Abstract;
using Bralario.Models.Admin;
using System.Security.Cryptography;
using Bralario.Models.Models.Legacy;
using Bralario.L10n;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Admin.Concrete.Legacy;
using Transaction = Bralario.Models.Legacy.Transaction;
using BillLine = Bralario.Models.Admin.Legacy.BillLine;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Turns one legacy transaction into a bill with a single line and migrates it. onAdded is
        /// called once at the end, and only if the migration callback ran for the bill.
        /// </summary>
        void migrateBillsVersion2Convert(AccountConnection connection, Transaction transaction, long organisationId, Action onAdded)
        {
            // Tax rule keys are loaded once, before the callback, and every line of the bill
            // reuses this list.
            var taxRuleKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("taxrules", organisationId).ToList();

            // generate an Id based off the Transaction.Id + some marker.
            // The marker is 500 000 000.
            transaction.ExpenseId = transaction.Id + 500000000;

            // these expenses are part of a 'transaction', which is a heirachy type where an Bill/transaction/Expense are all part of the same record.
            var data = new List<Bralario.Models.Admin.Legacy.Bill>();
            var bill = new Bralario.Models.Admin.Legacy.Bill();
            bill.Id = transaction.ExpenseId; // FROM legacy.Transaction.ExpenseId
            // TypeCounter is treated as the legacy contact id. The callback resolves it through
            // the "contacts" key table and throws if no key matches.
            bill.ContactId = transaction.TypeCounter; // from legacy.Transaction.TypeCounter
            bill.Created = transaction.CreatedUTC;
            bill.CreatedBy = transaction.CreatedBy;
            bill.Date = transaction.Date; // from legacy.Transaction.Date
            bill.DueDate = transaction.Date;
            // This fixed text becomes the BillNumber of every bill converted by this method.
            bill.InvoiceNumber = "CONVERTED V2 BILL";
            // With IsLocked true and IsPaid false, the status chain in Bills.Create always gives
            // these bills the Locked status.
            bill.IsLocked = true; // as an expense
            bill.IsPaid = false; // as an expense
            bill.Note = transaction.Note; //  from legacy.Transaction.Note
            bill.SyncToConnect = false;
            bill.Updated = transaction.UpdatedUTC;
            bill.UpdatedBy = transaction.UpdatedBy;
            bill.OrganisationTimezone = connection.Timezone;

            // Cost is the unit value when it is stored. The check below only runs when Cost is
            // zero.
            Decimal conversionExpenseAmount = transaction.Cost;

            // Without a cost, the unit value is worked back from charge and markup: a Charge of
            // 150 and a Markup of 1.5 give 100. Both must be non-zero, so the division never sees
            // a zero markup, and otherwise the value stays 0.
            if (conversionExpenseAmount == 0 && transaction.Markup != 0 && transaction.Charge != 0)
                conversionExpenseAmount = transaction.Charge / transaction.Markup;

            // only one line per bill, type always expense for this import.
            bill.Lines.Add(new BillLine{
                BillId = transaction.ExpenseId,
                Id = transaction.Id,
                InvoiceNumber = "",
                Created = transaction.CreatedUTC,
                CreatedBy = transaction.CreatedBy,
                Updated = transaction.UpdatedUTC,
                UpdatedBy = transaction.UpdatedBy,
                ExpenseTypeId = transaction.ExpenseTypeId,
                Note = transaction.Note,
                ProjectId = transaction.ProjectId,
                TaxRuleId = transaction.TaxRuleId,
                Units = transaction.Units,
                UnitValueExTax = conversionExpenseAmount, // provided by Tracker, ther is no pre-calculated cost or charge. we need to do it from markup and total charged to client.
                OrganisationTimezone = connection.Timezone,
            });

            // The helper is given a one-row list that holds only this bill.
            data.Add(bill);

            // Set inside the callback, so it is true only when the helper actually invoked it for
            // this bill.
            var billWasAdded = false;
            var organisation = _unitOfWork.Organisations.GetById(connection.OrganisationId);
            // AddressId.Value throws InvalidOperationException when the organisation has no
            // address id. This runs before the callback, so the precondition applies even when
            // nothing gets migrated.
            var organisationLocation = _unitOfWork.Addresses.GetAddressById(connection.OrganisationId, organisation.AddressId.Value);
            var organisationCountry = organisationLocation.Country;
            // Called with the bill and its key record. The callback must set key.KeylongValue to
            // the new bill Id and return the key.
            this.migrateMissingRowsNoReset(data, connection, "bills", (item, key) => 
                {
                    billWasAdded = true;

                    // Only the default cost centre and discipline are used below, for CostCentreId
                    // and DisciplineId. If either default is null, reading its Id throws.
                    var organisationDefaultTaxRule = _unitOfWork.TaxRules.GetDefault(connection.OrganisationId);
                    var organisationDefaultCostCenter =  _unitOfWork.CostCentres.GetDefault(connection.OrganisationId);
                    var organisationDefaultDiscipline = _unitOfWork.Disciplines.GetDefault(connection.OrganisationId);

                    // ok, now we need to work through bill properties
                    var defaultExpenseTypeId = 0L;

                    // Takes the first expense type's Id as the fallback for lines. It stays 0
                    // unless the callback here runs.
                    _unitOfWork.ExpenseTypes.GetAll(connection.OrganisationId).IfFirstExistsThen(e=>{
                        defaultExpenseTypeId = e.Id;    
                    });

                    // we need to import the bill lines also!
                    var taxRules = _unitOfWork.TaxRules.GetAll(connection.OrganisationId).ToList();

                    // The whole contacts key table is loaded for each bill and filtered in memory
                    // by the legacy contact id.
                    var contact = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", connection.OrganisationId).ToList().Where(b => b.LegacyId == item.ContactId).FirstOrDefault();

                    // Throwing here ends the migration for this bill before anything is saved.
                    // billWasAdded has already been set to true by this point.
                    if (contact == null)
                    {
                        // put a fucking stop to it!
                        throw new Exception(string.Format("Bill Version 2 Patch: Contact {0} not found on bill {1}", item.ContactId, item.Id));
                    }

                    // now map only them things worthwhile mapping!
                    item.Lines.ForEach(l => 
                        {
                            // Null when the legacy tax rule id has no key row. The hard-wired ids
                            // below are checked before this key is used.
                            var taxRuleKey = taxRuleKeys.Where(x => x.LegacyId == l.TaxRuleId).FirstOrDefault();

                            // ok, so sometimes they are hard wired to a 'long', yeah.
                            // GST == 10000000L
                            // no tax == 10000200L
                            // AU, UK, NZ
                            if (organisationCountry.CountryIsAustralia() || organisationCountry.CountryIsNewZealand())
                            {
                                // For Australia and New Zealand, the two hard-wired ids map by tax
                                // code and any other id maps through its key. If no key exists,
                                // the method throws. When a code is absent from taxRules,
                                // FirstOrDefault leaves NewTaxRuleId at 0.
                                if (l.TaxRuleId == 10000000L)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Code == "GST").Select(s=>s.Id).FirstOrDefault();
                                else if (l.TaxRuleId == 10000200L)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Code == "FRE").Select(s=>s.Id).FirstOrDefault();
                                else if (taxRuleKey!=null)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).Select(s=>s.Id).FirstOrDefault();
                                else
                                    throw new Exception(string.Format("Bill Version 2 Patch: Tax rule {0} not found on bill {1}", l.TaxRuleId, item.Id));
                                
                            }
                            else if (organisationCountry.CountryIsUnitedKingdom())
                            {
                                // The United Kingdom branch accepts both the 100000000-series ids
                                // and the two ids used in the branch above. It maps them to the
                                // configured tax codes, then falls back to the key and throws when
                                // neither matches. For organisations in other countries, neither
                                // branch runs.
                                if (l.TaxRuleId == 100000000L || l.TaxRuleId == 10000000L)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Code == Strings.TaxCodeGST).Select(s=>s.Id).FirstOrDefault();
                                else if (l.TaxRuleId == 100000002L || l.TaxRuleId == 10000200L)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Code == Strings.TaxCodeZero).Select(s=>s.Id).FirstOrDefault();
                                else if (l.TaxRuleId == 100000004L)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Code == Strings.TaxCodeFree).Select(s=>s.Id).FirstOrDefault();
                                else if (l.TaxRuleId == 100000006L)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Code == "HMRC").Select(s=>s.Id).FirstOrDefault();
                                else if (taxRuleKey!=null)
                                    l.NewTaxRuleId = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).Select(s=>s.Id).FirstOrDefault();
                                else
                                    throw new Exception(string.Format("Bill Version 2 Patch: Tax rule {0} not found on bill {1}", l.TaxRuleId, item.Id));
                            }


                            // For example, 3 units at 100 give a TotalExTax of 300, which is
                            // passed unrounded to the tax calculation below.
                            l.TotalExTax = l.Units * l.UnitValueExTax;

                            // work out the calculations!
                            var calculation = _unitOfWork.TaxRules.CalculateFromValueExTax(connection.OrganisationId, l.NewTaxRuleId, item.Date.GetValueOrDefault(DateTime.Now), l.TotalExTax);
                            // The tax totals come from the organisation's rule for the bill date.
                            // When the bill has no date, the current time is used.
                            l.TotalIncTax = calculation.ValueIncTax;
                            l.TotalTax = calculation.ValueTax;

                            // now enter the mapping bit ...
                            if (l.ExpenseTypeId==0)
                            {
                                // An expense type id of 0 means none was set, so the default found
                                // above is used.
                                l.NewExpenseTypeId=defaultExpenseTypeId;
                            }
                            else
                            {

                                // The expensetypes key table is reloaded for every line and
                                // matched on the legacy expense type id.
                                var currency=_legacyUnitOfWork.KeyTransations.GetAllForTable("expensetypes", connection.OrganisationId)
                                .ToList().Where(b => b.LegacyId == l.ExpenseTypeId)
                                .FirstOrDefault();

                                // A legacy expense type with no key row falls back to the default
                                // instead of failing the bill.
                                if (currency==null)
                                {
                                    l.NewExpenseTypeId=defaultExpenseTypeId;
                                }
                                else
                                {
                                    // KeylongValue holds the new expense type Id recorded when
                                    // that type was migrated.
                                    l.NewExpenseTypeId=currency.KeylongValue;
                                }
                            }

                        });


                    // The initializer fills in the new bill. Its line items are created separately
                    // further down, linked through created.Id.
                    var created = _unitOfWork.Bills.Create(connection.OrganisationId, newBill => 
                        {
                            // The contact key resolved above supplies the new contact Id.
                            newBill.ContactId = contact.KeylongValue;
                            newBill.Date = item.Date.GetValueOrDefault(DateTime.Now);
                            newBill.OrganisationId = connection.OrganisationId;

                            // now derive the status from old teching, including the Tracker's dodgy teching.
                            if (item.IsPaid)
                            {
                                // Paid takes precedence over Locked, and AwaitingPayment covers
                                // the case where neither flag is set.
                                newBill.StatusId = (long)EnumBillStatus.Paid;
                            }
                            else if (item.IsLocked)
                            {
                                newBill.StatusId = (long)EnumBillStatus.Locked;
                            }
                            else
                            {
                                // also condition in teh event that nothing is set.
                                newBill.StatusId = (long)EnumBillStatus.AwaitingPayment;
                            }

                            // Totals are summed from the unrounded line values and then rounded to
                            // 2 places with Math.Round's default to-even rounding. For example,
                            // 10.005 becomes 10.00 and 10.015 becomes 10.02.
                            newBill.SubTotal = Math.Round(item.Lines.Sum(l=>l.TotalExTax), 2);
                            newBill.Tax = Math.Round(item.Lines.Sum(l=>l.TotalTax), 2);
                            newBill.TotalIncTax = Math.Round(item.Lines.Sum(l=>l.TotalIncTax), 2);
                            newBill.Notes = item.Note;
                            // This starts as an empty list. The items are saved later by the
                            // nested line migration.
                            newBill.BillItems = new List<BillItem>();
                            newBill.BillNumber = item.InvoiceNumber;
                            newBill.ExportToConnect = item.SyncToConnect;
                            newBill.DueDate = item.DueDate.GetValueOrDefault(DateTime.Now);
                            newBill.IsLocked = item.IsLocked;
                            newBill.IsPaid = item.IsPaid;
                            newBill.CostCentreId = organisationDefaultCostCenter.Id;
                            newBill.DisciplineId = organisationDefaultDiscipline.Id;
                            // do some paid stuff here!
                            if (!newBill.IsPaid)
                            {
                                // Paid details are kept only for paid bills. Unpaid bills get null
                                // values even if the legacy record had them.
                                newBill.PaidBy = null;
                                newBill.PaidDate = null;
                            }
                            else
                            {
                                newBill.PaidBy = item.PaidBy;
                                newBill.PaidDate = item.PaidDate;
                            }

                            // Paid notes are copied whatever the paid state.
                            newBill.PaidNotes = item.PaidNote;

                        });

                    // The audit fields are set on the created entity after Create, so that the
                    // save below writes the legacy values.
                    created.CreatedDate = item.CreatedUTC;
                    created.CreatedBy = item.CreatedBy;
                    created.UpdatedDate = item.UpdatedUTC;
                    created.UpdatedBy = item.UpdatedBy;

                    // The flag is raised only for this save and lowered straight afterwards.
                    _unitOfWork.SuppressTimestampUpdate=true;
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate=false;
                    // Id is read after SaveChanges, so the key records the id of the saved bill.
                    key.KeylongValue = created.Id;

                    // now for each line
                    this.migrateMissingRowsNoReset(item.Lines, connection, "billlines",(lineItem, lineKey)=>
                        {
                            // An empty or null note is replaced with the text "Line" before it is
                            // copied to the item's Notes.
                            if (string.IsNullOrEmpty(lineItem.Note))
                                lineItem.Note = "Line";
                            // first - we need to create the default object ones ...
                            
                            var newBillItem = _unitOfWork.BillItems.Create(connection.OrganisationId, newBillItemObject => 
                                {
                                    newBillItemObject.OrganisationId = connection.OrganisationId;
                                    newBillItemObject.BillId = created.Id;

                                    newBillItemObject.Units = lineItem.Units;
                                    // Unit and total amounts are each rounded to 2 places
                                    // separately. Because of that, an item's figures may not add
                                    // up exactly to the rounded bill totals.
                                    newBillItemObject.UnitAmount = Math.Round(lineItem.UnitValueExTax,2);
                                    newBillItemObject.Notes = lineItem.Note;
                                    newBillItemObject.PONumber = "";
                                    newBillItemObject.TaxAmount = Math.Round(lineItem.TotalTax,2);
                                    newBillItemObject.TaxRuleId = lineItem.NewTaxRuleId;
                                    newBillItemObject.AmountIncTax = Math.Round(lineItem.TotalIncTax,2);
                                    newBillItemObject.AmountExTax = Math.Round(lineItem.TotalExTax,2);
                                    // BillingOption is copied as it stands. This method never sets
                                    // it.
                                    newBillItemObject.BillOptionId = lineItem.BillingOption;
                                    newBillItemObject.ExpenseTypeId = lineItem.NewExpenseTypeId;
                                });

                            _unitOfWork.SuppressTimestampUpdate=true;
                            _unitOfWork.SaveChanges();
                            _unitOfWork.SuppressTimestampUpdate=false;
                            // Like the bill key, the line key is assigned after the save so that
                            // it holds the stored item Id.
                            lineKey.KeylongValue = newBillItem.Id;
                            return lineKey;
                        });
                    // Returning the bill key lets the helper store the legacy-to-new bill mapping.
                    return key;
                });

            // Runs at most once per call, after the helper returns.
            if (billWasAdded)
                onAdded();
        }


        /// <summary>
        /// Migrates legacy currencies for the organisation. Codes are matched without regard to
        /// case; an existing organisation currency is updated, otherwise a new one is created from
        /// the system currency.
        /// </summary>
        void migrateCurrencies(AccountConnection connection, long organisationId)
        {
            // System and organisation currencies are loaded before validation so that
            // ValidateAndAddMissingCurrencies can compare against them.
            var systemCurrencies = _unitOfWork.SystemCurrencies.GetAll().ToList();
            var organisationCurrencies = _unitOfWork.Currency.GetAll(organisationId).ToList();
            var legacyCurrencies = _legacyUnitOfWork.Currencies();

            // validate current currencies
            ValidateAndAddMissingCurrencies(connection, legacyCurrencies, systemCurrencies, organisationId, organisationCurrencies);

            // The check runs after validation and before any row is migrated. A set with no
            // currency that is both active and default aborts the whole migration.
            var hasSelectedDefaultCurrency = legacyCurrencies.Any(currency => currency.IsActive && currency.IsDefault);
            if (!hasSelectedDefaultCurrency)
            {
                throw new Exception("There must be at least one active and default currency in an organisation. There is no active/default currency in organisation");
            }

            // For each legacy currency, the callback writes the matching organisation currency Id
            // into the key and returns it.
            this.migrateMissingRows(legacyCurrencies, connection, "currencies", (item, key) =>
            {
                // The system currency is only needed in the create branch. There, a null match
                // would throw when its Code is read.
                var systemCurrency = systemCurrencies.Where(mc => mc.Code.ToLowerInvariant() == item.Code.ToLowerInvariant()).FirstOrDefault();

                //Refresh organisation new list 
                organisationCurrencies = _unitOfWork.Currency.GetAll(organisationId).ToList();
                // Reloading on each row lets the callback find currencies added during validation
                // or by earlier rows, so no code is created twice.
                var organisationCurrency = organisationCurrencies.Where(oc => oc.Code.ToLowerInvariant() == item.Code.ToLowerInvariant()).FirstOrDefault();

                // An existing currency keeps its code, rate and flags. Only its audit fields are
                // overwritten with the legacy values.
                if (organisationCurrency != null)
                {
                    organisationCurrency.CreatedBy = item.CreatedBy;
                    organisationCurrency.CreatedDate = item.CreatedUTC;
                    organisationCurrency.UpdatedBy = item.UpdatedBy;
                    organisationCurrency.UpdatedDate = item.UpdatedUTC;

                    _unitOfWork.SuppressTimestampUpdate = true;
                    _unitOfWork.Currency.Update(organisationId, organisationCurrency);
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;

                    key.KeylongValue = organisationCurrency.Id;
                }
                else
                {
                    // New currencies take their code, description and symbol from the system
                    // currency. The active and default flags come from the legacy row, and the
                    // rate starts at 1.
                    var newCurrency = new Bralario.Models.Currency
                    {
                        OrganisationId = organisationId,
                        Code = systemCurrency.Code,
                        Description = systemCurrency.Currency,
                        IsActive = item.IsActive,
                        IsDefault = item.IsDefault,
                        Symbol = systemCurrency.Symbol,
                        Rate = decimal.One,
                        CreatedBy = item.CreatedBy,
                        CreatedDate = item.CreatedUTC,
                        UpdatedBy = item.UpdatedBy,
                        UpdatedDate = item.UpdatedUTC
                    };

                    _unitOfWork.SuppressTimestampUpdate = true;
                    var created = _unitOfWork.Currency.Create(organisationId, newCurrency);
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;
                    // As in the update branch, the key records the Id read back after the save.
                    key.KeylongValue = created.Id;
                }

                return key;
            }, null, false, true);
        }
    }
}
