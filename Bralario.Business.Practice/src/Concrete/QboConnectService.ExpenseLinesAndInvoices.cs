/*
 * Builds QuickBooks Online bills and invoices from the practice's own expenses and invoices,
 * recording missing mappings or reference data as validation messages on each record instead of
 * throwing. On the expense side, SynergyExpenseToQboLine turns one transaction into a bill line,
 * choosing its description, tax code and class from the sync settings. PopulateExpenseLineItems
 * then goes through the bills, checking the lock date, attaching the exported supplier and
 * resolving each line's account and service item. On the invoice side, GetInvoicesForExport
 * narrows the source invoices, converts them, and then runs tax codes, terms and line items in
 * turn. Most messages are added only if the same text is not already present, so repeated problems
 * appear once per record.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using Bralario.Identity;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboBill = Bralario.Data.QBO.Entities.StdConnectBill;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboInvoiceLineItem = Bralario.Data.QBO.Entities.StdConnectInvoiceLineItem;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;
using QboTerm = Bralario.Data.QBO.Entities.StdConnectTerm;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        #region Expenses

        /// <summary>
        /// Builds one bill line per expense with a fixed quantity of 1. UnitPrice is Cost for
        /// EXPENSE transactions and Value for any other type, so an entry with Cost 50 and Value 65
        /// prices at 50 as an expense and at 65 otherwise. Tax and mapping problems are written to
        /// the bill passed in, not to the line, so several lines share one error list.
        /// </summary>
        private QboBillLine SynergyExpenseToQboLine(
            Transaction expense,
            QboBill oQboBill,
            SyncSettings syncSettings)
        {
            //Create new line item
            QboBillLine oQboLine = new QboBillLine
            {
                IsTaxInclusive = false,
                TotalAmount = expense.Cost,
                TotalAmountIncTax = expense.CostIncTax,
                ExpenseTypeId = expense.ExpenseTypeId.GetValueOrDefault(0),
                SynergyProjectId = expense.Project.Id,
                UnitPrice = expense.TransactionTypeId == Transaction.TransactionTypes.EXPENSE
                    ? expense.Cost
                    : expense.Value,
                Qty = 1,
                CostCentreId = expense.Stage.CostCentreId.GetValueOrDefault(0),
                DisciplineId = expense.Stage.DisciplineId.GetValueOrDefault(0)
            };

            //Line Description
            switch (syncSettings.ExpenseSyncSettings.LineDescriptionOptionId)
            {
                // Only the listed options set Description, so any other option id leaves it unset.
                // A null expense type concatenates as empty here, so the trailing separator stays:
                // project P, stage S, rate R give "P, S, R, ".
                case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Project_Stage_Rate_ExpType:
                    oQboLine.Description = expense.Project.Name + ", " + expense.Stage.Name + ", " + expense.Rate.Name +
                                           ", " + expense.ExpenseType?.Name;
                    break;
                case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Project_Stage:
                    oQboLine.Description = expense.Project.Name + ", " + expense.Stage.Name;
                    break;
                case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Rate_ExpType:
                    oQboLine.Description = expense.Rate.Name + ", " + expense.ExpenseType?.Name;
                    break;
                case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.ExpenseType:
                    // Unlike the combined options, this one falls back to an empty string
                    // explicitly when there is no expense type.
                    oQboLine.Description =
                        expense.ExpenseType?.Name ?? "";
                    break;
                case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Notes:
                    oQboLine.Description = expense.Note ?? "";
                    break;
            }

            //Tax Mapping
            if (expense.TaxRuleId == 0)
            {
                // A TaxRuleId of 0 is taken as no tax rule. The text does not name the expense, so
                // every line on the bill that lacks a rule collapses into one message.
                var validationMessage = Strings.TaxRule + " is missing from expense";

                if (oQboBill.ValidationErrors.Exists(b => b == validationMessage) == false)
                {
                    oQboBill.ValidationErrors.Add(validationMessage);
                }
            }
            else
            {
                // The mapping is keyed by the tax rule id as a string. When no key matches,
                // FirstOrDefault returns a default pair whose Value is null, which the next check
                // treats the same as an empty mapping.
                var taxRuleMapping = syncSettings.ExpenseTaxMappingSettings.TaxMapping.Where(t => t.Key == expense.TaxRuleId.ToString()).FirstOrDefault().Value;
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {
                    var validationMessage = Strings.TaxRule + " '" + expense.TaxRule.Code + "' is not mapped.";

                    if (oQboBill.ValidationErrors.Exists(b => b == validationMessage) == false)
                    {
                        oQboBill.ValidationErrors.Add(validationMessage);
                    }
                }
                else
                {
                    // The mapped value is matched against the QuickBooks tax code ids fetched from
                    // _Qbo. A mapping that points at a code no longer present there ends up in the
                    // branch below.
                    var oTaxCode = _Qbo.FetchAllTaxCodes().Where(t => t.QboId == taxRuleMapping).FirstOrDefault();
                    if (oTaxCode == null)
                    {
                        var validationMessage = "QuickBooks Online tax code is not mapped.";

                        if (oQboBill.ValidationErrors.Exists(b => b == validationMessage) == false)
                        {
                            oQboBill.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // Only a fully resolved mapping sets the tax fields. On any failure above
                        // they stay unset, and the bill carries the error instead.
                        oQboLine.QboTaxCodeId = oTaxCode.QboId;
                        oQboLine.QboTaxCode = oTaxCode.Name;
                        oQboLine.TaxRule = expense.TaxRule.Description;
                    }
                }
            }
            //Tracking Categories or Class

            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                // Every configured mapping is tried against the fetched categories, and each one
                // that resolves overwrites ClassId and ClassName. The last mapping that returns a
                // class therefore decides the line's class.
                foreach (var mapping in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    var oClass = GetClassDetails(mapping.Key, mapping.Value, _Qbo.FetchAllCategories(), expense.Stage.Project.ManagerContact.Id, expense.Stage.ManagerId, 0, expense.Stage.DisciplineId.GetValueOrDefault(), expense.Stage.CostCentreId.GetValueOrDefault());
                    if (oClass != null)
                    {
                        oQboLine.ClassId = oClass.QboId;
                        oQboLine.ClassName = oClass.Name;
                    }
                }
            }
            return oQboLine;
        }

        /// <summary>
        /// Fills in supplier, account and service item for every bill, changing the bills in place
        /// and returning the same list. Projects and expense types are loaded only when a setting
        /// needs them; otherwise the lists stay empty and lookups against them find nothing.
        /// </summary>
        private List<QboBill> PopulateExpenseLineItems(long organisationId, SyncSettings syncSettings, List<QboBill> expensesToExport, DateTime qboLockDate, List<QboSupplier> suppliersToExport)
        {
            List<Project> SynergyProjects = new List<Project>();            //project services
            List<ExpenseType> SynergyExpenseTypes = new List<ExpenseType>();  //expense type services
            List<QboItem> exportedItems = new List<QboItem>();


            // The item list is fetched once and shared across all bills. Matched items are
            // modified below, so one item object reused by several bills keeps the SynergyBillId
            // and ExpenseAccountId of the last bill that matched it.
            exportedItems = _Qbo.FetchAllItems();
            if (syncSettings.ExpenseSyncSettings.ServiceOptionId == Libraries.SERVICE_SOURCES.Project)
            {
                SynergyProjects = _projects.GetProjectsByOrganisation(organisationId).ToList();
            }
            if (syncSettings.ExpenseSyncSettings.ServiceOptionId == Libraries.SERVICE_SOURCES.ExpenseType ||
                syncSettings.ExpenseSyncSettings.AccountSourceId == Libraries.EXPENSE_ACCOUNT_SOURCES.EXPENSE_TYPE)
            {
                SynergyExpenseTypes = _expenseTypes.GetAll(organisationId).ToList();
            }


            foreach (QboBill expenseItem in expensesToExport)
            {
                // A bill dated on the lock date itself is also rejected: with a lock date of 31
                // March, a bill dated 31 March gets the message.
                if (expenseItem.TxnDate <= qboLockDate.Date)
                {
                    string sValidationMessage = "Expense date "
                                                + expenseItem.TxnDate.ToShortDateString()
                                                + " cannot be earlier than the QuickBooks Online lock date of "
                                                + qboLockDate.ToShortDateString() + ".";
                    if (expenseItem.ValidationErrors.Exists(a => a == sValidationMessage) == false)
                    {
                        expenseItem.ValidationErrors.Add(sValidationMessage);
                    }
                }

                // The supplier is matched by its source contact id. When found, its own validation
                // errors are copied onto the bill without the duplicate check, and the exported
                // supplier replaces the bill's one so the bill carries the vendor's QBO id. When
                // none matches, Supplier and QboVendorId are left as they were.
                QboSupplier oSupplier =
                    suppliersToExport.Where(c => c.SynergyContactId == expenseItem.Supplier.SynergyContactId)
                        .FirstOrDefault();
                if (oSupplier != null)
                {
                    if (oSupplier.ValidationErrors.Count > 0)
                    {
                        expenseItem.ValidationErrors.AddRange(oSupplier.ValidationErrors);
                    }
                    expenseItem.Supplier = oSupplier;
                    expenseItem.QboVendorId = oSupplier.QboId;
                }

                // Description-only lines need no account or item, so they are skipped.
                foreach (QboBillLine lineItem in expenseItem.BillLines.Where(a => a.DescriptionOnly == false))
                {
                    switch (syncSettings.ExpenseSyncSettings.AccountSourceId)
                    {
                        // The fixed setting is compared with account QBO ids. The break inside the
                        // success branch leaves the switch early. Accounts are fetched again for
                        // each line.
                        case Libraries.EXPENSE_ACCOUNT_SOURCES.FIXED:
                            QboAccount sAccount = _Qbo.FetchAllAccounts()
                                .Find(acct => acct.QboId == syncSettings.ExpenseSyncSettings.AccountCode);
                            if (sAccount != null)
                            {
                                lineItem.AccountCode = sAccount.QboId;
                                lineItem.AccountCodeDescription = sAccount.AccountName;
                                break;
                            }
                            else
                            {
                                string sAccount_ValidationMessage = "The fixed expense account code specified in the connect settings does not exist in QuickBooks Online.";
                                if (expenseItem.ValidationErrors.Exists(a => a == sAccount_ValidationMessage) == false)
                                {
                                    expenseItem.ValidationErrors.Add(sAccount_ValidationMessage);
                                }

                            }
                            break;
                        // Here the expense type's account code is compared with the QuickBooks
                        // account name, not the id.
                        case Libraries.EXPENSE_ACCOUNT_SOURCES.EXPENSE_TYPE:
                            // Find returns null when the expense type was not loaded or not found.
                            // A missing expense type is reported as having no account code.
                            ExpenseType lExpenseType = SynergyExpenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            string expenseTypeAccountCode = lExpenseType?.AccountCode;
                            if (string.IsNullOrWhiteSpace(expenseTypeAccountCode) == false)
                            {
                                QboAccount eAccount = _Qbo.FetchAllAccounts()
                                        .Find(acct => acct.AccountName == expenseTypeAccountCode);
                                if (eAccount != null)
                                {
                                    lineItem.AccountCode = eAccount.QboId;
                                    lineItem.AccountCodeDescription = eAccount.AccountName;
                                }
                                else
                                {
                                    // This branch is reached only when the account code is
                                    // non-empty, which requires the expense type to have been
                                    // found, so Name can be read directly.
                                    string eAccount_ValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in QuickBooks Online. Please check the account code specified against expense type \"{1}\".", expenseTypeAccountCode, lExpenseType.Name);
                                    if (expenseItem.ValidationErrors.Exists(a => a == eAccount_ValidationMessage) == false)
                                    {
                                        expenseItem.ValidationErrors.Add(eAccount_ValidationMessage);
                                    }

                                }
                            }
                            else
                            {
                                // With no expense type found, the null name formats as empty,
                                // giving a message with empty quotes.
                                string eAccount_ValidationMessage = string.Format("Expense type \"{0}\" does not have Account code set.", lExpenseType?.Name);
                                if (expenseItem.ValidationErrors.Exists(a => a == eAccount_ValidationMessage) == false)
                                {
                                    expenseItem.ValidationErrors.Add(eAccount_ValidationMessage);
                                }
                            }
                            break;
                    }

                    switch (syncSettings.ExpenseSyncSettings.ServiceOptionId)
                    {
                        // A placeholder item with id "0" and name "(None)" marks a line that has
                        // no service item.
                        case Libraries.SERVICE_SOURCES.NONE:
                            lineItem.LineItem = new QboItem
                            {
                                SynergyBillId = expenseItem.SynergyExpenseId,
                                Id = "0",
                                Name = "(None)"
                            };
                            break;
                        // The item is matched by expense type name. When none exists, a new item
                        // without a QBO id is built. Either way it takes the account resolved
                        // above, so account resolution must run before this switch. If the expense
                        // type is not found, LineItem is left unchanged.
                        case Libraries.SERVICE_SOURCES.ExpenseType:
                            ExpenseType expenseType = SynergyExpenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            if (expenseType != null)
                            {
                                //find item if already exported
                                QboItem exportedInvoiceExpenseTypeItem =
                                    exportedItems.Find(a => a.Name == expenseType.Name);
                                if (exportedInvoiceExpenseTypeItem != null)
                                {
                                    exportedInvoiceExpenseTypeItem.SynergyBillId = expenseItem.SynergyExpenseId;
                                    exportedInvoiceExpenseTypeItem.ExpenseAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = exportedInvoiceExpenseTypeItem;
                                }
                                else
                                {
                                    lineItem.LineItem = new QboItem
                                    {
                                        SynergyBillId = expenseItem.SynergyExpenseId,
                                        ExpenseAccountId = lineItem.AccountCode,
                                        Name = expenseType.Name
                                    };
                                }
                            }
                            break;
                        // Project items are named after the project number, and matching against
                        // existing items uses that number.
                        case Libraries.SERVICE_SOURCES.Project:
                            Project fProject = SynergyProjects.Find(a => a.Id == lineItem.SynergyProjectId);
                            if (fProject != null)
                            {
                                //find item if already exported
                                QboItem exportedInvoiceProjectItem = exportedItems.Find(a => a.Name == fProject.Number);
                                if (exportedInvoiceProjectItem != null)
                                {
                                    exportedInvoiceProjectItem.SynergyBillId = expenseItem.SynergyExpenseId;
                                    exportedInvoiceProjectItem.ExpenseAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = exportedInvoiceProjectItem;
                                }
                                else
                                {
                                    lineItem.LineItem = new QboItem
                                    {
                                        SynergyBillId = expenseItem.SynergyExpenseId,
                                        ExpenseAccountId = lineItem.AccountCode,
                                        Name = fProject.Number
                                    };
                                }
                            }

                            break;
                    }

                    // Any item name containing a colon, whether found or new, adds a message
                    // asking for it to be renamed.
                    if (lineItem.LineItem != null)
                    {
                        if (lineItem.LineItem.Name.Contains(":"))
                        {
                            string ItemNameMessage = "$Service item name cannot contain ':'. Please remove and retry sync.";
                            if (expenseItem.ValidationErrors.Exists(a => a == ItemNameMessage) == false)
                            {
                                expenseItem.ValidationErrors.Add(ItemNameMessage);
                            }
                        }
                    }
                }
            }

            return expensesToExport;
        }

        #endregion
        #region Invoices
        /// <summary>
        /// Narrows the source invoices in a fixed order: skipped invoice records, invoices with no
        /// stages, invoices whose number already matches a DocNumber at QBO, and then the optional
        /// filters. For example, 10 invoices with 2 skipped, 1 without stages and 3 already at QBO
        /// leave 4 to convert before filtering. The survivors are converted and then passed through
        /// tax codes, terms and line items, each returning the list.
        /// </summary>
        private List<QboInvoice> GetInvoicesForExport(
            long OrganisationId,
            SyncSettings QboSyncSettings,
            string QboCountry,
            List<Invoice> SynergyInvoices,
            List<QboInvoice> ExistingInvoicesAtQbo,
			List<ConnectSkippedRecord> skippedRecords,
            DateTime qboLockDate,
            List<QboContact> contactsToExport)
        {
            //Convert Synergy Invoices to QBO Invoices
            List<QboInvoice> InvoicesToExport = new List<QboInvoice>();

			//remove skipped records
			List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Invoice).Select(s => s.RecordId).ToList();
			// Only skipped records of the Invoice data type are applied. ToList builds new lists,
			// so the caller's list is not changed.
			SynergyInvoices = SynergyInvoices.Where(i => skippedIds.Contains(i.Id) == false).ToList();

			//remove invoices without stages
			SynergyInvoices = SynergyInvoices.Where(f => f.InvoiceStages.Count > 0).ToList();

            //QBO does not allow deletion of Invoices(http://answers.intuit.com/qbo-questions/Delete-Invoice-QBO-API-V3--12-February-15--136146/)
            //so locally check and ignore already synced invoices
            
            List<Invoice> tempSynergyInvoices = SynergyInvoices.Where(f => (ExistingInvoicesAtQbo.Any(b=> b.DocNumber ==  f.InvoiceNumber)) == false).ToList();

            //Apply Invoice Filters
            if (QboSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                // Filtering runs only on invoices not yet at QBO.
                tempSynergyInvoices = FilterInvoices(OrganisationId, QboSyncSettings.InvoiceSyncSettings.FilteringOptions, tempSynergyInvoices);
            }

            foreach (Invoice SynergyInvoice in tempSynergyInvoices)
            {
                //Create new invoice
                InvoicesToExport.Add(SynergyInvoiceToQboInvoice(OrganisationId, SynergyInvoice, QboSyncSettings, QboCountry));
            }

            // The population steps are skipped when nothing is left to export.
            if (InvoicesToExport.Count > 0)
            {
                InvoicesToExport = PopulateInvoiceTaxCodes(OrganisationId, QboSyncSettings, QboCountry, InvoicesToExport);
                InvoicesToExport = PopulateInvoiceTerms(OrganisationId, QboSyncSettings, InvoicesToExport);
                InvoicesToExport = PopulateInvoiceLineItems(OrganisationId, QboSyncSettings, InvoicesToExport, qboLockDate, contactsToExport);
            }
            return InvoicesToExport;
        }
        /// <summary>
        /// Sets a single invoice-level tax code only when the country is "US"; other countries
        /// leave TaxCodeId untouched here. Invoices with no taxed lines also keep no tax code. If
        /// any taxed line has no mapping, nothing is set and no message is added here. For example,
        /// lines taxed under rules 5 and 7 that both map to "TAX" give one distinct code, so
        /// TaxCodeId becomes "TAX".
        /// </summary>
        private List<QboInvoice> PopulateInvoiceTaxCodes(long OrganisationId, SyncSettings QboSyncSettings, string QboCountry, List<QboInvoice> InvoicesToExport)
        {
            foreach (QboInvoice invoiceItem in InvoicesToExport)
            {
                //Tax Code
                Int64 SynergyTaxRuleId = -1;
                if (QboCountry == "US")     //US allows only one tax code per invoice
                {

                    // Lines with a zero tax amount do not count towards the single-code rule.
                    if (invoiceItem.InvoiceLines.Exists(a => a.SynergyTaxAmount != 0))
                    {
                        bool allTaxSet = true;
                        foreach (QboInvoiceLineItem itm in invoiceItem.InvoiceLines.Where(a => a.SynergyTaxAmount != 0))
                        {
                            if (string.IsNullOrEmpty(GetQboInvoiceTaxMapping(QboSyncSettings, itm.TaxRuleId.ToString())))
                            {
                                allTaxSet = false;
                            }
                        }
                        if (allTaxSet)
                        {
                            // Separate rules are allowed as long as they map to the same QBO code;
                            // only distinct mapped codes are counted.
                            if (invoiceItem.InvoiceLines.Where(a => a.SynergyTaxAmount != 0).Select(b => GetQboInvoiceTaxMapping(QboSyncSettings, b.TaxRuleId.ToString())).Distinct().Count() > 1)
                            {
                                invoiceItem.ValidationErrors.Add(Strings.QboUsaAllowOnlyOneTaxRatePerInvoice);
                            }
                            else
                            {
                                // The first taxed line's rule stands for the invoice, because
                                // every taxed line was shown above to map to the same code.
                                SynergyTaxRuleId = invoiceItem.InvoiceLines.Where(a => a.SynergyTaxAmount != 0).FirstOrDefault().TaxRuleId;
                                // The key is present, since every taxed line passed the non-empty
                                // mapping check before this point.
                                invoiceItem.TaxCodeId = QboSyncSettings.InvoiceSyncSettings.TaxMapping[SynergyTaxRuleId.ToString()];
                            }
                        }
                    }
                }
            }

            return InvoicesToExport;
        }

        /// <summary>
        /// Returns an empty string for an unmapped tax id, so callers treat a missing entry and an
        /// empty mapping alike.
        /// </summary>
        private string GetQboInvoiceTaxMapping(SyncSettings settings, string SynergyTaxId)
        {
            if (settings.InvoiceSyncSettings.TaxMapping.ContainsKey(SynergyTaxId.ToString()) == false)
            {
                return string.Empty;
            }
            return settings.InvoiceSyncSettings.TaxMapping[SynergyTaxId.ToString()];
        }

        /// <summary>
        /// Sets each invoice's QBO sales term by matching on due days rather than ids: a source
        /// term of 30 days picks the first QBO term whose DueDays is 30. Terms from both sides are
        /// loaded once for all invoices.
        /// </summary>
        private List<QboInvoice> PopulateInvoiceTerms(long OrganisationId, SyncSettings QboSyncSettings, List<QboInvoice> InvoicesToExport)
        {

            var SynergyTerms = _invoiceTerms.All(OrganisationId).ToList();
            var QboTerms = _Qbo.FetchAllTerms();

            foreach (QboInvoice invoiceItem in InvoicesToExport)
            {
                //Get the Qbo Term id matching the invoice term's due days
                InvoiceTerm synergyTerm = SynergyTerms.Where(term => term.Id == invoiceItem.SynergyTermId).FirstOrDefault();
                // An invoice whose term id is not among the organisation's terms, or whose days
                // match no QBO term, keeps its current sales term, and no message is added.
                if (synergyTerm != null)
                {
                    QboTerm qboTerm = QboTerms.Where(term => term.DueDays == synergyTerm.Term).FirstOrDefault();
                    if (qboTerm != null)
                    {
                        invoiceItem.QboSalesTermRefValue = qboTerm.QboId;
                    }
                }
            }

            return InvoicesToExport;
        }

        #endregion

    }

}
