/*
 * Turns source invoices into QuickBooks Online invoice and credit objects and fills in their line
 * items before export. The two mapping methods at the end copy header, currency, billing address
 * and stage lines into new invoice or credit objects. Credits are picked from the source invoices
 * after skipped, stage-invalid and wrongly formatted ones are removed, then given a US tax code
 * and then their line items, in that order. Invoice lines get an account and a service item chosen
 * by the sync settings, using lists loaded once per call. Problems are recorded as text in each
 * object's ValidationErrors instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Infrastructure;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboCredit = Bralario.Data.QBO.Entities.StdConnectCredit;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Changes the given invoices in place and returns the same list. For each invoice it
        /// checks the lock date, swaps in the matching exported contact, then sets each line's
        /// account before its service item, because the service item copies the account the line
        /// ends up with.
        /// </summary>
        private List<QboInvoice> PopulateInvoiceLineItems(long OrganisationId, SyncSettings QboSyncSettings, List<QboInvoice> InvoicesToExport, DateTime qboLockDate, List<QboContact> contactsToExport)
        {
            //*
            //* used to take the settings and populate the QBO invoices line items based on these settings.
            //* 
            string sValidationMessage;

            // These start empty so that a lookup in a list that was not loaded finds nothing; the
            // code then reports the discipline or cost centre as inactive or missing instead of
            // failing.
            var ListOfDiscipline = new List<Discipline>();
            var ListOfCostCentre = new List<CostCentre>();
            var ListOfQboItems = new List<QboItem>();
            var projects = new List<Project>();

            // Fetched once and searched by name for every line below, so a line reuses an existing
            // item whose name matches instead of creating a new one.
            ListOfQboItems = _Qbo.FetchAllItems();

            if (QboSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)eQboInvoiceItemSetting.Discipline || QboSyncSettings.InvoiceSyncSettings.AccountSourceId == (int)eQBOServicesAccountSources.Discipline)
            {
                // Disciplines are loaded only when either the service option or the account source
                // uses them.
                ListOfDiscipline = _Discipline.GetAll(OrganisationId, new FilterCriteria { ActiveId = 2 }).ToList();
            }

            if (QboSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)eQboInvoiceItemSetting.CostCentre || QboSyncSettings.InvoiceSyncSettings.AccountSourceId == (int)eQBOServicesAccountSources.CostCentre)
            {
                ListOfCostCentre = _CostCentre.GetAll(OrganisationId, new FilterCriteria { ActiveId = 2 }).ToList();
            }

            // Projects are loaded only for the service option handled by the project case of the
            // service switch below.
            if (QboSyncSettings.InvoiceSyncSettings.ServiceOptionId == 63)
            {
                projects = _projects.GetProjectsByOrganisation(OrganisationId).ToList();
            }

            foreach (var invoiceItem in InvoicesToExport)
            {
                /*
                 * 
                 * Check for invoice date and add validation error if its before lock date.
                 * 
                 */

                if (invoiceItem.InvoiceDate.Date <= qboLockDate.Date)
                {
                    // The test uses <=, so an invoice dated on the lock date is flagged too. For
                    // example, with a lock date of 30 June, invoices dated 30 June and earlier get
                    // this message.
                    sValidationMessage = "Invoice date " + invoiceItem.InvoiceDate.ToShortDateString() + " cannot be earlier than the QuickBooks Online lock date of " + qboLockDate.ToShortDateString() + ".";
                    // The Exists check keeps each message text at most once per invoice, even when
                    // several lines produce the same text.
                    if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                }

                // The invoice's contact is replaced with the exported contact that has the same
                // source id. If none matches, Contact becomes null and no contact errors are
                // copied.
                var contact = contactsToExport.Where(c => c.SynergyContactId == invoiceItem.Contact.SynergyContactId).FirstOrDefault();
                invoiceItem.Contact = contact;
                if (contact != null && contact.ValidationErrors.Count > 0)
                {
                    invoiceItem.ValidationErrors.AddRange(contact.ValidationErrors);
                }

                // Description-only lines are skipped, so they get neither an account nor a service
                // item.
                foreach (var lineItem in invoiceItem.InvoiceLines.Where(a => !a.DescriptionOnly).ToList())
                {
                    /*
                     * 
                     * Apply Disciple / Cost Centre / Product / Account code settings 
                     * 
                     */

                    string AccountCode;
                    // Any account source other than these three cases leaves the line's
                    // AccountCode as it was.
                    switch (QboSyncSettings.InvoiceSyncSettings.AccountSourceId)
                    {
                        case (int)eQBOServicesAccountSources.SpecifyBelow: 
                            // In this case the configured code is compared with the account's QBO
                            // id. The accounts are fetched again for each line that reaches this
                            // case.
                            var qboaccount = _Qbo.FetchAllAccounts().Find(acct => acct.QboId == QboSyncSettings.InvoiceSyncSettings.AccountCode);
                           
                            if(qboaccount != null)
                            {
                                lineItem.AccountCode = qboaccount.QboId;
                                lineItem.AccountCodeDescription = qboaccount.AccountName;
                            }
                            else
                            {
                                sValidationMessage = "The account code specifed in the connect settings does not exist in QuickBooks Online.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                            }
                                
                            break;
                        case (int)eQBOServicesAccountSources.Discipline:

                            // If the discipline is missing, the break below leaves the account
                            // switch early, so the line keeps whatever AccountCode it had.
                            Discipline discipline = ListOfDiscipline.Find(a => a.Id == lineItem.DisciplineId);
                            if (discipline == null)
                            {
                                sValidationMessage = "A line item's discipline is inactive or does not exist.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                                break;
                            }

                            AccountCode = discipline.AccountCode;
                            if (string.IsNullOrWhiteSpace(AccountCode))
                            {
                                sValidationMessage = string.Format("Discipline \"{0}\" does not have Account code set.", discipline.Name);
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                            }
                            else
                            {
                                // The code stored on the discipline is compared with the account
                                // name, and the account's QBO id is then stored on the line. For
                                // example, a discipline code "Sales" matches the account named
                                // "Sales" and the line gets that account's id.
                                var account = _Qbo.FetchAllAccounts().Find(acct => acct.AccountName == AccountCode);
                                if (account != null)
                                {
                                    lineItem.AccountCode = account.QboId;
                                    lineItem.AccountCodeDescription = account.AccountName;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in QuickBooks Online. Please check the account code specified against discipline \"{1}\".", AccountCode, discipline.Name);
                                    if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;

                        case (int)eQBOServicesAccountSources.CostCentre:


                            // Works like the discipline case, but looks up the line's CostCentreId
                            // in the cost centres loaded above.
                            CostCentre costCentre = ListOfCostCentre.Find(a => a.Id == lineItem.CostCentreId);
                            if (costCentre == null)
                            {
                                sValidationMessage = "A line item's cost centre is inactive or does not exist.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                                break;
                            }

                            AccountCode = costCentre.AccountCode;
                            if (string.IsNullOrWhiteSpace(AccountCode))
                            {
                                sValidationMessage = string.Format("Cost centre \"{0}\" does not have Account code set.", costCentre.Name);
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                            }
                            else
                            {
                                // Again the cost centre's code is compared with the account name,
                                // not with the id.
                                var account = _Qbo.FetchAllAccounts().Find(acct => acct.AccountName == AccountCode);
                                if (account != null)
                                {
                                    lineItem.AccountCode = account.QboId;
                                    lineItem.AccountCodeDescription = account.AccountName;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in QuickBooks Online. Please check the account code specified against cost centre \"{1}\".", AccountCode, costCentre.Name);
                                    if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;
                    }

                    /* 
                     * 
                     * Apply Service setting on line items.
                     * 
                     */

                    switch (QboSyncSettings.InvoiceSyncSettings.ServiceOptionId)
                    {
                        // Every line gets a new placeholder item with id "0" and the name shown,
                        // so no existing item is looked up.
                        case 1: // None
                            lineItem.LineItem = new QboItem { SynergyInvoiceId = invoiceItem.SynergyInvoiceId, Id = "0", Name = "(None)" };
                            break;
                        case (int)eQboInvoiceItemSetting.Discipline: // Disciple
                            Discipline oLineDiscipline = ListOfDiscipline.Find(a => a.Id == lineItem.DisciplineId);
                            if (oLineDiscipline == null)
                            {
                                sValidationMessage = "A line item's discipline is inactive or does not exist.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                            }
                            // The error for a missing discipline is only recorded; the code goes
                            // on with an empty name, so the line still gets an item.
                            string sDisciplineName = oLineDiscipline?.Name ?? string.Empty;
                            QboItem oDisciplineItem = ListOfQboItems.Find(a => a.Name == sDisciplineName);
                            if (oDisciplineItem != null)
                            {
                                oDisciplineItem.SynergyInvoiceId = invoiceItem.SynergyInvoiceId;
                                // IncomeAccountId takes the AccountCode set by the account switch
                                // above. That is why the two switches must stay in this order.
                                oDisciplineItem.IncomeAccountId = lineItem.AccountCode;
                                lineItem.LineItem = oDisciplineItem;
                            }
                            else
                            {
                                // When no fetched item has this name, a new item is built with no
                                // id, carrying the invoice id, the line's account and the name.
                                lineItem.LineItem = new QboItem { SynergyInvoiceId = invoiceItem.SynergyInvoiceId, IncomeAccountId = lineItem.AccountCode, Name = sDisciplineName };
                            }
                            break;
                        case (int)eQboInvoiceItemSetting.CostCentre: // Cost Centre
                            CostCentre oLineCostCentre = ListOfCostCentre.Find(a => a.Id == lineItem.CostCentreId);
                            if (oLineCostCentre == null)
                            {
                                sValidationMessage = "A line item's cost centre is inactive or does not exist.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                            }
                            string sCostCentreName = oLineCostCentre?.Name ?? string.Empty;
                            // Items are matched by exact name, so the cost centre name must equal
                            // the QBO item name.
                            QboItem oCostCentreItem = ListOfQboItems.Find(a => a.Name == sCostCentreName);
                            if (oCostCentreItem != null)
                            {
                                oCostCentreItem.SynergyInvoiceId = invoiceItem.SynergyInvoiceId;
                                oCostCentreItem.IncomeAccountId = lineItem.AccountCode;
                                lineItem.LineItem = oCostCentreItem;
                            }
                            else
                            {
                                lineItem.LineItem = new QboItem { SynergyInvoiceId = invoiceItem.SynergyInvoiceId, IncomeAccountId = lineItem.AccountCode, Name = sCostCentreName };
                            }
                            break;
                        case 63: // Project

                            // The line's project is found by id, and the item is then matched on
                            // the project number, not the project name.
                            var linkedProject = projects.Find(project => project.Id == lineItem.ProjectId);

                            var qboItem = ListOfQboItems.Find(a => a.Name == linkedProject.Number);
                            if (qboItem != null)
                            {
                                qboItem.SynergyInvoiceId = invoiceItem.SynergyInvoiceId;
                                qboItem.IncomeAccountId = lineItem.AccountCode;
                                lineItem.LineItem = qboItem;
                            }
                            else
                            {
                                lineItem.LineItem = new QboItem { SynergyInvoiceId = invoiceItem.SynergyInvoiceId, IncomeAccountId = lineItem.AccountCode, Name = linkedProject.Number };
                            }
                            break;
                    }

                    // This runs after either switch and checks whichever item the line now holds,
                    // whether it was fetched or newly built.
                    if (lineItem.LineItem.Name.Contains(':'))
                    {
                        sValidationMessage = "$Service item name cannot contain ':'. Please remove and retry sync.";
                        if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage)) invoiceItem.ValidationErrors.Add(sValidationMessage);
                    }
                }
            }

            // The list is the one that was passed in; its invoices, lines and contacts have been
            // changed in place.
            return InvoicesToExport;
        }

        

        /// <summary>
        /// Builds credit objects from the source invoices that pass the filters, then hands them to
        /// the tax code and line item steps. The result is empty when nothing qualifies.
        /// </summary>
        private List<QboCredit> GetCreditsForExport(long OrganisationId, SyncSettings syncSettings, string QboCountry, List<Invoice> SynergyInvoices, List<QboCredit> ExistingCreditNotesAtQbo, List<ConnectSkippedRecord> skippedRecords,
                                                        List<QboInvoice> ExistingInvoicesAtQbo, List<QboInvoice> invoicesToExport, DateTime qboLockDate, List<QboContact> contactsToExport)
        {
            /* 
             * this is building a list of credits for export
             */
            List<QboCredit> CreditNotesToExport = new List<QboCredit>();
            List<Invoice> CreditNoteInvoices = new List<Invoice>();

            // Only skipped records of the invoice data type count here; their record ids are
            // compared with invoice ids.
            var skippedIds = skippedRecords.Where(s => s.RecordDataType == RecordDataType.Invoice).Select(s => s.RecordId).ToList();
            // The three filters run in turn: drop invoices whose stage approval is invalid, then
            // skipped ones, then keep only those marked with a valid credit note format.
            SynergyInvoices = SynergyInvoices.Where(invoice => invoice.StageApprovalNotValid == false).ToList();

            SynergyInvoices = SynergyInvoices.Where(invoice => !skippedIds.Contains(invoice.Id)).ToList();

            CreditNoteInvoices = SynergyInvoices.Where(invoice => invoice.CreditNoteFormatValid == true).ToList();

            // A source id other than the two cases handled here adds no credits, so the method
            // returns an empty list.
            switch (syncSettings.InvoiceSyncSettings.InvoiceSourceId)
            {
                case 4: //All

                    foreach (var CreditNoteInvoice in CreditNoteInvoices)
                    {
                        CreditNotesToExport.Add(SynergyInvoiceToQboCredit(OrganisationId, CreditNoteInvoice, syncSettings, QboCountry));
                    }

                    break;
                case 5: //Filter

                    // Each entry pairs a numbering id (Value) with its prefix text (Text); the
                    // selected ids in the settings are resolved to prefixes through this list.
                    var allNumberingList = GetInvoiceAndCreditNumbering(OrganisationId);
                    foreach (var numberingIdItem in syncSettings.InvoiceSyncSettings.InvoicePrefixNumberingIds)
                    {
                        // A numbering id no longer in the list has no prefix and is skipped.
                        var numbering = allNumberingList.Find(a => a.Value == numberingIdItem);
                        if (numbering == null) continue;
                        string prefix = numbering.Text;

                        // Matches the prefix at the start of the number only. A note already
                        // added for another selected prefix is not added again.
                        foreach (var filteredCreditNote in CreditNoteInvoices.Where(a => a.InvoiceNumber.StartsWith(prefix, StringComparison.Ordinal) && !CreditNotesToExport.Exists(c => c.SynergyInvoiceId == a.Id)).ToList())
                        {
                            // For example, with prefixes "CN" and "CN-" both selected, note
                            // "CN-0001" matches both but is added only once. The comparison is
                            // ordinal, so it is case-sensitive and "cn-0001" matches neither.
                            CreditNotesToExport.Add(SynergyInvoiceToQboCredit(OrganisationId, filteredCreditNote, syncSettings, QboCountry));
                        }
                    }

                    break;
            }

            // Both steps are skipped when no credits were selected, so the list is returned empty.
            if (CreditNotesToExport.Count > 0)
            {
                //*
                //* Populate the Tax codes for Credit note before sending it for line item population: Despite Line wise TAX amount is not considered in QBO API call Credit note entity, we need it kept populated just for future safefy (Unlike Invoices)
                //* 
                //*

                CreditNotesToExport = PopulateCreditNoteTaxCodes(OrganisationId, syncSettings, QboCountry, CreditNotesToExport);

                //* 
                //*  Population of Credit note line items now.
                //*  Accepting all parameters needed - Credits are self sufficient for populating line items (unlike Invoice's counter part)
                //* 
                //*
                CreditNotesToExport = PopulateCreditNoteLineItems(OrganisationId, syncSettings, CreditNotesToExport, ExistingInvoicesAtQbo, invoicesToExport, skippedRecords, qboLockDate, contactsToExport);
            }

            return CreditNotesToExport;
        }
        /// <summary>
        /// Changes the credits in place and returns the same list. Only credits for a US company
        /// with at least one taxed line can get a tax code or an error here; all others are left as
        /// they are.
        /// </summary>
        private List<QboCredit> PopulateCreditNoteTaxCodes(long OrganisationId, SyncSettings QboSyncSettings, string QboCountry, List<QboCredit> CreditNotesToExport)
        {
            foreach (var credit in CreditNotesToExport)
            {
                //*
                //* if credit notes doesnt have tax set, we might already have handled it while calculating Invoice's Tax. it maybe already left active ( 0 means inactive)
                //* if its 0 then make it actual zero. so we are safe while accessing it as reference wherever we have passed by reference
                //*
                long nInvoiceTaxMappingId = -1;

                // The country is compared as an exact, case-sensitive string.
                if (QboCountry == "US")
                {
                    // A line counts as taxed when its SynergyTaxAmount is not zero; lines with
                    // zero tax take no part in choosing the code.
                    if (credit.InvoiceLines.Exists(a => a.SynergyTaxAmount != decimal.Zero))
                    {
                        var isTaxMappingValid = true;
                        // Validate tax codes
                        foreach (var lineItem in credit.InvoiceLines.Where(a => a.SynergyTaxAmount != decimal.Zero))
                        {
                            // A taxed line whose tax rule has no mapping sets the flag to false.
                            // The credit then gets no tax code and no error from this method.
                            if (String.IsNullOrEmpty(GetQboInvoiceTaxMapping(QboSyncSettings, lineItem.TaxRuleId.ToString())))
                            {
                                isTaxMappingValid = false;
                            }
                        }

                        if (isTaxMappingValid)
                        {
	                        //*
	                        //* US does not have line tax, but finds tax code entite to encode its tax value, so it checks for maximum one distinct tax, among line items.
	                        //* 

	                        //* US- count distinct tax rules -means taxes applied
	                        bool hasMultipleUsTaxRates = (credit.InvoiceLines.Where(a => a.SynergyTaxAmount != decimal.Zero).Select(b => GetQboInvoiceTaxMapping(QboSyncSettings, b.TaxRuleId.ToString())).Distinct()).Count() > 1;
	                        // The count is of distinct mapped QBO codes, not of tax rules. For
	                        // example, rules 7 and 9 that both map to the same code count once and
	                        // pass, while rules mapped to two different codes add the error.
	                        if (hasMultipleUsTaxRates)
	                        {
	                        	credit.ValidationErrors.Add(Strings.QboUsaAllowOnlyOneTaxRatePerInvoice);
	                        }
	                        else
	                        {
	                            // The first taxed line is used because the check above found all
	                            // taxed lines map to a single code. Its rule id is then looked up
	                            // as a string key in the settings' TaxMapping dictionary.
	                            nInvoiceTaxMappingId = credit.InvoiceLines.Where(a => a.SynergyTaxAmount != decimal.Zero).FirstOrDefault().TaxRuleId;
	                            credit.QboTaxCodeId = QboSyncSettings.InvoiceSyncSettings.TaxMapping[nInvoiceTaxMappingId.ToString()];
	                        }
                        }
                    }
                }
            }

            return CreditNotesToExport;
        }

        /// <summary>
        /// Builds one credit from a source invoice, with the parent invoice's id, number and date
        /// and a memo naming the parent invoice number. Header fields are set before the lines
        /// because each line is built with the credit itself passed in.
        /// </summary>
        private QboCredit SynergyInvoiceToQboCredit(long organisationId, Invoice Invoice,SyncSettings syncSettings, string qboCountry)
        {
            // An empty invoice number becomes null for both DocNumber and InvoiceNumber. The
            // contact is converted with 0 as its second argument.
            QboCredit oQboCredit = new QboCredit
            {
                SynergyInvoiceId = Invoice.Id,
                DocNumber = String.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber,
                TxnDate = Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date,
                Contact = SynergyContactToQboCustomer(Invoice.Contact, 0, syncSettings),
                SynergyTermId = Invoice.InvoiceTermId,
                
                InvoiceNumber = String.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber,
                InvoiceDate = Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date,
                ProjectName = Invoice.Project.Name,
                ProjectId = Invoice.Project.Id,
                Title = "unkown",
                ContactName = Invoice.Contact.Name,
                TermName = Invoice.InvoiceTerm.Description,
                Text = Invoice.Text,
                SynergyParentInvoiceId = Invoice.ParentInvoice.Id,
                SynergyParentInvoiceNumber = Invoice.ParentInvoice.InvoiceNumber,
                SynergyParentInvoiceDate = Invoice.ParentInvoice.Date,
                StatementMemo = "Original invoice #" + Invoice.ParentInvoice.InvoiceNumber,
                QboCountry = qboCountry
            };

            // Foreign currency fields and the exchange rate are set only when the invoice is
            // foreign and has a currency. Otherwise the currency code and description go into the
            // base currency fields, and a null currency sets neither.
            if (IsForeignCurrency(organisationId, Invoice.CurrencyId, Invoice.ProjectId) && Invoice.Currency != null)
            {
                oQboCredit.IsForeignCurrency = true;
                oQboCredit.ForeignCurrencyCode = Invoice.Currency.Code;
                oQboCredit.ForeignCurrencyName = Invoice.Currency.Description;
                oQboCredit.ForeignCurrencySymbol = Invoice.Currency.Symbol;
                oQboCredit.ExchangeRate = Invoice.ExchangeRate;
            }
            else if (Invoice.Currency != null)
            {
                oQboCredit.BaseCurrencyCode = Invoice.Currency.Code;
                oQboCredit.BaseCurrencyName = Invoice.Currency.Description;
            }

            // Each invoice stage becomes one line, built with the credit object itself passed in.
            oQboCredit.InvoiceLines = Invoice.InvoiceStages.Select(a => SynergyInvoiceStageToQboLineItemCredit(a, oQboCredit, syncSettings)).ToList();

            // The Attn line names the Attention contact when it compares unequal to Contact,
            // otherwise the invoice contact. Either way the line ends with a newline.
            if (Invoice.Contact != Invoice.Attention)
                oQboCredit.BillingAddress.AddressLine1 = "Attn to: " + Invoice.Attention.Name + Environment.NewLine;
            else
                oQboCredit.BillingAddress.AddressLine1 = "Attn to: " + Invoice.Contact.Name + Environment.NewLine;

            if (Invoice.Address != null)
            {
                oQboCredit.BillingAddress.AddressLine2 = Invoice.Address.Address1;
                oQboCredit.BillingAddress.AddressLine3 = Invoice.Address.Address2;
                oQboCredit.BillingAddress.City = Invoice.Address.Town;
                oQboCredit.BillingAddress.PostalCode = Invoice.Address.ZipCode;
                oQboCredit.BillingAddress.CountrySubDivisionCode = Invoice.Address.State;
                oQboCredit.BillingAddress.Country = Invoice.Address.Country;
                // Unlike the invoice mapping below, the bill-to email is set here only when the
                // invoice has an address.
                oQboCredit.BillToEmail = Invoice.Attention.Email;
            }
            
            return oQboCredit;
        }
        /// <summary>
        /// Builds one invoice the same way as the credit mapping above, but with a due date, a
        /// statement memo chosen by the settings and no parent invoice fields.
        /// </summary>
        private QboInvoice SynergyInvoiceToQboInvoice(long organisationId, Invoice Invoice, SyncSettings syncSettings, string qboCountry)
        {
            // When the source due date is DateTime.MinValue, the invoice date is used as the due
            // date. For example, an invoice dated 3 March with no due date is due on 3 March.
            QboInvoice oQboInvoice = new QboInvoice
            {
                SynergyInvoiceId = Invoice.Id,
                DocNumber = String.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber,
                TxnDate = Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date,
                InvoiceDueDate = Invoice.DueDate == DateTime.MinValue ? Invoice.Date : Invoice.DueDate,
                                  
                Contact = SynergyContactToQboCustomer(Invoice.Contact, 0, syncSettings),
                SynergyTermId = Invoice.InvoiceTermId,

                InvoiceNumber = String.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber,
                InvoiceDate = Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date,
                ProjectName = Invoice.Project.Name,
                ProjectId = Invoice.Project.Id,
                Title = "unkown",
                ContactName = Invoice.Contact.Name,
                TermName = Invoice.InvoiceTerm.Description,
                Text = Invoice.Text,
                QboCountry = qboCountry
            };

            // Uses the same currency rules as the credit mapping: foreign fields only with a
            // currency, and a null currency leaves both groups unset.
            if (IsForeignCurrency(organisationId, Invoice.CurrencyId, Invoice.ProjectId) && Invoice.Currency != null)
            {
                oQboInvoice.IsForeignCurrency = true;
                oQboInvoice.ForeignCurrencyCode = Invoice.Currency.Code;
                oQboInvoice.ForeignCurrencyName = Invoice.Currency.Description;
                oQboInvoice.ForeignCurrencySymbol = Invoice.Currency.Symbol;
                oQboInvoice.ExchangeRate = Invoice.ExchangeRate;
            }
            else if (Invoice.Currency != null)
            {
                oQboInvoice.BaseCurrencyCode = Invoice.Currency.Code;
                oQboInvoice.BaseCurrencyName = Invoice.Currency.Description;
            }

            // Lines are built before the memo and address are set, with the partly filled invoice
            // passed to each stage conversion.
            oQboInvoice.InvoiceLines = Invoice.InvoiceStages.Select(stage => SynergyInvoiceStageToQboInvoiceLineItem(stage, oQboInvoice, syncSettings)).ToList();

            // Reference source ids other than the two handled cases leave StatementMemo unset.
            switch (syncSettings.InvoiceSyncSettings.ReferenceSourceId)
            {
                case 65: // Project Name
                    oQboInvoice.StatementMemo = "Project name: " + Invoice.Project?.Name;
                    break;
                case 66: // Project Reference
                    oQboInvoice.StatementMemo = "Client reference: " + Invoice.Project?.ClientRefNumber;
                    break;
                default: // Let API decide, do nothing
                    break;
            }

            if (Invoice.Contact != Invoice.Attention)
                oQboInvoice.BillingAddress.AddressLine1 = "Attn to: " + Invoice.Attention.Name + Environment.NewLine;
            else
                oQboInvoice.BillingAddress.AddressLine1 = "Attn to: " + Invoice.Contact.Name + Environment.NewLine;

            if (Invoice.Address != null)
            {
                oQboInvoice.BillingAddress.AddressLine2 = Invoice.Address.Address1;
                oQboInvoice.BillingAddress.AddressLine3 = Invoice.Address.Address2;
                oQboInvoice.BillingAddress.City = Invoice.Address.Town;
                oQboInvoice.BillingAddress.PostalCode = Invoice.Address.ZipCode;
                oQboInvoice.BillingAddress.CountrySubDivisionCode = Invoice.Address.State;
                oQboInvoice.BillingAddress.Country = Invoice.Address.Country;
            }
            // Here the bill-to email is set whether or not an address exists.
            oQboInvoice.BillToEmail = Invoice.Attention.Email;
            return oQboInvoice;
        }
    }

}
