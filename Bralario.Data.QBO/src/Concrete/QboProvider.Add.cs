/*
 * Pushes contacts, suppliers, invoices, credits and payments to QuickBooks Online in batches and
 * returns them in the StdConnect model, with per-item validation errors attached. Each list method
 * maps its input to Intuit SDK entities, cuts them into chunks of 20, and passes each chunk to
 * AddQboObjects with its starting offset. It then walks the collected IntuitBatchResponse items. A
 * failed response is matched back to the entity that was sent by using its parsed Id as an index
 * into the whole outgoing list. A successful one is recorded in the provider's shared
 * QboCustomers, QboVendors, QboInvoices, QboCredits or QboPayments list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Ipp.Data;
using Invoice = Intuit.Ipp.Data.Invoice;
using Customer = Intuit.Ipp.Data.Customer;
using Vendor = Intuit.Ipp.Data.Vendor;
using Intuit.Ipp.DataService;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Entities.Wiise;
using Bralario.Data.QBO.Helpers;
using Bralario.Models;
using Bralario.Models.Abstract;


namespace Bralario.Data.QBO.Concrete
{
    public partial class QboProvider : IStdConnectProvider, IConnectProvider<StdConnectInvoice, StdConnectCredit, StdConnectInvoiceLineItem, StdConnectItem, StdConnectContact, StdConnectPayment, StdConnectTaxCode, QboPaymentLineItem, QboValidationError, StdConnectAccount, StdConnectClass, StdConnectBill, QboBillLine, StdConnectSupplier, CustomerPaymentJournal>
    {
        /// <summary>
        /// Splits the input into creates (no QboId) and sparse updates (QboId present) and sends
        /// each group in batches. Results are returned creates first and updates second, so the
        /// output order can differ from the input order. Each returned contact either carries the
        /// server's saved state or the data that was sent plus its ValidationErrors.
        /// </summary>
        public List<StdConnectContact> AddCustomers(List<StdConnectContact> CustomersToAdd)
        {
            var customersToAdd = new List<IEntity>();
            var customersToUpdate = new List<IEntity>();
            var retVal = new List<StdConnectContact>();
            foreach (var customer in CustomersToAdd)
            {
                // A null, empty or whitespace QboId means the customer is new; any other value
                // sends it as an update.
                if (string.IsNullOrWhiteSpace(customer.QboId))
                {
                    customersToAdd.Add(QboCustomerToCustomer(customer));
                }
                else
                {
                    var newCustomer = QboCustomerToCustomer(customer);
                    // Sparse updates tell QuickBooks to change only the fields that are supplied.
                    // Both sparse and sparseSpecified must be set, or the SDK does not serialise
                    // the flag.
                    newCustomer.sparse = true;
                    newCustomer.sparseSpecified = true;
                    customersToUpdate.Add(newCustomer);
                }
            }
            if (customersToAdd.Count > 0)
            {
                // Ceiling division into chunks of 20. For example, 45 customers give 45/20 = 2,
                // plus 1 because 45 % 20 = 5, so 3 chunks. Exactly 40 gives 2 chunks with no
                // extra.
                var iterations = customersToAdd.Count() / 20 + (customersToAdd.Count() % 20 == 0 ? 0 : 1);
                var returnedAddCustomers = new List<IntuitBatchResponse>();
                if (customersToAdd.Count() > 0)
                {
                    for (var i = 0; i < iterations; i ++)
                    {
                        // The offset i * 20 goes with each chunk. The failure branch below indexes
                        // the full customersToAdd list with the parsed response Id, so those Ids
                        // must be positions across all chunks. For example, the 6th item of the
                        // third chunk must come back as "45".
                        var addQboManagers = AddQboObjects(customersToAdd.Skip(i * 20).Take(20).ToList(), OperationEnum.create, i * 20);
                        returnedAddCustomers.AddRange(addQboManagers);
                    }
                }
                if (returnedAddCustomers != null)
                {
                    foreach (var IntuitCustomer in returnedAddCustomers)
                    {
                        var apiRetCustomer = new StdConnectContact();
                        // On failure the customer that was sent is converted back, so the caller
                        // sees the submitted data. Every inner exception's Detail is then attached
                        // as a separate validation error.
                        if (IntuitCustomer.ResponseType == ResponseType.Exception)
                        {
                            // Int32.Parse throws if the response Id is not numeric, and the
                            // indexer throws if the Id is outside the list.
                            var originalCustomer = (Customer)customersToAdd[Int32.Parse(IntuitCustomer.Id)];
                            apiRetCustomer = CustomerToQboCustomer(originalCustomer);
                            foreach (var error in IntuitCustomer.Exception.InnerExceptions)
                            {
                                apiRetCustomer.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                            }
                        }
                        else
                        {
                            // The saved entity returned by QuickBooks is appended to QboCustomers,
                            // so later lookups in this provider see the new record.
                            var newCustomer = (Customer)IntuitCustomer.Entity;
                            QboCustomers.Add(newCustomer);
                            apiRetCustomer = CustomerToQboCustomer(newCustomer);
                        }
                        retVal.Add(apiRetCustomer);
                    }
                }
            }
            // Updates follow the same chunking and offset scheme as creates, but they index
            // customersToUpdate, so their response Ids restart at 0.
            if (customersToUpdate.Count > 0)
            {
                var iterations = customersToUpdate.Count() / 20 + (customersToUpdate.Count() % 20 == 0 ? 0 : 1);
                var returnedUpdateCustomers = new List<IntuitBatchResponse>();
                if (customersToUpdate.Count() > 0)
                {
                    for (var i = 0; i < iterations; i++)
                    {
                        var addQboManagers = AddQboObjects(customersToUpdate.Skip(i * 20).Take(20).ToList(), OperationEnum.update, i * 20);
                        returnedUpdateCustomers.AddRange(addQboManagers);
                    }
                }
                if (returnedUpdateCustomers != null)
                {
                    foreach (var IntuitCustomer in returnedUpdateCustomers)
                    {
                        var apiRetCustomer = new StdConnectContact();
                        if (IntuitCustomer.ResponseType == ResponseType.Exception)
                        {
                            var originalCustomer = (Customer)customersToUpdate[Int32.Parse(IntuitCustomer.Id)];
                            apiRetCustomer = CustomerToQboCustomer(originalCustomer);
                            foreach (var error in IntuitCustomer.Exception.InnerExceptions)
                            {
                                apiRetCustomer.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                            }
                        }
                        else
                        {
                            var updatedCustomer = (Customer)IntuitCustomer.Entity;
                            // The stored copy is found by DisplayName, not by Id. The first match
                            // is replaced in place.
                            var oldCustomer = QboCustomers.Where(c => c.DisplayName == updatedCustomer.DisplayName).FirstOrDefault();
                            if (oldCustomer != null)
                            {
                                QboCustomers[QboCustomers.IndexOf(oldCustomer)] = updatedCustomer;
                            }
                            else
                            {
                                // If no stored customer has that DisplayName, for example because
                                // the update renamed it, the updated entity is appended instead.
                                QboCustomers.Add(updatedCustomer);
                            }
                            apiRetCustomer = CustomerToQboCustomer(updatedCustomer);
                        }
                        retVal.Add(apiRetCustomer);
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// Works like AddCustomers but for vendors. An empty QboId means create; otherwise a sparse
        /// update is sent. Results are created suppliers first, then updated ones, each kept in
        /// step with QboVendors.
        /// </summary>
        public List<StdConnectSupplier> AddSupplier(List<StdConnectSupplier> SuppliersToAdd)
        {
            var suppliersToAdd = new List<IEntity>();
            var suppliersToUpdate = new List<IEntity>();
            var retVal = new List<StdConnectSupplier>();
            foreach (var supplier in SuppliersToAdd)
            {
                if (string.IsNullOrWhiteSpace(supplier.QboId))
                {
                    suppliersToAdd.Add(QboSupplierToVendor(supplier));
                }
                else
                {
                    var newVendor = QboSupplierToVendor(supplier);
                    newVendor.sparse = true;
                    newVendor.sparseSpecified = true;
                    suppliersToUpdate.Add(newVendor);
                }
            }
            if (suppliersToAdd.Count > 0)
            {
                var iterations = suppliersToAdd.Count() / 20 + (suppliersToAdd.Count() % 20 == 0 ? 0 : 1);
                var returnedAddVendors = new List<IntuitBatchResponse>();
                if (suppliersToAdd.Count() > 0)
                {
                    for (var i = 0; i < iterations; i++)
                    {
                        var addQboManagers = AddQboObjects(suppliersToAdd.Skip(i * 20).Take(20).ToList(), OperationEnum.create, i * 20);
                        returnedAddVendors.AddRange(addQboManagers);
                    }
                }
                if (returnedAddVendors != null)
                {
                    foreach (var IntuitVendor in returnedAddVendors)
                    {
                        var apiRetVendor = new StdConnectSupplier();
                        if (IntuitVendor.ResponseType == ResponseType.Exception)
                        {
                            var originalVendor = (Vendor)suppliersToAdd[Int32.Parse(IntuitVendor.Id)];
                            apiRetVendor = VendorToQboSupplier(originalVendor);
                            foreach (var error in IntuitVendor.Exception.InnerExceptions)
                            {
                                apiRetVendor.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                            }
                        }
                        else
                        {
                            var newVendor = (Vendor)IntuitVendor.Entity;
                            QboVendors.Add(newVendor);
                            apiRetVendor = VendorToQboSupplier(newVendor);
                        }
                        retVal.Add(apiRetVendor);
                    }
                }
            }
            if (suppliersToUpdate.Count > 0)
            {
                var iterations = suppliersToUpdate.Count() / 20 + (suppliersToUpdate.Count() % 20 == 0 ? 0 : 1);
                var returnedUpdateVendors = new List<IntuitBatchResponse>();
                if (suppliersToUpdate.Count() > 0)
                {
                    for (var i = 0; i < iterations; i++)
                    {
                        var addQboManagers = AddQboObjects(suppliersToUpdate.Skip(i * 20).Take(20).ToList(), OperationEnum.update, i * 20);
                        returnedUpdateVendors.AddRange(addQboManagers);
                    }
                }
                if (returnedUpdateVendors != null)
                {
                    foreach (var IntuitVendor in returnedUpdateVendors)
                    {
                        var apiRetVendor = new StdConnectSupplier();
                        if (IntuitVendor.ResponseType == ResponseType.Exception)
                        {
                            var originalVendor = (Vendor)suppliersToUpdate[Int32.Parse(IntuitVendor.Id)];
                            apiRetVendor = VendorToQboSupplier(originalVendor);
                            foreach (var error in IntuitVendor.Exception.InnerExceptions)
                            {
                                apiRetVendor.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                            }
                        }
                        else
                        {
                            var updatedVendor = (Vendor)IntuitVendor.Entity;
                            // Matches the stored vendor by DisplayName. A renamed vendor finds no
                            // match and is appended below.
                            var oldVendor = QboVendors.Where(c => c.DisplayName == updatedVendor.DisplayName).FirstOrDefault();
                            if (oldVendor != null)
                            {
                                QboVendors[QboVendors.IndexOf(oldVendor)] = updatedVendor;
                            }
                            else
                            {
                                QboVendors.Add(updatedVendor);
                            }
                            apiRetVendor = VendorToQboSupplier(updatedVendor);
                        }
                        retVal.Add(apiRetVendor);
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// Wraps the invoice in a one-element list. The result is null if the list overload returns
        /// nothing, which happens when no batch responses come back.
        /// </summary>
        public StdConnectInvoice AddInvoice(StdConnectInvoice Invoice)
        {
            var Invoices = new List<StdConnectInvoice> {
            Invoice
             };

            Invoice = AddInvoice(Invoices).FirstOrDefault();
            return Invoice;
        }

        /// <summary>
        /// Creates every invoice given; there is no update path here. Items first pass through
        /// PopulateQboInvoiceValues, and the reassigned list is also the one used later to match
        /// foreign-currency data.
        /// </summary>
        public List<StdConnectInvoice> AddInvoice(List<StdConnectInvoice> ItemsToAdd)
        {
            var InvoicesToAdd = new List<IEntity>();
            var retVal = new List<StdConnectInvoice>();

            ItemsToAdd = PopulateQboInvoiceValues(ItemsToAdd);

            foreach (var Invoice in ItemsToAdd)
            {
                InvoicesToAdd.Add(QboInvoiceToInvoice(Invoice));
            }
            // Same ceiling division as above. For example, 21 invoices give 2 chunks, of 20 and 1,
            // sent at offsets 0 and 20.
            var iterations = InvoicesToAdd.Count() / 20 + (InvoicesToAdd.Count() % 20 == 0 ? 0 : 1);
            var returnedAddInvoices = new List<IntuitBatchResponse>();
            if (InvoicesToAdd.Count() > 0)
            {
                for (var i = 0; i < iterations; i++)
                {
                    var addQboManagers = AddQboObjects(InvoicesToAdd.Skip(i * 20).Take(20).ToList(), OperationEnum.create, i * 20);
                    returnedAddInvoices.AddRange(addQboManagers);
                }
            }
            if (returnedAddInvoices != null)
            {
                foreach (var IntuitInvoice in returnedAddInvoices)
                {
                    var qboInvoice = new StdConnectInvoice();
                    if (IntuitInvoice.ResponseType == ResponseType.Exception)
                    {
                        // The parsed Id indexes InvoicesToAdd, the entities that were actually
                        // sent. It does not index ItemsToAdd.
                        var originalInvoice = (Invoice)InvoicesToAdd[Int32.Parse(IntuitInvoice.Id)];
                        qboInvoice = InvoiceToQboInvoice(originalInvoice);
                        foreach (var error in IntuitInvoice.Exception.InnerExceptions)
                        {
                            qboInvoice.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                        }
                    }
                    else
                    {
                        var newInvoice = (Invoice)IntuitInvoice.Entity;
                        QboInvoices.Add(newInvoice);
                        qboInvoice = InvoiceToQboInvoice(newInvoice);
                    }
                    // The foreign-currency fields are copied back from the input invoice whose
                    // InvoiceNumber equals the returned DocNumber. With duplicate numbers the
                    // first one wins. With no match, the result keeps the values produced by
                    // InvoiceToQboInvoice.
                    var originalItem = ItemsToAdd.Where(inv => inv.InvoiceNumber == qboInvoice.DocNumber).FirstOrDefault();
                    if(originalItem != null)
                    {
                        qboInvoice.IsForeignCurrency = originalItem.IsForeignCurrency;
                        qboInvoice.ForeignCurrencySymbol = originalItem.ForeignCurrencySymbol;
                        qboInvoice.ForeignCurrencyCode = originalItem.ForeignCurrencyCode;
                    }
                    retVal.Add(qboInvoice);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Single-credit wrapper over AddCredits. It returns null when no result comes back.
        /// </summary>
        public StdConnectCredit AddCredit(StdConnectCredit credit)
        {
            var credits = new List<StdConnectCredit> {
            credit
             };

            // Only the first element is used, and the list always has exactly one input.
            credit = AddCredits(credits).FirstOrDefault();

            return credit;
        }

        /// <summary>
        /// Mirrors the list overload of AddInvoice for credit memos. Items are populated, converted
        /// to CreditMemo entities, created in chunks of 20, and recorded in QboCredits on success.
        /// </summary>
        public List<StdConnectCredit> AddCredits(List<StdConnectCredit> ItemsToAdd)
        {
            var CreditsToAdd = new List<IEntity>();
            var retVal = new List<StdConnectCredit>();

            ItemsToAdd = PopulateQboCreditValues(ItemsToAdd);

            foreach (var credit in ItemsToAdd)
            {
                CreditsToAdd.Add(QboCreditToCreditMemo(credit));
            }
            var iterations = CreditsToAdd.Count() / 20 + (CreditsToAdd.Count() % 20 == 0 ? 0 : 1);
            var returnedAddCredits = new List<IntuitBatchResponse>();
            if (CreditsToAdd.Count() > 0)
            {
                for (var i = 0; i < iterations; i++)
                {
                    var addQboManagers = AddQboObjects(CreditsToAdd.Skip(i * 20).Take(20).ToList(), OperationEnum.create, i * 20);
                    returnedAddCredits.AddRange(addQboManagers);
                }
            }
            if (returnedAddCredits != null)
            {
                foreach (var IntuitCredit in returnedAddCredits)
                {
                    var qboCredit = new StdConnectCredit();
                    if (IntuitCredit.ResponseType == ResponseType.Exception)
                    {
                        var originalCredit = (CreditMemo)CreditsToAdd[Int32.Parse(IntuitCredit.Id)];
                        qboCredit = CreditMemoToQboCredit(originalCredit);
                        foreach (var error in IntuitCredit.Exception.InnerExceptions)
                        {
                            qboCredit.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                        }
                    }
                    else
                    {
                        var newCredit = (CreditMemo)IntuitCredit.Entity;
                        QboCredits.Add(newCredit);
                        qboCredit = CreditMemoToQboCredit(newCredit);
                    }
                    // Credits carry an InvoiceNumber that is matched against the memo's DocNumber
                    // to restore the foreign-currency fields, the same way as for invoices.
                    var originalItem = ItemsToAdd.Where(inv => inv.InvoiceNumber == qboCredit.DocNumber).FirstOrDefault();
                    if (originalItem != null)
                    {
                        qboCredit.IsForeignCurrency = originalItem.IsForeignCurrency;
                        qboCredit.ForeignCurrencySymbol = originalItem.ForeignCurrencySymbol;
                        qboCredit.ForeignCurrencyCode = originalItem.ForeignCurrencyCode;
                    }
                    retVal.Add(qboCredit);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Single-payment wrapper that passes cusPaymentJournalId through to AddPayments and
        /// returns the first result or null.
        /// </summary>
        public StdConnectPayment AddPayment(StdConnectPayment Payment, string cusPaymentJournalId)
        {
            var Payments = new List<StdConnectPayment> {
            Payment
             };

            Payment = AddPayments(Payments, cusPaymentJournalId).FirstOrDefault();

            return Payment;
        }

        /// <summary>
        /// Creates payments in chunks of 20 after PopulateQboPaymentValues has filled them in.
        /// Successful ones are added to QboPayments. Unlike invoices and credits, no
        /// foreign-currency fields are copied back onto the results.
        /// </summary>
        public List<StdConnectPayment> AddPayments(List<StdConnectPayment> PaymentsToAdd, string cusPaymentJournalId)
        {
            var PaymentsToAddList = new List<IEntity>();
            var retVal = new List<StdConnectPayment>();

            PaymentsToAdd = PopulateQboPaymentValues(PaymentsToAdd);

            foreach (var Payment in PaymentsToAdd)
            {
                PaymentsToAddList.Add(QboPaymentToPayment(Payment));
            }
            var iterations = PaymentsToAddList.Count() / 20 + (PaymentsToAddList.Count() % 20 == 0 ? 0 : 1);
            var returnedAddPayments = new List<IntuitBatchResponse>();
            if (PaymentsToAddList.Count() > 0)
            {
                for (var i = 0; i < iterations; i++)
                {
                    var addQboManagers = AddQboObjects(PaymentsToAddList.Skip(i * 20).Take(20).ToList(), OperationEnum.create, i * 20);
                    returnedAddPayments.AddRange(addQboManagers);
                }
            }
            if (returnedAddPayments != null)
            {
                foreach (var IntuitPayment in returnedAddPayments)
                {
                    var qboPayment = new StdConnectPayment();
                    // A failed payment is rebuilt from the Intuit Payment that was sent, found by
                    // its parsed batch Id.
                    if (IntuitPayment.ResponseType == ResponseType.Exception)
                    {
                        var originalPayment = (Intuit.Ipp.Data.Payment)PaymentsToAddList[Int32.Parse(IntuitPayment.Id)];
                        qboPayment = PaymentToQboPayment(originalPayment);
                        foreach (var error in IntuitPayment.Exception.InnerExceptions)
                        {
                            qboPayment.ValidationErrors.Add(new QboValidationError { Message = error.Detail });
                        }
                    }
                    else
                    {
                        var newPayment = (Intuit.Ipp.Data.Payment)IntuitPayment.Entity;
                        QboPayments.Add(newPayment);
                        qboPayment = PaymentToQboPayment(newPayment);
                    }
                    retVal.Add(qboPayment);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Wraps the contact in a one-element list and calls the list overload of DeleteContact.
        /// </summary>
        public void DeleteContact(StdConnectContact customer)
        {
            DeleteContact(new List<StdConnectContact> { customer });
        }
    }
}
