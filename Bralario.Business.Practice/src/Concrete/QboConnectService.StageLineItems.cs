/*
 * Converts staged invoice lines into QuickBooks Online line items and prepares credit notes for
 * export, recording the problems it finds as validation messages on the invoice or credit note
 * instead of throwing. The two stage converters follow one pattern: pick the amounts, convert them
 * to the document's currency when it is foreign, resolve the tax code through the tax mapping in
 * the sync settings, then apply class details from the tracking category mapping.
 * PopulateCreditNoteLineItems works on credit notes that already carry line items. It checks each
 * note's lock date, contact and parent invoice, then fills each line's income account and service
 * item from the account source and service option settings. Most messages are added only when an
 * identical one is not already on the document; contact errors are copied in bulk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Utilities;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Models;
using Bralario.Data.QBO.Helpers;
using Bralario.L10n;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Models.Common;
using Newtonsoft.Json;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboClass = Bralario.Data.QBO.Entities.StdConnectClass;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboCredit = Bralario.Data.QBO.Entities.StdConnectCredit;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboInvoiceLineItem = Bralario.Data.QBO.Entities.StdConnectInvoiceLineItem;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboTaxCode = Bralario.Data.QBO.Entities.StdConnectTaxCode;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Builds one line item from a stage for the given invoice. Qty is fixed at 1 and UnitPrice
        /// equals the net amount, so the line total is the stage's ex-tax figure. When tax
        /// validation fails, the tax fields stay unset and the failure is recorded on qboInvoice,
        /// not on the line, so the returned line alone does not show that it is incomplete.
        /// </summary>
        private QboInvoiceLineItem SynergyInvoiceStageToQboInvoiceLineItem(InvoiceStage invoiceStage, QboInvoice qboInvoice, SyncSettings syncSettings)
        {
            // Invoices of type "R" take the stage's Amount* fields and all other types take the
            // Total* fields. For example, a stage with AmountExTax 100 and TotalExTax 250 yields
            // NetAmount and UnitPrice of 100 on an "R" invoice and 250 otherwise; the inc-tax and
            // tax amounts follow the same choice.
            var qboInvoiceLineItem = new QboInvoiceLineItem
            {
                Name = invoiceStage.Name,
                NetAmount = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountExTax : invoiceStage.TotalExTax,
                TotalAmount = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountIncTax : invoiceStage.TotalIncTax,
                SynergyTaxAmount = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountTax : invoiceStage.TotalTax,
                UnitPrice = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountExTax : invoiceStage.TotalExTax,
                Qty = 1,
                DisciplineId = invoiceStage.DisciplineId,
                CostCentreId = invoiceStage.CostCentreId,
                TaxRuleId = invoiceStage.TaxRuleId,
                StageName = invoiceStage.Stage.Name,
                ProjectId = invoiceStage.Invoice.Project.Id
            };

            // The amounts above are in base currency. BaseTotalAmount must be copied before
            // TotalAmount is overwritten, otherwise it would hold the converted figure. All four
            // amounts use the invoice's single ExchangeRate, so they stay in step with one
            // another.
            if (qboInvoice.IsForeignCurrency)
            {
                qboInvoiceLineItem.BaseTotalAmount = qboInvoiceLineItem.TotalAmount;
                qboInvoiceLineItem.TotalAmount = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.TotalAmount, qboInvoice.ExchangeRate);
                qboInvoiceLineItem.NetAmount = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.NetAmount, qboInvoice.ExchangeRate);
                qboInvoiceLineItem.UnitPrice = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.UnitPrice, qboInvoice.ExchangeRate);
                qboInvoiceLineItem.SynergyTaxAmount = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.SynergyTaxAmount, qboInvoice.ExchangeRate);
            }

            // A tax rule id of 0 means the stage has no tax rule; the line is still returned, just
            // without tax fields.
            if (invoiceStage.TaxRuleId == 0)
            {
                var validationMessage = Strings.TaxRule + " is missing from stage " + invoiceStage.Stage.Name;
                // Messages are deduplicated by text, and this one includes the stage name, so
                // several lines from stages with the same name add a single error.
                if (!qboInvoice.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError b) { return (b == validationMessage); })))
                {
                    qboInvoice.ValidationErrors.Add(validationMessage);
                }
            }
            else
            {
                // The mapping is keyed by the tax rule id as text; for example, id 7 is looked up
                // under the key "7". The mapped value is compared with tax code QboIds below.
                var taxRuleMapping = syncSettings.InvoiceSyncSettings.TaxMapping.Where(t => t.Key == invoiceStage.TaxRuleId.ToString()).FirstOrDefault().Value;

                // Null and empty values are both treated as unmapped, and the message names the
                // rule by its Code.
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {

                    var validationMessage = Strings.TaxRule + " '" + invoiceStage.TaxRule.Code + "' is not mapped.";

                    if (!qboInvoice.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError b) { return (b == validationMessage); })))
                    {
                        qboInvoice.ValidationErrors.Add(validationMessage);
                    }
                }
                else
                {
                    // Find the tax code by id.
                    QboTaxCode taxCode = _Qbo.FetchAllTaxCodes().Where(t => t.QboId == taxRuleMapping).FirstOrDefault();

                    if (taxCode == null)
                    {
                        // We should never end up with this situation, but lets keep it here as a safeguard against future code changes.
                        string validationMessage = "QuickBooks Online tax code is not mapped.";

                        // This message carries no stage or rule detail, so it is added once per
                        // invoice however many lines reach it.
                        if (!qboInvoice.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError b) { return (b == validationMessage); })))
                        {
                            qboInvoice.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // The tax code's QboId and Name go on the line, while TaxRule takes the
                        // rule's Description from the stage; these fields are filled only on this
                        // path.
                        qboInvoiceLineItem.QboTaxCodeId = taxCode.QboId;
                        qboInvoiceLineItem.QboTaxCode = taxCode.Name;
                        qboInvoiceLineItem.TaxRule = invoiceStage.TaxRule.Description;
                    }
                }
            }

            // Each mapping entry is passed to GetClassDetails together with the category list and
            // the project manager, stage manager, account manager, discipline and cost centre ids;
            // nullable ids become 0. When several entries return a class, each one overwrites
            // ClassId and ClassName, so the last non-null result wins. FetchAllCategories is
            // called again for every entry.
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                foreach(var trackingCategory in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    QboClass qboClass = GetClassDetails(trackingCategory.Key, trackingCategory.Value, _Qbo.FetchAllCategories(), invoiceStage.Invoice.Project.ManagerContact.Id, invoiceStage.ManagerId, invoiceStage.Invoice.Contact.AccountManagerId.GetValueOrDefault(), invoiceStage.DisciplineId.GetValueOrDefault(), invoiceStage.CostCentreId.GetValueOrDefault());
                    // A null result leaves any class set by an earlier entry in place.
                    if (qboClass != null)
                    {
                        qboInvoiceLineItem.ClassId = qboClass.QboId;
                        qboInvoiceLineItem.ClassName = qboClass.Name;
                    }
                }
            }

            // The line is returned even when validation errors were recorded, so the caller still
            // receives its amounts.
            return qboInvoiceLineItem;
        }

        /// <summary>
        /// Follows the same steps as the invoice converter, with two differences: amounts always
        /// come from the stage's Amount* fields, whatever the invoice type, and validation messages
        /// go on qboCredit.
        /// </summary>
        private QboInvoiceLineItem SynergyInvoiceStageToQboLineItemCredit(InvoiceStage invoiceStage, QboCredit qboCredit, SyncSettings syncSettings)
        {
            // There is no "R" check here; a stage with AmountExTax 100 and TotalExTax 250 always
            // yields NetAmount and UnitPrice of 100.
            var qboInvoiceLineItem = new QboInvoiceLineItem
            {
                Name = invoiceStage.Name,
                NetAmount = invoiceStage.AmountExTax,
                TotalAmount = invoiceStage.AmountIncTax,
                SynergyTaxAmount = invoiceStage.AmountTax,
                UnitPrice = invoiceStage.AmountExTax,
                Qty = 1,
                DisciplineId = invoiceStage.DisciplineId,
                CostCentreId = invoiceStage.CostCentreId,
                TaxRuleId = invoiceStage.TaxRuleId,
                StageName = invoiceStage.Stage.Name,
                ProjectId = invoiceStage.Invoice.Project.Id
            };

            // BaseTotalAmount keeps the unconverted total and must be set before TotalAmount is
            // replaced; the credit's own ExchangeRate is used for all four amounts.
            if (qboCredit.IsForeignCurrency)
            {
                qboInvoiceLineItem.BaseTotalAmount = qboInvoiceLineItem.TotalAmount;
                qboInvoiceLineItem.TotalAmount = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.TotalAmount, qboCredit.ExchangeRate);
                qboInvoiceLineItem.NetAmount = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.NetAmount, qboCredit.ExchangeRate);
                qboInvoiceLineItem.UnitPrice = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.UnitPrice, qboCredit.ExchangeRate);
                qboInvoiceLineItem.SynergyTaxAmount = ForeignCurrencyConverter.BaseToForeign(qboInvoiceLineItem.SynergyTaxAmount, qboCredit.ExchangeRate);
            }

            // With no tax rule, the error names the stage and the line is returned without tax
            // fields.
            if (invoiceStage.TaxRuleId == 0)
            {
                var validationMessage = Strings.TaxRule + " is missing from stage " + invoiceStage.Stage.Name;
                if (!qboCredit.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError b) { return (b == validationMessage); })))
                {
                    qboCredit.ValidationErrors.Add(validationMessage);
                }
            }
            else
            {
                // The lookup key is the tax rule id as text; the value is matched against tax code
                // QboIds below.
                var taxRuleMapping = syncSettings.InvoiceSyncSettings.TaxMapping.Where(t => t.Key == invoiceStage.TaxRuleId.ToString()).FirstOrDefault().Value;
                
                

                // A null or empty mapping counts as unmapped and is reported once per rule code on
                // each credit note.
                if (taxRuleMapping == null || string.IsNullOrEmpty(taxRuleMapping))
                {

                    var validationMessage = Strings.TaxRule + " '" + invoiceStage.TaxRule.Code + "' is not mapped.";

                    if (!qboCredit.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError b) { return (b == validationMessage); })))
                    {
                        qboCredit.ValidationErrors.Add(validationMessage);
                    }
                }
                else
                {
                    // Find the tax code by id.
                    QboTaxCode taxCode = _Qbo.FetchAllTaxCodes().Where(t => t.QboId == taxRuleMapping).FirstOrDefault();

                    if (taxCode == null)
                    {
                        // We should never end up with this situation, but lets keep it here as a safeguard against future code changes.
                        string validationMessage = "QuickBooks Online tax code is not mapped.";

                        // The text does not vary, so this message is added at most once per credit
                        // note.
                        if (!qboCredit.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError b) { return (b == validationMessage); })))
                        {
                            qboCredit.ValidationErrors.Add(validationMessage);
                        }
                    }
                    else
                    {
                        // Tax fields reach the line only when both the mapping and the tax code
                        // resolve.
                        qboInvoiceLineItem.QboTaxCodeId = taxCode.QboId;
                        qboInvoiceLineItem.QboTaxCode = taxCode.Name;
                        qboInvoiceLineItem.TaxRule = invoiceStage.TaxRule.Description;
                    }
                }
            }

            // Each tracking category entry may set the class; a later non-null result replaces an
            // earlier one, and categories are fetched again for every entry.
            if(syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                foreach (var trackingCategory in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    QboClass qboClass = GetClassDetails(trackingCategory.Key, trackingCategory.Value, _Qbo.FetchAllCategories(), invoiceStage.Invoice.Project.ManagerContact.Id, invoiceStage.ManagerId, invoiceStage.Invoice.Contact.AccountManagerId.GetValueOrDefault(), invoiceStage.DisciplineId.GetValueOrDefault(), invoiceStage.CostCentreId.GetValueOrDefault());
                    if (qboClass != null)
                    {
                        qboInvoiceLineItem.ClassId = qboClass.QboId;
                        qboInvoiceLineItem.ClassName = qboClass.Name;
                    }
                }
            }
           
            return qboInvoiceLineItem;
        }

        /// <summary>
        /// Completes credit notes whose lines already exist. It checks each note against the lock
        /// date, swaps in the exported contact, verifies that the parent invoice can be found, and
        /// sets each line's income account and service item. Errors are added to the credit notes
        /// themselves, and the same list instance that came in is returned after being changed in
        /// place.
        /// </summary>
        private List<QboCredit> PopulateCreditNoteLineItems(long OrganisationId, SyncSettings syncSettings, List<QboCredit> CreditNotesToExport, List<QboInvoice> ExistingInvoicesAtQbo, List<QboInvoice> invoicesToExport, List<ConnectSkippedRecord> skippedRecords, DateTime qboLockDate, List<QboContact> contactsToExport)
        {
            List<Discipline> disciplines = new List<Discipline>();
            List<CostCentre> costCenters = new List<CostCentre>();
            List<QboItem> existingItemsAtQbo = new List<QboItem>();
            List<Project> projects = new List<Project>();
            var sValidationMessage = string.Empty;
            // Items are fetched once per call. The Discipline, CostCentre and ProjectName item
            // cases match against this list by name and reuse the objects it holds.
            existingItemsAtQbo = _Qbo.FetchAllItems();
            // Active disciplines are loaded when ServiceOptionId is 2 or the account source is
            // Discipline. Otherwise the list stays empty, and any discipline lookup below finds
            // nothing and reports a missing or inactive discipline.
            if (syncSettings.InvoiceSyncSettings.ServiceOptionId == 2 || syncSettings.InvoiceSyncSettings.AccountSourceId == (int)eQBOServicesAccountSources.Discipline)
            {
                disciplines = _Discipline.GetAll(OrganisationId, new FilterCriteria { ActiveId = Convert.ToInt32((int)ActiveFilter.Active) }).ToList();
            }
            // The same rule applies to active cost centres, with ServiceOptionId 3 or the
            // CostCentre account source.
            if (syncSettings.InvoiceSyncSettings.ServiceOptionId == 3 || syncSettings.InvoiceSyncSettings.AccountSourceId == (int)eQBOServicesAccountSources.CostCentre)
            {
                costCenters = _CostCentre.GetAll(OrganisationId, new FilterCriteria { ActiveId = Convert.ToInt32((int)ActiveFilter.Active) }).ToList();
            }
            // Projects are needed only by the ProjectName item case, which looks them up by the
            // line's ProjectId; no active filter is applied here.
            if (syncSettings.InvoiceSyncSettings.ServiceOptionId == (int)eQboInvoiceItemSetting.ProjectName)
            {
                projects = _projects.GetProjectsByOrganisation(OrganisationId).ToList();
            }

            // Get the min Synergy invoice date from the credit notes to export.
            DateTime? MinSynergyInvoiceDate = null;
            // Both stay null when there are no credit notes, which skips the extra fetch below.
            // Only the date part of each parent invoice date is used.
            DateTime? MaxSynergyInvoiceDate = null;
            if (CreditNotesToExport.Count > 0)
            {
                MinSynergyInvoiceDate = CreditNotesToExport.Min(p => p.SynergyParentInvoiceDate.Date);
                MaxSynergyInvoiceDate = CreditNotesToExport.Max(p => p.SynergyParentInvoiceDate.Date);
            }
             

            // Compare the min invoice date to the sync export start date.
            // If the invoice date is earlier than the start date, fetch the invoices for that date range from QuickBooks Online.
            var ActualParentInvoices = ExistingInvoicesAtQbo;
            if (MinSynergyInvoiceDate != null)
            {
                // The fetch replaces ExistingInvoicesAtQbo for the parent lookup. It spans the
                // oldest to the newest parent date, so every credit note's parent date lies inside
                // the range.
                if (MinSynergyInvoiceDate.Value.Date < syncSettings.ExportFromDate.Date)
                {
                    // Fetch the invoices by min and max invoice dates.
                    ActualParentInvoices = _Qbo.FetchInvoicesFromDateRange(MinSynergyInvoiceDate.Value, MaxSynergyInvoiceDate.Value);
                }
            }

            foreach (QboCredit creditNoteItem in CreditNotesToExport)
            {
                // A note dated on or before the lock date is flagged. Equal dates count, because
                // only the date parts are compared with <=. Processing of the note continues, so
                // all of its problems are collected.
                if (creditNoteItem.InvoiceDate.Date <= qboLockDate.Date)
                {
                    sValidationMessage = "Credit note date " + creditNoteItem.InvoiceDate.ToShortDateString() + " cannot be earlier than the QuickBooks Online lock date of " + qboLockDate.ToShortDateString() + ".";
                    if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                    {
                        creditNoteItem.ValidationErrors.Add(sValidationMessage);
                    }
                }
                // The contact is matched by SynergyContactId and replaces the note's contact
                // object. Its errors are appended without the duplicate check used elsewhere. When
                // no contact matches, the note keeps the contact it had.
                QboContact contact = contactsToExport.Where(c => c.SynergyContactId == creditNoteItem.Contact.SynergyContactId).FirstOrDefault();
                if (contact != null)
                {
                    creditNoteItem.Contact = contact;
                    if(contact.ValidationErrors.Count > 0)
                    {
                        creditNoteItem.ValidationErrors.AddRange(contact.ValidationErrors);
                    }
                }
                // A parent that is itself in this export batch needs no further check.
                var qboInvoice = invoicesToExport.Where(i => i.SynergyInvoiceId == creditNoteItem.SynergyParentInvoiceId).FirstOrDefault();

                if (qboInvoice == null)
                {
                    // RecordIds of skippedRecords entries with RecordDataType 1 are compared with
                    // the parent's Synergy id. A skipped parent gets its own message, and the
                    // QuickBooks Online lookup is not tried.
                    var isParentSkipped = skippedRecords.Where(s => s.RecordDataType == 1).Select(s => s.RecordId).ToList().Contains(creditNoteItem.SynergyParentInvoiceId);
                    if (isParentSkipped == true)
                    {
                        sValidationMessage = "Credit note #" + creditNoteItem.DocNumber + " cannot be processed because Synergy invoice #" + creditNoteItem.SynergyParentInvoiceNumber + " is skipped.";
                        if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                        {
                            creditNoteItem.ValidationErrors.Add(sValidationMessage);
                        }
                    }
                    else if (ActualParentInvoices.Where(x => x.DocNumber == creditNoteItem.SynergyParentInvoiceNumber && x.TxnDate == creditNoteItem.SynergyParentInvoiceDate).FirstOrDefault() == null)
                    {
                        // This is reached when the parent is neither exported nor skipped. The
                        // parent must already exist in QuickBooks Online with the same DocNumber
                        // and a TxnDate equal to the full parent date value, not just its date
                        // part.
                        sValidationMessage = "Credit note #" + creditNoteItem.DocNumber + " cannot be processed, invoice #" + creditNoteItem.SynergyParentInvoiceNumber + " not found in QuickBooks Online.";
                        if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                        {
                            creditNoteItem.ValidationErrors.Add(sValidationMessage);
                        }
                    }
                }

                // Description-only lines get neither an account nor an item. For the rest, the
                // account switch runs first because the item cases copy lineItem.AccountCode into
                // IncomeAccountId; a line whose account could not be resolved passes on whatever
                // AccountCode it already had.
                foreach (QboInvoiceLineItem lineItem in creditNoteItem.InvoiceLines.Where(a => a.DescriptionOnly == false))
                {
                    switch (syncSettings.InvoiceSyncSettings.AccountSourceId)
                    {
                        case (int)eQBOServicesAccountSources.SpecifyBelow:
                            // SpecifyBelow matches the configured AccountCode against account
                            // QboIds, whereas the discipline and cost centre cases match against
                            // AccountName. All accounts are fetched again for every line.
                            QboAccount account = _Qbo.FetchAllAccounts().Find(delegate (QboAccount acct) { return acct.QboId == syncSettings.InvoiceSyncSettings.AccountCode; });
                            if (account != null)
                            {
                                lineItem.AccountCode = account.QboId;
                                lineItem.AccountCodeDescription = account.AccountName;
                            }
                            else
                            {
                                // The message has no line detail, so it is added once per credit
                                // note even when many lines fail.
                                sValidationMessage = "The account code specifed in the connect settings does not exist in QuickBooks Online.";
                                if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                {
                                    creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;
                        case (int)eQBOServicesAccountSources.Discipline:
                            // A line whose discipline is missing or inactive is reported as a
                            // validation error.
                            var discipline = disciplines.Find(delegate (Discipline a) { return a.Id == lineItem.DisciplineId; });
                            // The break leaves only the account switch; the line still goes
                            // through the item switch.
                            if (discipline == null)
                            {
                                sValidationMessage = "Credit note #" + creditNoteItem.DocNumber + " has a line with a missing or inactive discipline.";
                                if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                {
                                    creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                }
                                break;
                            }
                            var disciplineAccountCode = discipline.AccountCode;
                            // A blank or whitespace account code is reported with the discipline
                            // name, and the line keeps its current account.
                            if (string.IsNullOrWhiteSpace(disciplineAccountCode))
                            {
                                sValidationMessage = string.Format("Discipline \"{0}\" does not have Account code set.", discipline.Name);
                                if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                {
                                    creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // The discipline's AccountCode is compared with account names, not
                                // ids; a match sets both the id and the name on the line.
                                account = _Qbo.FetchAllAccounts().Find(delegate (QboAccount acct) { return acct.AccountName == disciplineAccountCode; });
                                if (account != null)
                                {
                                    lineItem.AccountCode = account.QboId;
                                    lineItem.AccountCodeDescription = account.AccountName;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in QuickBooks Online. Please check the account code specified against discipline \"{1}\".", disciplineAccountCode, discipline.Name);
                                    if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                    {
                                        creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }

                            break;
                        case (int)eQBOServicesAccountSources.CostCentre:
                            // A line whose cost centre is missing or inactive is reported as a
                            // validation error.
                            var costCentre = costCenters.Find(delegate (CostCentre a) { return a.Id == lineItem.CostCentreId; });
                            // As with disciplines, the break exits only this switch, and the item
                            // step still runs for the line.
                            if (costCentre == null)
                            {
                                sValidationMessage = "Credit note #" + creditNoteItem.DocNumber + " has a line with a missing or inactive cost centre.";
                                if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                {
                                    creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                }
                                break;
                            }
                            var coastCentreAccountCode = costCentre.AccountCode;
                            if (string.IsNullOrWhiteSpace(coastCentreAccountCode))
                            {
                                sValidationMessage = string.Format("Cost centre \"{0}\" does not have Account code set.", costCentre.Name);
                                if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                {
                                    creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // Cost centre account codes are likewise matched by AccountName.
                                account = _Qbo.FetchAllAccounts().Find(delegate (QboAccount acct) { return acct.AccountName == coastCentreAccountCode; });
                                if (account != null)
                                {
                                    lineItem.AccountCode = account.QboId;
                                    lineItem.AccountCodeDescription = account.AccountName;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in QuickBooks Online. Please check the account code specified against cost centre \"{1}\".", coastCentreAccountCode, costCentre.Name);
                                    if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                    {
                                        creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }
                            break;
                        // Other account sources leave the line's account fields untouched.
                        default:
                            break;
                    }

                    // Chooses the service item for the line from ServiceOptionId.
                    switch (syncSettings.InvoiceSyncSettings.ServiceOptionId)
                    {
                        case (int)eQboInvoiceItemSetting.DefaultItem:
                            {
                                // A placeholder item with Id "0" and Name "(None)" is attached,
                                // and no existing item is looked up.
                                lineItem.LineItem = new QboItem
                                {
                                    SynergyInvoiceId = creditNoteItem.SynergyInvoiceId,
                                    Id = "0",
                                    Name = "(None)"
                                };
                            }
                            break;
                        case (int)eQboInvoiceItemSetting.Discipline:
                            {
                                // Unlike the account step, a missing discipline here uses
                                // continue, which moves on to the next line and so also skips the
                                // ':' name check for this one.
                                var itemDiscipline = disciplines.Find(delegate (Discipline a) { return a.Id == lineItem.DisciplineId; });
                                if (itemDiscipline == null)
                                {
                                    sValidationMessage = "Credit note #" + creditNoteItem.DocNumber + " has a line with a missing or inactive discipline.";
                                    if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                    {
                                        creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                    continue;
                                }
                                var disciplineName = itemDiscipline.Name;
                                // Items are matched by exact name. A found item is the shared
                                // object from existingItemsAtQbo, so all lines that match the same
                                // name point at one object, and its SynergyInvoiceId and
                                // IncomeAccountId end up with the values from the last such line.
                                QboItem elem = existingItemsAtQbo.Find(delegate (QboItem itm) { return itm.Name == disciplineName; });
                                if (elem != null)
                                {
                                    elem.SynergyInvoiceId = creditNoteItem.SynergyInvoiceId;
                                    elem.IncomeAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = elem;
                                }
                                else
                                {
                                    // With no existing item, a new item is built that carries the
                                    // discipline name and this line's account.
                                    lineItem.LineItem = new QboItem
                                    {
                                        SynergyInvoiceId = creditNoteItem.SynergyInvoiceId,
                                        IncomeAccountId = lineItem.AccountCode,
                                        Name = disciplineName
                                    };
                                }
                            }
                            break;
                        case (int)eQboInvoiceItemSetting.CostCentre:
                            {
                                var itemCostCentre = costCenters.Find(delegate (CostCentre a) { return a.Id == lineItem.CostCentreId; });
                                // continue moves on to the next line and skips the ':' check for
                                // this one.
                                if (itemCostCentre == null)
                                {
                                    sValidationMessage = "Credit note #" + creditNoteItem.DocNumber + " has a line with a missing or inactive cost centre.";
                                    if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                                    {
                                        creditNoteItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                    continue;
                                }
                                var costCentreName = itemCostCentre.Name;
                                // This case shares objects in the same way as the discipline case:
                                // repeated names overwrite the one item's invoice id and income
                                // account.
                                QboItem elem = existingItemsAtQbo.Find(delegate (QboItem itm) { return itm.Name == costCentreName; });
                                if (elem != null)
                                {
                                    elem.SynergyInvoiceId = creditNoteItem.SynergyInvoiceId;
                                    elem.IncomeAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = elem;
                                }
                                else
                                {
                                    lineItem.LineItem = new QboItem
                                    {
                                        SynergyInvoiceId = creditNoteItem.SynergyInvoiceId,
                                        IncomeAccountId = lineItem.AccountCode,
                                        Name = costCentreName
                                    };
                                }
                            }
                            break;
                        case (int)eQboInvoiceItemSetting.ProjectName:
                            {

                                // The project is found by the line's ProjectId, and its Number is
                                // used as the item name, both for matching and for a new item.
                                Project linkedProject = projects.Find(delegate (Project project) { return project.Id == lineItem.ProjectId; });
                                QboItem elem = existingItemsAtQbo.Find(delegate (QboItem itm) { return itm.Name == linkedProject.Number; });
                                if (elem != null)
                                {
                                    elem.SynergyInvoiceId = creditNoteItem.SynergyInvoiceId;
                                    elem.IncomeAccountId = lineItem.AccountCode;
                                    lineItem.LineItem = elem;
                                }
                                else
                                {
                                    lineItem.LineItem = new QboItem
                                    {
                                        SynergyInvoiceId = creditNoteItem.SynergyInvoiceId,
                                        IncomeAccountId = lineItem.AccountCode,
                                        Name = linkedProject.Number
                                    };
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // Item names containing ':' are rejected for every line that reaches this
                    // point.
                    if (lineItem.LineItem.Name.Contains(":"))
                    {
                        sValidationMessage = "$Service item name cannot contain ':'. Please remove and retry sync.";
                        if (!creditNoteItem.ValidationErrors.Exists(new Predicate<QboValidationError>(delegate (QboValidationError a) { return (a == sValidationMessage); })))
                        {
                            creditNoteItem.ValidationErrors.Add(sValidationMessage);
                        }
                    }
                }
            }
            // This is the list that was passed in; its notes and lines were changed in place.
            return CreditNotesToExport;
        }
    }
}
