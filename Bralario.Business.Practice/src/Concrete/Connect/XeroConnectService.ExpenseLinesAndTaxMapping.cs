/*
 * Prepares expense invoices for export to Xero by checking each one and filling in its line items'
 * item, account and tax details from the sync settings. Problems are collected on each invoice's
 * Errors list rather than thrown, and most messages are added only when the same text is not
 * already there. Xero items are fetched once per call. Projects and expense types are loaded only
 * when the settings need them. For each line, the item step and the account step run first, and
 * MapTaxCode then uses the account code they left on the line to pick the expense or invoice tax
 * mapping and check it against Xero's tax rates.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Models.Projects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Mutates the given invoices in place and returns the same list. contactsToExport supplies
        /// contact validation errors to carry over, and xeroLockDate bounds the allowed expense
        /// dates.
        /// </summary>
        private List<XeroInvoice> PopulateExpenseLineItems(long organisationId, SyncSettings syncSettings, List<XeroInvoice> expensesToExport, DateTime xeroLockDate, List<XeroContact> contactsToExport)
        {
            var projects = new List<Project>();
            var expenseTypes = new List<ExpenseType>();
            var xeroItems = new List<XeroItem>();
            // The empty list created above is replaced here; these items decide whether a code can
            // be reused or must be sent as a NewItem.
            xeroItems = _Xero.FetchAllItems();
            // Reused by every check below; each new text is compared against the invoice's
            // existing messages before it is added.
            string sValidationMessage = string.Empty;

            // Projects are needed only for the project item option; otherwise the list stays
            // empty.
            if (syncSettings.ExpenseSyncSettings.ServiceOptionId == (int)SynergyStrings.ExpenseInventoryItemSelectedProject)
            {
                projects = _projects.GetProjectsByOrganisation(organisationId).ToList();
            }

            // Expense types serve both the item option and the account source, so either setting
            // triggers the load.
            if (syncSettings.ExpenseSyncSettings.ServiceOptionId == (int)SynergyStrings.ExpenseInventoryItemSelectedExpenseType || syncSettings.ExpenseSyncSettings.AccountSourceId == (int)SynergyStrings.ExpenseAccountSourceExpenseType)
            {
                expenseTypes = _db.ExpenseTypes.GetAll(organisationId).ToList();
            }

            foreach (var expenseItem in expensesToExport)
            {
                // Date.Value requires every expense to have a date. Only date parts are compared,
                // and <= means an expense dated exactly on the lock date also fails, e.g. lock 30
                // June with expense 30 June.
                if(expenseItem.Date.Value.Date <=  xeroLockDate.Date)
                {
                    sValidationMessage = "Expense date " + expenseItem.Date.Value.ToShortDateString() + " cannot be earlier than the Xero lock date of " + xeroLockDate.ToShortDateString() + ".";

                    if(!expenseItem.Errors.Exists(a => a.Message == sValidationMessage))
                    {
                        expenseItem.Errors.Add(new XeroValidationError() { Message = sValidationMessage});
                    }
                }

                // Matched on SynergyContactId, so each expense needs a Contact. The contact's
                // errors are copied without a duplicate check, so every expense for a failing
                // contact carries them.
                var contactForExpense = contactsToExport.Where(c => c.SynergyContactId == expenseItem.Contact.SynergyContactId).FirstOrDefault();
                if (contactForExpense != null && contactForExpense.Errors.Count > 0)
                {
                    expenseItem.Errors.AddRange(contactForExpense.Errors);
                }

                // Lines marked DescriptionOnly get no item, account or tax processing.
                foreach (var lineItem in expenseItem.LineItems.Where(a => a.DescriptionOnly == false))
                {
                    // Chooses where the line's item code comes from: none, the expense type name,
                    // or the project number.
                    switch (syncSettings.ExpenseSyncSettings.ServiceOptionId)
                    {
                        case (int)SynergyStrings.ExpenseInventoryItemSelectedNone: //NONE
                            // Fixed marker text used when no inventory item is wanted.
                            lineItem.ItemCode = "(None)";
                            break;

                        case (int)SynergyStrings.ExpenseInventoryItemSelectedExpenseType: //Expense Types
                            // Find returns null when the line's expense type is not in the
                            // organisation's list, which is recorded as a validation error.
                            var expenseTypeName = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId)?.Name;
                            if (expenseTypeName == null)
                            {
                                AddError(expenseItem.Errors, "Expense type for line item could not be found.");
                                break;
                            }
                            // Names over 30 characters are rejected: the line gets a placeholder
                            // NewItem coded "error" and its ItemCode is left unchanged. For
                            // example, a 31-character name fails while a 30-character name passes.
                            if (expenseTypeName.Length > 30)
                            {
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = "error",
                                    Description = expenseTypeName
                                };
                                sValidationMessage = "Expense type name '" + expenseTypeName + "' needs to be 30 characters or less.";

                                if (!expenseItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    expenseItem.Errors.Add(new XeroValidationError() { Message = sValidationMessage });
                                }

                                break;
                            }

                            // Exact match of the name against existing item codes. A match reuses
                            // the code; otherwise the line carries a NewItem whose code and
                            // description are both the name.
                            var itemCode = xeroItems.Find(a => a.Code == expenseTypeName);
                            if (itemCode != null)
                            {
                                lineItem.ItemCode = itemCode.Code;
                            }
                            else
                            {
                                lineItem.ItemCode = expenseTypeName;
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = expenseTypeName,
                                    Description = expenseTypeName
                                };
                            }
                            break;

                        case (int)SynergyStrings.ExpenseInventoryItemSelectedProject: //PROJECT CODE
                            // Find returns null when the line's project is not among the
                            // organisation's projects, which is recorded as a validation error.
                            var project = projects.Find(a => a.Id == lineItem.ProjectId);
                            if (project == null)
                            {
                                AddError(expenseItem.Errors, "Project for line item could not be found.");
                                break;
                            }
                            // Same 30-character rule as for expense type names, applied to the
                            // project number, with the project name used as the placeholder's
                            // description.
                            if(project.Number.Length > 30)
                            {
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = "error",
                                    Description = project.Name
                                };
                                sValidationMessage = "Project number '" + project.Number + "' needs to be 30 characters or less.";

                                if (!expenseItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    expenseItem.Errors.Add(new XeroValidationError() { Message = sValidationMessage });
                                }

                                break;
                            }

                            // Existing items are matched on the project number. A new item takes
                            // the number as its code and the project name as its description.
                            var existingItem = xeroItems.Find(a => a.Code == project.Number);
                            if (existingItem != null)
                            {
                                lineItem.ItemCode = existingItem.Code;
                            }
                            else
                            {
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = project.Number,
                                    Description = project.Name
                                };
                                lineItem.ItemCode = project.Number;
                            }
                            break;

                        // Any other option leaves ItemCode as it came.
                        default:
                            break;
                    }

                    // Runs even when the item step recorded an error, so one line can gather
                    // several messages.
                    switch (syncSettings.ExpenseSyncSettings.AccountSourceId)
                    {
                        case (int)SynergyStrings.ExpenseAccountSourceFixedId:    //Account
                            // The same configured account code is applied to every line.
                            lineItem.AccountCode = syncSettings.ExpenseSyncSettings.AccountCode;
                            break;

                        case (int)SynergyStrings.ExpenseAccountSourceExpenseType:    //Expense Type
                            // The expense type is looked up again here, independently of the item
                            // step, because this source can be chosen without the expense type
                            // item option.
                            var expenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            if (expenseType == null)
                            {
                                AddError(expenseItem.Errors, "Expense type for line item could not be found.");
                                break;
                            }
                            // A missing account code adds an error and leaves the line's
                            // AccountCode as it was.
                            if(string.IsNullOrEmpty(expenseType.AccountCode))
                            {
                                sValidationMessage = string.Format("Expense type \"{0}\" does not have Account code set.", expenseType.Name);

                                if (!expenseItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    expenseItem.Errors.Add(new XeroValidationError() { Message = sValidationMessage });
                                }
                            }
                            else
                            {
                                //Check if the Account Code is a valid Xero account
                                lineItem.AccountCode = expenseType.AccountCode;
                                // AccountCode is assigned before this check, so an invalid code
                                // stays on the line; MapTaxCode then also fails to find that
                                // account.
                                if (!_Xero.CheckXeroAccountCode(expenseType.AccountCode))
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Xero. Please check the account code specified against expense type \"{1}\".", expenseType.AccountCode, expenseType.Name);

                                    if (!expenseItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        expenseItem.Errors.Add(new XeroValidationError() { Message = sValidationMessage });
                                    }
                                }
                            }
                            break;

                        default:
                            break;
                    }
                    // A TaxRuleId of 0 means the line's stage has no tax rule; the message names
                    // that stage.
                    if (lineItem.TaxRuleId == 0)
                    {
                        var validationMessage = Strings.TaxRule + " is missing from stage " + lineItem.StageName;
                        if (!expenseItem.Errors.Exists(b => b.Message == validationMessage))
                        {
                            expenseItem.Errors.Add(new XeroValidationError() { Message = validationMessage });
                        }
                    }
                    else
                    {
                         // Uses the AccountCode set above, so the account step must run first.
                         // With another account source, the line's incoming AccountCode is used.
                         var taxMappingResult = MapTaxCode(syncSettings, lineItem.TaxRuleId.ToString(), lineItem.TaxRuleCode, lineItem.AccountCode);

                        if (!taxMappingResult.Success)
                        {
                            if (!expenseItem.Errors.Exists(b => b.Message == taxMappingResult.ValidationMessage))
                            {
                                expenseItem.Errors.Add(new XeroValidationError() { Message = taxMappingResult.ValidationMessage });
                            }
                        }
                        else
                        {
                            // TaxType holds the mapped Xero tax type, while the description takes
                            // the matching Xero tax rate's name.
                            lineItem.TaxType = taxMappingResult.TaxType;
                            lineItem.TaxTypeDescription = taxMappingResult.TaxCode;
                        }
                    }
                }
            }

            // The same list that was passed in, now with line items and errors filled in.
            return expensesToExport;
        }

        /// <summary>
        /// Maps a TaxCode Id of Synergy Tax Rule to a Tax Rate in Xero as configured in sync settings.
        /// </summary>
        /// <param name="syncSettings">The sync settings.</param>
        /// <param name="taxRuleId">The tax rule identifier.</param>
        /// <param name="taxRuleCode">Code of the tax rule.</param>
        /// <param name="accountCode">The account code.</param>
        /// <returns></returns>
        private XeroTaxMappingResult MapTaxCode(SyncSettings syncSettings, string taxRuleId, string taxRuleCode, string accountCode)
        {
            // Starts unset; each branch below sets Success together with either a
            // ValidationMessage or the TaxType and TaxCode.
            var taxMappingResult = new XeroTaxMappingResult();
            // All accounts are fetched on every call, so this happens once per processed line that
            // has a tax rule.
            var accounts = _Xero.FetchAllAccounts();
            var expenseAcccount = accounts
                .Where(acct => acct.Code == accountCode).FirstOrDefault();

            // The line's account code must exist in Xero; otherwise the else branch fails with an
            // "account does not exist" message.
            if (expenseAcccount != null)
            {
                string taxRuleMapping = string.Empty;
                // Accounts of class Expense use the expense tax mapping; an account of any other
                // class uses the invoice tax mapping.
                if(expenseAcccount.Class == XeroAccountClassType.Expense)
                {
                    taxRuleMapping = syncSettings.ExpenseTaxMappingSettings.TaxMapping.Where(t => t.Key == taxRuleId.ToString()).FirstOrDefault().Value;

                }
                else
                {
                    taxRuleMapping = syncSettings.InvoiceSyncSettings.TaxMapping.Where(t => t.Key == taxRuleId.ToString()).FirstOrDefault().Value;
                }
                
                //validate taxRuleMapping is not null
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {
                    var validationMessage = Strings.TaxRule + " '" + taxRuleCode + "' is not mapped.";
                    taxMappingResult.ValidationMessage = validationMessage;
                    taxMappingResult.Success = false;
                }
                else
                {
                    // The mapped value must equal the TaxType of a Xero tax rate; that rate's Name
                    // becomes TaxCode on success.
                    var taxCode = _Xero.FetchAllTaxRates().Where(t => t.TaxType == taxRuleMapping).FirstOrDefault();

                    // validate taxMapping in list of xero supported codes
                    if (taxCode == null)
                    {
                        var validationMessage = "Xero tax code " + taxRuleMapping + " is not valid.";
                        taxMappingResult.ValidationMessage = validationMessage;
                        taxMappingResult.Success = false;
                    }
                    else
                    {
                        taxMappingResult.Success = true;
                        taxMappingResult.TaxType = taxRuleMapping;
                        taxMappingResult.TaxCode = taxCode.Name;
                    }

                }
            }
            else
            {
                taxMappingResult.Success = false;
                taxMappingResult.ValidationMessage = string.Format("The Account Code : \"" + accountCode + "\" does not exist in Xero.");
            }
            return taxMappingResult;
        }       
    }
}
