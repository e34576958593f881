/*
 * Builds the invoices and credit notes that a sync sends to Xero from practice invoices. Records
 * that fail a check are not dropped; each one gets validation errors attached instead.
 * GetInvoicesForExport and GetCreditsForExport follow one pattern. They drop records the caller
 * lists as skipped for their record type, drop invoices with zero stages, and drop any whose
 * trimmed number is already at Xero. They then apply the optional organisation filter, convert
 * what is left, and pass the batch to a populate step. PopulateInvoiceLineItems fills item,
 * account and tax codes per line from disciplines, cost centres or projects, as the sync settings
 * choose. GetCreditsForExport takes the invoice batch as input, so invoices are built first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Excel;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;
using ConnectSkippedRecord = Bralario.Models.ConnectSkippedRecord;
using Contact = Bralario.Models.Contact;
using Discipline = Bralario.Models.Discipline;
using Document = Bralario.Models.Document;
using DocumentType = Bralario.Models.DocumentType;
using Invoice = Bralario.Models.Invoice;
using InvoiceStage = Bralario.Models.InvoiceStage;
using Organisation = Bralario.Models.Organisation;
using Project = Bralario.Models.Project;
using Bralario.Data.Xero_Net;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.Data.Abstract;
using Bralario.Logging;
using Task = Bralario.Models.Task;
using XeroValidationError = Bralario.Data.Xero_Net.Models.XeroValidationError;

// ReSharper disable once CheckNamespace
namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        /// <summary>
        /// Returns one new Xero invoice for each practice invoice not yet at Xero. Invoices that
        /// fail validation stay in the result with entries in Errors, so callers must inspect each
        /// one. Records skipped under another data type, such as credit notes, do not exclude an
        /// invoice here.
        /// </summary>
        private List<XeroInvoice> GetInvoicesForExport(long OrganisationId, Bralario.Models.SyncSettings XeroSyncSettings, string XeroCountry,
            List<Invoice> SynergyInvoices, List<XeroInvoice> ExistingInvoicesAtXero, List<Bralario.Models.ConnectSkippedRecord> skippedRecords,
            DateTime xeroLockDate, List<XeroContact> contactsToExport, List<XeroCurrency> xeroCurrencies)
        {
            var InvoicesToExport = new List<XeroInvoice>();
            var PracticeInvoicesLessSkippedInvoices = new List<Invoice>();
            //Get a list of skipped invoice Ids
            var skippedIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Invoice).Select(s => s.RecordId).ToList();

            // Skip ids are matched against invoice Id. Reassigning the parameter only rebinds the
            // local variable, so the caller's list is left unchanged.
            SynergyInvoices = SynergyInvoices.Where(i => !skippedIds.Contains(i.Id)).ToList();
            // Invoices with zero stages are removed before conversion. InvoiceStages must be
            // non-null on every invoice for this count to work.
            SynergyInvoices = SynergyInvoices.Where(f => f.InvoiceStages.Count > 0).ToList();

            // Numbers are matched with surrounding spaces trimmed on both sides, and the match is
            // case-sensitive. "INV-7 " matches "INV-7" at Xero and is left out, while "inv-7" does
            // not match. Each candidate scans the whole Xero list, so cost grows as candidates
            // times existing invoices.
            PracticeInvoicesLessSkippedInvoices = SynergyInvoices.Where(f => !ExistingInvoicesAtXero.Any(b => b.Number.Trim() == f.InvoiceNumber.Trim())).ToList();

           


            // Filtering runs after the duplicate check, so it only narrows invoices already known
            // to be new. When FilterInvoices is off, every remaining invoice is exported.
            if (XeroSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                PracticeInvoicesLessSkippedInvoices = FilterInvoices(OrganisationId, XeroSyncSettings.InvoiceSyncSettings.FilteringOptions,
                    PracticeInvoicesLessSkippedInvoices);
            }
            // Conversion is one to one and keeps the filtered order.
            foreach (var invoice in PracticeInvoicesLessSkippedInvoices)
            {
                InvoicesToExport.Add(SynergyInvoiceToXeroInvoice(invoice, XeroSyncSettings));
            }
            // When nothing is left to export, this skips fetching Xero items and loading lookup
            // data.
            if (InvoicesToExport.Count > 0)
            {
                InvoicesToExport = PopulateInvoiceLineItems(OrganisationId, XeroSyncSettings, InvoicesToExport, xeroLockDate, contactsToExport, xeroCurrencies);
            }
            // This is the list returned by PopulateInvoiceLineItems, which is the same list with
            // lines and Errors filled in.
            return InvoicesToExport;
        }

        
        /// <summary>
        /// Mirrors GetInvoicesForExport for credit notes. The same practice invoices are screened,
        /// but skips are read for the CreditNote record type and duplicates are checked against
        /// credit notes already at Xero.
        /// </summary>
        private List<XeroCreditNote> GetCreditsForExport(long OrganisationId, Bralario.Models.SyncSettings XeroSyncSettings, string XeroCountry,
            List<Invoice> SynergyInvoices, List<XeroCreditNote> ExistingCreditNotesAtXero, List<Bralario.Models.ConnectSkippedRecord> skippedRecords,
            List<XeroInvoice> ExistingInvoicesAtXero, List<XeroInvoice> invoicesToExport, DateTime xeroLockDate, 
            List<XeroContact> contactsToExport, List<XeroCurrency> xeroCurrencies)
        {
            var CreditsToExport = new List<XeroCreditNote>();
            var PracticeInvoicesLessSkippedInvoices = new List<Invoice>();
            //Get a list of skipped invoice Ids
            var skippedIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.CreditNote).Select(s => s.RecordId).ToList();

            // Credit notes use their own skip ids. An invoice skipped only as an Invoice record
            // can still be sent as a credit note.
            SynergyInvoices = SynergyInvoices.Where(i => !skippedIds.Contains(i.Id)).ToList();
            SynergyInvoices = SynergyInvoices.Where(f => f.InvoiceStages.Count > 0).ToList();

            // Uses the same trimmed, case-sensitive number match as the invoice path, here against
            // credit note numbers at Xero.
            PracticeInvoicesLessSkippedInvoices =
                SynergyInvoices.Where(f => !ExistingCreditNotesAtXero.Any(b => b.Number.Trim() == f.InvoiceNumber.Trim())).ToList();


            // Applies the same optional filter settings as the invoice path, so both batches are
            // narrowed the same way.
            if (XeroSyncSettings.InvoiceSyncSettings.FilterInvoices)
            {
                PracticeInvoicesLessSkippedInvoices = FilterInvoices(OrganisationId, XeroSyncSettings.InvoiceSyncSettings.FilteringOptions,
                    PracticeInvoicesLessSkippedInvoices);
            }
            foreach (var invoice in PracticeInvoicesLessSkippedInvoices)
            {
#pragma warning disable 612
                CreditsToExport.Add(SynergyInvoiceToXeroCreditNote(invoice, XeroSyncSettings));
#pragma warning restore 612
            }
            // Population is skipped when no credit notes remain.
            if (CreditsToExport.Count > 0)
            {
#pragma warning disable 618
                // Unlike the invoice path, this receives the invoices already at Xero, the
                // invoices about to be exported and the full skipped list. invoicesToExport must
                // therefore already hold the result of GetInvoicesForExport.
                CreditsToExport = PopulateCreditNoteLineItems(OrganisationId, XeroSyncSettings, CreditsToExport, ExistingInvoicesAtXero,
#pragma warning restore 618
                    invoicesToExport, skippedRecords, xeroLockDate, contactsToExport, xeroCurrencies);
            }

            // Returns the populated list, or the empty list when no credit notes remained.
            return CreditsToExport;
        }

        /// <summary>
        /// Changes each invoice in place and returns the same list. Checks never throw; they append
        /// a XeroValidationError. Most messages are added only when an identical message is not
        /// already on that invoice, so several lines with the same fault report once.
        /// </summary>
        private List<XeroInvoice> PopulateInvoiceLineItems(long OrganisationId, Bralario.Models.SyncSettings XeroSyncSettings, List<XeroInvoice> InvoicesToExport, DateTime xeroLockDate, List<XeroContact> contactsToExport, List<XeroCurrency> xeroCurrencies)
        {
            // The lookup lists start empty rather than null. A list that the settings did not ask
            // for still supports Find, which then returns null.
            var disciplines = new List<Discipline>();
            var costCentres = new List<CostCentre>();
            var projects = new List<Bralario.Models.Project>();
            var items = new List<XeroItem>();
            string sValidationMessage = string.Empty;

            // All Xero items are fetched once per call and never added to. Two lines with the same
            // new discipline name therefore each get their own NewItem with that code.
            items = _Xero.FetchAllItems();

            // Disciplines are needed either as the item source or as the account source, so one
            // load serves both switches below. Only active disciplines are loaded.
            if (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId == (long)SynergyStrings.InventoryItemSelectedDiscipline ||
                XeroSyncSettings.InvoiceSyncSettings.AccountSourceId == (long)SynergyStrings.AccountSourceDiscipline)
            {
                disciplines = _db.Disciplines.GetAll(OrganisationId, new FilterCriteria()
                {
                    ActiveId = (int)ActiveFilter.Active,
                }).ToList();
            }
            // Cost centres follow the same rule as disciplines: they load for either switch, and
            // only active ones are loaded.
            if (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId == (long)SynergyStrings.InventoryItemSelectedCostCenter ||
                XeroSyncSettings.InvoiceSyncSettings.AccountSourceId == (long)SynergyStrings.AccountSourceCostCenter)
            {
                costCentres = _db.CostCentres.GetAll(OrganisationId, new FilterCriteria()
                {
                    ActiveId = (int)ActiveFilter.Active,
                }).ToList();
            }
            // Projects are loaded only for the item option, because no account source reads them.
            if (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId == (long)SynergyStrings.InventoryItemSelectedProject)
            {
                projects = _projects.GetProjectsByOrganisation(OrganisationId).ToList();
            }
            foreach (var invoiceItem in InvoicesToExport)
            {
                // Date must have a value here; reading Value on an empty nullable throws
                // InvalidOperationException.
                var lockDate = invoiceItem.Date.Value;

                // Only the date parts are compared, and equality also fails. An invoice dated on
                // the lock day itself gets an error; only a later day passes.
                if (lockDate.Date <= xeroLockDate.Date)
                {
                    // Dates are formatted in the current culture's short format, so the message
                    // text, and with it the duplicate check below, depends on culture.
                    sValidationMessage = "Invoice date " + invoiceItem.Date.Value.ToShortDateString() + " cannot be earlier than the Xero lock date of " + xeroLockDate.ToShortDateString() + ".";

                    // ReSharper disable once AssignNullToNotNullAttribute
                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                    {
                        invoiceItem.Errors.Add(new XeroValidationError()
                        {
                            Message = sValidationMessage
                        });
                    }
                }

                // The currency code must match a fetched Xero currency exactly, case included. A
                // miss records an error, but the invoice still goes through the line checks.
                var currency = xeroCurrencies.Where(x => x.Code == invoiceItem.CurrencyCode).FirstOrDefault();
                if (currency == null)
                {
                    sValidationMessage = "Invoice currency code " + invoiceItem.CurrencyCode + " does not exist in Xero.";

                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                    {
                        invoiceItem.Errors.Add(new XeroValidationError()
                        {
                            Message = sValidationMessage
                        });
                    }
                }
                // The contact is looked up by SynergyContactId among contactsToExport. A contact
                // not in that list gives null and adds no errors.
                var contact = contactsToExport.Where(c => c.SynergyContactId == invoiceItem.Contact.SynergyContactId).FirstOrDefault();
                if (contact != null && contact.Errors.Count > 0)
                {
                    // Contact errors are copied without the duplicate check used elsewhere, so
                    // every invoice for a faulty contact carries all of that contact's errors.
                    invoiceItem.Errors.AddRange(contact.Errors);
                }

                // Description-only lines get no item, account or tax code.
                foreach (var lineItem in invoiceItem.LineItems.Where(a => !a.DescriptionOnly))
                {
                    // --------------------
                    // What is the Item Code
                    // These Checks to see if Item Exists in Xero
                    // --------------------
                    switch (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId)
                    {
                        // A ServiceOptionId that matches no case leaves ItemCode as set by
                        // conversion.
                        case (int)SynergyStrings.InventoryItemSelectedNone:
                            {
                                // With no inventory item source chosen, every line gets this fixed
                                // placeholder code.
                                lineItem.ItemCode = "(None)";
                                break;
                            }
                        case (int)SynergyStrings.InventoryItemSelectedDiscipline:
                            {
                                // Find returns null when the line's discipline is not in the
                                // active list, so a line whose discipline is inactive or unset
                                // records an error. Only active disciplines were loaded.
                                var lineDiscipline = disciplines.Find(a => a.Id == lineItem.DisciplineId);
                                if (lineDiscipline == null)
                                {
                                    AddError(invoiceItem.Errors, "Discipline for stage " + lineItem.StageName + " is not set or is not active.");
                                    break;
                                }
                                // Discipline names become item codes, so their length is checked
                                // before any lookup.
                                var sDisciplineName = lineDiscipline.Name;
                                // Names longer than 30 characters are rejected, and ItemCode is
                                // left unset. A 31-character name gets a NewItem coded "error"
                                // plus a message; a name of exactly 30 characters passes.
                                if (sDisciplineName.Length > 30)
                                {
                                    lineItem.NewItem = new XeroItem
                                    {
                                        Code = "error",
                                        Description = sDisciplineName
                                    };
                                    sValidationMessage = "Discipline name '" + sDisciplineName + "' needs to be 30 characters or less.";

                                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        invoiceItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                                else
                                {
                                    // An existing Xero item whose code equals the name exactly is
                                    // reused. Otherwise the name becomes both code and description
                                    // of a NewItem.
                                    var item = items.Find(s => s.Code == sDisciplineName);
                                    if (item != null)
                                    {
                                        lineItem.ItemCode = item.Code;
                                    }
                                    else
                                    {
                                        lineItem.ItemCode = sDisciplineName;
                                        lineItem.NewItem = new XeroItem
                                        {
                                            Code = sDisciplineName,
                                            Description = sDisciplineName
                                        };
                                    }
                                }
                                break;
                            }
                        case (int)SynergyStrings.InventoryItemSelectedCostCenter:
                            {
                                // As with disciplines, only active cost centres were loaded, so a
                                // line pointing at an inactive cost centre makes Find return null
                                // and records an error.
                                var lineCostCentre = costCentres.Find(a => a.Id == lineItem.CostCentreId);
                                if (lineCostCentre == null)
                                {
                                    AddError(invoiceItem.Errors, "Cost centre for stage " + lineItem.StageName + " is not set or is not active.");
                                    break;
                                }
                                // Cost centre names become item codes, as discipline names do.
                                var sCostCentreName = lineCostCentre.Name;
                                // The 30-character rule matches the discipline case. A longer name
                                // gets the "error" placeholder and a message, and ItemCode is left
                                // unset.
                                if (sCostCentreName.Length > 30)
                                {
                                    lineItem.NewItem = new XeroItem
                                    {
                                        Code = "error",
                                        Description = sCostCentreName
                                    };

                                    sValidationMessage = "Cost centre name '" + sCostCentreName + "' needs to be 30 characters or less.";

                                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        invoiceItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                                else
                                {
                                    // Reuses a Xero item whose code equals the cost centre name
                                    // exactly. Otherwise the name becomes the code and description
                                    // of a NewItem.
                                    var item = items.Find(s => s.Code == sCostCentreName);
                                    if (item != null)
                                    {
                                        lineItem.ItemCode = item.Code;
                                    }
                                    else
                                    {
                                        lineItem.ItemCode = sCostCentreName;
                                        lineItem.NewItem = new XeroItem
                                        {
                                            Code = sCostCentreName,
                                            Description = sCostCentreName
                                        };
                                    }
                                }

                                break;
                            }
                        case (int)SynergyStrings.InventoryItemSelectedProject:
                            {
                                // Projects are loaded for the whole organisation with no activity
                                // filter, but a line whose ProjectId matches none of them still
                                // gives null here and records an error.
                                var project = projects.Find(a => a.Id == lineItem.ProjectId);
                                if (project == null)
                                {
                                    AddError(invoiceItem.Errors, "Project for stage " + lineItem.StageName + " is not set or was not found.");
                                    break;
                                }
                                // For projects the length check is on the number, which becomes
                                // the item code. The project name is used only as the description,
                                // so a long name with a short number passes.
                                if (project.Number.Length > 30)
                                {
                                    lineItem.NewItem = new XeroItem
                                    {
                                        Code = "error",
                                        Description = project.Name
                                    };
                                    sValidationMessage = "Project number '" + project.Number + "' needs to be 30 characters or less.";

                                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        invoiceItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                                else
                                {
                                    // Looks up an existing item by project number. A miss creates
                                    // a NewItem coded by number and described by name, and the
                                    // line gets the number as its code.
                                    var item = items.Find(s => s.Code == project.Number);
                                    if (item != null)
                                    {
                                        lineItem.ItemCode = item.Code;
                                    }
                                    else
                                    {
                                        lineItem.NewItem = new XeroItem
                                        {
                                            Code = project.Number,
                                            Description = project.Name
                                        };
                                        lineItem.ItemCode = project.Number;
                                    }
                                }
                                break;
                            }
                    }

                    // --------------------
                    // What is the Account Code
                    // --------------------
                    switch (XeroSyncSettings.InvoiceSyncSettings.AccountSourceId)
                    {
                        // Every line gets the one account code from the sync settings. An
                        // AccountSourceId that matches no case leaves AccountCode as set by
                        // conversion.
                        case (int)SynergyStrings.AccountSourceFixedId:
                            {
                                lineItem.AccountCode = XeroSyncSettings.InvoiceSyncSettings.AccountCode;
                                break;
                            }
                        case (int)SynergyStrings.AccountSourceDiscipline:
                            {
                                // Disciplines are loaded when the account source is Discipline
                                // even if the item option is not, so this lookup has data. A
                                // discipline that is inactive still gives null here and records an error.
                                var discipline = disciplines.Find(a => a.Id == lineItem.DisciplineId);
                                if (discipline == null)
                                {
                                    AddError(invoiceItem.Errors, "Discipline for stage " + lineItem.StageName + " is not set or is not active.");
                                    break;
                                }

                                //check account code exsits
                                if (string.IsNullOrEmpty(discipline.AccountCode))
                                {
                                    // A null or empty account code records an error without
                                    // setting AccountCode, so the tax mapping below sees the value
                                    // from conversion.
                                    sValidationMessage = string.Format("Discipline \"{0}\" does not have Account code set.", discipline.Name);
                                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        invoiceItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                                else
                                {
                                    // AccountCode is set before the Xero check, so a code Xero
                                    // does not know stays on the line alongside the error. The
                                    // check runs per line, even when many lines share one code.
                                    lineItem.AccountCode = discipline.AccountCode;
                                    //check account code exsits with xero
                                    if (!_Xero.CheckXeroAccountCode(discipline.AccountCode))
                                    {
                                        sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Xero. Please check the account code specified against discipline \"{1}\".", discipline.AccountCode, discipline.Name);
                                        if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                        {
                                            invoiceItem.Errors.Add(new XeroValidationError()
                                            {
                                                Message = sValidationMessage
                                            });
                                        }
                                    }
                                }

                                break;
                            }
                        case (int)SynergyStrings.AccountSourceCostCenter:
                            {
                                // As with the discipline account source, only active cost centres
                                // are in this list, so an inactive one records an error.
                                var costCenter = costCentres.Find(a => a.Id == lineItem.CostCentreId);
                                if (costCenter == null)
                                {
                                    AddError(invoiceItem.Errors, "Cost centre for stage " + lineItem.StageName + " is not set or is not active.");
                                    break;
                                }
                                //check account code exsits
                                if (string.IsNullOrEmpty(costCenter.AccountCode))
                                {
                                    sValidationMessage = string.Format("Cost Centre \"{0}\" does not have Account code set.", costCenter.Name);
                                    if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        invoiceItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                                else
                                {
                                    // Set before the Xero check, as in the discipline branch, so
                                    // an unknown code stays on the line with its error.
                                    lineItem.AccountCode = costCenter.AccountCode;

                                    //check account code exsits with xero
                                    if (!_Xero.CheckXeroAccountCode(costCenter.AccountCode))
                                    {
                                        sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Xero. Please check the account code specified against cost centre \"{1}\".", costCenter.AccountCode, costCenter.Name);
                                        if (!invoiceItem.Errors.Exists(a => a.Message == sValidationMessage))
                                        {
                                            invoiceItem.Errors.Add(new XeroValidationError()
                                            {
                                                Message = sValidationMessage
                                            });
                                        }
                                    }
                                }

                                break;
                            }
                    }

                    // --------------------
                    // What is the tax Code
                    // --------------------

                    var StageTaxRuleId = lineItem.TaxRuleId;

                    // A TaxRuleId of 0 is treated as missing. The line gets an error and
                    // MapTaxCode is not called.
                    if (StageTaxRuleId == 0)
                    {
                        // Strings.TaxRule supplies the localised label at the start of this
                        // message.
                        var validationMessage = Strings.TaxRule + " is missing from stage " + lineItem.StageName;

                        if (!invoiceItem.Errors.Exists(b => b.Message == validationMessage))
                        {
                            invoiceItem.Errors.Add(new XeroValidationError()
                            {
                                Message = validationMessage
                            });
                        }
                    }
                    else
                    {
                        // MapTaxCode receives the rule id as text, the rule code and the account
                        // code resolved above. If the account lookup failed, that code is still
                        // the value from conversion.
                        var taxMappingResult = MapTaxCode(XeroSyncSettings, lineItem.TaxRuleId.ToString(), lineItem.TaxRuleCode, lineItem.AccountCode);

                        // On failure only the mapping's message is recorded, and TaxType stays as
                        // set by conversion.
                        if (!taxMappingResult.Success)
                        {
                            if (!invoiceItem.Errors.Exists(b => b.Message == taxMappingResult.ValidationMessage))
                            {
                                invoiceItem.Errors.Add(new XeroValidationError()
                                {
                                    Message = taxMappingResult.ValidationMessage
                                });
                            }
                        }
                        else
                        {
                            // On success TaxType comes from the mapping, and its TaxCode is stored
                            // as the line's tax description.
                            lineItem.TaxType = taxMappingResult.TaxType;
                            lineItem.TaxTypeDescription = taxMappingResult.TaxCode;
                        }
                    }
                }
            }

            // Returns the same list object that was passed in, now holding codes and errors.
            return InvoicesToExport;
        }
    }
}
