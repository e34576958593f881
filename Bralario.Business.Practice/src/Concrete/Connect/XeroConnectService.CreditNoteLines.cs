/*
 * Validates credit notes before they are exported to Xero and fills in their line-item fields,
 * with two helpers: one builds a tracking category entry and one turns an invoice payment into a
 * Xero payment. PopulateCreditNoteLineItems loads its reference data once per call. That is the
 * Xero item list, plus active disciplines, active cost centres or all projects, each loaded only
 * when the invoice sync settings use it. It then checks each credit note in turn: lock date,
 * currency, contact errors and parent invoice. After that it works through every non-description
 * line for item code, account code and tax mapping. Problems are added to the note's Errors list
 * rather than stopping the run, and the caller's list of notes is changed in place.
 */
using Newtonsoft.Json;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.Xero_Net;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Models;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        #region Private Methods
        /// <summary>
        /// Returns null when the category is set to TrackingCategoryNone or when categoryId matches
        /// no Xero category. Otherwise the switch picks one of five ids, which is matched as text
        /// against the Value of category.Options. The Key of that entry is a Xero option id, and
        /// the method returns that option's Name. For example, with the project-manager setting and
        /// projectManagerId 42, the entry whose Value is "42" gives a Key, and the Xero option with
        /// that Id supplies the Name.
        /// </summary>
        private XeroItemTrackingCategory GetTrackingDetails(string categoryId, TrackingCategoryRow category, List<XeroTrackingCategory> xeroTrackingCategories, long projectManagerId, long stageManagerId, long accountManagerId, long disciplineId, long costCentreId)
        {
            // Stays null unless both the setting check and the category lookup succeed, so callers
            // must handle a null result.
            XeroItemTrackingCategory XeroItemTrackingCategory = null;
            if (category.SynergyTrackingOptionId != (int)SynergyStrings.TrackingCategoryNone)
            {
                // Matches on the text form of Id, so categoryId must be written exactly as
                // Id.ToString() produces it.
                XeroTrackingCategory XeroTrackingCategory = xeroTrackingCategories.Where(t => t.Id.ToString() == categoryId).FirstOrDefault();
                if (XeroTrackingCategory != null)
                {
                    XeroItemTrackingCategory = new XeroItemTrackingCategory();
                    // The Guid constructor throws FormatException if categoryId does not parse,
                    // but it is reached only after the string match above succeeds.
                    XeroItemTrackingCategory.Id = new Guid(categoryId);
                    XeroItemTrackingCategory.Name = XeroTrackingCategory.Name;

                    // Stays empty for any tracking option the switch does not list. The option
                    // lookup below then looks for an Id whose text is empty.
                    string optionId = string.Empty;
                    // Chooses which Synergy id the category tracks. Each case compares that id,
                    // converted to a string, with the option Values.
                    switch (category.SynergyTrackingOptionId)
                    {
                        case (int)SynergyStrings.TrackingCategoryProjectManager:
                            optionId = category.Options.Where(o => o.Value == projectManagerId.ToString()).FirstOrDefault().Key;
                            break;
                        case (int)SynergyStrings.TrackingCategoryStageManager:
                            optionId = category.Options.Where(o => o.Value == stageManagerId.ToString()).FirstOrDefault().Key;
                            break;
                        case (int)SynergyStrings.TrackingCategoryContactAccountManager:
                            optionId = category.Options.Where(o => o.Value == accountManagerId.ToString()).FirstOrDefault().Key;
                            break;
                        case (int)SynergyStrings.TrackingCategoryDiscipline:
                            optionId = category.Options.Where(o => o.Value == disciplineId.ToString()).FirstOrDefault().Key;
                            break;
                        case (int)SynergyStrings.TrackingCategoryCostCenter:
                            optionId = category.Options.Where(o => o.Value == costCentreId.ToString()).FirstOrDefault().Key;
                            break;
                        default:
                            break;
                    }

                    // Turns the Synergy-side option key into the Xero option's display name, which
                    // is what the tracking entry carries.
                    XeroTrackingCategoryOption xeroTrackingCategoryOption = XeroTrackingCategory.Options.Where(o => o.Id.ToString() == optionId).FirstOrDefault();
                    if (xeroTrackingCategoryOption != null)
                    {
                        XeroItemTrackingCategory.Option = xeroTrackingCategoryOption.Name;
                    }
                    else
                    {
                        // When no Xero option matches, an empty name is set, so the category entry
                        // is still returned rather than null.
                        XeroItemTrackingCategory.Option = "";
                    }
                }
            }
            return XeroItemTrackingCategory;
        }
        /// <summary>
        /// Runs all export checks for the credit notes and fills in ItemCode, NewItem, AccountCode,
        /// TaxType and TaxTypeDescription on their lines. invoicesToExport and skippedRecords come
        /// from the invoice stage of the same run, and ExistingInvoicesAtXero is the caller's
        /// already-fetched Xero invoice list. Errors are collected on each note, not thrown.
        /// </summary>
        private List<XeroCreditNote> PopulateCreditNoteLineItems(long OrganisationId, SyncSettings XeroSyncSettings, List<XeroCreditNote> CreditNotesToExport , List<XeroInvoice> ExistingInvoicesAtXero ,
            List<XeroInvoice> invoicesToExport, List<ConnectSkippedRecord> skippedRecords, DateTime xeroLockDate,List<XeroContact> contactsToExport, List<XeroCurrency> xeroCurrencies)
        {
            // These start as empty lists so that, when a setting does not load them, each Find
            // below returns null and the line gets an error instead of a null reference.
            List<Discipline> disciplines = new List<Discipline>();
            List<CostCentre> costCentres = new List<CostCentre>();
            List<XeroItem> xeroItems = new List<XeroItem>();
            List<Project> allProjects = new List<Project>();
            string sValidationMessage = string.Empty;

            // Fetched once and reused for the item-code lookup on every line of every note.
            xeroItems = _Xero.FetchAllItems();

            // Disciplines are needed if they drive either the item code or the account code. Only
            // active ones are loaded, so a line whose discipline is inactive takes the not-found
            // error path.
            if (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)SynergyStrings.InventoryItemSelectedDiscipline || XeroSyncSettings.InvoiceSyncSettings.AccountSourceId == (int)SynergyStrings.AccountSourceDiscipline)
            {
                disciplines = _db.Disciplines.GetAll(OrganisationId, new FilterCriteria() { ActiveId = (int)ActiveFilter.Active }).ToList();
            }
            // Loaded under the same rule as disciplines: if cost centres drive either the item
            // code or the account code, only active ones are loaded.
            if (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)SynergyStrings.InventoryItemSelectedCostCenter || XeroSyncSettings.InvoiceSyncSettings.AccountSourceId == (int)SynergyStrings.AccountSourceCostCenter)
            {
                costCentres = _db.CostCentres.GetAll(OrganisationId, new FilterCriteria() { ActiveId = (int)ActiveFilter.Active }).ToList();
            }
            // Projects serve only the item code. All of the organisation's projects are loaded,
            // with no active filter.
            if (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)SynergyStrings.InventoryItemSelectedProject)
            {
                allProjects = _projects.GetProjectsByOrganisation(OrganisationId).ToList();
            }


            #region get date ranges for existing credit notes to validate the lock date
            // The range is built from parent invoice dates, not credit note dates, because it is
            // used to look up those parent invoices in Xero.
            DateTime? creditNoteMinDate = null;
            DateTime? creditNoteMaxDate = null;
            if (CreditNotesToExport.Count > 0)
            {
                // .Date drops the time part so the range covers whole days.
                creditNoteMinDate = CreditNotesToExport.Min(p => p.SynergyParentInvoiceDate.Date);
                creditNoteMaxDate = CreditNotesToExport.Max(p => p.SynergyParentInvoiceDate.Date);
            }
            #endregion

            // Defaults to the invoices the caller already fetched. This is replaced, not merged,
            // when a wider fetch is needed.
            List<XeroInvoice> xeroInvoices = ExistingInvoicesAtXero;
            //here we see whether the minimum credit note date is before the sync from date. If it is, 
            //we need to lookup additional invoices dates in Xero because they could be exported previously
            if (creditNoteMinDate.HasValue)
            {
                // Parents dated before ExportFromDate may not be in the preloaded list. For
                // example, if ExportFromDate is day 10 and parent dates fall on days 5 and 12, the
                // list becomes a fresh fetch covering days 5 to 12.
                if (creditNoteMinDate.Value.Date < XeroSyncSettings.ExportFromDate.Date)
                {
                    //we need to lookup additional invoices in Xero
                    xeroInvoices = _Xero.FetchInvoicesFromDateRange(creditNoteMinDate.Value, creditNoteMaxDate.Value);
                }
            }

            // Every check below appends to this note's Errors. A note with errors is still
            // returned, and its lines are still processed.
            foreach (var creditNoteItem in CreditNotesToExport)
            {
                //Check whether the date exceeds the Xero lock date
                if (creditNoteItem.Date.Value.Date <= xeroLockDate.Date)
                {
                    // A date on the lock date itself also fails, because the comparison is <=.
                    // Date must have a value here, since .Value is read without a check.
                    sValidationMessage = "Credit note date " + creditNoteItem.Date.Value.ToShortDateString() + " cannot be earlier than the Xero lock date of " + xeroLockDate.ToShortDateString() + ".";
                    // The message text serves as the key that stops one note from getting the same
                    // error twice. The same pattern repeats for the inline checks below.
                    if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                    {
                        creditNoteItem.Errors.Add(new XeroValidationError()
                        {
                            Message = sValidationMessage
                        });
                    }
                }

                // Requires an exact Code match against the currencies enabled in Xero. The string
                // comparison is case-sensitive.
                if (xeroCurrencies.Where(currency => currency.Code == creditNoteItem.CurrencyCode).FirstOrDefault() == null)
                {
                    sValidationMessage = "Credit note currency code " + creditNoteItem.CurrencyCode + " does not exist in Xero.";
                    if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                    {
                        creditNoteItem.Errors.Add(new XeroValidationError()
                        {
                            Message = sValidationMessage
                        });
                    }
                }

                // The note inherits its contact's errors, so it is held back whenever the contact
                // cannot export. AddRange copies them without the message check used elsewhere.
                // Contact must not be null.
                XeroContact xeroContact = contactsToExport.Where(c => c.SynergyContactId == creditNoteItem.Contact.SynergyContactId).FirstOrDefault();
                if (xeroContact != null)
                {
                    if (xeroContact.Errors.Count > 0)
                    {
                        creditNoteItem.Errors.AddRange(xeroContact.Errors);
                    }
                }
                
                #region validate parent invoice
                // If the parent invoice is going out in this batch, no further parent check is
                // made.
                if (invoicesToExport.Where(i => i.SynergyInvoiceId == creditNoteItem.SynergyParentInvoiceId).FirstOrDefault() == null)
                {
                    //not found to export, lets find it in the errors
                    if (skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Invoice).Select(s => s.RecordId).ToList().Contains(creditNoteItem.SynergyParentInvoiceId))
                    {
                        //found to be skipped
                        sValidationMessage = "Credit note #" + creditNoteItem.Number + " cannot be processed because Synergy invoice #" + creditNoteItem.SynergyParentInvoiceNumber + " is skipped.";
                        // The parent was skipped earlier in this run, so the credit note cannot be
                        // linked to it.
                        if (!creditNoteItem.Errors.Exists(b => b.Message == sValidationMessage))
                        {
                            creditNoteItem.Errors.Add(new XeroValidationError()
                            {
                                Message = sValidationMessage
                            });
                        }
                    }
                    else
                    {
                        // Otherwise the parent must already be in Xero, matched on number and on
                        // exact DateTime equality with the parent invoice date, time part
                        // included.
                        if (xeroInvoices.Where(x => x.Number == creditNoteItem.SynergyParentInvoiceNumber && x.Date == creditNoteItem.SynergyParentInvoiceDate).FirstOrDefault() == null)
                        {
                            sValidationMessage = "Credit note #" + creditNoteItem.Number + " cannot be processed, invoice #" + creditNoteItem.SynergyParentInvoiceNumber + " not found in Xero.";
                            if (!creditNoteItem.Errors.Exists(b => b.Message == sValidationMessage))
                            {
                                creditNoteItem.Errors.Add(new XeroValidationError()
                                {
                                    Message = sValidationMessage
                                });
                            }

                        }
                    }

                }
                #endregion

                //validate credit note line items fo Xero Sync settings
                foreach (XeroLineItem lineItem in creditNoteItem.LineItems.Where(a => !a.DescriptionOnly))
                {
                    //now here we verify the item code settings
                    switch (XeroSyncSettings.InvoiceSyncSettings.ServiceOptionId)
                    {
                        // With no inventory item selected, every line gets the literal code
                        // "(None)".
                        case (int)SynergyStrings.InventoryItemSelectedNone:
                            lineItem.ItemCode = "(None)";
                            break;
                        case (int)SynergyStrings.InventoryItemSelectedDiscipline:
                            // Find returns null if a line's discipline is not among the active
                            // disciplines, and an error is then added for the line. The cost centre
                            // lookup and the project lookup below behave the same way.
                            Discipline lineItemDiscipline = disciplines.Find(a => a.Id == lineItem.DisciplineId);
                            if (lineItemDiscipline == null)
                            {
                                AddError(creditNoteItem.Errors, "Discipline for stage " + lineItem.StageName + " is inactive or does not exist.");
                                break;
                            }
                            // The discipline name itself becomes the Xero item code.
                            string sDisciplineName = lineItemDiscipline.Name;

                            // Names longer than 30 characters get a NewItem with code "error" and
                            // an error on the note, and ItemCode is left as it was. A 31-character
                            // name fails, while one of exactly 30 passes.
                            if (sDisciplineName.Length > 30)
                            {
                                //if the name is greater than 30, an item cannot be created in xero using this name
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = "error",
                                    Description = sDisciplineName
                                };
                                 sValidationMessage = "Discipline name '" + sDisciplineName + "' needs to be 30 characters or less.";
                                if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    creditNoteItem.Errors.Add(new XeroValidationError()
                                    {
                                        Message = sValidationMessage
                                    });
                                }
                            }
                            else
                            {
                                // Matches an existing Xero item by Code only, compared exactly
                                // with the name.
                                XeroItem xeroItem = xeroItems.Find(item => item.Code == sDisciplineName);
                                if (xeroItem != null)
                                {
                                    lineItem.ItemCode = xeroItem.Code;
                                }
                                else
                                {
                                    //no items found by this name, it will be created
                                    lineItem.ItemCode = sDisciplineName;
                                    // A non-null NewItem marks an item that does not exist in Xero
                                    // yet. ItemCode is already set to the code it will have.
                                    lineItem.NewItem = new XeroItem()
                                    {
                                        Code = sDisciplineName,
                                        Description = sDisciplineName
                                    };
                                }
                            }
                            break;
                        case (int)SynergyStrings.InventoryItemSelectedCostCenter:
                            // Works the same way as the discipline case, using the line's
                            // CostCentreId and the active cost centres loaded above.
                            CostCentre lineItemCostCentre = costCentres.Find(a => a.Id == lineItem.CostCentreId);
                            if (lineItemCostCentre == null)
                            {
                                AddError(creditNoteItem.Errors, "Cost centre for stage " + lineItem.StageName + " is inactive or does not exist.");
                                break;
                            }
                            string sCostCentreName = lineItemCostCentre.Name;


                            // The same 30-character limit applies to cost centre names, since the
                            // name becomes the item code.
                            if (sCostCentreName.Length > 30)
                            {
                                //if the name is greater than 30, an item cannot be created in xero using this name
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = "error",
                                    Description = sCostCentreName
                                };
                               sValidationMessage = "Cost centre name '" + sCostCentreName + "' needs to be 30 characters or less.";
                                if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    creditNoteItem.Errors.Add(new XeroValidationError()
                                    {
                                        Message = sValidationMessage
                                    });
                                }

                            }
                            else
                            {
                                XeroItem xeroItem = xeroItems.Find(item => item.Code == sCostCentreName);
                                if (xeroItem != null)
                                {
                                    lineItem.ItemCode = xeroItem.Code;
                                }
                                else
                                {
                                    //no items found by this name, it will be created
                                    lineItem.ItemCode = sCostCentreName;
                                    lineItem.NewItem = new XeroItem()
                                    {
                                        Code = sCostCentreName,
                                        Description = sCostCentreName
                                    };
                                }
                            }
                            break;

                        case (int)SynergyStrings.InventoryItemSelectedProject:
                            // The project Number becomes the item code, and the project Name is
                            // only the item description.
                            Project project = allProjects.Find(a => a.Id == lineItem.ProjectId);
                            if (project == null)
                            {
                                AddError(creditNoteItem.Errors, "Project for stage " + lineItem.StageName + " is not set or was not found.");
                                break;
                            }
                            // The limit is checked against Number, not Name, because Number is
                            // what becomes the code.
                            if (project.Number.Length > 30)
                            {
                                //if the name is greater than 30, an item cannot be created in xero using this name
                                lineItem.NewItem = new XeroItem()
                                {
                                    Code = "error",
                                    Description = project.Name
                                };

                                
                                if (project.Number.Length > 30)
                                {
                                    sValidationMessage = "Project number '" + project.Number + "' needs to be 30 characters or less.";
                                    
                                }
                                if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    creditNoteItem.Errors.Add(new XeroValidationError()
                                    {
                                        Message = sValidationMessage
                                    });
                                }
                            }
                            else
                            {
                                // Looks up an existing item whose Code equals the project number.
                                XeroItem xeroItem = xeroItems.Find(item => item.Code == project.Number);
                                if (xeroItem != null)
                                {
                                    lineItem.ItemCode = xeroItem.Code;
                                }
                                else
                                {
                                    //no items found by this name, it will be created
                                    lineItem.NewItem = new XeroItem()
                                    {
                                        Code = project.Number,
                                        Description = project.Name
                                    };
                                    // ItemCode is set to the number the new item will be created
                                    // with.
                                    lineItem.ItemCode = project.Number;
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    //And Here we check the account code settings
                    switch (XeroSyncSettings.InvoiceSyncSettings.AccountSourceId)
                    {
                        // Every line gets the single account code from the sync settings.
                        case (int)SynergyStrings.AccountSourceFixedId:
                            lineItem.AccountCode = XeroSyncSettings.InvoiceSyncSettings.AccountCode;
                            break;
                        case (int)SynergyStrings.AccountSourceDiscipline:
                            // Looked up again, independently of the item-code step, because the
                            // account source and the item setting are chosen separately and either
                            // may use disciplines.
                            Discipline lineDiscipline = disciplines.Find(a => a.Id == lineItem.DisciplineId);
                            if (lineDiscipline == null)
                            {
                                AddError(creditNoteItem.Errors, "Discipline for stage " + lineItem.StageName + " is inactive or does not exist.");
                                break;
                            }
                            if (string.IsNullOrEmpty(lineDiscipline.AccountCode))
                            {
                                // A discipline with no account code gets an error, and the line's
                                // AccountCode is left unchanged.
                                sValidationMessage = string.Format("Discipline \"{0}\" does not have Account code set.", lineDiscipline.Name);
                                if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    creditNoteItem.Errors.Add(new XeroValidationError()
                                    {
                                        Message = sValidationMessage
                                    });
                                }
                            }
                            else
                            {
                                // AccountCode is assigned before the existence check, so the line
                                // keeps it even when the check then adds an error.
                                // CheckXeroAccountCode is called once per line.
                                lineItem.AccountCode = lineDiscipline.AccountCode;
                                if (!_Xero.CheckXeroAccountCode(lineDiscipline.AccountCode))
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Xero. Please check the account code specified against discipline \"{1}\".", lineDiscipline.AccountCode, lineDiscipline.Name);
                                    if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        creditNoteItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                            }
                            break;
                        case (int)SynergyStrings.AccountSourceCostCenter:
                            // Mirrors the discipline account case, using the line's CostCentreId.
                            CostCentre lineCostCentre = costCentres.Find(a => a.Id == lineItem.CostCentreId);
                            if (lineCostCentre == null)
                            {
                                AddError(creditNoteItem.Errors, "Cost centre for stage " + lineItem.StageName + " is inactive or does not exist.");
                                break;
                            }
                            if (string.IsNullOrEmpty(lineCostCentre.AccountCode))
                            {
                                sValidationMessage = string.Format("Cost Centre \"{0}\" does not have Account code set.", lineCostCentre.Name);
                                if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                {
                                    creditNoteItem.Errors.Add(new XeroValidationError()
                                    {
                                        Message = sValidationMessage
                                    });
                                }
                            }
                            else
                            {
                                // As with disciplines, the code is assigned first and then checked
                                // against Xero.
                                lineItem.AccountCode = lineCostCentre.AccountCode;
                                if (!_Xero.CheckXeroAccountCode(lineCostCentre.AccountCode))
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Xero. Please check the account code specified against cost centre \"{1}\".", lineCostCentre.AccountCode, lineCostCentre.Name);
                                    if (!creditNoteItem.Errors.Exists(a => a.Message == sValidationMessage))
                                    {
                                        creditNoteItem.Errors.Add(new XeroValidationError()
                                        {
                                            Message = sValidationMessage
                                        });
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }


                    //Now we check the tax rule id for the line item
                    if (lineItem.TaxRuleId == 0)
                    {
                        // A TaxRuleId of 0 means the stage has no tax rule. The label comes from
                        // the localized Strings resource.
                        string validationMessage = Strings.TaxRule + " is missing from stage " + lineItem.StageName;
                        if (!creditNoteItem.Errors.Exists(b => b.Message == validationMessage))
                        {
                            creditNoteItem.Errors.Add(new XeroValidationError()
                            {
                                Message = validationMessage
                            });
                        }
                    }
                    else
                    {
                        //we map the tax code for the line item based on the tax rule id and the tax code
                        XeroTaxMappingResult taxMappingResult = MapTaxCode(XeroSyncSettings, lineItem.TaxRuleId.ToString(), lineItem.TaxRuleCode, lineItem.AccountCode);
                        // MapTaxCode is given the AccountCode set just above, so the account step
                        // has to run before this one. On failure, its ValidationMessage is added
                        // once, using the same message check.
                        if (!taxMappingResult.Success)
                        {
                            if (!creditNoteItem.Errors.Exists(b => b.Message == taxMappingResult.ValidationMessage))
                            {
                                creditNoteItem.Errors.Add(new XeroValidationError()
                                {
                                    Message = taxMappingResult.ValidationMessage
                                });
                            }
                        }
                        else
                        {
                            // On success, both the Xero tax type and its tax code description are
                            // stored on the line.
                            lineItem.TaxType = taxMappingResult.TaxType;
                            lineItem.TaxTypeDescription = taxMappingResult.TaxCode;
                        }
                    }
                }
            }

            // Returns the same list reference that was passed in, with its notes and lines changed
            // in place.
            return CreditNotesToExport;

        }
        #endregion Private Methods

        /// <summary>
        /// Builds a Xero payment from a Synergy invoice payment. When no Xero invoice id is given,
        /// the invoice Id stays Guid.Empty.
        /// </summary>
        private XeroPayment SynergyInvoicePaymentToXeroPayment(InvoicePayment InvoicePayment , Guid XeroInvoiceId = default(Guid))
        {
            // InvoicePayment.Invoice, its Contact and Project, and PaymentType must all be
            // non-null, because their members are read directly.
            XeroPayment xeroPayment = new XeroPayment()
            {
                Invoice = new XeroInvoice()
                {
                    Id = XeroInvoiceId,
                    Date = InvoicePayment.Invoice.Date,
                    Number = InvoicePayment.Invoice.InvoiceNumber,
                    Contact = new XeroContact()
                    {
                        Name = InvoicePayment.Invoice.Contact.Name,
                        FirstName = InvoicePayment.Invoice.Contact.FirstName,
                        LastName = InvoicePayment.Invoice.Contact.LastName
                    }
                },
                SynergyInvoiceId = InvoicePayment.InvoiceId,
                SynergyPaymentTypeId = InvoicePayment.PaymentTypeId,
                SynergyPaymentTypeName = InvoicePayment.PaymentType.Description,
                SynergyPaymentId = InvoicePayment.Id,
                SynergyProjectId = InvoicePayment.Invoice.Project.Id,
                Reference = InvoicePayment.Note + " - " + InvoicePayment.PaymentType.Description,
                Date = InvoicePayment.Date,
                Amount = InvoicePayment.AmountIncTax,
                Source = InvoicePayment.Source,
                SourceReference = InvoicePayment.SourceReference,
                SourceAmountIncTax = InvoicePayment.SourceAmountIncTax
            };
            return xeroPayment;
        }
    }
}
