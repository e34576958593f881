/*
 * Prepares accounting-system bills for export from the practice's own bills and matches practice
 * contacts to accounting-system contact and supplier records. GetBillsForExport drives the bill
 * path. It drops bills that are skipped, have no items or were already synchronised, applies
 * optional filtering, converts each bill and its lines, and then calls PopulateBillLineItems to
 * attach supplier, job and account data. Problems never throw: each one is added as a text message
 * to the bill's ValidationErrors, and duplicate messages are suppressed. The two find methods
 * search in stages (card ID, then names) and write the card ID onto a name-matched record inside
 * the caller's list.
 */
using Bralario;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.MyobArl;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Extensions;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService
    {
        /// <summary>
        /// Searches in stages and returns the first hit, or null when every stage fails. Stage one
        /// is an exact CardID match, used only when the contact has a card ID. Stage two applies to
        /// companies and matches on non-empty Name. Stage three applies to people: it matches
        /// FirstName (null treated as "") plus a non-empty LastName, and falls back to Name alone.
        /// The name stages accept only records whose CardID is empty or "*None", so a record
        /// already linked to another card is never reused by name.
        /// </summary>
        private MyobContact findMyobContact(List<MyobContact> myobContacts, Contact contact)
        {
            MyobContact myobContact = null;

            if (!string.IsNullOrEmpty(contact.CardId))
            {
                // When several records share the card ID, FirstOrDefault takes the first in list
                // order.
                myobContact = myobContacts.Where(x => x.CardID == contact.CardId).FirstOrDefault();
            }

            if (myobContact == null && contact.IsCompany)
            {
                myobContact = myobContacts.Where(x => x.Name == contact.Name && !string.IsNullOrEmpty(x.Name) && (string.IsNullOrEmpty(x.CardID) || x.CardID == "*None")).FirstOrDefault();
                if (myobContact != null && !string.IsNullOrEmpty(contact.CardId))
                {
                    // This mutates the element inside the caller's list, so a later lookup in the
                    // same list finds this record by card ID at stage one.
                    myobContact.CardID = contact.CardId;
                }
            }

            if (myobContact == null && !contact.IsCompany)
            {
                // Only a null FirstName is replaced by "", so a record whose FirstName is empty
                // matches a contact with no first name. A contact with FirstName "" also matches,
                // but one with whitespace does not.
                myobContact = myobContacts.Where(x => x.FirstName == (contact.FirstName ?? "") && x.LastName == contact.LastName && !string.IsNullOrEmpty(x.LastName) && (string.IsNullOrEmpty(x.CardID) || x.CardID == "*None")).FirstOrDefault();
                if (myobContact != null)
                {
                    if (!string.IsNullOrEmpty(contact.CardId))
                    {
                        myobContact.CardID = contact.CardId;
                    }
                }
                else
                {
                    // Unlike the company stage, this fallback does not require Name to be
                    // non-empty.
                    myobContact = myobContacts.Where(x => x.Name == contact.Name && (string.IsNullOrEmpty(x.CardID) || x.CardID == "*None")).FirstOrDefault();
                    if (myobContact != null && !string.IsNullOrEmpty(contact.CardId))
                    {
                        myobContact.CardID = contact.CardId;
                    }
                }
            }

            return myobContact;
        }

        /// <summary>
        /// Follows the same staged search as findMyobContact, but the card ID it matches on is
        /// built first. Staff use StaffId, and every other contact type uses CardId. The configured
        /// supplier prefix is prepended unless the ID already starts with it. With prefix "S-",
        /// CardId "123" becomes "S-123", while "S-123" stays as is. An empty prefix leaves the ID
        /// unchanged, because every string starts with "".
        /// </summary>
        private MyobContact findMyobSupplier(List<MyobContact> myobSuppliers, Contact contact, SyncSettings syncSettings, string contactType)
        {
            string uniqueId = string.Empty;
            string prefix = syncSettings.ContactSyncSettings.SupplierUniqueIdPrefix;

            if (contactType == "Staff")
            {
                if (contact.StaffId != null && !contact.StaffId.StartsWith(prefix))
                {
                    // A null StaffId skips this branch and leaves uniqueId null, so the card-ID
                    // stage below is skipped.
                    uniqueId = prefix + contact.StaffId;
                }
                else
                {
                    uniqueId = contact.StaffId;
                }
            }
            else if (contact.CardId != null && !contact.CardId.StartsWith(prefix))
            {
                uniqueId = prefix + contact.CardId;
            }
            else
            {
                uniqueId = contact.CardId;
            }

            MyobContact myobSupplier = null;

            // Without an ID the search goes straight to the name stages.
            if (!string.IsNullOrEmpty(uniqueId))
            {
                myobSupplier = myobSuppliers.Where(x => x.CardID == uniqueId).FirstOrDefault();
            }

            if (myobSupplier == null && contact.IsCompany)
            {
                myobSupplier = myobSuppliers.Where(x => x.Name == contact.Name && !string.IsNullOrEmpty(x.Name) && (string.IsNullOrEmpty(x.CardID) || x.CardID == "*None")).FirstOrDefault();
                if (myobSupplier != null && !string.IsNullOrEmpty(uniqueId))
                {
                    // The prefixed ID is written back, so the matched supplier carries the same ID
                    // that stage one would look for next time.
                    myobSupplier.CardID = uniqueId;
                }
            }

            if (myobSupplier == null && !contact.IsCompany)
            {
                myobSupplier = myobSuppliers.Where(x => x.FirstName == (contact.FirstName ?? "") && x.LastName == contact.LastName && !string.IsNullOrEmpty(x.LastName) && (string.IsNullOrEmpty(x.CardID) || x.CardID == "*None")).FirstOrDefault();
                if (myobSupplier != null)
                {
                    if (!string.IsNullOrEmpty(uniqueId))
                    {
                        myobSupplier.CardID = uniqueId;
                    }
                }
                else
                {
                    myobSupplier = myobSuppliers.Where(x => x.Name == contact.Name && (string.IsNullOrEmpty(x.CardID) || x.CardID == "*None")).FirstOrDefault();
                    if (myobSupplier != null && !string.IsNullOrEmpty(uniqueId))
                    {
                        myobSupplier.CardID = uniqueId;
                    }
                }
            }

            return myobSupplier;
        }

        /// <summary>
        /// Runs the export pipeline in a fixed order. It excludes bills recorded as skipped for the
        /// Bill data type, then bills with no items, then bills already synchronised on or after
        /// ExportFromDate, and then applies the optional filter. Conversion runs next, then line
        /// population. The list passed in as synergyBills is only reassigned locally, so the
        /// caller's list is not changed. An empty input produces an empty result, and
        /// PopulateBillLineItems is not called.
        /// </summary>
        private List<MyobBill> GetBillsForExport(long organisationId, List<Bill> synergyBills, List<MyobBill> myobBills,
         SyncSettings syncSettings, List<ConnectSkippedRecord> skippedRecords, long connectSettingsId, DateTime myobLockDate,
         List<MyobSupplier> suppliersToExport, List<MyobJob> myobJobs)
        {
            var billsToExport = new List<MyobBill>();
            var filteredBillsToExport = new List<Bill>();

            List<long> skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Bill).Select(s => s.RecordId).ToList();
            synergyBills = synergyBills.Where(b => !skippedIds.Contains(b.Id)).ToList();
            // A bill with an empty BillItems collection is dropped here, even when it has notes
            // that would otherwise become a description line.
            synergyBills = synergyBills.Where(b => b.BillItems.Count > 0).ToList();
            // The record IDs are checked against each bill's Id below. A bill is exported again
            // only when no synchronised record for it is returned for this organisation and
            // connection since ExportFromDate.
            var exportedIds = _synchronisedRecords.GetByDate(organisationId, connectSettingsId, RecordDataType.Bill, syncSettings.ExportFromDate).Select(record => record.RecordId);
            filteredBillsToExport = synergyBills.Where(b => !exportedIds.Contains(b.Id)).ToList();

            if (syncSettings.BillSyncSettings.FilterBills)
            {
                filteredBillsToExport = FilterBills(organisationId, syncSettings.BillSyncSettings.FilteringOptions, filteredBillsToExport);
            }

            foreach (Bill bill in filteredBillsToExport)
            {
                // Conversion runs per bill, but lookups, supplier linking and the lock-date check
                // are deferred to PopulateBillLineItems, which does them once for the whole list.
                billsToExport.Add(ConvertSynergyBillToMyobBill(bill, syncSettings));
            }

            if (billsToExport.Count > 0)
            {
                billsToExport = PopulateBillLineItems(organisationId, syncSettings, billsToExport, myobLockDate, suppliersToExport, myobJobs);
            }

            return billsToExport;
        }

        /// <summary>
        /// Maps header values and lines onto a new export bill. Missing optional IDs become 0, and
        /// missing cost centre or discipline names become empty strings. The supplier is converted
        /// from the bill's contact here and may be replaced later by a prepared supplier. Both bill
        /// and lines are marked tax-exclusive.
        /// </summary>
        private MyobBill ConvertSynergyBillToMyobBill(Bill synergyBill, SyncSettings syncSettings)
        {
            var result = new MyobBill
            {
                Date = synergyBill.Date.GetValueOrDefault(DateTime.MinValue),
                SynergyBillId = synergyBill.Id,
                SynergyBillNumber = synergyBill.BillNumber,
                DueDate = synergyBill.DueDate,
                BalanceDueDays = (int)(synergyBill.DueDate - synergyBill.Date.GetValueOrDefault(DateTime.MinValue)).TotalDays,
                ExternalID = synergyBill.Id,
                IsTaxInclusive = false,
                DisciplineId = synergyBill.DisciplineId.GetValueOrDefault(0),
                CostCentreId = synergyBill.CostCentreId.GetValueOrDefault(0),
                CostCentreName = synergyBill.CostCentre != null ? synergyBill.CostCentre.Name : string.Empty,
                DisciplineName = synergyBill.Discipline != null ? synergyBill.Discipline.Name : string.Empty,

                Supplier = SynergyBillContactToMyobContact(synergyBill.Contact, synergyBill.Id, syncSettings),
                TotalExTax = synergyBill.SubTotal,
                TotalIncTax = synergyBill.TotalIncTax,
                TotalTax = synergyBill.Tax
            };

            // Whole days from bill date to due date, truncated by the int cast. A bill dated 1
            // March and due 31 March gives 30. A due date before the bill date gives a negative
            // value, which is clamped here to 0.
            if (result.BalanceDueDays < 0)
            {
                result.BalanceDueDays = 0;
            }

            // let the note be above the bill lines
            if (syncSettings.BillSyncSettings.BillNoteAsZeroLineItem && !string.IsNullOrWhiteSpace(synergyBill.Notes))
            {
                // DescriptionOnly marks this line as text only, so PopulateBillLineItems skips it
                // when assigning jobs and accounts.
                result.Lines.Add(new MyobBillLine { Description = synergyBill.Notes, DescriptionOnly = true });
            }

            // Each line conversion receives the bill under construction so it can add tax
            // validation messages to it.
            result.Lines.AddRange(synergyBill.BillItems.Select((billLine) => SynergyBillLineToMyobLineItem(billLine, result, syncSettings)).ToList());

            return result;
        }

        /// <summary>
        /// Copies amounts and the expense type ID, picks the description by option, then resolves
        /// the tax code. Option 98 uses the expense type name, option 99 uses the line notes, and
        /// any other value leaves Description unset. The tax rule must be non-zero, mapped in the
        /// expense tax mapping, and mapped to a code that exists in the accounting system.
        /// Otherwise one of three messages goes to the parent bill and the line keeps no tax code.
        /// </summary>
        private MyobBillLine SynergyBillLineToMyobLineItem(BillItem billLine, MyobBill myobBill, SyncSettings syncSettings)
        {
            MyobBillLine result = new MyobBillLine();

            result.IsTaxInclusive = false;
            result.Total = billLine.AmountExTax;
            result.TotalAmountIncTax = billLine.AmountIncTax;
            result.ExpenseTypeId = billLine.ExpenseTypeId.GetValueOrDefault(0);

            switch (syncSettings.BillSyncSettings.LineDescriptionOptionId)
            {
                case 98:
                    {
                        result.Description = billLine.ExpenseType != null ? billLine.ExpenseType.Name ?? "" : "";
                        break;
                    }
                case 99:
                    {
                        result.Description = billLine.Notes ?? "";
                        break;
                    }
            }

            if (billLine.TaxRuleId == 0)
            {
                string validationMessage = Strings.TaxRule + " is missing from bill line '" + billLine.Notes + "'";
                // Several lines of one bill may fail in the same way, so the message is added once
                // per distinct text.
                if (!myobBill.ValidationErrors.Exists(b => b == validationMessage))
                {
                    myobBill.ValidationErrors.Add(validationMessage);
                }
            }
            else
            {
                // Mapping keys are tax rule IDs as strings. When no key matches, FirstOrDefault
                // returns a default pair whose Value is null, which the next check treats as
                // unmapped.
                var taxRuleMapping = syncSettings.ExpenseTaxMappingSettings.TaxMapping.Where(t => t.Key == billLine.TaxRuleId.ToString()).FirstOrDefault().Value;

                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {
                    string validationMessage = Strings.TaxRule + " '" + billLine.TaxRule.Code + "' is not mapped.";

                    if (!myobBill.ValidationErrors.Exists(a => a == validationMessage))
                    {
                        myobBill.ValidationErrors.Add(validationMessage);
                    }
                }
                else
                {
                    // The mapping is compared with the Guid's string form, so it matches only when
                    // written in that form, including its letter case. The full tax code list is
                    // fetched once for each mapped line.
                    var taxCode = _myob.FetchAllTaxCodes().Where(t => t.TaxCodeID.ToString() == taxRuleMapping).FirstOrDefault();

                    if (taxCode == null)
                    {
                        string validationMessage = "MYOB tax code " + taxRuleMapping + " is not valid.";

                        if (!myobBill.ValidationErrors.Exists(a => a == validationMessage))
                        {
                            myobBill.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // This parse runs only after the string matched a real code ID, so it is
                        // already known to be a valid Guid.
                        result.TaxCodeID = new Guid(taxRuleMapping);
                        result.TaxCode = taxCode.Code;
                        result.TaxRule = billLine.TaxRule.Description;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finishes the converted bills in three steps. It loads the lookup lists required by the
        /// configured service and account options, leaving the others empty. For each bill it
        /// checks the lock date and links the prepared supplier. For each non-description line it
        /// sets a job according to ServiceOptionId and an account according to AccountSourceId. The
        /// bills are changed in place and the same list is returned.
        /// </summary>
        private List<MyobBill> PopulateBillLineItems(long organisationId, SyncSettings syncSettings, List<MyobBill> billsToExport, DateTime myobLockDate, List<MyobSupplier> suppliersToExport, List<MyobJob> myobJobs)
        {
            string sValidationMessage;
            List<Discipline> disciplines = new List<Discipline>();
            List<CostCentre> costCentres = new List<CostCentre>();
            List<ExpenseType> expenseTypes = new List<ExpenseType>();

            if (syncSettings.BillSyncSettings.ServiceOptionId == ConnectServiceConstants.Discipline)
            {
                disciplines = _Discipline.GetAll(organisationId, new FilterCriteria { ActiveId = (int)ActiveFilter.Active }).ToList();
            }
            if (syncSettings.BillSyncSettings.ServiceOptionId == ConnectServiceConstants.CostCentre)
            {
                costCentres = _CostCentre.GetAll(organisationId, new FilterCriteria { ActiveId = (int)ActiveFilter.Active }).ToList();
            }
            // Expense types serve two purposes, job matching and account lookup, so they are
            // loaded when either option uses them.
            if (syncSettings.BillSyncSettings.ServiceOptionId == ConnectServiceConstants.ExpenseType ||
                syncSettings.BillSyncSettings.AccountSourceId == ConnectAccountSourceConstants.ExpenseType)
            {
                expenseTypes = _expenseTypes.GetAll(organisationId).ToList();
            }

            foreach (var billItem in billsToExport)
            {
                // The comparison is on calendar dates only. A bill dated on the lock date itself
                // is also flagged.
                if (billItem.Date.Date <= myobLockDate.Date)
                {
                    sValidationMessage = "Bill date " + billItem.Date.ToShortDateString() + " cannot be earlier than the MYOB lock date of " + myobLockDate.ToShortDateString() + ".";

                    if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                    {
                        billItem.ValidationErrors.Add(sValidationMessage);
                    }
                }

                // Links the supplier prepared for export that has the same practice contact ID.
                // Its validation errors are copied onto the bill, so a supplier problem also flags
                // the bill. When no match exists, the supplier converted from the bill's contact
                // is kept and SupplierID is not set here.
                MyobSupplier supplierItem = suppliersToExport.Where(c => c.SynergyContactId == billItem.Supplier.SynergyContactId)
                                                                    .FirstOrDefault();
                if (supplierItem != null)
                {
                    if (supplierItem.ValidationErrors.Count > 0)
                    {
                        billItem.ValidationErrors.AddRange(supplierItem.ValidationErrors);
                    }

                    billItem.Supplier = supplierItem;
                    billItem.SupplierID = supplierItem.SupplierID;
                }

                foreach (var lineItem in billItem.Lines.Where(a => !a.DescriptionOnly))
                {

                    switch (syncSettings.BillSyncSettings.ServiceOptionId)
                    {
                        // With Ignore, every line explicitly gets an empty job ID.
                        case ConnectServiceConstants.Ignore:
                            lineItem.JobID = Guid.Empty;
                            break;
                        case ConnectServiceConstants.Discipline:
                            // Discipline and cost centre are looked up from the bill-level ID, so
                            // every line of a bill gets the same job. Expense type jobs are looked
                            // up per line.
                            var discipline = disciplines.Find(a => a.Id == billItem.DisciplineId);
                            // Names over 15 characters get a message and no job. The same check
                            // applies to cost centres and expense types. An ID with no active
                            // record sets neither a job nor a message.
                            if (discipline != null && discipline.Name.Length > 15)
                            {
                                sValidationMessage = "Discipline name '" + discipline.Name + "' needs to be 15 characters or less";

                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else if (discipline != null)
                            {
                                // Job name and number are both compared case-insensitively,
                                // against the discipline's name and code. Only a match on both
                                // reuses the existing job and its JobId.
                                MyobJob matchingMyobJob = myobJobs.Find(p => (p.Name.ToLowerInvariant() == discipline.Name.ToLowerInvariant()) && p.Number.ToLowerInvariant() == discipline.Code.ToLowerInvariant());
                                if (matchingMyobJob != null)
                                {
                                    lineItem.Job = matchingMyobJob;
                                    lineItem.JobID = matchingMyobJob.JobId;

                                }
                                else
                                {
                                    // With no match, a new job is attached without a JobID, built
                                    // from the discipline code as name and number. The discipline
                                    // name becomes the description, so this job would not match
                                    // the name comparison above on a later run.
                                    lineItem.Job = new MyobJob()
                                    {
                                        Description = discipline.Name,
                                        Name = discipline.Code,
                                        Number = discipline.Code,
                                        IsHeader = false
                                    };
                                }
                            }
                            break;
                        case ConnectServiceConstants.CostCentre:
                            var costCentre = costCentres.Find(a => a.Id == billItem.CostCentreId);

                            if (costCentre != null && costCentre.Name.Length > 15)
                            {
                                sValidationMessage = "Cost centre name '" + costCentre.Name + "' needs to be 15 characters or less";

                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else if (costCentre != null)
                            {
                                // Same rule as for disciplines: the job name must match the cost
                                // centre name and the job number its code, case-insensitively.
                                MyobJob matchingMyobJob = myobJobs.Find(p => p.Name.ToLowerInvariant() == costCentre.Name.ToLowerInvariant() && p.Number.ToLowerInvariant() == costCentre.Code.ToLowerInvariant());
                                if (matchingMyobJob != null)
                                {
                                    lineItem.Job = matchingMyobJob;
                                    lineItem.JobID = matchingMyobJob.JobId;
                                }
                                else
                                {
                                    lineItem.Job = new MyobJob()
                                    {
                                        Description = costCentre.Name,
                                        Name = costCentre.Code,
                                        Number = costCentre.Code,
                                        IsHeader = false
                                    };
                                }
                            }

                            break;
                        case ConnectServiceConstants.ExpenseType:
                            var expenseType = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId);

                            if (expenseType != null && expenseType.Name.Length > 15)
                            {
                                sValidationMessage = "Expense type name '" + expenseType.Name + "' needs to be 15 characters or less";

                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else if (expenseType != null)
                            {
                                // Expense types have no code, so both the job name and the job
                                // number are compared with the expense type name, trimmed and
                                // case-insensitively.
                                MyobJob matchingMyobJob = myobJobs.Find(p => p.Name.ToLowerInvariant().Trim() == expenseType.Name.ToLowerInvariant().Trim() && p.Number.ToLowerInvariant().Trim() == expenseType.Name.ToLowerInvariant().Trim());
                                if (matchingMyobJob != null)
                                {
                                    lineItem.Job = matchingMyobJob;
                                    lineItem.JobID = matchingMyobJob.JobId;
                                }
                                else
                                {
                                    lineItem.Job = new MyobJob()
                                    {
                                        Description = expenseType.Name,
                                        Name = expenseType.Name,
                                        Number = expenseType.Name,
                                        IsHeader = false
                                    };
                                }
                            }

                            break;

                    }

                    switch (syncSettings.BillSyncSettings.AccountSourceId)
                    {
                        case ConnectAccountSourceConstants.Fixed:
                            // The expense account list is fetched for each line. A configured
                            // account ID missing from that list produces one message per bill.
                            MyobAccount matchingMyobAccount = _myob.FetchExpenseAccounts().Find(acct => acct.AccountID == syncSettings.BillSyncSettings.MyobAccountId);
                            if (matchingMyobAccount != null)
                            {
                                lineItem.AccountID = matchingMyobAccount.AccountID;
                                lineItem.AccountDisplayID = matchingMyobAccount.DisplayID;
                            }
                            else
                            {
                                sValidationMessage = "The fixed bill account code specifed in the connect settings does not exist in Myob.";

                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;
                        case ConnectAccountSourceConstants.ExpenseType:
                            // Uses the line's own expense type. A missing expense type and a blank
                            // account code give the same message, with an empty name when the type
                            // itself was not found.
                            var expensetype = expenseTypes.Find(a => a.Id == lineItem.ExpenseTypeId); //pull the Account Code to the local variable 'ExpenseAccountCode'
                            string ExpenseAccountCode = expensetype != null ? expensetype.AccountCode : null;
                            if (string.IsNullOrWhiteSpace(ExpenseAccountCode))
                            {
                                sValidationMessage = string.Format("Expense type \"{0}\" does not have Account code set.", expensetype != null ? expensetype.Name : string.Empty);
                                if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    billItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // Reaching here means the account code was non-blank, so
                                // expensetype is non-null and its Name can be used in the message
                                // below.
                                MyobAccount matchingMyobExpenseAccount = _myob.GetExpenseAccountByCode(ExpenseAccountCode);
                                if (matchingMyobExpenseAccount != null)
                                {
                                    lineItem.AccountID = matchingMyobExpenseAccount.AccountID;
                                    lineItem.AccountDisplayID = matchingMyobExpenseAccount.DisplayID;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Myob. "
                                                     + "Please check the account code specified against expense type \"{1}\".", ExpenseAccountCode, expensetype.Name);
                                    if (!billItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                    {
                                        billItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }

                            break;
                        // Any other account source leaves AccountID and AccountDisplayID unset
                        // without a message.
                        default:
                            break;
                    }
                }
            }
            return billsToExport;
        }
    }
}
