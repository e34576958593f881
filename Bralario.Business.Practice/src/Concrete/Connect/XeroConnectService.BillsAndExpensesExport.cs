/*
 * Prepares bills and staff expenses for export to Xero as accounts-payable invoices. Bills that
 * are already built get item codes, account codes and tax types filled in on each of their line
 * items. Problems found along the way are added to each bill's Errors list rather than thrown.
 * Expenses are first filtered against skipped and already-synchronised records, then converted one
 * by one into invoices with a single cost line, and then passed on for line-item population. Both
 * paths read their choices from the same SyncSettings and look up Xero data through _Xero.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Concrete;
using Bralario.Data.Xero_Net.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using Newtonsoft.Json;
using static Bralario.Infrastructure.WellKnownConstants;

#endregion

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        #region Bill Export
        
        /// <summary>
        /// Mutates each bill and its line items in place and returns the same list instance it was
        /// given. Errors are deduplicated by message text, so a problem repeated across several
        /// lines is reported once per bill. A bill whose Date is null throws at the lock-date
        /// check.
        /// </summary>
        private List<XeroInvoice> PopulateBillLineItems(long organisationId, SyncSettings syncSettings, List<XeroInvoice> billsToExport, DateTime xeroLockDate, List<XeroContact> contactsToExport)
        {
            // These lists start empty, so a setting that doesn't load one still gets a null from
            // Find rather than an exception.
            var disciplines = new List<Discipline>();
            var costCentres = new List<CostCentre>();
            var expenseTypes = new List<ExpenseType>();

            List<XeroItem> existingXeroItems = new List<XeroItem>();
            // Xero items are fetched once per call, before the loop, so each line's item-code
            // lookup is an in-memory search.
            existingXeroItems = _Xero.FetchAllItems();

            // Reused by every check below. Each check rebuilds the message immediately before
            // testing for duplicates.
            string sValidationMessage = string.Empty;

            if ((syncSettings.BillSyncSettings.ServiceOptionId == (int)SynergyStrings.BillInventoryItemSelectedDiscipline))
            {
                // Only active disciplines are loaded, so a line whose discipline is inactive is
                // reported as missing or inactive.
                disciplines = _db.Disciplines.GetAll(organisationId, new FilterCriteria { ActiveId = (byte)ActiveFilter.Active }).ToList();
            }

            if ((syncSettings.BillSyncSettings.ServiceOptionId == (int)SynergyStrings.BillInventoryItemSelectedCostCenter))
            {
                costCentres = _db.CostCentres.GetAll(organisationId, new FilterCriteria { ActiveId = (byte)ActiveFilter.Active }).ToList();
            }

            // Expense types are loaded for either use: as the inventory item, or as the source of
            // the account code. They are loaded without an active filter.
            if ((syncSettings.BillSyncSettings.ServiceOptionId == (int)SynergyStrings.BillInventoryItemSelectedExpenseType) || (syncSettings.BillSyncSettings.AccountSourceId == (int)SynergyStrings.BillAccountSourceExpenseType))
            {
                expenseTypes = _db.ExpenseTypes.GetAll(organisationId).ToList();
            }

            foreach (var billItem in billsToExport)
            {
                // We can't export bills that are not later than xero lock date
                if (billItem.Date.Value.Date <= xeroLockDate.Date)
                {
                    sValidationMessage = "Bill date " + billItem.Date.Value.ToShortDateString() + " cannot be earlier than the Xero lock date of " + xeroLockDate.ToShortDateString() + ".";

                    if (!billItem.Errors.Exists(a => a.Message == sValidationMessage))
                    {
                        billItem.Errors.Add(new XeroValidationError { Message = sValidationMessage });
                    }
                }

                // Copy any errors of the bill's contact onto the bill
                var contact = contactsToExport.Where(c => c.SynergyContactId == billItem.Contact.SynergyContactId).FirstOrDefault();
                if (contact != null)
                {
                    if (contact.Errors.Count > 0)
                    {
                        billItem.Errors.AddRange(contact.Errors);
                    }
                }

                // Description-only lines, such as notes, carry no amounts and get no item, account
                // or tax.
                foreach (var lineItem in billItem.LineItems.Where(a => !a.DescriptionOnly))
                {
                    switch (syncSettings.BillSyncSettings.ServiceOptionId)
                    {
                        case (int)SynergyStrings.BillInventoryItemSelectedNone:
                            // Any other ServiceOptionId value not listed in this switch leaves
                            // ItemCode unchanged.
                            lineItem.ItemCode = "(None)";
                            break;

                        case (int)SynergyStrings.BillInventoryItemSelectedExpenseType:
                            // Find returns null when the line's expense type is not in the loaded
                            // list, which records an error on the bill. The discipline and cost
                            // centre lookups below do the same.
                            string expenseTypeName = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId)?.Name;
                            if (expenseTypeName == null)
                            {
                                AddError(billItem.Errors, "Expense type is missing on bill line '" + lineItem.Description + "'");
                                break;
                            }
                            // A name of 31 or more characters is flagged. The line gets a NewItem
                            // with code "error" and its ItemCode is left unset. The same rule is
                            // repeated for disciplines and cost centres.
                            if (expenseTypeName.Length > 30)
                            {
                                lineItem.NewItem = new XeroItem { Code = "error", Description = expenseTypeName };
                                sValidationMessage = "Expense type name '" + expenseTypeName + "' needs to be 30 characters or less.";

                                if (!billItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    billItem.Errors.Add(new XeroValidationError { Message = sValidationMessage });
                                }
                            }
                            else
                            {
                                // Does an item with this code exist in Xero
                                XeroItem expIteminXero = existingXeroItems.Find(a => a.Code == expenseTypeName);

                                if (expIteminXero != null)
                                {
                                    lineItem.ItemCode = expIteminXero.Code;
                                }
                                else
                                {
                                    // No matching Xero item exists, so the name becomes both the
                                    // line's code and a NewItem to be created with that code.
                                    lineItem.ItemCode = expenseTypeName;
                                    lineItem.NewItem = new XeroItem { Code = expenseTypeName, Description = expenseTypeName };
                                }
                            }
                            break;

                        case (int)SynergyStrings.BillInventoryItemSelectedDiscipline:
                            var discipline = disciplines.Find(a => a.Id == lineItem.DisciplineId);
                            if (discipline == null)
                            {
                                AddError(billItem.Errors, "Discipline is missing or inactive on bill line '" + lineItem.Description + "'");
                                break;
                            }
                            string sDisciplineName = discipline.Name;

                            if (sDisciplineName.Length > 30)
                            {
                                lineItem.NewItem = new XeroItem { Code = "error", Description = sDisciplineName };
                                sValidationMessage = "Discipline name '" + sDisciplineName + "' needs to be 30 characters or less.";

                                if (!billItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    billItem.Errors.Add(new XeroValidationError { Message = sValidationMessage });
                                }
                            }
                            else
                            {
                                // Does an item with this code exist in Xero
                                XeroItem disIteminXero = existingXeroItems.Find(a => a.Code == sDisciplineName);

                                if (disIteminXero != null)
                                {
                                    lineItem.ItemCode = disIteminXero.Code;
                                }
                                else
                                {
                                    lineItem.ItemCode = sDisciplineName;
                                    lineItem.NewItem = new XeroItem { Code = sDisciplineName, Description = sDisciplineName };
                                }
                            }
                            break;

                        case (int)SynergyStrings.BillInventoryItemSelectedCostCenter:
                            var costCentre = costCentres.Find(a => a.Id == lineItem.CostCentreId);
                            if (costCentre == null)
                            {
                                AddError(billItem.Errors, "Cost centre is missing or inactive on bill line '" + lineItem.Description + "'");
                                break;
                            }
                            string sCostCentreName = costCentre.Name;

                            if (sCostCentreName.Length > 30)
                            {
                                lineItem.NewItem = new XeroItem { Code = "error", Description = sCostCentreName };
                                sValidationMessage = "Cost centre name '" + sCostCentreName + "' needs to be 30 characters or less.";

                                if (!billItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    billItem.Errors.Add(new XeroValidationError { Message = sValidationMessage });
                                }
                            }
                            else
                            {
                                // Does an item with this code exist in Xero
                                XeroItem ccIteminXero = existingXeroItems.Find(a => a.Code == sCostCentreName);

                                if (ccIteminXero != null)
                                {
                                    lineItem.ItemCode = ccIteminXero.Code;
                                }
                                else
                                {
                                    lineItem.ItemCode = sCostCentreName;
                                    lineItem.NewItem = new XeroItem { Code = sCostCentreName, Description = sCostCentreName };
                                }
                            }
                            break;
                    }

                    switch (syncSettings.BillSyncSettings.AccountSourceId)
                    {
                        case (int)SynergyStrings.BillAccountSourceFixedId:
                            // Every line gets the single account code configured in the settings.
                            lineItem.AccountCode = syncSettings.BillSyncSettings.AccountCode;
                            break;
                        // An AccountSourceId matching neither case leaves AccountCode as it was on
                        // the line.
                        case (int)SynergyStrings.BillAccountSourceExpenseType:
                            var billItemExpenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            if (billItemExpenseType == null)
                            {
                                AddError(billItem.Errors, "Expense type is missing on bill line '" + lineItem.Description + "'");
                                break;
                            }
                            if (string.IsNullOrEmpty(billItemExpenseType.AccountCode))
                            {
                                sValidationMessage = String.Format("Expense type \"{0}\" does not have Account code set.", billItemExpenseType.Name);

                                if (!billItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    billItem.Errors.Add(new XeroValidationError { Message = sValidationMessage });
                                }
                            }
                            else
                            {
                                // The code is assigned before it is verified in Xero. A line whose
                                // code is unknown to Xero still carries it, and the bill also
                                // carries an error.
                                lineItem.AccountCode = billItemExpenseType.AccountCode;

                                // Check whether account code exist on Xero
                                bool xeroAccountCodeExist = _Xero.CheckXeroAccountCode(billItemExpenseType.AccountCode);
                                if (!xeroAccountCodeExist)
                                {
                                    sValidationMessage = String.Format("The Account Code : \"{0}\" does not exist in Xero. Please check the account code specified against expense type \"{1}\".",
                                        billItemExpenseType.AccountCode, billItemExpenseType.Name);

                                    if (!billItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        billItem.Errors.Add(new XeroValidationError { Message = sValidationMessage });
                                    }
                                }
                            }

                            break;
                    }

                    // Tax rule not set
                    if (lineItem.TaxRuleId == 0)
                    {
                        string validationMessage = Strings.TaxRule + " is missing from bill line '" + lineItem.Description + "'";
                        if (!billItem.Errors.Exists(b => b.Message == validationMessage))
                        {
                            billItem.Errors.Add(new XeroValidationError { Message = validationMessage });
                        }

                        // Move on to next line item.
                        continue;
                    }

                    // Runs after the account-code switch, so MapTaxCode receives the line's
                    // resolved account code rather than its original one.
                    XeroTaxMappingResult taxMappingResult = MapTaxCode(syncSettings, lineItem.TaxRuleId.ToString(), lineItem.TaxRuleCode, lineItem.AccountCode);
                    if (!taxMappingResult.Success)
                    {
                        if (!billItem.Errors.Exists(b => b.Message == taxMappingResult.ValidationMessage))
                        {
                            billItem.Errors.Add(new XeroValidationError { Message = taxMappingResult.ValidationMessage });
                        }

                        // Move on to next line item.                        
                        continue;
                    }

                    lineItem.TaxType = taxMappingResult.TaxType;
                    // TaxType and TaxTypeDescription are set only when mapping succeeds. A failed
                    // mapping leaves both untouched and records the mapping's own message.
                    lineItem.TaxTypeDescription = taxMappingResult.TaxCode;
                }
            }

            return billsToExport;
        }
        #endregion

        #region Expense Export
        /// <summary>
        /// Filters run in a fixed order: skipped records first, then records already synchronised
        /// since ExportFromDate, then the optional staff filter. Each filter narrows the list
        /// handed to the next.
        /// </summary>
        private List<XeroInvoice> GetExpensesForExport(long organisationId, List<Transaction> synergyExpenses, List<XeroInvoice> xeroExpenses, SyncSettings syncSettings, List<ConnectSkippedRecord> skippedRecords, DateTime xeroLockDate, List<XeroContact> contactsToExport, long connectSettingsId)
        {
            var expensesToExport = new List<XeroInvoice>();
            var filteredSynergyExpenses = new List<Transaction>();

            // Only skipped records of the expense data type are considered here. Skips recorded
            // for other data types don't affect expenses.
            var skippedIds = skippedRecords
                .Where(s => s.RecordDataType == (int)RecordDataType.Expense)
                .Select(s => s.RecordId)
                .ToList();

            synergyExpenses = synergyExpenses.Where(b => !skippedIds.Contains(b.Id)).ToList();

            // Only records synchronised under this connectSettingsId since ExportFromDate count as
            // exported. Older exports don't exclude an expense.
            var exportedIds = _db.ConnectSynchronisedRecords
                .GetByDate(organisationId, connectSettingsId, (int)RecordDataType.Expense, syncSettings.ExportFromDate).
                Select(record => record.RecordId);

            filteredSynergyExpenses = synergyExpenses.Where(b => !exportedIds.Contains(b.Id)).ToList();

            if (syncSettings.ExpenseSyncSettings.FilterStaffExpenses)
            {
                filteredSynergyExpenses = FilterExpenses(organisationId, syncSettings.ExpenseSyncSettings.FilteringOptions, filteredSynergyExpenses);
            }

            // Convert to Xero Invoice
            foreach (var expense in filteredSynergyExpenses)
            {
                // An exception while converting one expense is logged and that expense is dropped.
                // The rest still convert.
                try
                {
                    expensesToExport.Add(ConvertSynergyExpenseToXeroInvoice(expense, syncSettings));
                }
                catch (Exception ex)
                {
                    TraceLogger.LogError(ex.Message);
                }
            }

            // Populate line items
            if (expensesToExport.Count > 0)
            {
                // Line-item population is only invoked when at least one expense converted.
                expensesToExport = PopulateExpenseLineItems(organisationId, syncSettings, expensesToExport, xeroLockDate, contactsToExport);
            }

            return expensesToExport;
        }

        private XeroInvoice ConvertSynergyExpenseToXeroInvoice(Transaction expense, SyncSettings syncSettings)
        {
            // Total holds the cost without tax. Tax is carried separately, matching the Exclusive
            // line amount type.
            XeroInvoice xeroInvoice = new XeroInvoice
            {
                // System Ids
                SynergyExpenseId = expense.Id,
                SynergyExpenseType = expense.ExpenseType.Name,

                // Defaults
                Number = expense.Staff.StaffId + "-" + Math.Abs(expense.Id),
                Date = expense.Date,
                DueDate = expense.Date,
                Type = XeroInvoiceType.AccountsPayable,
                Status = XeroInvoiceStatus.Submitted,
                Contact = SynergyStaffToXeroContact(expense.Staff),
                Total = expense.Cost,
                TotalTax = expense.TransactionTypeId == (int)TransactionType.Invoice ? 0 : expense.CostIncTax - expense.Cost,
                LineAmountTypes = XeroLineAmountType.Exclusive,
                ProjectName = expense.Project.Name,
                ProjectNumber = expense.Project.Number,
                SynergyProjectId = expense.Project.Id
            };

            // The note line is added before the cost line, so when present it appears first on the
            // invoice.
            if (syncSettings.ExpenseSyncSettings.ExpenseNoteAsLineItem && !string.IsNullOrWhiteSpace(expense.Note))
            {
                xeroInvoice.LineItems.Add(new XeroLineItem { Description = expense.Note, DescriptionOnly = true });
            }

            // Always add the first line item
            xeroInvoice.LineItems.Add(ConvertSynergyExpenseToXeroLineItem(expense, xeroInvoice, syncSettings));

            return xeroInvoice;
        }

        /// <summary>
        /// Each expense becomes exactly one line with quantity 1. UnitAmount and LineAmount both
        /// equal Cost, so the line total is the cost without tax.
        /// </summary>
        private XeroLineItem ConvertSynergyExpenseToXeroLineItem(Transaction expense, XeroInvoice xeroExpense, SyncSettings syncSettings)
        {
            decimal quantity = 1;

            var lineItem = new XeroLineItem
            {
                Quantity = quantity,
                UnitAmount = expense.Cost,
                TaxAmount = expense.TransactionTypeId == (int)TransactionType.Invoice ? 0 : expense.CostIncTax - expense.Cost,
                LineAmount = expense.Cost,
                DisciplineId = expense.Stage.DisciplineId,
                CostCentreId = expense.Stage.CostCentreId,
                ProjectId = expense.ProjectId,
                StageName = expense.Stage.Name,
                ExpenseTypeId = expense.ExpenseTypeId,
                TaxRuleId = expense.TaxRuleId,
                TaxRuleCode = expense.TaxRule?.Code,
                TaxRule = expense.TaxRule?.Description,
            };

            // Any option not listed leaves Description unset. For Project "Alpha", Stage "Design",
            // Rate "Senior" and type "Travel", the first option gives "Alpha, Design, Senior,
            // Travel".
            switch ((SynergyStrings)syncSettings.ExpenseSyncSettings.LineDescriptionOptionId)
            {
                case SynergyStrings.ExpenseLineDesc_ProjectStageRateExpenseType:
                    lineItem.Description = expense.Project.Name + ", " + expense.Stage.Name + ", " + expense.Rate.Name + ", " + expense.ExpenseType.Name;
                    break;
                case SynergyStrings.ExpenseLineDesc_ProjectStage:
                    lineItem.Description = expense.Project.Name + ", " + expense.Stage.Name;
                    break;
                case SynergyStrings.ExpenseLineDesc_RateExpenseType:
                    lineItem.Description = expense.Rate.Name + ", " + expense.ExpenseType.Name;
                    break;
                case SynergyStrings.ExpenseLineDesc_ExpenseType:
                    lineItem.Description = expense.ExpenseType.Name ?? "";
                    break;
                case SynergyStrings.ExpenseLineDesc_ExpenseNote:
                    lineItem.Description = expense.Note ?? "";
                    break;
            }

            // Tracking Categories
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                // Each configured mapping adds at most one tracking entry. All tracking categories
                // are fetched from Xero inside the loop, once per mapping.
                foreach (var categoryMapping in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    var trackingCategoryItem = GetTrackingDetails(
                        categoryMapping.Key,
                        categoryMapping.Value,
                        _Xero.FetchAllTrackingCategories(),
                        expense.Project.ManagerContact.Id,
                        expense.Stage.ManagerId,
                        0,
                        expense.Stage.DisciplineId.GetValueOrDefault(),
                        expense.Stage.CostCentreId.GetValueOrDefault());

                    // A mapping that yields no tracking details adds nothing to the line, and the
                    // remaining mappings are still processed.
                    if (trackingCategoryItem != null)
                    {
                        lineItem.Tracking.Add(trackingCategoryItem);
                    }
                }
            }

            return lineItem;
        }

        #endregion
    }
}
