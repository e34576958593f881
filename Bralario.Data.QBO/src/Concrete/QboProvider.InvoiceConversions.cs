/*
 * Converts between QuickBooks Online SDK objects and the program's StdConnect models, and sends
 * contact deletes and item updates through the data service returned by GetQboDataService.
 * InvoiceToQboInvoice and CreditMemoToQboCredit read an SDK invoice or credit memo into StdConnect
 * form, keeping only sales-item lines and turning null address fields into empty strings.
 * QboInvoiceToInvoice goes the other way, building an SDK Invoice from a StdConnectInvoice, with
 * each line produced by QboLineToLine. DeleteContact and UpdateItem walk their input list and make
 * one service call per entry, so work is applied item by item rather than as a batch.
 */
using Bralario.Data.Abstract;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Entities.Wiise;
using Bralario.Infrastructure.Utilities;
using Bralario.Models;
using Bralario.Models.Abstract;
using Intuit.Ipp.Data;
using Customer = Intuit.Ipp.Data.Customer;
using Item = Intuit.Ipp.Data.Item;
using Invoice = Intuit.Ipp.Data.Invoice;
using Intuit.Ipp.DataService;
using Intuit.Ipp.Exception;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Bralario.Models.Connect;
using Bralario.Infrastructure;
using Bralario.Models.Common;
using BralarioRequests;

namespace Bralario.Data.QBO.Concrete
{
    public partial class QboProvider : IStdConnectProvider, IConnectProvider<StdConnectInvoice, StdConnectCredit, StdConnectInvoiceLineItem, StdConnectItem, StdConnectContact, StdConnectPayment, StdConnectTaxCode, QboPaymentLineItem, QboValidationError, StdConnectAccount, StdConnectClass, StdConnectBill, QboBillLine, StdConnectSupplier, CustomerPaymentJournal>
    {
        /// <summary>
        /// Each delete is sent with a Customer built from the contact's Id and SyncToken and its
        /// given and family name. An empty list does nothing.
        /// </summary>
        public void DeleteContact(List<StdConnectContact> ContactsToDelete)
        {
            // Contacts are deleted one at a time in list order; if a Delete call throws, the
            // exception leaves the loop and any later contacts in the list are not deleted.
            foreach (var contact in ContactsToDelete)
            {
                // Only identity fields and names are copied; the SyncToken travels with the Id so
                // the delete is sent against that version of the record.
                var customer = new Customer()
                {
                    Id = contact.QboId,
                    SyncToken = contact.SyncToken,
                    GivenName = contact.FirstName,
                    FamilyName = contact.LastName
                };
                GetQboDataService().Delete(customer);
            }
        }

        /// <summary>
        /// Wraps the single item in a one-element list, so the result is that item's converted
        /// update.
        /// </summary>
        public StdConnectItem UpdateItem(StdConnectItem QboItem)
        {
            return UpdateItem(new List<StdConnectItem> { QboItem });
        }


        /// <summary>
        /// Each item is updated in turn, but only the conversion of the last updated item is
        /// returned. With an empty list no call is made and a new, empty StdConnectItem comes back.
        /// </summary>
        public StdConnectItem UpdateItem(List<StdConnectItem> ItemsToUpdate)
        {
            // Starts as an empty item so the method still has something to return when the loop
            // never runs.
            StdConnectItem CreatedItem = new StdConnectItem();
            foreach (var qboItem in ItemsToUpdate)
            {
                // The update carries only Id, Name, Description and SyncToken from the input; any
                // other field of the item is not set on this object.
                Item item = new Item
                {
                    Id = qboItem.Id,
                    Name = qboItem.Name,
                    Description = qboItem.Description,
                    SyncToken = qboItem.SyncToken, //Need to be aware of this value!
                };

                // The account list is fetched again for every item in the list, inside the loop.
                var accounts = FetchAllAccounts();
                // The income account is the first account whose name, lowercased, equals
                // "services", so "Services" or "SERVICES" also match. If no account matches, the
                // item is sent without an IncomeAccountRef.
                StdConnectAccount incomeAccount = accounts.Where(acct => acct.AccountName.ToLower() == "services").FirstOrDefault();
                if (incomeAccount != null)
                {
                    item.IncomeAccountRef = new ReferenceType() { name = incomeAccount.AccountName, Value = incomeAccount.QboId };
                }

                // The service's returned Item, not the input, is converted, so the result reflects
                // what the service stored, including its new SyncToken.
                var updatedItem = this.GetQboDataService().Update(item);
                CreatedItem = ItemToQboItem(updatedItem);
            }
            return CreatedItem;
        }

        /// <summary>
        /// Reads an SDK Invoice into a StdConnectInvoice. AmountDue comes from the invoice Balance,
        /// and only lines whose DetailType is SalesItemLineDetail are kept, so other line types
        /// such as subtotal lines are dropped.
        /// </summary>
        private StdConnectInvoice InvoiceToQboInvoice(Invoice Invoice)
        {
            StdConnectInvoice QboInvoice = new StdConnectInvoice
            {
                QboId = Invoice.Id,
                DocNumber = string.IsNullOrEmpty(Invoice.DocNumber) ? null : Invoice.DocNumber,
                TxnDate = (Invoice.TxnDate == DateTime.MinValue) ? DateTime.MinValue : Invoice.TxnDate,
                QboCustId = (Invoice.CustomerRef == null) ? "" : Invoice.CustomerRef.Value,
                BillToEmail = (Invoice.BillEmail?.Address),
                AmountDue = Invoice.Balance,
                InvoiceLines = (
                from a in Invoice.Line
                where a.DetailType == LineDetailTypeEnum.SalesItemLineDetail
                select new StdConnectInvoiceLineItem
                {
                    // Each kept line is cast to SalesItemLineDetail, and the line item's Name is
                    // filled from the ItemRef's Value (the reference id), not from a display name.
                    LineItem = new StdConnectItem { Name = ((SalesItemLineDetail)a.AnyIntuitObject).ItemRef.Value },
                    Name = a.Description,
                    TotalAmount = a.Amount,
                    UnitPrice = Convert.ToDecimal(((SalesItemLineDetail)a.AnyIntuitObject).AnyIntuitObject),
                    Qty = ((SalesItemLineDetail)a.AnyIntuitObject).Qty,
                    ServiceDate = ((SalesItemLineDetail)a.AnyIntuitObject).ServiceDate
                }
                ).ToList()
            };

            // The billing address is filled field by field into the existing BillingAddress object
            // only when the invoice has one; each null source field becomes an empty string, so a
            // present address never yields null fields.
            if (Invoice.BillAddr != null)
            {
                QboInvoice.BillingAddress.City = (Invoice.BillAddr.City == null) ? "" : Invoice.BillAddr.City;
                QboInvoice.BillingAddress.Country = (Invoice.BillAddr.Country == null) ? "" : Invoice.BillAddr.Country;
                QboInvoice.BillingAddress.Countrycode = (Invoice.BillAddr.CountryCode == null) ? "" : Invoice.BillAddr.CountryCode;
                QboInvoice.BillingAddress.AddressLine1 = (Invoice.BillAddr.Line1 == null) ? "" : Invoice.BillAddr.Line1;
                QboInvoice.BillingAddress.AddressLine2 = (Invoice.BillAddr.Line2 == null) ? "" : Invoice.BillAddr.Line2;
                QboInvoice.BillingAddress.AddressLine3 = (Invoice.BillAddr.Line3 == null) ? "" : Invoice.BillAddr.Line3;
                QboInvoice.BillingAddress.AddressLine4 = (Invoice.BillAddr.Line4 == null) ? "" : Invoice.BillAddr.Line4;
                QboInvoice.BillingAddress.AddressLine5 = (Invoice.BillAddr.Line5 == null) ? "" : Invoice.BillAddr.Line5;
                QboInvoice.BillingAddress.PostalCode = (Invoice.BillAddr.PostalCode == null) ? "" : Invoice.BillAddr.PostalCode;
            }

            // Same field-by-field copy for the shipping address, again only when ShipAddr is
            // present.
            if (Invoice.ShipAddr != null)
            {
                QboInvoice.ShipToAddress.City = (Invoice.ShipAddr.City == null) ? "" : Invoice.ShipAddr.City;
                QboInvoice.ShipToAddress.Country = (Invoice.ShipAddr.Country == null) ? "" : Invoice.ShipAddr.Country;
                QboInvoice.ShipToAddress.Countrycode = (Invoice.ShipAddr.CountryCode == null) ? "" : Invoice.ShipAddr.CountryCode;
                QboInvoice.ShipToAddress.AddressLine1 = (Invoice.ShipAddr.Line1 == null) ? "" : Invoice.ShipAddr.Line1;
                QboInvoice.ShipToAddress.AddressLine2 = (Invoice.ShipAddr.Line2 == null) ? "" : Invoice.ShipAddr.Line2;
                QboInvoice.ShipToAddress.AddressLine3 = (Invoice.ShipAddr.Line3 == null) ? "" : Invoice.ShipAddr.Line3;
                QboInvoice.ShipToAddress.AddressLine4 = (Invoice.ShipAddr.Line4 == null) ? "" : Invoice.ShipAddr.Line4;
                QboInvoice.ShipToAddress.AddressLine5 = (Invoice.ShipAddr.Line5 == null) ? "" : Invoice.ShipAddr.Line5;
                QboInvoice.ShipToAddress.PostalCode = (Invoice.ShipAddr.PostalCode == null) ? "" : Invoice.ShipAddr.PostalCode;
            }

            return QboInvoice;
        }


        /// <summary>
        /// Mirrors InvoiceToQboInvoice for credit memos, with two differences: no AmountDue is set,
        /// and the memo's PrivateNote is carried into StatementMemo.
        /// </summary>
        private StdConnectCredit CreditMemoToQboCredit(CreditMemo credit)
        {
            StdConnectCredit QboCredit = new StdConnectCredit
            {
                QboId = credit.Id,
                DocNumber = string.IsNullOrEmpty(credit.DocNumber) ? null : credit.DocNumber,
                TxnDate = (credit.TxnDate == DateTime.MinValue) ? DateTime.MinValue : credit.TxnDate,
                QboCustId = (credit.CustomerRef == null) ? "" : credit.CustomerRef.Value,
                BillToEmail = (credit.BillEmail?.Address),
                InvoiceLines = (
                from a in credit.Line
                where a.DetailType == LineDetailTypeEnum.SalesItemLineDetail
                select new StdConnectInvoiceLineItem
                {
                    // As for invoices, only SalesItemLineDetail lines are kept, and the item Name
                    // holds the ItemRef Value.
                    LineItem = new StdConnectItem { Name = ((SalesItemLineDetail)a.AnyIntuitObject).ItemRef.Value },
                    Name = a.Description,
                    TotalAmount = a.Amount,
                    UnitPrice = Convert.ToDecimal(((SalesItemLineDetail)a.AnyIntuitObject).AnyIntuitObject),
                    Qty = ((SalesItemLineDetail)a.AnyIntuitObject).Qty,
                    ServiceDate = ((SalesItemLineDetail)a.AnyIntuitObject).ServiceDate
                }
                ).ToList(),
                StatementMemo = (credit.PrivateNote)
            };

            // Billing address copy for the credit, done only when the memo has a BillAddr; null
            // fields become empty strings.
            if (credit.BillAddr != null)
            {
                QboCredit.BillingAddress.City = (credit.BillAddr.City == null) ? "" : credit.BillAddr.City;
                QboCredit.BillingAddress.Country = (credit.BillAddr.Country == null) ? "" : credit.BillAddr.Country;
                QboCredit.BillingAddress.Countrycode = (credit.BillAddr.CountryCode == null) ? "" : credit.BillAddr.CountryCode;
                QboCredit.BillingAddress.AddressLine1 = (credit.BillAddr.Line1 == null) ? "" : credit.BillAddr.Line1;
                QboCredit.BillingAddress.AddressLine2 = (credit.BillAddr.Line2 == null) ? "" : credit.BillAddr.Line2;
                QboCredit.BillingAddress.AddressLine3 = (credit.BillAddr.Line3 == null) ? "" : credit.BillAddr.Line3;
                QboCredit.BillingAddress.AddressLine4 = (credit.BillAddr.Line4 == null) ? "" : credit.BillAddr.Line4;
                QboCredit.BillingAddress.AddressLine5 = (credit.BillAddr.Line5 == null) ? "" : credit.BillAddr.Line5;
                QboCredit.BillingAddress.PostalCode = (credit.BillAddr.PostalCode == null) ? "" : credit.BillAddr.PostalCode;
            }

            // Shipping address copy for the credit, done only when ShipAddr is present.
            if (credit.ShipAddr != null)
            {
                QboCredit.ShipToAddress.City = (credit.ShipAddr.City == null) ? "" : credit.ShipAddr.City;
                QboCredit.ShipToAddress.Country = (credit.ShipAddr.Country == null) ? "" : credit.ShipAddr.Country;
                QboCredit.ShipToAddress.Countrycode = (credit.ShipAddr.CountryCode == null) ? "" : credit.ShipAddr.CountryCode;
                QboCredit.ShipToAddress.AddressLine1 = (credit.ShipAddr.Line1 == null) ? "" : credit.ShipAddr.Line1;
                QboCredit.ShipToAddress.AddressLine2 = (credit.ShipAddr.Line2 == null) ? "" : credit.ShipAddr.Line2;
                QboCredit.ShipToAddress.AddressLine3 = (credit.ShipAddr.Line3 == null) ? "" : credit.ShipAddr.Line3;
                QboCredit.ShipToAddress.AddressLine4 = (credit.ShipAddr.Line4 == null) ? "" : credit.ShipAddr.Line4;
                QboCredit.ShipToAddress.AddressLine5 = (credit.ShipAddr.Line5 == null) ? "" : credit.ShipAddr.Line5;
                QboCredit.ShipToAddress.PostalCode = (credit.ShipAddr.PostalCode == null) ? "" : credit.ShipAddr.PostalCode;
            }
            return QboCredit;
        }


        /// <summary>
        /// Builds an SDK Invoice from a StdConnectInvoice. Trace logging runs first, then the
        /// invoice fields are mapped, and afterwards DueDateSpecified and the currency fields are
        /// set, because they depend on values already placed on the new object.
        /// </summary>
        private Invoice QboInvoiceToInvoice(StdConnectInvoice QboInvoice)
        {
            // Trace logging runs only for organisation user 5777 or when the SynergyEnvironment
            // app setting is anything other than "live"; in a live environment for other users
            // nothing is logged.
            if (this._organisationUser.Id == 5777L || ConfigurationManager.AppSettings["SynergyEnvironment"] != @"live")
            {
                // For each line, the item's Id, Name, IncomeAccountId and ExpenseAccountId are
                // logged, or a single "LineItem:NULL" entry when the line has no item. Both tax
                // code fields are logged in every case, and blank values are shown as NULL.
                foreach (var item in QboInvoice.InvoiceLines)
                {
                    if (item.LineItem != null)
                    {
                        TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + (string.IsNullOrWhiteSpace(item.LineItem.Id) ? @"qboInvoiceLine.LineItem.Id:NULL" : @"qboInvoiceLine.LineItem.Id:" + item.LineItem.Id));
                        TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + (string.IsNullOrWhiteSpace(item.LineItem.Name) ? @"qboInvoiceLine.LineItem.Name:NULL" : @"qboInvoiceLine.LineItem.Name:" + item.LineItem.Name));
                        TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + (string.IsNullOrWhiteSpace(item.LineItem.IncomeAccountId) ? @"qboInvoiceLine.LineItem.IncomeAccountId:NULL" : @"qboInvoiceLine.LineItem.IncomeAccountId:" + item.LineItem.IncomeAccountId));
                        TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + (string.IsNullOrWhiteSpace(item.LineItem.ExpenseAccountId) ? @"qboInvoiceLine.LineItem.ExpenseAccountId:NULL" : @"qboInvoiceLine.LineItem.ExpenseAccountId:" + item.LineItem.ExpenseAccountId));
                    }
                    else
                    {
                        TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + @"qboInvoiceLine.LineItem:NULL");
                    }
                    TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + (string.IsNullOrWhiteSpace(item.QboTaxCodeId) ? @"qboInvoiceLine.QboTaxCodeId:NULL" : @"qboInvoiceLine.QboTaxCodeId:" + item.QboTaxCodeId));
                    TraceLogger.LogTrace(@"qbo-" + this._organisationUser.Username + @" -> INVNO -> " + QboInvoice.DocNumber + @" -> " + (string.IsNullOrWhiteSpace(item.QboTaxCode) ? @"qboInvoiceLine.QboTaxCode:NULL" : @"qboInvoiceLine.QboTaxCode:" + item.QboTaxCode));
                }
            }
            // TxnDateSpecified is false when TxnDate is DateTime.MinValue, so no transaction date
            // is sent. DueDate falls back to TxnDate when no due date is set; for example, with
            // TxnDate T and InvoiceDueDate equal to MinValue, DueDate becomes T.
            var qboFinalInvoice = new Invoice
            {
                DocNumber = string.IsNullOrEmpty(QboInvoice.DocNumber) ? null : QboInvoice.DocNumber,
                TxnDate = (QboInvoice.TxnDate == DateTime.MinValue) ? DateTime.MinValue : QboInvoice.TxnDate,
                TxnDateSpecified = QboInvoice.TxnDate != DateTime.MinValue,
                DueDate = (QboInvoice.InvoiceDueDate == DateTime.MinValue) ? QboInvoice.TxnDate : QboInvoice.InvoiceDueDate,
                BillEmail = new EmailAddress { Address = QboInvoice.BillToEmail },
                CustomerMemo = new MemoRef { Value = QboInvoice.Text },
                PrivateNote = QboInvoice.StatementMemo,
                DepositToAccountRef = (QboInvoice.AccountId == "-1") ? null : new ReferenceType { type = objectNameEnumType.Account.ToString(), Value = QboInvoice.AccountId },
                CustomerRef = new ReferenceType { type = objectNameEnumType.Customer.ToString(), Value = QboInvoice.QboCustId == null ? "" : QboInvoice.QboCustId.ToString() },

                SalesTermRef = (QboInvoice.QboSalesTermRefValue == null) ? null : new ReferenceType()
                {

                    Value = QboInvoice.QboSalesTermRefValue
                },

                TxnTaxDetail = (QboInvoice.TaxCodeId == null) ? null : new TxnTaxDetail()
                {
                    TxnTaxCodeRef = new ReferenceType()
                    {
                        Value = QboInvoice.TaxCodeId
                    }
                },
                Line = ((
               from a in QboInvoice.InvoiceLines
               select QboLineToLine(a, QboInvoice.QboCountry)
               ).ToArray()),

                BillAddr = new PhysicalAddress
                {
                    City = (QboInvoice.BillingAddress.City == null) ? "" : QboInvoice.BillingAddress.City,
                    Country = (QboInvoice.BillingAddress.Country == null) ? "" : QboInvoice.BillingAddress.Country,
                    CountryCode = (QboInvoice.BillingAddress.Countrycode == null) ? "" : QboInvoice.BillingAddress.Countrycode,
                    Line1 = (QboInvoice.BillingAddress.AddressLine1 == null) ? "" : QboInvoice.BillingAddress.AddressLine1,
                    Line2 = (QboInvoice.BillingAddress.AddressLine2 == null) ? "" : QboInvoice.BillingAddress.AddressLine2,
                    Line3 = (QboInvoice.BillingAddress.AddressLine3 == null) ? "" : QboInvoice.BillingAddress.AddressLine3,
                    Line4 = (QboInvoice.BillingAddress.AddressLine4 == null) ? "" : QboInvoice.BillingAddress.AddressLine4,
                    Line5 = (QboInvoice.BillingAddress.AddressLine5 == null) ? "" : QboInvoice.BillingAddress.AddressLine5,
                    PostalCode = (QboInvoice.BillingAddress.PostalCode == null) ? "" : QboInvoice.BillingAddress.PostalCode
                },

                ShipAddr = new PhysicalAddress
                {
                    City = QboInvoice.ShipToAddress.City,
                    Country = QboInvoice.ShipToAddress.Country,
                    CountryCode = QboInvoice.ShipToAddress.Countrycode,
                    Line1 = (QboInvoice.ShipToAddress.AddressLine1 == null) ? "" : QboInvoice.ShipToAddress.AddressLine1,
                    Line2 = (QboInvoice.ShipToAddress.AddressLine2 == null) ? "" : QboInvoice.ShipToAddress.AddressLine2,
                    Line3 = (QboInvoice.ShipToAddress.AddressLine3 == null) ? "" : QboInvoice.ShipToAddress.AddressLine3,
                    Line4 = (QboInvoice.ShipToAddress.AddressLine4 == null) ? "" : QboInvoice.ShipToAddress.AddressLine4,
                    Line5 = (QboInvoice.ShipToAddress.AddressLine5 == null) ? "" : QboInvoice.ShipToAddress.AddressLine5,
                    PostalCode = (QboInvoice.ShipToAddress.PostalCode == null) ? "" : QboInvoice.ShipToAddress.PostalCode
                }
            };

            // DueDateSpecified is set only when the due date differs from the transaction date. In
            // the fallback example above both are T, so no due date is sent and only the
            // transaction date goes out.
            if (qboFinalInvoice.DueDate != qboFinalInvoice.TxnDate)
            {
                qboFinalInvoice.DueDateSpecified = true;
            }

            // For a foreign-currency invoice, the currency reference uses the foreign code and
            // name, and the stored rate is passed through
            // ForeignCurrencyConverter.InverseExchangeRate before it is set. ExchangeRateSpecified
            // is set to true so the rate is included.
            if (QboInvoice.IsForeignCurrency)
            {
                qboFinalInvoice.CurrencyRef = new ReferenceType { Value = QboInvoice.ForeignCurrencyCode, name = QboInvoice.ForeignCurrencyName };
                qboFinalInvoice.ExchangeRate = ForeignCurrencyConverter.InverseExchangeRate(QboInvoice.ExchangeRate);
                qboFinalInvoice.ExchangeRateSpecified = true;
            }
            else
            {
                // Otherwise the base currency is referenced and no exchange rate is set, so
                // ExchangeRateSpecified keeps its default.
                qboFinalInvoice.CurrencyRef = new ReferenceType { Value = QboInvoice.BaseCurrencyCode, name = QboInvoice.BaseCurrencyName };
            }

            return qboFinalInvoice;
        }

    }
}
