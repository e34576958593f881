/*
 * Turns practice-side bills and staff expenses into QuickBooks Online bill records ready for
 * export, and attaches every problem found to each record's ValidationErrors list instead of
 * throwing. Each export entry point follows the same path: drop records that were skipped before,
 * drop records already synchronised, optionally apply the user's filters, convert each record,
 * then make a second pass over the converted bills to resolve lock date, supplier, account code
 * and service item. During conversion, tax rules are resolved to QuickBooks tax codes and tracking
 * categories to classes. Bills that have errors are still returned, so the caller decides what to
 * do with them.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using QboBill = Bralario.Data.QBO.Entities.StdConnectBill;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Narrows the source bills in stages, converts the ones left to QboBill and then fills in
        /// their line details; an empty result skips the second pass entirely.
        /// </summary>
        private List<QboBill> GetBillsForExport(long organisationId, List<Bill> synergyBills, List<QboBill> myobBills, SyncSettings syncSettings, List<ConnectSkippedRecord> skippedRecords, long connectSettingsId, DateTime myobLockDate, List<QboSupplier> suppliersToExport)
        {
            var billsToExport = new List<QboBill>();
            var synergyBillsToExport = new List<Bill>();

            // Filter out bills skipped previously
            var skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Bill).Select(s => s.RecordId).ToList();
            // Only skipped records of type Bill are matched, so an Expense record with the same id
            // does not hide a bill; the narrowing happens in stages, and each later step sees only
            // the bills the earlier steps kept.
            synergyBills = synergyBills.Where(b => !skippedIds.Contains(b.Id)).ToList();

            // Filter out bills with no items
            synergyBills = synergyBills.Where(b => b.BillItems.Count > 0).ToList();

            // Only export what hasn't already been exported
            var exportedIds = _synchronisedRecords.GetByDate(organisationId, connectSettingsId, RecordDataType.Bill, syncSettings.ExportFromDate).Select(record => record.RecordId);
            // A bill counts as already exported when its id is among the records GetByDate returns
            // for this organisation, connection settings and ExportFromDate, and it is then left
            // out of this run.
            synergyBillsToExport = synergyBills.Where(b => !exportedIds.Contains(b.Id)).ToList();

            // Some bills may need filtering
            if (syncSettings.BillSyncSettings.FilterBills)
            {
                // Runs after the exported check, so FilterBills only ever sees bills that still
                // need exporting.
                synergyBillsToExport = this.FilterBills(organisationId, syncSettings.BillSyncSettings.FilteringOptions, synergyBillsToExport);
            }

            foreach (var bill in synergyBillsToExport)
            {
                // Conversion keeps the order of the filtered list, and each source bill becomes
                // exactly one QboBill.
                billsToExport.Add(ConvertSynergyBillToQboBill(bill, syncSettings));
            }

            if (billsToExport.Count > 0)
            {
                // Skipping this when nothing was converted also avoids the QuickBooks item fetch
                // and the lookup loads inside PopulateBillLineItems.
                billsToExport = PopulateBillLineItems(organisationId, syncSettings, billsToExport, myobLockDate, suppliersToExport);
            }

            return billsToExport;
        }

        /// <summary>
        /// Changes the given bills in place and returns the same list. Account codes must be
        /// resolved before service items, because each service item copies the line's AccountCode
        /// into ExpenseAccountId.
        /// </summary>
        private List<QboBill> PopulateBillLineItems(long organisationId, SyncSettings syncSettings, List<QboBill> billsToExport, DateTime qboLockDate, List<QboSupplier> suppliersToExport)
        {
            string sValidationMessage;

            // The lists start empty and are filled only for the option in use, so a lookup against
            // an unused list finds nothing.
            List<Discipline> disciplines = new List<Discipline>();
            List<CostCentre> costCentres = new List<CostCentre>();
            List<ExpenseType> expenseTypes = new List<ExpenseType>();

            // Fetch synergy items
            List<QboItem> qboItems = new List<QboItem>();
            // Items are fetched once for all bills and then matched by name against discipline,
            // cost centre or expense type names.
            qboItems = _Qbo.FetchAllItems();

            // Get Service data
            if (syncSettings.BillSyncSettings.ServiceOptionId == ConnectOption.DisciplineService)
            {
                // Only active disciplines are loaded, so a line whose discipline is inactive finds
                // no match and gets no service item here.
                disciplines = _Discipline.GetAll(organisationId, new FilterCriteria { ActiveId = (int)ActiveFilter.Active }).ToList();
            }
            if (syncSettings.BillSyncSettings.ServiceOptionId == ConnectOption.CostCentreService)
            {
                costCentres = _CostCentre.GetAll(organisationId, new FilterCriteria { ActiveId = (int)ActiveFilter.Active }).ToList();
            }
            // Expense types are loaded if either the service option or the account source needs
            // them, because both switches below read this one list.
            if (syncSettings.BillSyncSettings.ServiceOptionId == ConnectOption.ExpenseTypesService || syncSettings.BillSyncSettings.AccountSourceId == ConnectOption.ExpenseTypeAccountCode)
            {
                expenseTypes = _expenseTypes.GetAll(organisationId).ToList();
            }

            // Set Account code and  Services
            foreach (var billItem in billsToExport)
            {
                // Because the comparison uses the lock date's date part, a bill dated on the lock
                // day itself is flagged too; a lock value with a time of 14:00 becomes midnight of
                // that day, and a TxnDate of that midnight satisfies <=.
                if (billItem.TxnDate <= qboLockDate.Date)
                {
                    sValidationMessage = "Bill date " + billItem.TxnDate.ToShortDateString() + " cannot be earlier than the QuickBooks Online lock date of " + qboLockDate.ToShortDateString() + ".";
                    // The Exists check keeps each exact message at most once per bill; the same
                    // pattern guards every message in this file.
                    if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                    {
                        billItem.ValidationErrors.Add(sValidationMessage);
                    }
                }

                // Suppliers are matched on SynergyContactId and the first match is used; with no
                // match, the bill keeps the supplier built during conversion and this method does
                // not set QboVendorId.
                var supplier = suppliersToExport.Where(c => c.SynergyContactId == billItem.Supplier.SynergyContactId).FirstOrDefault();
                if (supplier != null)
                {
                    if (supplier.ValidationErrors.Count > 0)
                    {
                        // The supplier's errors are copied onto the bill, so a bill fails along
                        // with its supplier; these are added without the duplicate check.
                        billItem.ValidationErrors.AddRange(supplier.ValidationErrors);
                    }

                    billItem.Supplier = supplier;
                    billItem.QboVendorId = supplier.QboId;
                }

                // Note lines marked DescriptionOnly are skipped, so they get no account code, no
                // service item and no colon check.
                foreach (var lineItem in billItem.BillLines.Where(a => !a.DescriptionOnly))
                {
                    // Account code
                    switch (syncSettings.BillSyncSettings.AccountSourceId)
                    {
                        case ConnectOption.FixedBillAccountCode:
                            // The configured account is matched by QboId and is the same for every
                            // line; the account list is fetched again for each line.
                            var account = _Qbo.FetchAllAccounts().Find(acct => acct.QboId == syncSettings.BillSyncSettings.AccountCode);
                            if (account != null)
                            {
                                lineItem.AccountCode = account.QboId;
                                lineItem.AccountCodeDescription = account.AccountName;
                            }
                            else
                            {
                                sValidationMessage = "The fixed bill account code specified in the connect settings does not exist in QuickBooks Online.";
                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;
                        case ConnectOption.ExpenseTypeAccountCode:
                            // Here the account comes from the line's expense type, and the break
                            // inside the null branch leaves the switch early so that no account is
                            // set.
                            var expenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            // If the line's expense type is not among the organisation's expense
                            // types, Find returns null and the bill gets a validation error.
                            if (expenseType == null)
                            {
                                sValidationMessage = "A bill line does not have a valid expense type, so no Account code can be set.";
                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                                break;
                            }
                            var expenseTypeAccountCode = expenseType.AccountCode;
                            if (string.IsNullOrWhiteSpace(expenseTypeAccountCode))
                            {
                                sValidationMessage = string.Format("Expense type \"{0}\" does not have Account code set.", expenseType.Name);
                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // Unlike the fixed option, the expense type's AccountCode is
                                // compared to the account's AccountName, not its QboId, so the two
                                // strings must be exactly equal.
                                var expenseTypeAccount = _Qbo.FetchAllAccounts().Find(acct =>  acct.AccountName == expenseTypeAccountCode);
                                if (expenseTypeAccount != null)
                                {
                                    lineItem.AccountCode = expenseTypeAccount.QboId;
                                    lineItem.AccountCodeDescription = expenseTypeAccount.AccountName;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in QuickBooks Online. Please check the account code specified against expense type \"{1}\".", expenseTypeAccountCode, expenseType.Name);
                                    if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                    {
                                        billItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }
                            break;
                        // With any other account source this method leaves AccountCode unset.
                        default:
                            break;
                    }

                    // Synergy service item
                    switch (syncSettings.BillSyncSettings.ServiceOptionId)
                    {
                        case ConnectOption.NoService:
                            // Every line gets a new placeholder item built here, so lines never
                            // share it, and its name passes the colon check below.
                            lineItem.LineItem = new QboItem { SynergyBillId = billItem.SynergyBillId, Id = "0", Name = "(None)" };
                            break;
                        case ConnectOption.DisciplineService:
                            // If the line's discipline is not among the loaded active disciplines,
                            // LineItem is not set here and the colon check below is skipped.
                            var discipline = disciplines.Find(a => a.Id == lineItem.DisciplineId);
                            if (discipline != null)
                            {
                                var sDisciplineName = discipline.Name;
                                // The match uses ==, so it is exact and case-sensitive; a found
                                // item is the shared object from qboItems, so several lines naming
                                // the same discipline point to one instance and the last
                                // assignment of SynergyBillId and ExpenseAccountId wins.
                                var qboItem = qboItems.Find(a => a.Name == sDisciplineName);
                                if (qboItem != null)
                                {
                                    qboItem.SynergyBillId = billItem.SynergyBillId;
                                    qboItem.ExpenseAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = qboItem;
                                }
                                else
                                {
                                    // With no QuickBooks item of that name, a new item is built
                                    // from the name, the bill id and the line's account; its Id is
                                    // left unset.
                                    lineItem.LineItem = new QboItem { SynergyBillId = billItem.SynergyBillId, ExpenseAccountId = lineItem.AccountCode, Name = sDisciplineName };
                                }
                            }
                            break;
                        case ConnectOption.CostCentreService:
                            // This branch does the same as the discipline branch, using the active
                            // cost centres and the line's CostCentreId.
                            var costCentre = costCentres.Find(a => a.Id == lineItem.CostCentreId);
                            if (costCentre != null)
                            {
                                var sCostCentreName = costCentre.Name;
                                var qboItem = qboItems.Find(a => a.Name == sCostCentreName);
                                if (qboItem != null)
                                {
                                    qboItem.SynergyBillId = billItem.SynergyBillId;
                                    qboItem.ExpenseAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = qboItem;
                                }
                                else
                                {
                                    lineItem.LineItem = new QboItem { SynergyBillId = billItem.SynergyBillId, ExpenseAccountId = lineItem.AccountCode, Name = sCostCentreName };
                                }
                            }
                            break;
                        case ConnectOption.ExpenseTypesService:
                            // This list holds every expense type returned for the organisation,
                            // not only active ones, unlike disciplines and cost centres.
                            var _expenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            if (_expenseType != null)
                            {
                                var qboItem = qboItems.Find(a => a.Name == _expenseType.Name);
                                if (qboItem != null)
                                {
                                    qboItem.SynergyBillId = billItem.SynergyBillId;
                                    qboItem.ExpenseAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = qboItem;
                                }
                                else
                                {
                                    lineItem.LineItem = new QboItem { SynergyBillId = billItem.SynergyBillId, ExpenseAccountId = lineItem.AccountCode, Name = _expenseType.Name };
                                }
                            }
                            break;
                    }
                    // Validate service item name.
                    if (lineItem.LineItem != null && lineItem.LineItem.Name.Contains(":"))
                    {
                        // Only lines that got a LineItem are checked; a service name such as "A:B"
                        // adds this message once per bill.
                        sValidationMessage = "$Service item name cannot contain ':'. Please remove and retry sync.";
                        if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                        {
                            billItem.ValidationErrors.Add(sValidationMessage);
                        }
                    }
                }
            }
            // The list returned is the one passed in, with its bills changed in place.
            return billsToExport;
        }

        /// <summary>
        /// A null source Date becomes DateTime.MinValue, an empty bill number becomes null, and the
        /// source Id fills both SynergyBillId and ExternalID.
        /// </summary>
        private QboBill ConvertSynergyBillToQboBill(Bill synergyBill, SyncSettings syncSettings)
        {
            var invoice = new QboBill
            {
                SynergyBillId = synergyBill.Id,
                SynergyBillNumber = string.IsNullOrEmpty(synergyBill.BillNumber) ? null : synergyBill.BillNumber,
                TxnDate = synergyBill.Date.GetValueOrDefault(DateTime.MinValue),
                DueDate = synergyBill.DueDate == DateTime.MinValue ? DateTime.MinValue : synergyBill.DueDate,
                ExternalID = synergyBill.Id,
                IsTaxInclusive = false,
                DisciplineId = synergyBill.DisciplineId.GetValueOrDefault(0),
                CostCentreId = synergyBill.CostCentreId.GetValueOrDefault(0),
                Supplier = SynergyBillContactToQboContact(synergyBill.Contact, 0, syncSettings),
                Comment = synergyBill.Notes,
                TotalExTax = synergyBill.SubTotal,
                TotalIncTax = synergyBill.TotalIncTax,
                TotalTax = synergyBill.Tax
            };

            // Add 0$ line item for notes
            if (syncSettings.BillSyncSettings.BillNoteAsZeroLineItem && !string.IsNullOrWhiteSpace(synergyBill.Notes))
            {
                // The note line is added before the item lines, so when present it is always the
                // first entry in BillLines.
                invoice.BillLines.Add(new QboBillLine { Description = synergyBill.Notes, DescriptionOnly = true });
            }

            // Each line is converted with access to the new bill, so tax mapping errors are
            // written to the bill while its lines are built.
            var items = synergyBill.BillItems.Select(billLine => SynergyBillLineToQboLine(synergyBill, billLine, invoice, syncSettings)).ToList();
            invoice.BillLines.AddRange(items);

            return invoice;
        }

        /// <summary>
        /// Builds one export line from a source bill item, resolving its description, tax code and
        /// tracking class, and records tax problems on the owning bill instead of failing.
        /// </summary>
        private QboBillLine SynergyBillLineToQboLine(Bill synergyBill, BillItem billLine, QboBill oQboBill, SyncSettings syncSettings)
        {
            // Discipline and cost centre come from the bill, not the item, so every line of a bill
            // carries the same values.
            var line = new QboBillLine
            {
                IsTaxInclusive = false,
                TotalAmount = billLine.AmountExTax,
                TotalAmountIncTax = billLine.AmountIncTax,
                ExpenseTypeId = billLine.ExpenseTypeId.GetValueOrDefault(0),
                UnitPrice = billLine.UnitAmount,
                Qty = billLine.Units,
                CostCentreId = oQboBill.CostCentreId.GetValueOrDefault(0),
                DisciplineId = oQboBill.DisciplineId.GetValueOrDefault(0)
            };

            // Any other description option leaves Description unset.
            switch (syncSettings.BillSyncSettings.LineDescriptionOptionId)
            {
                case ConnectOption.ExpenseTypeInBillLines:
                    line.Description = billLine.ExpenseType?.Name ?? "";
                    break;
                case ConnectOption.BillCommentInBillLines:
                    line.Description = billLine.Notes ?? "";
                    break;
            }

            // A TaxRuleId of 0 is treated as no tax rule; the message includes the item's notes to
            // point at the line.
            if (billLine.TaxRuleId == 0)
            {
                var validationMessage = Strings.TaxRule + " is missing from bill " + billLine.Notes;
                if (!oQboBill.ValidationErrors.Exists(b => b == validationMessage))
                {
                    oQboBill.ValidationErrors.Add(validationMessage);
                }
            }
            else
            {
                // Mapping keys are tax rule ids as strings, so a TaxRuleId of 5 looks up the key
                // "5".
                var taxRuleMapping = syncSettings.ExpenseTaxMappingSettings.TaxMapping
                    .Where(t => t.Key == billLine.TaxRuleId.ToString())
                    .FirstOrDefault()
                    .Value;

                // This condition is true when the tax rule has no mapping value or an empty one;
                // the message then names the rule's Code.
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {
                    var validationMessage = Strings.TaxRule + " '" + billLine.TaxRule.Code + "' is not mapped.";
                    if (!oQboBill.ValidationErrors.Exists(b => b == validationMessage))
                    {
                        oQboBill.ValidationErrors.Add(validationMessage);
                    }
                }
                else
                {
                    var taxCodes = _Qbo.FetchAllTaxCodes();
                    // The mapped value is matched against each tax code's QboId, and the full tax
                    // code list is fetched for every taxed line.
                    var taxCode = taxCodes.Where(t => t.QboId == taxRuleMapping).FirstOrDefault();

                    // The rule is mapped, but to an id that QuickBooks did not return as a tax
                    // code.
                    if (taxCode == null)
                    {
                        var validationMessage = "QuickBooks Online tax code is not mapped.";
                        if (!oQboBill.ValidationErrors.Exists(b => b == validationMessage))
                        {
                            oQboBill.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // The tax fields are set only when the whole chain succeeds: rule present,
                        // mapping found, tax code found.
                        line.QboTaxCodeId = taxCode.QboId;
                        line.QboTaxCode = taxCode.Name;
                        line.TaxRule = billLine.TaxRule.Description;
                    }
                }
            }
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                foreach (KeyValuePair<string, TrackingCategoryRow> trackCategory in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    // Each mapping is resolved from the bill contact's account manager and the
                    // bill's discipline and cost centre, so the bill's Contact must be set on this
                    // path.
                    var qboClass = GetClassDetails(trackCategory.Key, trackCategory.Value, _Qbo.FetchAllCategories(), 0, 0, synergyBill.Contact.AccountManagerId.GetValueOrDefault(), synergyBill.DisciplineId.GetValueOrDefault(), synergyBill.CostCentreId.GetValueOrDefault());
                    // A later mapping with a non-null result overwrites an earlier one, so the
                    // last match in the loop wins.
                    if (qboClass != null)
                    {
                        line.ClassId = qboClass.QboId;
                        line.ClassName = qboClass.Name;
                    }
                }
            }
            return line;
        }

        /// <summary>
        /// Works like GetBillsForExport but for staff expense transactions: skipped and exported
        /// records use the Expense type, there is no empty-items filter, and filtering depends on
        /// FilterStaffExpenses.
        /// </summary>
        private List<QboBill> GetExpensesForExport(long organisationId, List<Transaction> synergyExpenses, List<QboBill> myobBills, SyncSettings syncSettings, List<ConnectSkippedRecord> skippedRecords, long connectSettingsId, DateTime myobLockDate, List<QboSupplier> suppliersToExport)
        {
            var billsToExport = new List<QboBill>();
            var synergyExpensesToExport = new List<Transaction>();

            // Filter out expenses skipped previously
            var skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Expense).Select(s => s.RecordId).ToList();
            // Only skipped records of type Expense are matched here.
            synergyExpenses = synergyExpenses.Where(b => !skippedIds.Contains(b.Id)).ToList();

            // Only export what hasn't already been exported
            var exportedIds = _synchronisedRecords.GetByDate(organisationId, connectSettingsId, RecordDataType.Expense, syncSettings.ExportFromDate).Select(record => record.RecordId);
            // An expense counts as exported when its id is among the records GetByDate returns for
            // the Expense type, and it is then left out of this run.
            synergyExpensesToExport = synergyExpenses.Where(b => !exportedIds.Contains(b.Id)).ToList();

            // Some expenses may need filtering
            if (syncSettings.ExpenseSyncSettings.FilterStaffExpenses)
            {
                // FilterExpenses only sees expenses that passed the skipped and exported checks.
                synergyExpensesToExport = this.FilterExpenses(organisationId, syncSettings.ExpenseSyncSettings.FilteringOptions, synergyExpensesToExport);
            }

            foreach (var expense in synergyExpensesToExport)
            {
                // Each expense becomes its own bill, with the staff member as its supplier.
                billsToExport.Add(ConvertSynergyExpenseToQboBill(expense, syncSettings));
            }

            if (billsToExport.Count > 0)
            {
                // As with bills, the line pass and its lookups run only when something was
                // converted.
                billsToExport = PopulateExpenseLineItems(organisationId, syncSettings, billsToExport, myobLockDate, suppliersToExport);
            }

            return billsToExport;
        }

        /// <summary>
        /// Turns one expense into a bill. The bill number joins staff id and expense id, so staff 7
        /// and expense 42 give "7-42". Unbillable expenses get zero tax; otherwise tax is
        /// CostIncTax minus Cost, so 110 and 100 give 10. Staff, Stage and Project must be set on
        /// the expense.
        /// </summary>
        private QboBill ConvertSynergyExpenseToQboBill(Transaction synergyExpense, SyncSettings syncSettings)
        {
            // Convert expense to bill
            var invoice = new QboBill
            {
                SynergyBillNumber = string.Format("{0}-{1}", synergyExpense.Staff.StaffId, synergyExpense.Id),
                TxnDate = synergyExpense.Date,
                SynergyExpenseId = synergyExpense.Id,
                DueDate = synergyExpense.Date,
                ExternalID = synergyExpense.Id,
                IsTaxInclusive = false,
                DisciplineId = synergyExpense.Stage.DisciplineId.GetValueOrDefault(0),
                CostCentreId = synergyExpense.Stage.CostCentreId.GetValueOrDefault(0),
                SynergyExpenseType = synergyExpense.ExpenseType?.Name,
                ProjectName = synergyExpense.Project.Name,
                Supplier = SynergyStaffToQboContact(synergyExpense.Staff, 0, syncSettings),
                Comment = synergyExpense.Note,
                TotalExTax = synergyExpense.Cost,
                TotalIncTax = synergyExpense.CostIncTax,
                TotalTax = synergyExpense.TransactionTypeId == TransactionType.Unbillable ? 0 : (synergyExpense.CostIncTax - synergyExpense.Cost)
            };

            // Add 0$ line item for notes
            if (syncSettings.ExpenseSyncSettings.ExpenseNoteAsLineItem && !string.IsNullOrWhiteSpace(synergyExpense.Note))
            {
                // The note line comes first, as it does for bills.
                invoice.BillLines.Add(new QboBillLine { Description = synergyExpense.Note, DescriptionOnly = true });
            }

            // Each expense has exactly one priced line after the optional note line.
            invoice.BillLines.Add(SynergyExpenseToQboLine(synergyExpense, invoice, syncSettings));

            // The converted bill still has no account codes or service items;
            // PopulateExpenseLineItems fills those in afterwards.
            return invoice;
        }
    }
}
