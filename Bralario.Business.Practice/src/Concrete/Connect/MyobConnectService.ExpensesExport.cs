/*
 * Turns staff expense transactions into MYOB bills for export, and afterwards records which
 * exported items went through. GetExpensesForExport removes expenses marked as skipped or already
 * synchronised, can filter by staff, and converts each remaining expense into a bill with a
 * supplier built from the staff member and a priced line that carries the tax mapping.
 * PopulateExpenseLineItems then adds lock-date checks, matched suppliers, jobs and expense
 * accounts. Problems found along the way are stored as strings in each bill's ValidationErrors,
 * with most messages added only once per bill. UpdateSynchronisedRecords stores a synchronised
 * record only for items with no validation errors, and GetExpensesForExport reads that same store
 * to leave out expenses already exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using Bralario.Data.MyobArl;
using Bralario.Data.MyobArl.Entities;
using Bralario.Data.MyobArl.Abstract;
using System.IO;
using Bralario.Infrastructure.Models;
using Bralario.Data.Zendesk;
using Bralario.Data.Zendesk.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        #region Export expenses

        /// <summary>
        /// Returns a collection of expenses to be exported as Myob bills.
        /// </summary>
        /// <returns></returns>
        private List<MyobBill> GetExpensesForExport(long organisationId,
                                                    List<Transaction> synergyExpenses,
                                                    List<MyobBill> myobBills,
                                                    SyncSettings syncSettings,
                                                    List<ConnectSkippedRecord> skippedRecords,
                                                    long connectSettingsId,
                                                    DateTime myobLockDate,
                                                    List<MyobSupplier> suppliersToExport,
                                                    List<MyobJob> myobJobs)
        {
            List<MyobBill> expensesToExport = new List<MyobBill>();

            List<Transaction> expenses = new List<Transaction>();

            //Skip expenses
            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == 6).Select(s => s.RecordId).ToList();
            // Skipped records of type 6 are removed first, so those expenses never reach
            // conversion or validation, whether or not they were ever exported.
            synergyExpenses = synergyExpenses.Where(b => !skippedIds.Contains(b.Id)).ToList();

            //Get the expenses which sre already synchronised.
            IEnumerable<long> exportedIds = _synchronisedRecords.GetByDate(organisationId, connectSettingsId, 6
                                                , syncSettings.ExportFromDate).Select(record => record.RecordId);

            //Get the expenses which are not already synchronised.
            expenses = synergyExpenses.Where(b => !exportedIds.Contains(b.Id)).ToList();

            // Staff filtering runs only after the skipped and already synchronised expenses are
            // removed, so it can only narrow what is left; when it is turned off, every remaining
            // expense is converted.
            if (syncSettings.ExpenseSyncSettings.FilterStaffExpenses)
            {
                expenses = FilterExpenses(organisationId, syncSettings.ExpenseSyncSettings.FilteringOptions, expenses);
            }

            foreach (Transaction expense in expenses)
            {
                expensesToExport.Add(ConvertSynergyExpenseToMyobBill(expense, syncSettings));
            }

            // When nothing converts, line population is not run, which also avoids the project and
            // expense-type loads it does.
            if (expensesToExport.Count > 0)
            {
                expensesToExport = PopulateExpenseLineItems(organisationId, syncSettings, expensesToExport, myobLockDate, suppliersToExport, myobJobs);
            }
            return expensesToExport;
        }

        /// <summary>
        /// Converts the synergy expense to MyobBill
        /// </summary>
        private MyobBill ConvertSynergyExpenseToMyobBill(Transaction synergyExpense, SyncSettings syncSettings)
        {
            // The bill number joins the staff id and the expense id, e.g. staff 12 and expense 345
            // give "12-345". Both totals are rounded to 2 places with midpoints away from zero
            // (10.005 becomes 10.01). TotalTax is worked out from the unrounded amounts and is
            // zero when TransactionTypeId is 300.
            MyobBill expenseToReturn = new MyobBill()
            {
                SynergyBillNumber = string.Format("{0}-{1}", synergyExpense.Staff.StaffId, synergyExpense.Id),
                Date = synergyExpense.Date,
                SynergyExpenseId = synergyExpense.Id,

                DueDate = synergyExpense.Date,
                BalanceDueDays = (int)(synergyExpense.Date - synergyExpense.Date).TotalDays,
                ExternalID = synergyExpense.Id,
                IsTaxInclusive = false,

                DisciplineId = synergyExpense.Stage.DisciplineId ?? 0,
                CostCentreId = synergyExpense.Stage.CostCentreId ?? 0,
                SynergyExpenseType = synergyExpense.ExpenseType.Name,
                ProjectName = synergyExpense.Project.Name,
                ProjectNumber = synergyExpense.Project.Number,
                SynergyProjectId = synergyExpense.Project.Id,
                Supplier = SynergyStaffToMyobContact(synergyExpense.Staff, synergyExpense.Id, syncSettings),

                TotalExTax = Math.Round(synergyExpense.Cost, 2, MidpointRounding.AwayFromZero),
                TotalIncTax = Math.Round(synergyExpense.CostIncTax, 2, MidpointRounding.AwayFromZero),
                TotalTax = (synergyExpense.TransactionTypeId == 300 ? decimal.Zero : synergyExpense.CostIncTax - synergyExpense.Cost)
            };

            // A negative day count is raised to zero, so BalanceDueDays is never below zero.
            if (expenseToReturn.BalanceDueDays < 0)
            {
                expenseToReturn.BalanceDueDays = 0;
            }
            // When this setting is on, a non-blank note becomes a description-only line placed
            // before the priced line. PopulateExpenseLineItems skips such lines when it assigns
            // jobs and accounts.
            if (syncSettings.ExpenseSyncSettings.ExpenseNoteAsLineItem)
            {
                //Add line item for Note with DescriptionOnly flag
                if (!string.IsNullOrWhiteSpace(synergyExpense.Note))
                {
                    expenseToReturn.Lines.Add(new MyobBillLine
                    {
                        Description = synergyExpense.Note,
                        DescriptionOnly = true
                    });
                }
            }

            //Add line item without flag
            expenseToReturn.Lines.Add(ConvertSynergyExpenseToMyobBillLineItem(synergyExpense, expenseToReturn, syncSettings));

            return expenseToReturn;
        }

        /// <summary>
        /// Maps a Synergy Expense to a MyobBill Line Item.
        /// </summary>
        /// <param name="expense"></param>
        /// <returns></returns>
        private MyobBillLine ConvertSynergyExpenseToMyobBillLineItem(Transaction expense, MyobBill myobBill, SyncSettings syncSettings)
        {
            // Line totals use the same rounding as the bill header. A missing expense type becomes
            // id 0, which the later expense-type lookups match only if a type has id 0.
            var myobBillLineItem = new MyobBillLine
            {
                IsTaxInclusive = false,
                Total = Math.Round(expense.Cost, 2, MidpointRounding.AwayFromZero),
                TotalAmountIncTax = Math.Round(expense.CostIncTax, 2, MidpointRounding.AwayFromZero),
                ExpenseTypeId = expense.ExpenseTypeId.GetValueOrDefault(),
                SynergyProjectId = expense.Project.Id
            };

            // An option id other than the five handled here leaves Description unset. Cases 109
            // and 110 turn a null name or note into an empty string, while the other cases join
            // the values as they are.
            switch (syncSettings.ExpenseSyncSettings.LineDescriptionOptionId)
            {
                //Project name, stage name, expense rate type name, expense type name
                case 106:
                    myobBillLineItem.Description = expense.Project.Name + ", " + expense.Stage.Name
                                                    + ", " + expense.Rate.Name + ", " + expense.ExpenseType.Name;
                    break;
                //Project name, stage name
                case 107:
                    myobBillLineItem.Description = expense.Project.Name + ", " + expense.Stage.Name;
                    break;
                //Expense rate type name, expense type name
                case 108:
                    myobBillLineItem.Description = expense.Rate.Name + ", " + expense.ExpenseType.Name;
                    break;
                //Expense type name
                case 109:
                    myobBillLineItem.Description = expense.ExpenseType.Name ?? "";
                    break;
                //Note
                case 110:
                    myobBillLineItem.Description = expense.Note ?? "";
                    break;
            }
            // A tax rule id of 0 is taken to mean the rule is missing. Tax problems go onto the
            // bill rather than the line, and each message is added once per bill, so several lines
            // with the same problem give a single error.
            if (expense.TaxRuleId == 0)
            {
                string validationMessage = L10n.Strings.TaxRule + " is missing from expense";
                if (!myobBill.ValidationErrors.Exists(b => b == validationMessage))
                {
                    myobBill.ValidationErrors.Add(validationMessage);
                }
            }
            else
            {
                //Map the synergy tax rule to MyobTaxCode

                string taxRuleMapping = syncSettings.ExpenseTaxMappingSettings.TaxMapping.Where(t => t.Key == expense.TaxRuleId.ToString()).FirstOrDefault().Value;

                // The mapping is looked up by the tax rule id as text. A null or empty mapped
                // value means no MYOB tax code has been set for that rule.
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {
                    string validationMessage = L10n.Strings.TaxRule + " '" + expense.TaxRule.Code + "' is not mapped.";
                    if (!myobBill.ValidationErrors.Exists(a => a == validationMessage))
                    {
                        myobBill.ValidationErrors.Add(validationMessage);
                    }
                }
                else
                {
                    // The mapped value is compared with each MYOB tax code's TaxCodeID as text, so
                    // it must be written in the same Guid string form. A match confirms that the
                    // code exists in MYOB before any of its details are copied onto the line.
                    MyobTaxCode tax = _myob.FetchAllTaxCodes().Where(t => t.TaxCodeID.ToString() == taxRuleMapping).FirstOrDefault();
                    if (tax == null)
                    {
                        string validationMessage = "MYOB tax code " + taxRuleMapping + " is not valid.";
                        if (!myobBill.ValidationErrors.Exists(a => a == validationMessage))
                        {
                            myobBill.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // The string has already matched a Guid's ToString output, so the Guid
                        // constructor accepts it. The line gets the MYOB code together with the
                        // Synergy rule's description.
                        myobBillLineItem.TaxCodeID = new Guid(taxRuleMapping);
                        myobBillLineItem.TaxCode = tax.Code;
                        myobBillLineItem.TaxRule = expense.TaxRule.Description;
                    }
                }
            }

            return myobBillLineItem;
        }

        /// <summary>
        /// Fills in the bills in place and returns the same list. Projects are loaded only when the
        /// service option is 114, and expense types only when the option is 115 or the account
        /// source is 112, because only those branches below look them up. Otherwise the lists stay
        /// empty.
        /// </summary>
        private List<MyobBill> PopulateExpenseLineItems(long organisationId, SyncSettings syncSettings, List<MyobBill> expensesToExport, DateTime myobLockDate, List<MyobSupplier> suppliersToExport, List<MyobJob> myobJobs)
        {
            List<Project> projects = new List<Project>();
            List<ExpenseType> expenseTypes = new List<ExpenseType>();
            if (syncSettings.ExpenseSyncSettings.ServiceOptionId == 114)
            {
                projects = _projectsService.GetProjectsByOrganisation(organisationId).ToList();

            }
            if (syncSettings.ExpenseSyncSettings.ServiceOptionId == 115 ||
                syncSettings.ExpenseSyncSettings.AccountSourceId == 112)
            {
                expenseTypes = _expenseTypes.GetAll(organisationId).ToList();
            }

            foreach (MyobBill expenseItem in expensesToExport)
            {
                //Expense date cannot be the same or earlier than myob lock date.
                if (expenseItem.Date.Date <= myobLockDate.Date)
                {
                    // The check uses less-than-or-equal on calendar dates, so an expense dated on
                    // the lock date itself is also rejected, even though the message says "earlier
                    // than".
                    string sValidationMessage = "Expense date " + expenseItem.Date.ToShortDateString() + " cannot be earlier than the MYOB lock date of " + myobLockDate.ToShortDateString() + ".";
                    if (!expenseItem.ValidationErrors.Exists(a => a == sValidationMessage))
                    {
                        expenseItem.ValidationErrors.Add(sValidationMessage);
                    }
                }

                //Map the staff to a myob contact
                var supplier = suppliersToExport.Where(c => c.SynergyContactId == expenseItem.Supplier.SynergyContactId).FirstOrDefault();

                // Suppliers are matched on SynergyContactId. When none matches, the bill keeps the
                // supplier built during conversion and SupplierID is not set. A matched supplier's
                // validation errors are copied onto the bill without removing duplicates, so a
                // bill with a bad supplier is not recorded as synchronised.
                if (supplier != null)
                {
                    if (supplier.ValidationErrors.Count > 0)
                    {
                        expenseItem.ValidationErrors.AddRange(supplier.ValidationErrors);
                    }
                    expenseItem.Supplier = supplier;
                    expenseItem.SupplierID = supplier.SupplierID;
                }

                // Description-only note lines are skipped, so they never get a job or an account.
                foreach (MyobBillLine lineItem in expenseItem.Lines.Where(a => a.DescriptionOnly == false))
                {
                    // Option 113 clears the job. Options 115 and 114 look for a MYOB job whose
                    // Number equals the expense type name or the project number. When none exists,
                    // they attach a new MyobJob built from those names and leave JobID unset. Any
                    // other option leaves the job as it is.
                    switch (syncSettings.ExpenseSyncSettings.ServiceOptionId)
                    {
                        case 113:
                            lineItem.JobID = Guid.Empty;
                            break;

                        case 115:
                            var expenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            // A name longer than 15 characters gives an error and no job. An
                            // expense type that is not in the loaded list, e.g. ExpenseTypeId 0,
                            // gets neither a job nor an error.
                            if (expenseType != null && expenseType.Name.Length > 15)
                            {
                                string sValidationMessage = "Expense type name '" + expenseType.Name + "' needs to be 15 characters or less";

                                if (!expenseItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    expenseItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else if (expenseType != null)
                            {
                                var myobJob = myobJobs.Find(jr => jr.Number == expenseType.Name);

                                if (myobJob != null)
                                {
                                    lineItem.Job = myobJob;
                                    lineItem.JobID = myobJob.JobId;
                                }
                                else
                                {
                                    lineItem.Job = new MyobJob
                                    {
                                        Description = expenseType.Name,
                                        Name = expenseType.Name,
                                        Number = expenseType.Name,
                                        IsHeader = false
                                    };
                                }
                            }
                            break;

                        case 114:
                            var project = projects.Find(a => a.Id == lineItem.SynergyProjectId);
                            // In this branch the project name goes into the new job's Description,
                            // and the project number fills both Name and Number. The expense-type
                            // branch instead uses the type name in all three fields.
                            if (project.Number.Length > 15)
                            {
                                string sValidationMessage = "Project number '" + project.Number + "' needs to be 15 characters or less";

                                if (!expenseItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    expenseItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                var projectMyobJob = myobJobs.Find(jr => jr.Number == project.Number);
                                if (projectMyobJob != null)
                                {
                                    lineItem.JobID = projectMyobJob.JobId;
                                    lineItem.Job = projectMyobJob;
                                }
                                else
                                {
                                    lineItem.Job = new MyobJob
                                    {
                                        Description = project.Name,
                                        Name = project.Number,
                                        Number = project.Number,
                                        IsHeader = false
                                    };
                                }
                            }
                            break;
                    }

                    // This switch is separate from the job switch above, so each line gets both a
                    // job and an account decision. Source 111 uses the single account chosen in
                    // settings. Source 112 uses the account code stored on the line's expense
                    // type. Any other source leaves the account unset with no error.
                    switch (syncSettings.ExpenseSyncSettings.AccountSourceId)
                    {
                        case 111:
                            // The configured MyobAccountId must match an AccountID among MYOB's
                            // expense accounts, which are fetched again for each priced line.
                            var account = _myob.FetchExpenseAccounts().Find(acct => acct.AccountID == syncSettings.ExpenseSyncSettings.MyobAccountId);
                            if (account != null)
                            {
                                lineItem.AccountID = account.AccountID;
                                lineItem.AccountDisplayID = account.DisplayID;
                            }
                            else
                            {
                                string sValidationMessage = "The fixed expense account code specifed in the connect settings does not exist in Myob.";
                                if (!expenseItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    expenseItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;

                        case 112:
                            var expenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);
                            
                            string expenseAccountCode = expenseType != null ? expenseType.AccountCode : null;
                            if (string.IsNullOrWhiteSpace(expenseAccountCode))
                            {
                                // When the expense type itself is not found, the message names an
                                // empty type, so every such line on the bill shares one error.
                                string sValidationMessage = string.Format("Expense type \"{0}\" does not have Account code set.", expenseType != null ? expenseType.Name : string.Empty);

                                if (!expenseItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    expenseItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // The code is resolved to a MYOB expense account, and only that
                                // account's id and display id are copied onto the line.
                                var expenseAccount = _myob.GetExpenseAccountByCode(expenseAccountCode);
                                if (expenseAccount != null)
                                {
                                    lineItem.AccountID = expenseAccount.AccountID;
                                    lineItem.AccountDisplayID = expenseAccount.DisplayID;
                                }
                                else
                                {
                                    // expenseType cannot be null here, because a non-blank account
                                    // code can only come from it.
                                    string sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Myob. Please check the account code specified against expense type \"{1}\".", expenseAccountCode, expenseType.Name);
                                    if (!expenseItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                    {
                                        expenseItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return expensesToExport;
        }

        #endregion

        /// <summary>
        /// Items with any validation error are not recorded, so GetExpensesForExport does not
        /// exclude those expenses on the next run. Each recorded item stores its MYOB id as text as
        /// the external id, along with its Synergy id. Expenses use record type 6, the same type
        /// GetExpensesForExport reads and skips by; bills use 5 and imported payments use 4.
        /// </summary>
        private void UpdateSynchronisedRecords(long organisationId, MyobExportData exportData, long connectSettingsId)
        {
            //Update expenses
            foreach (MyobBill expense in exportData.ExportExpenses)
            {
                if (expense.ValidationErrors.Count == 0)
                {
                    ConnectSynchronisedRecord exportedExpense = new ConnectSynchronisedRecord()
                            {
                                OrganisationId = organisationId,
                                ConnectSettingId = connectSettingsId,
                                RecordDataType = 6,
                                RecordExternalId = expense.BillID.ToString(),
                                RecordId = expense.SynergyExpenseId
                            };
                    // One record is created for each error-free expense, one call at a time,
                    // inside the loop.
                    _synchronisedRecords.Create(organisationId, exportedExpense);
                }
            }

            //Update debtor bills
            foreach (MyobBill bill in exportData.ExportBills)
            {
                if (bill.ValidationErrors.Count == 0)
                {
                    ConnectSynchronisedRecord exportedBill = new ConnectSynchronisedRecord()
                            {
                                OrganisationId = organisationId,
                                ConnectSettingId = connectSettingsId,
                                RecordDataType = 5,
                                RecordExternalId = bill.BillID.ToString(),
                                RecordId = bill.SynergyBillId
                            };
                    _synchronisedRecords.Create(organisationId, exportedBill);
                }
            }

            //Update payments
            foreach (MyobPayment payment in exportData.ImportPayments)
            {
                if (payment.ValidationErrors.Count == 0)
                {
                    ConnectSynchronisedRecord exportedPayment = new ConnectSynchronisedRecord()
                            {
                                OrganisationId = organisationId,
                                ConnectSettingId = connectSettingsId,
                                RecordDataType = 4,
                                RecordExternalId = payment.UniqueID.ToString(),
                                RecordId = payment.SynergyPaymentID
                            };
                    _synchronisedRecords.Create(organisationId, exportedPayment);
                }
            }
        }

        /// <summary>
        /// An unknown tracking id returns an empty string, whereas the option-name helper below
        /// returns "not mapped" in that case.
        /// </summary>
        private string GetSelectedTrackingCategoryName(int trackingId)
        {
            string name = string.Empty;

            switch (trackingId)
            {
                case 116:
                    name = "None";
                    break;
                case 117:
                    name = "Office";
                    break;
            }
            return name;
        }

        private string GetSelectedTrackingCategoryOptionName(long organisationId, int trackingId, string optionValue)
        {
            // optionValue must parse as a long: long.Parse throws on null or non-numeric text. A
            // value of -1 marks an option that is not mapped, whatever the tracking id.
            if (long.Parse(optionValue) == -1)
            { return "not mapped"; }

            switch (trackingId)
            {
                case 116:
                    return "None";
                case 117:                    
                    // Offices are matched by comparing each item's Value as text with optionValue,
                    // e.g. "42" returns the Text of the office whose Value is 42. If no office
                    // matches, it returns "not mapped".
                    return this.GetAllOffices(organisationId).Where(i => i.Value.ToString() == optionValue).Select(i => i.Text).FirstOrDefault() ?? "not mapped";
                default:
                    return "not mapped";
            }
        }
    }
}
