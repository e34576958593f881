/*
 * Copies an organisation's legacy transactions into the new transaction model, one legacy row per
 * callback. migrateTransactions first loads the key translation records for each related legacy
 * table into dictionaries keyed by legacy id, along with the organisation's tax rules, office
 * project and country. It passes migrateMissingRows two callbacks. The first resolves each legacy
 * foreign key to a new id, builds the transaction through CreateForMigration, saves it and returns
 * the key holding the new id. The second reloads the tax rule list. Bill expense rows with no
 * expense id first go through migrateBillsVersion2Convert, whose callback rebuilds the bill and
 * bill line dictionaries that later lookups read.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Constants = Bralario.Models.Admin.Legacy.Constants;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// The organisation, its address and its office project are read without checks, so a
        /// missing one throws before any row is handled. Required lookups (rates, project, stage,
        /// staff, task, office, bill line) throw an Exception naming the legacy id when no
        /// translation exists. Invoice, expense type, reason and overtime lookups instead fall back
        /// to null or zero.
        /// </summary>
        private void migrateTransactions(AccountConnection connection, long organisationId)
        {
            // Legacy transaction rows, handed one at a time to the row callback below as item.
            var legacyTransactions = _legacyUnitOfWork.Transactions();

            // Track these for resolving lookups for pulling up or writing out the entities to be migrated.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);

            // Each ToDictionary call throws ArgumentException if a table has two translation
            // records with the same LegacyId, which stops the migration before any row is read.
            var stageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            // billKeys and billLineKeys are captured by the row callback and reassigned by the
            // conversion callback further down. Later lookups, in the same row and in later rows,
            // therefore see translations written during the migration.
            var billKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("bills", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var billLineKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("billlines", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var invoiceKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var invoiceStageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoicestages", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var rateKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rates", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var overtimeRateKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("overtime", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var expenseTypeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("expensetypes", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var reasonKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("reasoncodes", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var taskKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("task", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var officeStageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("officestages", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var officeTaskKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("officetasks", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var taxRuleKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("taxrules", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);

            // Captured by the row callback and replaced by the reload callback passed to
            // migrateMissingRows. The tax mapping below picks rules from this list by Code or by
            // Id.
            var taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();

            // Target project for legacy rows that carry the office project constant and have no
            // project translation.
            var officeProject = _unitOfWork.Projects.GetOffice(organisationId);
            var officeProjectId = officeProject.Id;
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            var address = _unitOfWork.Addresses.GetAddressById(organisationId, organisation.AddressId.Value);
            // The country decides which tax rule mapping is used below. Only Australia, New
            // Zealand and the United Kingdom are mapped, so for any other country EnteredTaxRule
            // is left unset.
            var country = address.Country;

            // The callback gets a legacy row and its key record and returns that key with
            // KeylongValue set. Every exception thrown here names the missing legacy id in its
            // message.
            migrateMissingRows(legacyTransactions, connection, "transactions", (item, key) =>
            {
                // All three rate translations are required, even for rows that later switch to a
                // cash rate, because these checks run before the bill branch can replace them. A
                // null result means no translation exists for that legacy id.
                var costRateKey = GetKeyTranslationFromDictionary(rateKeys, item.CostRateId);
                if (costRateKey == null)
                {
                    throw new Exception($"Transaction: costRateKey not found -> {item.CostRateId} ");
                }
                var enteredRateKey = GetKeyTranslationFromDictionary(rateKeys, item.RateId);
                if (enteredRateKey == null)
                {
                    throw new Exception($"Transaction: enteredRateKey not found -> {item.RateId} ");
                }
                var invoiceRateKey = GetKeyTranslationFromDictionary(rateKeys, item.InvoiceRateId);
                if (invoiceRateKey == null)
                {
                    throw new Exception($"Transaction: invoiceRateKey not found -> {item.InvoiceRateId} ");
                }

                // Starting rate ids. The bill branch overwrites all three with one cash rate when
                // the bill cannot be found.
                var rateId = enteredRateKey.KeylongValue;
                var costRateId = costRateKey.KeylongValue;
                var invoiceRateId = invoiceRateKey.KeylongValue;

                // Optional. A null here only removes the last fallback in the tax mapping, which
                // uses this key in both the entered and the plain tax rule branches.
                var taxRuleKey = GetKeyTranslationFromDictionary(taxRuleKeys, item.EnteredTaxRuleId);

                // A bill expense row with no expense id is first run through the bill conversion.
                // Its callback rebuilds both bill dictionaries, so the bill lookup later in this
                // row, and in later rows, can find what the conversion wrote.
                if (item.ExpenseId == 0 && item.RateTypeId == (int)RateTypes.KnownRateType.Bill_Expense)
                {
                    migrateBillsVersion2Convert(connection, item, organisationId, () =>
                    {
                        billKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("bills", organisationId)
                            .ToDictionary(x => x.LegacyId, x => x);
                        billLineKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("billlines", organisationId)
                            .ToDictionary(x => x.LegacyId, x => x);
                    });
                }

                // An untranslated project is accepted only for the office constant, which maps to
                // the organisation's office project. Any other missing project aborts the row.
                long projectId = 0;
                var projectKey = GetKeyTranslationFromDictionary(projectKeys, item.ProjectId);
                if (projectKey == null)
                {
                    if (item.ProjectId == Constants.OFFICE_PROJECT_LEGACY_ID)
                    {
                        projectId = officeProjectId;
                    }
                    else
                    {
                        throw new Exception($"Transaction: Project not found -> {item.InvoiceNumber} > {item.ProjectId}");
                    }
                }
                else
                {
                    projectId = projectKey.KeylongValue;
                }

                long stageId = 0;
                // The stage table follows the legacy project id, not the project lookup. Office
                // rows read office stage translations even when a project translation exists for
                // them.
                if (item.ProjectId == Constants.OFFICE_PROJECT_LEGACY_ID)
                {
                    var officeStageKey = GetKeyTranslationFromDictionary(officeStageKeys, item.StageId);
                    if (officeStageKey == null)
                    {
                        throw new Exception($"Transaction: Office Stage not found -> {item.InvoiceNumber} > {item.StageId}");
                    }
                    stageId = officeStageKey.KeylongValue;
                }
                else
                {
                    var stageKey = GetKeyTranslationFromDictionary(stageKeys, item.StageId);
                    if (stageKey == null)
                    {
                        throw new Exception($"Transaction: Stage not found -> {item.InvoiceNumber} > {item.StageId}");
                    }
                    stageId = stageKey.KeylongValue;
                }

                long? invoiceId = null;
                long? invoiceStageId = null;
                // Invoice links are looked up only when the row names an invoice. A missing
                // invoice or invoice stage is logged and left null instead of aborting, so the row
                // still migrates without that link.
                if (item.InvoiceId != 0)
                {
                    var invoiceKey = GetKeyTranslationFromDictionary(invoiceKeys, item.InvoiceId);
                    if (invoiceKey == null)
                    {
                        TraceLogger.LogError($"Transaction: Organisation Id-> {organisationId} Invoice not found-> {item.InvoiceNumber} > {item.InvoiceId}");
                        invoiceId = null;
                    }
                    else
                    {
                        invoiceId = invoiceKey.KeylongValue;
                    }
                    // The invoice stage is resolved on its own, so one of invoiceId and
                    // invoiceStageId can be null while the other is set.
                    var invoiceStageKey = GetKeyTranslationFromDictionary(invoiceStageKeys, item.InvoiceStageId);
                    if (invoiceStageKey == null)
                    {
                        TraceLogger.LogError($"Transaction: Organisation Id-> {organisationId} Invoice Stage not found -> {item.InvoiceNumber} > {item.InvoiceStageId}");
                        invoiceStageId = null;
                    }
                    else
                    {
                        invoiceStageId = invoiceStageKey.KeylongValue;
                    }
                }

                long? staffId = null;
                // Staff is skipped for zero, for the adjustment staff constant and for both bill
                // rate types. Bill rows can still get a staff id later from the cash fallback.
                if (item.StaffId != 0
                    && item.StaffId != Constants.ADJUSTMENT_STAFF_MEMBER
                    && item.RateTypeId != (int)RateTypes.KnownRateType.Bill_Expense
                    && item.RateTypeId != (int)RateTypes.KnownRateType.Bill_Disbursement)
                {
                    var staffKey = GetKeyTranslationFromDictionary(staffKeys, item.StaffId);
                    if (staffKey == null)
                    {
                        throw new Exception($"Transaction: Staff not found -> {item.StaffId}");
                    }
                    staffId = staffKey.KeylongValue;
                }

                long? taskId = null;
                // Task is skipped for zero and for both bill rate types. A null task lets the
                // ValidationException handler below add its task message.
                if (item.TaskId != 0
                    && item.RateTypeId != (int)RateTypes.KnownRateType.Bill_Expense
                    && item.RateTypeId != (int)RateTypes.KnownRateType.Bill_Disbursement)
                {
                    if (item.ProjectId == Constants.OFFICE_PROJECT_LEGACY_ID)
                    {
                        // The office task translation id drops the first three characters of
                        // TaskId's decimal text and appends StageId's digits. For example, TaskId
                        // 12345 and StageId 7 give "45" + "7", so 457 is looked up. A TaskId
                        // shorter than three characters makes Substring throw
                        // ArgumentOutOfRangeException, and exactly three characters leaves only
                        // the stage digits.
                        long taskTranslationId = long.Parse(item.TaskId.ToString().Substring(3) + item.StageId.ToString());
                        var taskKey = GetKeyTranslationFromDictionary(officeTaskKeys, taskTranslationId);
                        if (taskKey == null)
                        {
                            throw new Exception($"Transaction: Office Task not found -> {taskTranslationId}, when taskId = {item.TaskId}, transactionId = {item.Id}, projectId = {item.ProjectId}, stageId = {item.StageId}, comboCostId = {item.RateTypeId}");
                        }
                        taskId = taskKey.KeylongValue;
                    }
                    else
                    {
                        var taskKey = GetKeyTranslationFromDictionary(taskKeys, item.TaskId);
                        if (taskKey == null)
                        {
                            throw new Exception($"Transaction: Task not found -> {item.TaskId}, when transactionId = {item.Id}, projectId = {item.ProjectId}, stageId = {item.StageId}, comboCostId = {item.RateTypeId}");
                        }
                        taskId = taskKey.KeylongValue;
                    }
                }

                // Expense type and reason are optional. An untranslated id is left null rather
                // than failing the row.
                long? expenseTypeId = null;
                if (item.ExpenseTypeId != 0)
                {
                    var expenseTypeKey = GetKeyTranslationFromDictionary(expenseTypeKeys, item.ExpenseTypeId);
                    if (expenseTypeKey != null)
                    {
                        expenseTypeId = expenseTypeKey.KeylongValue;
                    }
                }
                long? reasonId = null;
                if (item.ReasonId != 0)
                {
                    var reasonKey = GetKeyTranslationFromDictionary(reasonKeys, item.ReasonId);
                    if (reasonKey != null)
                    {
                        reasonId = reasonKey.KeylongValue;
                    }
                }

                // The transaction office is required. staffOfficeId starts as this office and is
                // replaced only when a staff id was resolved: by the staff member's default
                // office, or by their first office when none is marked default.
                var officeKey = GetKeyTranslationFromDictionary(officeKeys, item.OfficeId);
                if (officeKey == null)
                {
                    throw new Exception($"Failed to lookup transaction office {item.OfficeId}");
                }
                var staffOfficeId = officeKey.KeylongValue;
                if (staffId.HasValue)
                {
                    var staffOffices = _unitOfWork.StaffOffices.GetForStaff(staffId.Value);
                    if (staffOffices != null && staffOffices.Any())
                    {
                        var defaultStaffOffice = staffOffices.Where(s => s.IsDefault).FirstOrDefault();
                        if (defaultStaffOffice != null)
                        {
                            staffOfficeId = defaultStaffOffice.OfficeId;
                        }
                        else
                        {
                            // FirstOrDefault cannot return null here because Any was checked
                            // above.
                            staffOfficeId = staffOffices.FirstOrDefault().OfficeId;
                        }
                    }
                }

                // Convert the BILL transaction
                long billId = 0;
                // For bill rows with a zero ExpenseId, both values stay unset, so the create step
                // asks for bill 0 and bill item 0.
                long? billLineId = null;
                if (item.RateTypeId == (int)RateTypes.KnownRateType.Bill_Expense
                    || item.RateTypeId == (int)RateTypes.KnownRateType.Bill_Disbursement)
                {
                    // Only rows with an expense id look for a bill. When the bill is missing but
                    // the staff member is known, the row is turned into a cash expense instead of
                    // failing.
                    if (item.ExpenseId != 0)
                    {
                        var billKey = GetKeyTranslationFromDictionary(billKeys, item.ExpenseId);
                        if (billKey == null)
                        {
                            // could not find the bill but we need to record a cash transaction.
                            var staffKey = GetKeyTranslationFromDictionary(staffKeys, item.StaffId);
                            // The staff translation decides whether the cash fallback can go
                            // ahead. If it is also missing, the error reports the bill id.
                            if (staffKey == null)
                            {
                                throw new Exception($"Transaction: billKey not found -> {item.ExpenseId} ");
                            }

                            staffId = staffKey.KeylongValue;
                            // Changing item.RateTypeId here steers everything after it. The
                            // else-if below is not evaluated, the type switch maps the row to 200,
                            // CostIncTax is set, the bill block is skipped, and the tax mapping
                            // may use EnteredTaxRuleId.
                            item.RateTypeId = (int)RateTypes.KnownRateType.Cash_Expense;

                            // Takes the first rate variation returned for rate type 6 on the row's
                            // date, using the local current time when the date is null. If none is
                            // found, the row is aborted.
                            var cashRateVariation = _unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, 6, item.Date ?? DateTime.Now)
                                .FirstOrDefault();

                            if (cashRateVariation == null)
                            {
                                throw new Exception($"Transaction: billKey not found and failed to find a cash rate to convert it -> {item.ExpenseId} ");
                            }

                            // The one cash rate is used for the entered, cost and invoice rates
                            // alike, replacing the translated ones.
                            rateId = cashRateVariation.RateId;
                            costRateId = cashRateVariation.RateId;
                            invoiceRateId = cashRateVariation.RateId;

                            // Net is the cost, and GST is the cost times GstRate.
                            // For example, Cost 100 with GstRate 0.1 gives ValueNet 100 and
                            // ValueGst 10. CostIncTax later adds these two together, which gives
                            // 110 here.
                            item.ValueNet = item.Cost;
                            item.ValueGst = item.Cost * item.GstRate;

                        }
                        else
                        {
                            // The bill line translation is keyed by this transaction's own legacy
                            // Id, not by ExpenseId, and is required once the bill is found.
                            billId = billKey.KeylongValue;
                            var billLineKey = GetKeyTranslationFromDictionary(billLineKeys, item.Id);
                            if (billLineKey == null)
                            {
                                throw new Exception($"Transaction: billLineKey not found -> {item.Id} ");
                            }
                            billLineId = billLineKey.KeylongValue;
                        }
                    }
                }
                else if (item.RateTypeId == (int)RateTypes.KnownRateType.Cash_Expense && item.ExpenseId != 0 && item.ExpenseCounterId == 0)
                {
                    // Cash expense rows that carry an expense id but a zero ExpenseCounterId
                    // create nothing. The key is returned with KeylongValue 0, and no save happens
                    // for them.
                    key.KeylongValue = 0;
                    return key;
                }

                // Overtime is optional. Zero means none and leaves OvertimeId untouched below.
                long overtimeId = 0;
                var overtimeKey = GetKeyTranslationFromDictionary(overtimeRateKeys, item.OvertimeId);
                if (overtimeKey != null)
                {
                    overtimeId = overtimeKey.KeylongValue;
                }

                Bralario.Models.Transaction createdTransaction;
                try
                {
                    // A ValidationException or KeyNotFoundException from this call is logged and
                    // rethrown by the catch blocks below.
                    createdTransaction = _unitOfWork.Transactions.CreateForMigration(organisationId, t =>
                    {
                        // Maps the legacy rate type to a transaction type number. Two rate types
                        // throw and stop the row, and any rate type not listed gets
                        // TransactionTypeId 0. Both bill rate types share 500, and Cash_Expense
                        // gets 200, which the tax mapping tests.
                        switch (item.RateTypeId)
                        {
                            case 1000000000:
                                t.TransactionTypeId = 100;
                                break;
                            case (int)RateTypes.KnownRateType.Bill_Disbursement:
                                t.TransactionTypeId = 500;
                                break;
                            case (int)RateTypes.KnownRateType.Bill_Expense:
                                t.TransactionTypeId = 500;
                                break;
                            case 1000000003:
                                t.TransactionTypeId = 400;
                                break;
                            case 1000000004:
                                t.TransactionTypeId = 100;
                                break;
                            case 1000000005:
                                t.TransactionTypeId = 300;
                                break;
                            case 1000000006:
                                throw new Exception("Rate Type not supported 1000000006");
                            case 1000000008:
                                throw new Exception("Rate Type not supported 1000000006");
                            case (int)RateTypes.KnownRateType.Cash_Expense:
                                t.TransactionTypeId = 200;
                                break;
                            default:
                                t.TransactionTypeId = 0;
                                break;
                        }
                        // A missing date becomes the current UTC time.
                        t.Date = item.Date ?? DateTime.UtcNow;
                        t.ProjectId = projectId;
                        t.StageId = stageId;
                        t.TaskId = taskId;
                        t.ExpenseTypeId = expenseTypeId;
                        t.StaffId = staffId;
                        t.Note = item.Note;
                        t.RateId = rateId;
                        t.CostRateId = costRateId;
                        t.InvoiceRateId = invoiceRateId;
                        t.Units = item.Units;
                        t.InvoiceUnits = item.InvoicedUnits;
                        t.ReasonCodeId = reasonId;
                        t.ReasonComment = item.ReasonComment;
                        // Only a translated overtime id is written.
                        if (overtimeId != 0)
                        {
                            t.OvertimeId = overtimeId;
                        }
                        // Cash expenses store the gross cost as ValueNet plus ValueGst. For
                        // converted bill rows these are the values recomputed from Cost above.
                        if (item.RateTypeId == (int)RateTypes.KnownRateType.Cash_Expense)
                        {
                            t.CostIncTax = item.ValueNet + item.ValueGst;
                        }
                        if (item.RateTypeId == (int)RateTypes.KnownRateType.Bill_Expense
                            || item.RateTypeId == (int)RateTypes.KnownRateType.Bill_Disbursement)
                        {
                            // BillId is set to 0 and the link is kept in BillItemId, while the
                            // bill itself only supplies ContactId. When a lookup returns null, the
                            // fields it would fill keep whatever value they already have.
                            t.BillId = 0;
                            t.BillItemId = billLineId;
                            var bill = _unitOfWork.Bills.GetBillById(organisationId, billId);
                            if (bill != null)
                            {
                                t.ContactId = bill.ContactId;
                            }
                            var billLine = _unitOfWork.BillItems.GetBillItemById(organisationId, billLineId ?? 0);
                            if (billLine != null)
                            {
                                // The bill line replaces the expense type resolved earlier. Its
                                // tax rule id stands unless the tax mapping below resolves a rule,
                                // which overwrites EnteredTaxRuleId.
                                t.ExpenseTypeId = billLine.ExpenseTypeId;
                                t.EnteredTaxRuleId = billLine.TaxRuleId;
                                t.Cost = billLine.AmountExTax;
                            }
                        }
                        // An invoiced row with an invoice id becomes Invoiced and copies the
                        // invoice fields. InvoiceId and InvoiceStageId may be null when their
                        // lookups failed above.
                        if (item.IsInvoiced && item.InvoiceId != 0)
                        {
                            t.StatusId = (long)WellKnownConstants.TransactionStatus.KnownTransactionStatus.Invoiced; // statusId = 60, Invoiced
                            t.InvoiceId = invoiceId;
                            t.InvoiceStageId = invoiceStageId;
                            t.InvoiceNumber = item.InvoiceNumber;
                            t.InvoiceDate = item.InvoicedDate;
                            t.InvoiceCharge = item.InvoiceTotal;
                            t.InvoiceValueTotal = item.InvoiceTotal;
                            if (t.InvoiceValueTotal > 0 && t.InvoiceUnits > 0)
                            {
                                // InvoiceValue is the per-unit charge, rounded to two places with
                                // Math.Round's default ties-to-even. For example, a total of 250
                                // over 3 units gives 83.33. The guard skips this when either value
                                // is zero or below, so there is no division by zero.
                                t.InvoiceValue = Math.Round(t.InvoiceValueTotal / t.InvoiceUnits, 2);
                            }
                        }
                        else if (item.IsInvoiced)
                        {
                            // write off
                            t.StatusId = (long)WellKnownConstants.TransactionStatus.KnownTransactionStatus.NotForInvoice; // statusId = 50, NFI
                            // An invoiced row without an invoice id is handled as a write-off. No
                            // invoice link is stored, and the number becomes the literal W/OFF.
                            t.InvoiceDate = item.InvoicedDate;
                            t.InvoiceNumber = "W/OFF";
                        }
                        else
                        {
                            // Both branches assign Saved, so the content of item.Status does not
                            // change the outcome.
                            if ((string.IsNullOrEmpty(item.Status)))
                            {
                                t.StatusId = (long)WellKnownConstants.TransactionStatus.KnownTransactionStatus.Saved; // statusId = 20, Saved
                            }
                            else
                            {
                                t.StatusId = (long)WellKnownConstants.TransactionStatus.KnownTransactionStatus.Saved; // statusId = 20, Saved
                            }
                        }

                        // Cash expense rows with an entered tax rule map EnteredTaxRuleId, and
                        // every other row maps TaxRuleId. Within each branch the first matching
                        // case wins: known legacy constants map to rules by Code, and only then is
                        // the translated key tried by Id.
                        if (t.TransactionTypeId == 200
                            && item.EnteredTaxRuleId != 0)
                        {
                            if (WellKnownConstants.CountryIsAustralia(country) || WellKnownConstants.CountryIsNewZealand(country))
                            {
                                if (item.EnteredTaxRuleId == Constants.GST_TAXRULE)
                                {
                                    // FirstOrDefault leaves EnteredTaxRule null when the
                                    // organisation has no rule with this code. In that case
                                    // EnteredTaxRuleId is not updated below.
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "GST").FirstOrDefault();
                                }
                                else if (item.EnteredTaxRuleId == Constants.FREE_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "FRE").FirstOrDefault();
                                }
                                else if (taxRuleKey != null)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).FirstOrDefault();
                                }
                            }
                            else if (WellKnownConstants.CountryIsUnitedKingdom(country))
                            {
                                // The UK branch accepts both the UK-specific and the generic
                                // constants. The generic free constant maps to the zero-rate code
                                // here, while the exempt constant maps to the free code. Codes
                                // come from Strings except the literal HMRC.
                                if (item.EnteredTaxRuleId == Constants.GST_TAXRULE_UK || item.EnteredTaxRuleId == Constants.GST_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeGST).FirstOrDefault();
                                }
                                else if (item.EnteredTaxRuleId == Constants.ZERO_RATE_TAXRULE_UK || item.EnteredTaxRuleId == Constants.FREE_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeZero).FirstOrDefault();
                                }
                                else if (item.EnteredTaxRuleId == Constants.EXEMPT_TAXRULE_UK)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeFree).FirstOrDefault();
                                }
                                else if (item.EnteredTaxRuleId == Constants.HMRCEXPENSE_TAXRULE_UK)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "HMRC").FirstOrDefault();
                                }
                                else if (taxRuleKey != null)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).FirstOrDefault();
                                }
                                else if (item.EnteredTaxRuleId == 0 && item.GstRate == 0)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeFree).FirstOrDefault();
                                }
                            }
                        }
                        else
                        {
                            // Rows that are not cash expenses, or that have EnteredTaxRuleId 0,
                            // use the same mapping keyed by TaxRuleId.
                            if (WellKnownConstants.CountryIsAustralia(country) || WellKnownConstants.CountryIsNewZealand(country))
                            {
                                if (item.TaxRuleId == Constants.GST_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "GST").FirstOrDefault();
                                }
                                else if (item.TaxRuleId == Constants.FREE_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "FRE").FirstOrDefault();
                                }
                                else if (taxRuleKey != null)
                                {
                                    // This fallback uses taxRuleKey, which was translated from
                                    // EnteredTaxRuleId, not from TaxRuleId.
                                    t.EnteredTaxRule = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).FirstOrDefault();
                                }
                                else if (item.TaxRuleId == 0 && item.GstRate == 0)
                                {
                                    // A row with neither a tax rule id nor a GST rate is treated
                                    // as tax free: TaxRuleId 0 with GstRate 0 picks FRE.
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "FRE").FirstOrDefault();
                                }
                            }
                            else if (WellKnownConstants.CountryIsUnitedKingdom(country))
                            {
                                if (item.TaxRuleId == Constants.GST_TAXRULE_UK || item.TaxRuleId == Constants.GST_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeGST).FirstOrDefault();
                                }
                                else if (item.TaxRuleId == Constants.ZERO_RATE_TAXRULE_UK || item.TaxRuleId == Constants.FREE_TAXRULE)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeZero).FirstOrDefault();
                                }
                                else if (item.TaxRuleId == Constants.EXEMPT_TAXRULE_UK)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeFree).FirstOrDefault();
                                }
                                else if (item.TaxRuleId == Constants.HMRCEXPENSE_TAXRULE_UK)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == "HMRC").FirstOrDefault();
                                }
                                else if (taxRuleKey != null)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Id == taxRuleKey.KeylongValue).FirstOrDefault();
                                }
                                else if (item.TaxRuleId == 0 && item.GstRate == 0)
                                {
                                    t.EnteredTaxRule = taxRules.Where(x => x.Code == Strings.TaxCodeFree).FirstOrDefault();
                                }
                            }
                        }
                        // Only a resolved rule sets EnteredTaxRuleId. Otherwise it keeps the bill
                        // line's value, or whatever CreateForMigration left there.
                        if (t.EnteredTaxRule != null)
                        {
                            t.EnteredTaxRuleId = t.EnteredTaxRule.Id;

                        }

                        // OfficeId is the translated transaction office, while StaffOfficeId may
                        // be the staff member's own office chosen above.
                        t.OfficeId = officeKey.KeylongValue;
                        t.StaffOfficeId = staffOfficeId;

                        // Audit fields are copied from the legacy row rather than set to the
                        // current time.
                        t.CreatedDate = item.CreatedUTC;
                        t.CreatedBy = item.CreatedBy;
                        t.UpdatedDate = item.UpdatedUTC;
                        t.UpdatedBy = item.UpdatedBy;
                    });
                }
                catch (ValidationException ex)
                {
                    // When validation fails and no task was resolved, the message gains the legacy
                    // ids so the failing row can be found. Otherwise the exception is thrown again
                    // unchanged.
                    if (taskId == null || item.TaskId == 0)
                    {
                        string msg = $"Task is required for legacy transaction id {item.Id}, transaction date {item.Date}, transaction type {item.RateTypeId}, legacy project id {item.ProjectId}. Got legacy task id {item.TaskId}";
                        TraceLogger.LogError(msg);
                        throw new ValidationException(ex.Message + Environment.NewLine + msg);
                    }
                    throw ex;
                }
                catch (KeyNotFoundException knfe)
                {
                    // A missing key inside the create call is logged with the task and legacy ids,
                    // then thrown again.
                    TraceLogger.LogError($"Key not found for task {taskId} with legacy id {item.TaskId}, legacy transaction id {item.Id}, transaction date {item.Date}, transaction type {item.RateTypeId}, legacy project id {item.ProjectId}");
                    throw knfe;
                }

                // SaveChanges runs once per row with SuppressTimestampUpdate set, and the flag is
                // cleared afterwards. An exception from SaveChanges leaves the flag set, since no
                // finally block resets it.
                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The new Id is cast to int before being stored, so it comes through unchanged
                // only up to int.MaxValue. The key, now holding this row's translation, is
                // returned to migrateMissingRows.
                key.KeylongValue = (int)createdTransaction.Id;
                return key;
            }, () =>
            {
                // Reload as we create them
                taxRules = _unitOfWork.TaxRules.GetAll(organisationId).ToList();
            }, true, true);
        }
    }
}
