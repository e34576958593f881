/*
 * Sends bills and products/services to QuickBooks Online in batches of at most 20 and turns the
 * batch responses back into StdConnect objects, adding a validation error for each fault. Before
 * anything is sent, the Populate helpers fill in vendor, customer, item and invoice ids by
 * matching names against the provider's cached QBO lists. Successful creates and updates are
 * written back into those caches so later lookups find them. AddQboObjects tags each entity with
 * its position in the caller's full list, and that tag is how a faulted response is traced back to
 * the entity that was sent. FetchQboObjects reads a whole QBO table page by page through
 * QBOConnectRetry, and GetQueryService builds a new service context from the current organisation
 * user for each query.
 */
using Intuit.Ipp.Core;
using Intuit.Ipp.Data;
using Item = Intuit.Ipp.Data.Item;
using Intuit.Ipp.DataService;
using Intuit.Ipp.Exception;
using Intuit.Ipp.OAuth2PlatformClient;
using Intuit.Ipp.QueryFilter;
using Intuit.Ipp.Security;
using RestSharp;
using Newtonsoft.Json;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models.Abstract;
using Bralario.Models.Common;
using QBOEntities = Bralario.Data.QBO.Entities;
using BralarioRequests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Data.QBO.Concrete
{
    public partial class QboProvider : IStdConnectProvider, IConnectProvider<StdConnectInvoice,
        StdConnectCredit,
        StdConnectInvoiceLineItem,
        StdConnectItem,
        StdConnectContact,
        StdConnectPayment,
        StdConnectTaxCode,
        QBOEntities.QboPaymentLineItem,
        QBOEntities.QboValidationError,
        StdConnectAccount,
        StdConnectClass,
        StdConnectBill,
        QBOEntities.QboBillLine,
        StdConnectSupplier,
        QBOEntities.Wiise.CustomerPaymentJournal>
    {

        #region IStdConnectProvider Implementation

        #region BILL
        /// <summary>
        /// Returns one StdConnectBill per batch response. A fault returns the bill that was sent,
        /// with its error details attached. A success returns the bill QBO created, which is also
        /// added to the QboBills cache.
        /// </summary>
        public List<StdConnectBill> AddBill(List<StdConnectBill> ItemsToAdd)
        {
            var BillsToAdd = new List<IEntity>();
            var AddedBills = new List<StdConnectBill>();

            // Vendor and item ids must be resolved before conversion so that QboBillToBill can
            // reference the existing QBO records; a name with no cached match leaves that id
            // unchanged.
            ItemsToAdd = PopulateQboBillValues(ItemsToAdd);

            foreach (var item in ItemsToAdd)
            {
                Bill QboBill = QboBillToBill(item);
                BillsToAdd.Add(QboBill);
            }

            // This is ceiling division into batches of 20. For example, 45 bills give 45/20 = 2
            // plus 1 for the remainder of 5, so there are 3 batches covering indexes 0–19, 20–39
            // and 40–44.
            var loop_ctr = ((BillsToAdd.Count() / 20) + (BillsToAdd.Count() % 20 == 0 ? 0 : 1));
            var allResponses = new List<IntuitBatchResponse>();

            if (BillsToAdd.Count() > 0)
            {
                for (int cycle = 0; cycle < loop_ctr; cycle++)
                {
                    var batchSize = 20;
                    // The third argument, cycle * batchSize, is the index of the slice's first
                    // bill in BillsToAdd. Each batch id therefore equals the bill's index in the
                    // full list, and the fault branch below relies on that.
                    var ResponseList = AddQboObjects(BillsToAdd.Skip(cycle * batchSize).Take(batchSize).ToList(), OperationEnum.create, cycle * batchSize);
                    allResponses.AddRange(ResponseList);
                }
            }
            if (allResponses != null)
            {
                foreach (IntuitBatchResponse result in allResponses)
                {
                    var StdConnectBill = new StdConnectBill();
                    // For a fault, result.Id is parsed back into an index into BillsToAdd. The
                    // bill that was sent is returned, carrying one QboValidationError for each
                    // IdsError detail.
                    if (result.ResponseType == ResponseType.Fault)
                    {
                        //return error object
                        Bill BillResult = (Bill)BillsToAdd[int.Parse(result.Id)];
                        StdConnectBill = BillToQboBill(BillResult);
                        foreach (IdsError ie in result.Exception.InnerExceptions)
                        {
                            StdConnectBill.ValidationErrors.Add(new QBOEntities.QboValidationError { Message = ie.Detail });
                        }
                    }
                    else
                    {
                        Bill BillResult = (Bill)result.Entity;
                        // Caching the created bill means later lookups in this provider see it
                        // without fetching again.
                        QboBills.Add(BillResult);
                        StdConnectBill = BillToQboBill(BillResult);
                    }
                    AddedBills.Add(StdConnectBill);
                }
            }

            // The Synergy ids are copied by position, pairing AddedBills[i] with ItemsToAdd[i].
            // This assumes the responses arrive in the same order, and with the same count, as the
            // input bills.
            for (int i = 0; i < AddedBills.Count; i++)
            {
                AddedBills[i].SynergyBillId = ItemsToAdd[i].SynergyBillId;
                AddedBills[i].SynergyExpenseId = ItemsToAdd[i].SynergyExpenseId;
            }


            return AddedBills;
        }
        #endregion

        #region FIND 

        /// <summary>
        /// Returns the first cached customer whose DisplayName matches exactly, including case, or
        /// null if there is none; it never queries QBO.
        /// </summary>
        public Customer FindCustomerByNames(
            string displayName)
        {
            return QboCustomers.Find(customer => customer.DisplayName == displayName);
        }
        /// <summary>
        /// This is an exact, case-sensitive match against the cached vendor list. It returns null
        /// when no vendor matches.
        /// </summary>
        public Vendor FindVendorByNames(
            string displayName)
        {
            return QboVendors.Find(vendor => vendor.DisplayName == displayName);
        }
        /// <summary>
        /// Finds an item by exact Name in the cached QboItems list and returns null when there is
        /// no match.
        /// </summary>
        private Item FindItemByName(string name)
        {
            return QboItems.Find(x => x.Name == name);
        }
        public PaymentMethod FindPaymentMethodByName(string name)
        {
            return QboPaymentMethods.Find(x => x.Name == name);
        }
        /// <summary>
        /// The cache is checked first and QBO is queried only on a miss, so each invoice is fetched
        /// from the server at most once as long as it is found.
        /// </summary>
        private Invoice FindInvoiceByNameAndDate(string DocNumber, DateTime TxnDate)
        {
            // The cached match ignores case and surrounding whitespace in DocNumber and compares
            // only the calendar date of TxnDate, so a time of day never prevents a match.
            var QboInvoice = QboInvoices.Find(x => x.DocNumber.Trim().ToLower() == DocNumber.Trim().ToLower() && x.TxnDate.Date == TxnDate.Date);
            if (QboInvoice == null)
            {
                // The date is formatted as yyyy-MM-dd, and each single quote in DocNumber is
                // escaped with a backslash so the value stays inside the quoted literal. For
                // example, O'Neil becomes O\'Neil.
                string query = "SELECT * FROM Invoice WHERE TxnDate = '" +
                    TxnDate.Date.ToString("yyyy-MM-dd") +
                    "' AND DocNumber = '" +
                    DocNumber?.Replace("'", "\\'") + "'";
                // Only the first returned invoice is used. It is added to the cache so the next
                // lookup for the same number and date is answered locally.
                QboInvoice = FindInvoice(query).FirstOrDefault();
                if (QboInvoice != null) QboInvoices.Add(QboInvoice);
            }
            return QboInvoice;

        }
        /// <summary>
        /// Matches a tax rate by its exact Id in the cached QboTaxRates list.
        /// </summary>
        private TaxRate FindTaxRateById(string id)
        {
            return QboTaxRates.Find(x => x.Id == id);
        }
        /// <summary>
        /// Returns the first cached tax code whose sales tax rate list references the given rate
        /// id. Codes with no SalesTaxRateList are skipped, and purchase rate lists are not
        /// examined.
        /// </summary>
        private TaxCode FindTaxCodeByRateId(string id)
        {
            return QboTaxCodes.Where(a => a.SalesTaxRateList != null
            && a.SalesTaxRateList.TaxRateDetail.Any(b => b.TaxRateRef.Value == id)).FirstOrDefault();
        }
        #endregion FIND

        #region Private Methods

        /// <summary>
        /// Mutates each invoice in place and returns the same list. The customer id is set from the
        /// contact's display name and each line item id from its item name, and any name with no
        /// cached match leaves the existing value untouched.
        /// </summary>
        private List<StdConnectInvoice> PopulateQboInvoiceValues(List<StdConnectInvoice> QboInvoices)
        {
            foreach (var StdConnectInvoice in QboInvoices)
            {
                var QboCustomer = FindCustomerByNames(StdConnectInvoice.Contact.DisplayName);
                if (QboCustomer != null) StdConnectInvoice.QboCustId = QboCustomer.Id;

                foreach (var line in StdConnectInvoice.InvoiceLines.Where(a => a.LineItem != null))
                {
                    var item = FindItemByName(line.LineItem.Name);
                    if (item != null) line.LineItem.Id = item.Id;
                }
            }
            return QboInvoices;
        }

        /// <summary>
        /// Works like the invoice version but for bills. The vendor is resolved from
        /// Supplier.DisplayName into QboVendorId, and lines without a LineItem are skipped.
        /// </summary>
        private List<StdConnectBill> PopulateQboBillValues(List<StdConnectBill> QboBills)
        {
            foreach (var StdConnectBill in QboBills)
            {
                var QboVendor = FindVendorByNames(StdConnectBill.Supplier.DisplayName);
                if (QboVendor != null) StdConnectBill.QboVendorId = QboVendor.Id;
                
                
                
                foreach (var line in StdConnectBill.BillLines.Where(a => a.LineItem != null))
                {
                    var item = FindItemByName(line.LineItem.Name);
                    if (item != null) line.LineItem.Id = item.Id;
                }
            }
            return QboBills;
        }
        /// <summary>
        /// The credit's customer and line item ids are resolved by name, the same way as for
        /// invoices.
        /// </summary>
        private List<StdConnectCredit> PopulateQboCreditValues(List<StdConnectCredit> qboCredits)
        {
            foreach (var StdConnectCredit in qboCredits)
            {
                var QboCustomer = FindCustomerByNames(StdConnectCredit.Contact.DisplayName);
                if (QboCustomer != null) StdConnectCredit.QboCustId = QboCustomer.Id;

                foreach (var line in StdConnectCredit.InvoiceLines.Where(a => a.LineItem != null))
                {
                    var item = FindItemByName(line.LineItem.Name);
                    if (item != null) line.LineItem.Id = item.Id;
                }
            }
            return qboCredits;
        }
        /// <summary>
        /// Sets both the customer id and the id of the invoice being paid. The invoice is matched
        /// by number and date, and FindInvoiceByNameAndDate may query QBO and add to the invoice
        /// cache.
        /// </summary>
        private List<StdConnectPayment> PopulateQboPaymentValues(List<StdConnectPayment> QboPayments)
        {
            foreach (var StdConnectPayment in QboPayments)
            {
                var QboCustomer = FindCustomerByNames(
                      StdConnectPayment.QboCustomer.DisplayName
                      );
                if (QboCustomer != null) StdConnectPayment.QboCustId = QboCustomer.Id;

                var QboInvoice = FindInvoiceByNameAndDate(StdConnectPayment.InvoiceNumber, StdConnectPayment.InvoiceDate);
                if (QboInvoice != null) StdConnectPayment.QboInvoiceId = QboInvoice.Id;
            }
            return QboPayments;
        }
        #endregion Private Methods

        #region Qbo Methods

        /// <summary>
        /// Each call rebuilds the rest profile and service context from _organisationUser, so a
        /// query always runs under the current organisation user.
        /// </summary>
        private QueryService<T> GetQueryService<T>()
        {
            RestProfile restProfile = GetRestProfile(_organisationUser);
            ServiceContext serviceContext = GetServiceContext(restProfile);
            return new QueryService<T>(serviceContext);
        }

        /// <summary>
        /// Sends one batch for the given operation and returns the per-item responses. An empty
        /// input returns null, which is why callers invoke it only with non-empty slices.
        /// </summary>
        private IReadOnlyCollection<IntuitBatchResponse> AddQboObjects(List<IEntity> QboObjectsToAdd, OperationEnum action, int firstId = 0)
        {

            var StdConnectResults = new QBOEntities.QboResults();

            if (QboObjectsToAdd.Count > 0)
            {

                var faultedList = new List<string>();

                // Every entity gets its position in the caller's whole list (firstId plus its index
                // in this slice) as its batch id. The callers read that id back to find the entity
                // that was sent when a response is a fault.
                Batch Batch = GetQboDataService().CreateNewBatch();
                for (int i = 0; i < QboObjectsToAdd.Count; i++)
                {
                    Batch.Add(QboObjectsToAdd[i], (firstId + i).ToString(), action);
                    faultedList.Add(i.ToString());
                }

                // A failure of the whole batch leaves no item responses, so it is thrown on to the
                // caller. Per-item faults reach the caller through ResponseType rather than as an
                // exception.
                Batch.Execute();
                return Batch.IntuitBatchItemResponses;
            }
            // Reached only when the list is empty.
            return null;
        }

        /// <summary>
        /// Collects every row of a QBO table into one list. The row count is fetched first through
        /// UpdateTableCount, and then QueryAllData calls the paging callback once per page.
        /// </summary>
        private List<T> FetchQboObjects<T>(
            string table)
        {
            List<T> allObjects = new List<T>();


            // QBOConnectRetry is keyed by the organisation user's Id, which requires
            // _organisationUser to be a BaseOrganisationUser.
            QBOConnectRetry QBOConnectRetry = new QBOConnectRetry(((BaseOrganisationUser)_organisationUser).Id);
            QBOConnectRetry.UpdateTableCount("Get " + table + " count", () => GetQueryService<T>().ExecuteIdsQuery(QBOConnectRetry.GetCountQuery(table) + " ").Count());
            QBOConnectRetry.QueryAllData("Get all entries from " + table,
                (page) =>
                {
                    // Each page is appended to allObjects; QueryAllData receives the number of rows
                    // this page brought.
                    var QboObjects = GetQueryService<T>().ExecuteIdsQuery(QBOConnectRetry.GetSelectAllQuery(table) + "  " + QBOConnectRetry.GetPagingQuery(page)).ToList();
                    allObjects.AddRange(QboObjects);

                    return QboObjects.Count();
                });

            // Holds all the rows appended by the page callbacks, and it is empty if no page
            // returned rows.
            return allObjects;
        }
        /// <summary>
        /// Wraps a single item in a list. It returns the first result, or null if the item yielded
        /// no response, for instance an Id that is not in the QboItems cache.
        /// </summary>
        public StdConnectItem AddLineItems(StdConnectItem item)
        {
            var itemList = new List<StdConnectItem>() { item };
            item = AddLineItems(itemList).FirstOrDefault();
            return item;
        }
        /// <summary>
        /// Add Line Items ie Product/Services
        /// </summary>
        /// <param name="ItemsToAddOrUpdate"></param>
        /// <returns></returns>
        public List<StdConnectItem> AddLineItems(List<StdConnectItem> ItemsToAddOrUpdate)
        {

            // Items with a blank Id are created and the rest are updated. In the returned list all
            // create results come first and all update results follow, so its order can differ
            // from the input's.
            var ItemsToAdd = new List<IEntity>();
            var ItemsToUpdate = new List<IEntity>();
            var Result = new List<StdConnectItem>();

            foreach (var item in ItemsToAddOrUpdate)
            {
                // A null, empty or whitespace-only Id marks an item as new.
                if (String.IsNullOrWhiteSpace(item.Id))
                {
                    ItemsToAdd.Add(QboItemToItem(item));
                }
                else
                {
                    // An update needs the cached QBO Item. An Id that is missing from QboItems is
                    // skipped and produces no entry in the result.
                    var qboItem = (QboItems.Where(i => i.Id == item.Id)).FirstOrDefault();
                    if (qboItem != null)
                    {
                        // Update QBO Item TO Synergy Item
                        var newitem = UpdateItem(qboItem, item);
                        // UpdateItem changes the cached Item object itself, so the cache already
                        // holds the new account references before QBO answers.
                        ItemsToUpdate.Add(newitem);
                    }
                }
            }
            if (ItemsToAdd.Count > 0)
            {
                //Add items to Qbo

                var loop_ctr = ((ItemsToAdd.Count() / 20) + (ItemsToAdd.Count() % 20 == 0 ? 0 : 1));
                // Creates are batched in groups of 20, with the same ceiling-division count and
                // firstId offsets as in AddBill.
                var allResponses = new List<IntuitBatchResponse>();

                if (ItemsToAdd.Count() > 0)
                {
                    for (int cycle = 0; cycle < loop_ctr; cycle++)
                    {
                        var batchSize = 20;
                        var ResponseList = AddQboObjects(ItemsToAdd.Skip(cycle * batchSize).Take(batchSize).ToList(), OperationEnum.create, cycle * batchSize);
                        allResponses.AddRange(ResponseList);
                    }
                }

                if (allResponses != null)
                {
                    foreach (IntuitBatchResponse result in allResponses)
                    {
                        var StdConnectItem = new StdConnectItem();
                        if (result.ResponseType == ResponseType.Fault)
                        {
                            //return error object
                            Item ItemResult = (Item)ItemsToAdd[int.Parse(result.Id)];
                            // The failed item is recovered by parsing result.Id as an index into
                            // ItemsToAdd.
                            StdConnectItem = ItemToQboItem(ItemResult);
                            foreach (IdsError ie in result.Exception.InnerExceptions)
                            {
                                StdConnectItem.ValidationErrors.Add(new QBOEntities.QboValidationError { Message = ie.Detail });

                                // Error details are traced only for one specific organisation user
                                // id, or when the SynergyEnvironment app setting is anything other
                                // than live, which includes a missing setting.
                                if (((BaseOrganisationUser)_organisationUser).Id == 5777 || System.Configuration.ConfigurationManager.AppSettings["SynergyEnvironment"] != "live")
                                {
                                    TraceLogger.LogTrace("qbo-" + ((BaseOrganisationUser)_organisationUser).Username + " -> item-errors -> " + (string.IsNullOrWhiteSpace(result.Id) ? "item.Id:NULL" : "item.Id:" + result.Id) + " -> error:" + ie.Detail, null, false);
                                }
                            }

                        }
                        else
                        {
                            Item ItemResult = (Item)result.Entity;
                            // New items are appended to the cache so that FindItemByName resolves
                            // them in later bill and invoice population.
                            QboItems.Add(ItemResult);
                            StdConnectItem = ItemToQboItem(ItemResult);
                        }
                        Result.Add(StdConnectItem);
                    }
                }
            }

            // Updates follow the same batching, but with OperationEnum.update, and their result.Id
            // values index into ItemsToUpdate.
            if (ItemsToUpdate.Count > 0)
            {

                //add to qbo
                var loop_ctr = ((ItemsToUpdate.Count() / 20) + (ItemsToUpdate.Count() % 20 == 0 ? 0 : 1));
                var allResponses = new List<IntuitBatchResponse>();

                if (ItemsToUpdate.Count() > 0)
                {
                    for (int cycle = 0; cycle < loop_ctr; cycle++)
                    {
                        var batchSize = 20;
                        // The offset cycle * batchSize keeps batch ids equal to positions in
                        // ItemsToUpdate across batches.
                        var ResponseList = AddQboObjects(ItemsToUpdate.Skip(cycle * batchSize).Take(batchSize).ToList(), OperationEnum.update, cycle * batchSize);
                        allResponses.AddRange(ResponseList);
                    }
                }

                if (allResponses != null)
                {
                    foreach (IntuitBatchResponse result in allResponses)
                    {
                        var StdConnectItem = new StdConnectItem();
                        if (result.ResponseType == ResponseType.Fault)
                        {

                            //return error object
                            Item ItemResult = (Item)ItemsToUpdate[int.Parse(result.Id)];
                            // The returned item on a fault is the locally modified cached object,
                            // not the server's copy.
                            StdConnectItem = ItemToQboItem(ItemResult);
                            foreach (IdsError ie in result.Exception.InnerExceptions)
                            {
                                StdConnectItem.ValidationErrors.Add(new QBOEntities.QboValidationError { Message = ie.Detail });

                                if (((BaseOrganisationUser)_organisationUser).Id == 5777 || System.Configuration.ConfigurationManager.AppSettings["SynergyEnvironment"] != "live")
                                {
                                    TraceLogger.LogTrace("qbo-" + ((BaseOrganisationUser)_organisationUser).Username + " -> item-errors -> " + (string.IsNullOrWhiteSpace(result.Id) ? "item.Id:NULL" : "item.Id:" + result.Id) + " -> error:" + ie.Detail, null, false);
                                }
                            }

                        }
                        else
                        {
                            Item itemResult = (Item)result.Entity;
                            // The cached entry is replaced by matching on Name rather than Id, and
                            // the item is appended if no name matches.
                            var oldItem = QboItems.Where(c => c.Name == itemResult.Name).FirstOrDefault();
                            if (oldItem != null)
                            {
                                //replace existing item with old qbo data
                                QboItems[QboItems.IndexOf(oldItem)] = itemResult;
                            }
                            else
                            {

                                QboItems.Add(itemResult);
                            }

                            StdConnectItem = ItemToQboItem(itemResult);
                        }
                        Result.Add(StdConnectItem);
                    }
                }

            }

            // Holds results for every created item and for each update whose Id was found in the
            // cache.
            return Result;
        }

        /// <summary>
        /// Sets income and/or expense account references on the given QBO Item according to which
        /// Synergy ids are non-zero, and returns the same Item instance.
        /// </summary>
        private Item UpdateItem(
            Item item,
            QBOEntities.StdConnectItem qboItem)
        {
            var incomeAccount = new QBOEntities.StdConnectAccount();
            // The account defaults to a new empty object, not null, when no income account id is
            // given. It is replaced by the matching account, or by null, only when an id is
            // present.
            if (qboItem.IncomeAccountId != null)
            {
                // The comparison is against the lower-cased id, so the account's QboId must be
                // stored in lower case to match.
                incomeAccount = FetchAllAccounts().Where(acct => acct.QboId == qboItem.IncomeAccountId.ToLower()).FirstOrDefault();
            }

            var expenseAccount = new QBOEntities.StdConnectAccount();
            if (qboItem.ExpenseAccountId != null)
            {
                expenseAccount = FetchAllExpenseAccounts().Where(acct => acct.QboId == qboItem.ExpenseAccountId.ToLower()).FirstOrDefault();
            }


            // With an invoice id and no bill id, only the income reference is set. For example,
            // SynergyInvoiceId 12 with SynergyBillId 0 sets IncomeAccountRef, and when both ids
            // are 0 nothing is changed.
            if (qboItem.SynergyInvoiceId != 0 && qboItem.SynergyBillId == 0) //Income
            {
                if (incomeAccount != null)
                {
                    item.IncomeAccountRef = new ReferenceType() { name = incomeAccount.AccountName, Value = incomeAccount.QboId };
                }

            }
            else if (qboItem.SynergyBillId != 0 && qboItem.SynergyInvoiceId == 0) //Cost
            {
                // With only a bill id, only the expense reference is set.
                if (expenseAccount != null)
                {
                    item.ExpenseAccountRef = new ReferenceType() { name = expenseAccount.AccountName, Value = expenseAccount.QboId };
                }

            }
            else if (qboItem.SynergyInvoiceId != 0 && qboItem.SynergyBillId != 0) //Both
            {
                // When both ids are non-zero, both references are set, each only if its account
                // was resolved.
                if (expenseAccount != null)
                {
                    item.ExpenseAccountRef = new ReferenceType() { name = expenseAccount.AccountName, Value = expenseAccount.QboId };
                }
                if (incomeAccount != null)
                {
                    item.IncomeAccountRef = new ReferenceType() { name = incomeAccount.AccountName, Value = incomeAccount.QboId };
                }
            }
            // The same Item that was passed in is returned after in-place changes, so for the
            // update path the cached QboItems entry is modified too.
            return item;

        }

        #endregion Qbo Methods


        /// <summary>
        /// Wraps one contact into a list for AddCustomers and returns the first result, or null if
        /// there were none.
        /// </summary>
        public StdConnectContact AddCustomer(StdConnectContact customer)
        {
            var customerList = new List<StdConnectContact>() { customer };
            customer = AddCustomers(customerList).FirstOrDefault();
            return customer;
        }
        #endregion IStdConnectProvider Implementation

    }
}
