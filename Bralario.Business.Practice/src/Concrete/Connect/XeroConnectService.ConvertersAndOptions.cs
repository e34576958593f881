/*
 * Converts the application's contacts, invoices, invoice stages and credit invoices into the
 * Xero-side models (XeroContact, XeroInvoice, XeroCreditNote, XeroLineItem) that the rest of this
 * partial service sends on, and exposes read-only lookups for the sync settings screens. An
 * invoice or credit note conversion first decides whether the document is in a foreign currency,
 * then builds the header, maps each InvoiceStage to one line item, and may prepend a
 * description-only line built from the invoice text. Amounts are stored in base currency and pass
 * through ForeignCurrencyConverter.BaseToForeign at the invoice exchange rate only when the
 * document is foreign. Tracking categories on line items come from the mappings in SyncSettings
 * and a fresh fetch of Xero's categories. The public methods hand straight through to the _Xero
 * client or the _db repositories, apart from the staff, discipline and cost centre lookups, which
 * project records into Value/Text ListItems.
 */
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.Office.Concrete;
using Bralario.Data.Xero_Net.Abstract;
using Bralario.Data.Xero_Net.Concrete;
using Bralario.Data.Xero_Net.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure.Utilities;
using Bralario.Models;
using Bralario.Models.Connect;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        #region Private methods

        /// <summary>
        /// Builds the Xero contact used for invoices and credit notes, tagging it with the invoice
        /// id (0 when the caller passes none). It differs from the bill and staff converters only
        /// in which source id is recorded and in using CardId as the contact number.
        /// </summary>
        private XeroContact SynergyContactToXeroContact(Contact Contact, long SynergyInvoiceId = 0)
        {
            // Name is cut to 500 characters and first and last names to 255 with every colon
            // removed. A null name becomes an empty string rather than staying null. Email is
            // truncated without the null check the names get. Exactly four phone entries are
            // always sent, one per phone type, whether or not a number is filled in.
            return new XeroContact
            {
                SynergyInvoiceId = SynergyInvoiceId,
                SynergyContactId = Contact.Id,
                SynergyContactName = Contact.Name,
                Name = Contact.Name == null ? "" : Contact.Name.TruncateAndTrim(500),
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName.TruncateAndTrim(255).Replace(":", ""),
                LastName = Contact.LastName == null ? "" : Contact.LastName.TruncateAndTrim(255).Replace(":", ""),
                EmailAddress = Contact.Email.TruncateAndTrim(500),
                ContactNumber = Contact.CardId,
                TaxNumber = Contact.ABN,
                Phones = new List<XeroPhone>
                {
                    new XeroPhone{ PhoneType= XeroPhoneType.Default, PhoneNumber = Contact.Phones.Phone},
                    new XeroPhone{ PhoneType= XeroPhoneType.Mobile, PhoneNumber = Contact.Phones.Mobile},
                    new XeroPhone{ PhoneType= XeroPhoneType.Fax, PhoneNumber = Contact.Phones.Phone2},
                    new XeroPhone{ PhoneType= XeroPhoneType.DirectDial, PhoneNumber = Contact.Phones.Phone3},
                },

                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Addresses = new List<XeroAddress> {
                    new XeroAddress {
                        AddressType = XeroAddressType.Street,
                        AddressLine1 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address1,
                        AddressLine2 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2,
                        AddressLine3 = "",
                        AddressLine4 = "",
                        City = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                        Region = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                        Country = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
                        PostalCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode
                    },
                    new XeroAddress {
                        AddressType = XeroAddressType.PostOfficeBox,
                        AddressLine1 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address1,
                        AddressLine2 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2,
                        AddressLine3 = "",
                        AddressLine4 = "",
                        City = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                        Region = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                        Country = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                        PostalCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode
                    },
                }
            };
        }

        /// <summary>
        /// Same mapping as the invoice contact converter, but the contact is tagged with the bill
        /// id instead of an invoice id, defaulting to 0. CardId is again the contact number.
        /// </summary>
        private XeroContact SynergyBillContactToXeroContact(Contact Contact, long synergyBillId = 0)
        {
            return new XeroContact
            {
                SynergyBillId = synergyBillId,
                SynergyContactId = Contact.Id,
                SynergyContactName = Contact.Name,
                Name = Contact.Name == null ? "" : Contact.Name.TruncateAndTrim(500),
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName.TruncateAndTrim(255).Replace(":", ""),
                LastName = Contact.LastName == null ? "" : Contact.LastName.TruncateAndTrim(255).Replace(":", ""),
                EmailAddress = Contact.Email.TruncateAndTrim(500),
                ContactNumber = Contact.CardId,
                TaxNumber = Contact.ABN,
                Phones = new List<XeroPhone>
                {
                    new XeroPhone{ PhoneType= XeroPhoneType.Default, PhoneNumber = Contact.Phones.Phone},
                    new XeroPhone{ PhoneType= XeroPhoneType.Mobile, PhoneNumber = Contact.Phones.Mobile},
                    new XeroPhone{ PhoneType= XeroPhoneType.Fax, PhoneNumber = Contact.Phones.Phone2},
                    new XeroPhone{ PhoneType= XeroPhoneType.DirectDial, PhoneNumber = Contact.Phones.Phone3},
                },

                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Addresses = new List<XeroAddress> {
                    new XeroAddress {
                        // Street address from AddressHome and PO box from AddressPostal, with
                        // empty strings throughout when the source address is null.
                        AddressType = XeroAddressType.Street,
                        AddressLine1 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address1,
                        AddressLine2 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2,
                        AddressLine3 = "",
                        AddressLine4 = "",
                        City = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                        Region = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                        Country = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
                        PostalCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode
                    },
                    new XeroAddress {
                        AddressType = XeroAddressType.PostOfficeBox,
                        AddressLine1 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address1,
                        AddressLine2 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2,
                        AddressLine3 = "",
                        AddressLine4 = "",
                        City = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                        Region = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                        Country = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                        PostalCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode
                    },
                }
            };
        }

        /// <summary>
        /// Maps a staff member for expense sync: tags the contact with the expense id (default 0)
        /// and uses StaffId rather than CardId as the Xero contact number. All other fields follow
        /// the invoice contact converter.
        /// </summary>
        private XeroContact SynergyStaffToXeroContact(Contact Contact, long synergyExpenseId = 0)
        {
            return new XeroContact
            {
                SynergyExpenseId = synergyExpenseId,
                SynergyContactId = Contact.Id,
                SynergyContactName = Contact.Name,
                Name = Contact.Name == null ? "" : Contact.Name.TruncateAndTrim(500),
                FirstName = Contact.FirstName == null ? "" : Contact.FirstName.TruncateAndTrim(255).Replace(":", ""),
                LastName = Contact.LastName == null ? "" : Contact.LastName.TruncateAndTrim(255).Replace(":", ""),
                EmailAddress = Contact.Email.TruncateAndTrim(500),
                ContactNumber = Contact.StaffId,
                TaxNumber = Contact.ABN,
                Phones = new List<XeroPhone>
                {
                    new XeroPhone{ PhoneType= XeroPhoneType.Default, PhoneNumber = Contact.Phones.Phone},
                    new XeroPhone{ PhoneType= XeroPhoneType.Mobile, PhoneNumber = Contact.Phones.Mobile},
                    new XeroPhone{ PhoneType= XeroPhoneType.Fax, PhoneNumber = Contact.Phones.Phone2},
                    new XeroPhone{ PhoneType= XeroPhoneType.DirectDial, PhoneNumber = Contact.Phones.Phone3},
                },
                
                SynergyContactTypeId = (int)Contact.ContactTypeId,
                Addresses = new List<XeroAddress> {
                    new XeroAddress {
                        // Street address from AddressHome and PO box from AddressPostal, with
                        // empty strings throughout when the source address is null.
                        AddressType = XeroAddressType.Street,
                        AddressLine1 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address1,
                        AddressLine2 = Contact.AddressHome == null ? "" : Contact.AddressHome.Address2,
                        AddressLine3 = "",
                        AddressLine4 = "",
                        City = Contact.AddressHome == null ? "" : Contact.AddressHome.Town,
                        Region = Contact.AddressHome == null ? "" : Contact.AddressHome.State,
                        Country = Contact.AddressHome == null ? "" : Contact.AddressHome.Country,
                        PostalCode = Contact.AddressHome == null ? "" : Contact.AddressHome.ZipCode
                    },
                    new XeroAddress {
                        AddressType = XeroAddressType.PostOfficeBox,
                        AddressLine1 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address1,
                        AddressLine2 = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Address2,
                        AddressLine3 = "",
                        AddressLine4 = "",
                        City = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Town,
                        Region = Contact.AddressPostal == null ? "" : Contact.AddressPostal.State,
                        Country = Contact.AddressPostal == null ? "" : Contact.AddressPostal.Country,
                        PostalCode = Contact.AddressPostal == null ? "" : Contact.AddressPostal.ZipCode
                    },
                }
            };
        }

        /// <summary>
        /// Produces a draft accounts-receivable Xero invoice from an application invoice.
        /// Invoice.Project, Invoice.Currency and Invoice.Contact are all dereferenced, so they must
        /// be loaded before calling. Header totals, line amounts and the currency fields are all
        /// driven by the single foreign-currency decision made at the top.
        /// </summary>
        private XeroInvoice SynergyInvoiceToXeroInvoice(Invoice Invoice, SyncSettings syncSettings)
        {
            // The organisation's default currency supplies CurrencyCode whenever the invoice is
            // not foreign.
            Currency BaseCurrency = _db.Currency.Default(Invoice.OrganisationId);
            // The decision uses the organisation, the invoice currency and the project together,
            // so an invoice can be treated as base currency even when it carries a CurrencyId.
            var isForeignCurrency = IsForeignCurrency(Invoice.OrganisationId, Invoice.CurrencyId, Invoice.ProjectId);

            // An empty invoice number is sent as null, not as an empty string. Totals are
            // converted only for foreign invoices, and CurrencyRate is fixed at 1 otherwise.
            // ForeignTotalIncTax is always converted at the invoice rate, and BaseTotalIncTax
            // always keeps the stored value, so both figures are available either way. The contact
            // is built without an invoice id, so its SynergyInvoiceId is 0.
            var oXeroInvoice = new XeroInvoice
            {
                SynergyInvoiceId = Invoice.Id,
                Number = String.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber,
                Date = (Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date),
                DueDate = Invoice.DueDate,
                Type = XeroInvoiceType.AccountsReceivable,
                Status = XeroInvoiceStatus.Draft,
                Contact = SynergyContactToXeroContact(Invoice.Contact),
                ProjectName = Invoice.Project.Name,
                ProjectNumber = Invoice.Project.Number,
                SynergyProjectId = Invoice.Project.Id,
                Title = "unkown",
                Total = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(Invoice.TotalIncTax, Invoice.ExchangeRate) : Invoice.TotalIncTax,
                TotalTax = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(Invoice.TotalTax, Invoice.ExchangeRate) : Invoice.TotalTax,
                LineAmountTypes = XeroLineAmountType.Exclusive,
                CurrencyCode = isForeignCurrency ? Invoice.Currency.Code : BaseCurrency.Code,
                CurrencyRate = isForeignCurrency ? Invoice.ExchangeRate : 1,
                IsForeignCurrency = isForeignCurrency,
                ForeignTotalIncTax = ForeignCurrencyConverter.BaseToForeign(Invoice.TotalIncTax, Invoice.ExchangeRate),
                BaseTotalIncTax = Invoice.TotalIncTax,
                ForeignCurrencySymbol = Invoice.Currency.Symbol,
                ForeignCurrencyCode = Invoice.Currency.Code
            };

            // One line item per stage, in stage order, each converted at the invoice-level
            // exchange rate. Because ToList materialises a list, the optional text line below can
            // be inserted into it.
            oXeroInvoice.LineItems = Invoice.InvoiceStages.Select(stage => SynergyInvoiceStageToXeroLineItem(stage, oXeroInvoice, syncSettings, Invoice.ExchangeRate)).ToList();

            // The invoice text becomes an extra line only when the setting asks for it and the
            // text is non-empty. A null or empty text adds nothing.
            if (syncSettings.InvoiceSyncSettings.InvoiceTextAsLineItem && !string.IsNullOrEmpty(Invoice.Text))
            {
                // Inserted at index 0 after the stage lines exist, so the description-only line
                // always comes first in the Xero invoice.
                oXeroInvoice.LineItems.Insert(0, new XeroLineItem
                {
                    Description = Invoice.Text,
                    DescriptionOnly = true
                });
            }

            // Chooses where the Xero Reference comes from. If ReferenceSourceId matches none of
            // the three cases, Reference is not set here.
            switch (syncSettings.InvoiceSyncSettings.ReferenceSourceId)
            {
                // Uses the invoice text, which may also appear as the leading description line
                // above.
                case (int)SynergyStrings.ReferenceSourceInvoiceDescription: // Invoice Description
                    oXeroInvoice.Reference = Invoice.Text;
                    break;

                // Uses the project number as displayed on the invoice.
                case (int)SynergyStrings.ReferenceSourceProjectNumber: // Project Number
                    oXeroInvoice.Reference = Invoice.ProjectNumberDisplay;
                    break;

                // Uses the client reference number held on the project.
                case (int)SynergyStrings.ReferenceSourceClientReference: // Project Order Number
                    oXeroInvoice.Reference = Invoice.Project.ClientRefNumber;
                    break;

            }

            return oXeroInvoice;
        }

        /// <summary>
        /// Turns one invoice stage into a single-quantity Xero line. For example, a base-currency
        /// stage with 100 ex-tax and 10 tax gives Quantity 1, UnitAmount 100, LineAmount 100 and
        /// TaxAmount 10, so quantity times unit amount matches the line amount. It needs
        /// invoiceStage.Invoice, its Project.ManagerContact, its Contact and invoiceStage.Stage to
        /// be loaded.
        /// </summary>
        private XeroLineItem SynergyInvoiceStageToXeroLineItem(InvoiceStage invoiceStage, XeroInvoice xeroInvoice, SyncSettings syncSettings, decimal invoiceExchangeRate)
        {
            // Every stage is sent as quantity 1, so the unit amount carries the whole ex-tax
            // amount.
            var unitAmount = 1;
            decimal amountExTax;
            decimal amountTax;
            decimal lineAmount;
            // Worked out again per stage from the stage's organisation and its parent invoice,
            // rather than taken from the caller. The conversion rate, though, is the one passed
            // in.
            var isForeignCurrency = IsForeignCurrency(invoiceStage.OrganisationId, invoiceStage.Invoice.CurrencyId, invoiceStage.Invoice.ProjectId);

            // Invoices of type "R" take the stage's Amount fields; every other type takes the
            // Total fields. In both branches LineAmount equals the ex-tax figure, because amounts
            // are sent tax-exclusive.
            if (invoiceStage.Invoice.InvoiceType == "R")
            {
                amountExTax = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.AmountExTax, invoiceExchangeRate) : invoiceStage.AmountExTax;
                amountTax = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.AmountTax, invoiceExchangeRate) : invoiceStage.AmountTax;
                lineAmount = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.AmountExTax, invoiceExchangeRate) : invoiceStage.AmountExTax;
            }
            else
            {
                amountExTax = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalExTax, invoiceExchangeRate) : invoiceStage.TotalExTax;
                amountTax = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalTax, invoiceExchangeRate) : invoiceStage.TotalTax;
                lineAmount = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.TotalExTax, invoiceExchangeRate) : invoiceStage.TotalExTax;
            }

            // Tax rule code and description are null when the stage has no tax rule. The tax rule
            // id is passed through as it is.
            var oXeroLineItem = new XeroLineItem
            {
                Description = invoiceStage.Name,
                Quantity = unitAmount,
                UnitAmount = amountExTax,
                TaxAmount = amountTax,
                LineAmount = lineAmount,
                DisciplineId = invoiceStage.DisciplineId,
                CostCentreId = invoiceStage.CostCentreId,
                ProjectId = invoiceStage.Invoice.ProjectId,
                StageName = invoiceStage.Stage.Name,
                TaxRuleId = invoiceStage.TaxRuleId,
                TaxRuleCode = invoiceStage.TaxRule?.Code,
                TaxRule = invoiceStage.TaxRule?.Description
            };

            // Each configured tracking mapping may add one tracking entry to the line. A mapping
            // that resolves to nothing is skipped.
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                foreach (var mapping in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    // Xero's tracking categories are fetched again for every mapping and every
                    // line. The candidate ids passed are the project manager, the stage manager,
                    // and the contact's account manager, discipline and cost centre, each nullable
                    // one falling back to 0.
                    var trackingCategory = GetTrackingDetails(mapping.Key,
                    mapping.Value,
                    _Xero.FetchAllTrackingCategories(),
                    invoiceStage.Invoice.Project.ManagerContact.Id,
                    invoiceStage.ManagerId,
                    invoiceStage.Invoice.Contact.AccountManagerId.GetValueOrDefault(),
                    invoiceStage.DisciplineId.GetValueOrDefault(),
                    invoiceStage.CostCentreId.GetValueOrDefault());

                    // A null result means the mapping produced no category for this line, so
                    // nothing is added.
                    if (trackingCategory != null)
                        oXeroLineItem.Tracking.Add(trackingCategory);
                }
            }
            return oXeroLineItem;
        }

        /// <summary>
        /// Line item for a credit note. It always uses AmountExTax and AmountTax, whatever the
        /// invoice type, and it converts at invoice.ExchangeRate using the caller's
        /// foreign-currency decision instead of recomputing one per stage.
        /// </summary>
        private XeroLineItem SynergyInvoiceStageToXeroLineItemCredit(Invoice invoice, InvoiceStage invoiceStage, XeroCreditNote xeroCreditNote, SyncSettings syncSettings, bool isForeignCurrency)
        {
            var unitAmount = 1;
            // Quantity is 1 and LineAmount equals UnitAmount, as in the invoice line conversion.
            var oXeroLineItem = new XeroLineItem
            {
                Description = invoiceStage.Name,
                Quantity = unitAmount,
                UnitAmount = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.AmountExTax, invoice.ExchangeRate) : invoiceStage.AmountExTax,
                TaxAmount = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.AmountTax, invoice.ExchangeRate) : invoiceStage.AmountTax,
                LineAmount = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(invoiceStage.AmountExTax, invoice.ExchangeRate) : invoiceStage.AmountExTax,
                DisciplineId = invoiceStage.DisciplineId,
                CostCentreId = invoiceStage.CostCentreId,
                ProjectId = invoiceStage.Invoice.ProjectId,
                StageName = invoiceStage.Stage.Name,
                TaxRuleId = invoiceStage.TaxRuleId,
                TaxRuleCode = invoiceStage.TaxRule?.Code,
                TaxRule = invoiceStage.TaxRule?.Description
            };

            // Tracking is resolved exactly as for invoice lines, from the stage's own invoice,
            // project manager, account manager, discipline and cost centre.
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                foreach (var mapping in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    var trackingCategory = GetTrackingDetails(mapping.Key,
                    mapping.Value,
                    _Xero.FetchAllTrackingCategories(),
                    invoiceStage.Invoice.Project.ManagerContact.Id,
                    invoiceStage.ManagerId,
                    invoiceStage.Invoice.Contact.AccountManagerId.GetValueOrDefault(),
                    invoiceStage.DisciplineId.GetValueOrDefault(),
                    invoiceStage.CostCentreId.GetValueOrDefault());

                    if (trackingCategory != null)
                        oXeroLineItem.Tracking.Add(trackingCategory);
                }
            }

            return oXeroLineItem;
        }

        /// <summary>
        /// Builds a draft accounts-receivable credit note from a credit invoice.
        /// Invoice.ParentInvoice must be loaded, because its id, number and date are copied and its
        /// number forms the reference. Unlike invoices, the reference is never taken from the
        /// ReferenceSourceId setting.
        /// </summary>
        private XeroCreditNote SynergyInvoiceToXeroCreditNote(Invoice Invoice, SyncSettings syncSettings)
        {
            Currency BaseCurrency = _db.Currency.Default(Invoice.OrganisationId);
            // Computed once and handed to every line item, so all lines and the header agree on
            // whether the note is foreign.
            var isForeignCurrency = IsForeignCurrency(Invoice.OrganisationId, Invoice.CurrencyId, Invoice.ProjectId);

            // The reference is always "Original invoice # " followed by the parent invoice number.
            // Currency handling matches the invoice conversion: totals are converted only when
            // foreign, the rate is 1 otherwise, and both foreign and base totals are always
            // filled.
            var oXeroInvoice = new XeroCreditNote
            {
                SynergyInvoiceId = Invoice.Id,
                Number = String.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber,
                Date = (Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date),
                DueDate = Invoice.DueDate,
                Type = XeroCreditNoteType.AccountsReceivable,
                Status = XeroInvoiceStatus.Draft,
                Contact = SynergyContactToXeroContact(Invoice.Contact),
                ProjectName = Invoice.Project.Name,
                ProjectNumber = Invoice.Project.Number,
                Reference = $"Original invoice # {Invoice.ParentInvoice.InvoiceNumber}",
                Title = "unkown",
                Total = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(Invoice.TotalIncTax, Invoice.ExchangeRate) : Invoice.TotalIncTax,
                TotalTax = isForeignCurrency ? ForeignCurrencyConverter.BaseToForeign(Invoice.TotalTax, Invoice.ExchangeRate) : Invoice.TotalTax,
                LineAmountTypes = XeroLineAmountType.Exclusive,
                SynergyProjectId = Invoice.Project.Id,
                SynergyParentInvoiceId = Invoice.ParentInvoice.Id,
                SynergyParentInvoiceNumber = Invoice.ParentInvoice.InvoiceNumber,
                SynergyParentInvoiceDate = Invoice.ParentInvoice.Date,
                CurrencyCode = isForeignCurrency ? Invoice.Currency.Code : BaseCurrency.Code,
                CurrencyRate = isForeignCurrency ? Invoice.ExchangeRate : 1,
                ForeignCurrencySymbol = Invoice.Currency.Symbol,
                IsForeignCurrency = isForeignCurrency,
                ForeignCurrencyCode = Invoice.Currency.Code,
                ForeignTotalIncTax = ForeignCurrencyConverter.BaseToForeign(Invoice.TotalIncTax, Invoice.ExchangeRate),
                BaseTotalIncTax = Invoice.TotalIncTax
            };

            // One credit line per stage, in stage order, each using the note's foreign-currency
            // decision and the invoice's exchange rate.
            oXeroInvoice.LineItems = Invoice.InvoiceStages.Select(p => SynergyInvoiceStageToXeroLineItemCredit(Invoice, p, oXeroInvoice, syncSettings, isForeignCurrency)).ToList();

            // Here any non-empty invoice text is added as the first line. The
            // InvoiceTextAsLineItem setting that governs invoices is not consulted.
            if (!string.IsNullOrEmpty(Invoice.Text))
            {
                oXeroInvoice.LineItems.Insert(0, new XeroLineItem
                {
                    Description = Invoice.Text,
                    DescriptionOnly = true
                });            
            }
            return oXeroInvoice;
        }
        #endregion Private methods

        #region Public methods
        /// <summary>
        /// Hands the request to the Xero client, which supplies the connection profile.
        /// </summary>
        public RestProfile GetXeroConnectionProfile()
        {
            return this._Xero.GetXeroConnectionProfile();
        }

        /// <summary>
        /// Hands the organisation user to the Xero client, which reports how many minutes remain on
        /// the token.
        /// </summary>
        public double GetTokenExpiryMinutes(OrganisationUser organisationUser)
        {
            return this._Xero.GetTokenExpiryMinutes(organisationUser);
        }

        /// <summary>
        /// Each option lookup below returns the database's list for one dropdown in the Xero sync
        /// settings, covering invoice, bill and expense sources.
        /// </summary>
        public List<ConnectSettingsOption> GetInvoiceSourceForXeroInvoices()
        {
            return this._db.ConnectOptions.GetInvoiceSourceForXeroInvoices();
        }

        public List<ConnectSettingsOption> GetSourceForXeroInvoices()
        {
            return this._db.ConnectOptions.GetServiceOptionForXeroInvoices();
        }

        public List<ConnectSettingsOption> GetAccountSourceForXeroInvoices()
        {
            return this._db.ConnectOptions.GetAccountSourceForXeroInvoices();
        }

        public List<ConnectSettingsOption> GetReferenceSourceForXeroInvoices()
        {
            return this._db.ConnectOptions.GetReferenceSourceForXeroInvoices();
        }
        /// <summary>
        /// Options for choosing the account used on synced bills.
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForXeroBills()
        {
            return this._db.ConnectOptions.GetAccountSourceForXeroBills();
        }

        public List<ConnectSettingsOption> GetLineDescriptionSourceForXeroBills()
        {
            return this._db.ConnectOptions.GetLineDescriptionSourceForXeroBills();
        }

        public List<ConnectSettingsOption> GetInventoryItemSourceForXeroBills()
        {
            return this._db.ConnectOptions.GetInventoryItemSourceForXeroBills();
        }

        public List<ConnectSettingsOption> GetInventoryItemSourceForXeroExpenses()
        {
            return this._db.ConnectOptions.GetInventoryItemSourceForXeroExpenses();
        }

        public List<ConnectSettingsOption> GetAccountSourceForXeroExpenses()
        {
            return this._db.ConnectOptions.GetAccountSourceForXeroExpenses();
        }

        public List<ConnectSettingsOption> GetLineDescriptionSourceForXeroExpenses()
        {
            return this._db.ConnectOptions.GetLineDescriptionSourceForXeroExpenses();
        }

        /// <summary>
        /// The staff records are materialised before being projected, so the projection to Id/Name
        /// ListItems runs in memory.
        /// </summary>
        public List<ListItem> GetAllStaff(long organisationId)
        {
            return (_db.Staff.All(organisationId).ToList()
                        .Select(d => new ListItem
                        {
                            Value = d.Id,
                            Text = d.Name
                        })).ToList();
        }

        /// <summary>
        /// Only disciplines that pass the repository's filter with ActiveId set to 2 are listed,
        /// each as an Id/Name pair.
        /// </summary>
        public List<ListItem> GetAllDisciplines(long organisationId)
        {
            var disciplines = _db.Disciplines.GetAll(organisationId,
                new Bralario.Infrastructure.Concrete.FilterCriteria { ActiveId = 2 }).ToList();

            return disciplines.Select(d => new ListItem
            {
                Value = d.Id,
                Text = d.Name
            }).ToList();
        }

        /// <summary>
        /// Cost centres are filtered with ActiveId 2 in the same way as disciplines and returned as
        /// Id/Name ListItems.
        /// </summary>
        public List<ListItem> GetAllCostCentres(long organisationId)
        {
            var costCentres = _db.CostCentres.GetAll(organisationId,
                new Bralario.Infrastructure.Concrete.FilterCriteria { ActiveId = 2 }).ToList();

            return costCentres.Select(d => new ListItem
            {
                Value = d.Id,
                Text = d.Name
            }).ToList();
        }

        /// <summary>
        /// Options for where tracking category values on synced invoices come from. These are the
        /// choices behind the TrackingCategoryMapping used when building line items.
        /// </summary>
        public List<ConnectSettingsOption> GetTrackingCategorySourceForXeroInvoices()
        {
            return this._db.ConnectOptions.GetTrackingCategorySourceForXeroInvoices();
        }

        #endregion

    }
}
