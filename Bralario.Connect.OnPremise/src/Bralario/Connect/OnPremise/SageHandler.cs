/*
 * Answers requests relayed to an on-premises agent by reading from or writing to a Sage company
 * through SageOnPremiseProxy and posting the results back. The handler is built with a company
 * path, credentials and a Sage version. DealWithRequest decodes the JSON payload and branches on
 * the requested data kind. Each branch opens a fresh proxy, calls Connect, does one read or a
 * batch of writes, disposes the proxy and posts a list through AgentUtils under the original
 * request id. Failures inside a branch are logged and become an error-bearing list, an empty list
 * or a list of what succeeded, depending on the branch, so a matched request still gets a reply.
 */
using Bralario.Connect.DTOs;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using BralarioRequests;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using StdConnectCompanyInfo=Bralario.Data.QBO.Entities.StdConnectCompanyInfo;
using Name = Bralario.Connect.DTOs.Name;
using PhoneNumber = Bralario.Connect.DTOs.PhoneNumber;

namespace Bralario.Connect.OnPremise
{
    /// <summary>
    /// Holds the connection settings for one Sage company and dispatches incoming requests. No
    /// proxy is kept between requests, so each request connects anew with whatever values the
    /// properties hold at that moment.
    /// </summary>
    public class SageHandler
    {
        /// <summary>
        /// Stores the arguments as given without checking them. A bad path or bad credentials only
        /// show up later, when Connect runs inside a request branch, where the exception is caught
        /// and logged.
        /// </summary>
        public SageHandler(string basePath, string userName, string password, string selectedCompanyPath, SageVersion sageVersion)
        {
            BasePath = basePath;
            UserName = userName;
            Password = password;
            SelectedCompanyPath = selectedCompanyPath;
            SageVersion = sageVersion;
            
        }

        private readonly Random rnd = new Random();

        public string BasePath { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Passed to the proxy as the company to open, together with UserName, Password and
        /// SageVersion, each time Connect runs.
        /// </summary>
        public string SelectedCompanyPath { get; set; }

        public SageVersion SageVersion { get; set; }

        /// <summary>
        /// Opens the given proxy on the configured company. Every branch of DealWithRequest calls
        /// this first, inside its try block, so a failed connection is handled the same way as a
        /// failed read or write in that branch.
        /// </summary>
        public void Connect(SageOnPremiseProxy sageProxy)
        {
            sageProxy.Connect(SelectedCompanyPath, UserName, Password, SageVersion);
        }

        /// <summary>
        /// Handles one request. The identifier and request.OriginalRequestId are passed unchanged
        /// to PostResponseList so the reply can be matched to the request. The payload is decoded
        /// outside every try block, so malformed JSON throws out of this method before anything is
        /// posted. A RequestedData value with no case here posts nothing.
        /// </summary>
        public void DealWithRequest(string identifier, BralarioRequests.AgentUtils agentUtils,
            SynergyBrokerDTOs.RequestResultToAgent request)
        {
            var sageRequest = request.Payload.FromJson<SageRequest>();
            Logger.Info("Got request " + sageRequest.RequestedData);
            // Each case has the same shape: a new list, then a using block with Connect and the
            // proxy call inside try, then the post after the using block, so the proxy is disposed
            // before the reply goes out.
            switch (sageRequest.RequestedData)
            {
                case SageRequestedData.StdConnectContact:
                    // Starts empty so the catch block has a list to add the error entry to even
                    // when GetContacts never returned.
                    List<StdConnectContact> stdConnectContacts = new List<StdConnectContact>();
                    // A read that throws is logged and answered with one contact whose validation
                    // error carries the exception message, as company info carries its Error, so
                    // the cloud side can tell it from a company with no contacts.
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            stdConnectContacts = sageProxy.GetContacts();
                        }
                        catch (Exception e)
                        {
                            // The log line records the full exception text and stack trace; only
                            // e.Message reaches the reply.
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            // ValidationErrors is filled by a collection initializer, which calls
                            // Add on the collection the new contact already holds, so the message
                            // is appended to it rather than assigned.
                            stdConnectContacts.Add(new StdConnectContact { ValidationErrors = { e.Message } });
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectContacts);
#pragma warning restore CS0618 // Type or member is obsolete
                    // Logged after posting, so this line appears only if PostResponseList returned
                    // without throwing.
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectInvoice:
                    List<StdConnectInvoice> stdConnectInvoices = new List<StdConnectInvoice>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // StartDate and EndDate come unchanged from the request and go
                            // straight to the proxy; no range check is made here.
                            stdConnectInvoices = sageProxy.GetInvoices(sageRequest.StartDate, sageRequest.EndDate);
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            // Answered as for contacts: one invoice carrying the error.
                            stdConnectInvoices.Add(new StdConnectInvoice { ValidationErrors = { e.Message } });
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectInvoices);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectPayment:
                    var stdConnectPayments = new List<StdConnectPayment>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            stdConnectPayments = sageProxy.GetPayments(sageRequest.StartDate, sageRequest.EndDate);
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            // Same one-entry error reply as for contacts, with the message in
                            // ValidationErrors.
                            stdConnectPayments.Add(new StdConnectPayment { ValidationErrors = { e.Message } });
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectPayments);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.CreateStdConnectInvoices:
                    var createStdConnectInvoices = new List<StdConnectInvoice>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // The invoices to create arrive as a second JSON string inside the
                            // request. It is decoded after Connect and inside try, so a malformed
                            // list is caught and logged like a Sage error.
                            var invoices = sageRequest.AdditionalRequestPayload.FromJson<List<StdConnectInvoice>>();
                            foreach (var stdConnectInvoice in invoices)
                            {
                                // Invoices are created one at a time, and each is added to the
                                // reply only after CreateInvoice returns. With three invoices
                                // where the second throws, the loop stops and only the first is
                                // posted.
                                sageProxy.CreateInvoice(stdConnectInvoice);
                                createStdConnectInvoices.Add(stdConnectInvoice);
                            }
                        }
                        catch (Exception e)
                        {
                            // No error entry is added here, so a failure shows only as a shorter
                            // list, or as an empty one if Connect or decoding failed.
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }

                    var response = new SageResponse();
                    response.IsOk = true;
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        createStdConnectInvoices);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectCompanyInfo:
                    var stdConnectCompanyInfo = new List<StdConnectCompanyInfo>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // The single company record is wrapped in a one-element list so it can
                            // go through the same PostResponseList call as the other kinds.
                            stdConnectCompanyInfo.Add(sageProxy.GetCompanyInfo());
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            // On failure the record carries the message in its Error property
                            // rather than in ValidationErrors.
                            stdConnectCompanyInfo.Add(new StdConnectCompanyInfo()
                            {
                                Error = e.Message
                            });
#pragma warning disable CS0618 // Type or member is obsolete
                            // The reply is posted here. The break that follows leaves the switch
                            // from inside the catch, which disposes the proxy and skips the post
                            // below, so exactly one response goes out in either outcome.
                            agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                                stdConnectCompanyInfo);
#pragma warning restore CS0618 // Type or member is obsolete
                            Logger.Info("post response  " + sageRequest.RequestedData);
                            break;
                        }

                    }

                    response = new SageResponse();
                    response.IsOk = true;
#pragma warning disable CS0618 // Type or member is obsolete
                    // Reached only on success, with one company record in the list.
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectCompanyInfo);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.CreateStdConnectContacts:
                    var createdStdConnectContacts = new List<StdConnectContact>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // Handled as for invoice creation: contacts created before a failure
                            // are posted, later ones are not, and no error entry is added.
                            var contacts = sageRequest.AdditionalRequestPayload.FromJson<List<StdConnectContact>>();
                            foreach (var stdConnectContact in contacts)
                            {
                                sageProxy.CreateContact(stdConnectContact);
                                createdStdConnectContacts.Add(stdConnectContact);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        createdStdConnectContacts);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectTaxCodes:
                    var taxCodes = new List<StdConnectTaxCode>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // If this throws, taxCodes stays the empty list made above and that
                            // empty list is posted.
                            taxCodes = sageProxy.GetTaxCodes();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        taxCodes);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectTaxRates:
                    var taxRates = new List<StdConnectTaxRate>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // Rates are read twice, first with true and then with false, and
                            // joined in that order. If the second read throws, the first read's
                            // results stay in taxRates and are still posted; if the first read
                            // throws, the list is empty.
                            taxRates = sageProxy.GetTaxRates(true);
                            taxRates.AddRange(sageProxy.GetTaxRates(false));
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        taxRates);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectAccounts:
                    var accounts = new List<StdConnectAccount>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // On failure the empty list made above is posted.
                            accounts = sageProxy.GetAccounts();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        accounts);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.CreateStdConnectCredits:
                    var createStdConnectCredits = new List<StdConnectCredit>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // Handled as for invoice creation: credits created before a failure
                            // are posted, and no error entry is added.
                            var credits = sageRequest.AdditionalRequestPayload.FromJson<List<StdConnectCredit>>();
                            foreach (var stdConnectCredit in credits)
                            {
                                sageProxy.CreateCredit(stdConnectCredit);
                                createStdConnectCredits.Add(stdConnectCredit);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }

                    response = new SageResponse();
                    response.IsOk = true;
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        createStdConnectCredits);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectCredits:
                    var stdConnectCredits = new List<StdConnectCredit>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // If this read fails, one credit carrying the error is posted, as for
                            // contacts.
                            stdConnectCredits = sageProxy.GetCredits(sageRequest.StartDate, sageRequest.EndDate);
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            stdConnectCredits.Add(new StdConnectCredit { ValidationErrors = { e.Message } });
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectCredits);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectPaymentMethods:
                    var paymentMethods = new List<StdConnectPaymentMethod>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // On failure the empty list made above is posted, with no error entry.
                            paymentMethods = sageProxy.GetPaymentMethods();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                                paymentMethods);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectSuppliers:
                    var stdConnectSuppliers = new List<StdConnectSupplier>();
                    using (var sageProxy= new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            stdConnectSuppliers = sageProxy.GetSuppliers();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            // Same one-entry error reply as for contacts.
                            stdConnectSuppliers.Add(new StdConnectSupplier { ValidationErrors = { e.Message } });
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectSuppliers);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.CreateStdConnectSuppliers:
                    var createdStdConnectSuppliers = new List<StdConnectSupplier>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // Handled as for invoice creation: suppliers created before a failure
                            // are posted, later ones are not, and no error entry is added.
                            var suppliers = sageRequest.AdditionalRequestPayload.FromJson<List<StdConnectSupplier>>();
                            foreach (var stdConnectSupplier in suppliers)
                            {
                                sageProxy.CreateSupplier(stdConnectSupplier);
                                createdStdConnectSuppliers.Add(stdConnectSupplier);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        createdStdConnectSuppliers);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.CreateStdConnectBills:
                    var createdStdConnectBills = new List<StdConnectBill>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            // Handled as for invoice creation: bills created before a failure are
                            // posted, and a failure adds no error entry.
                            var bills = sageRequest.AdditionalRequestPayload.FromJson<List<StdConnectBill>>();
                            foreach (var stdConnectBill in bills)
                            {
                                sageProxy.CreateBill(stdConnectBill);
                                createdStdConnectBills.Add(stdConnectBill);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }

                    response = new SageResponse();
                    response.IsOk = true;
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        createdStdConnectBills);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.StdConnectItems:
                    var stdConnectItems = new List<StdConnectItem>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            stdConnectItems = sageProxy.GetProductItems();
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                            // Same one-entry error reply as for contacts.
                            stdConnectItems.Add(new StdConnectItem { ValidationErrors = { e.Message } });
                        }
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        stdConnectItems);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;

                case SageRequestedData.CreateStdConnectItems:
                    var createdStdConnectItems = new List<StdConnectItem>();
                    using (var sageProxy = new SageOnPremiseProxy())
                    {
                        try
                        {
                            Connect(sageProxy);
                            var items = sageRequest.AdditionalRequestPayload.FromJson<List<StdConnectItem>>();
                            foreach (var stdConnectItem in items)
                            {
                                // Any result of GetOrAddProductItem is not kept. The item as sent
                                // in the request is what gets added to the reply once the call
                                // returns, and a throw stops the loop as in the other create
                                // branches.
                                sageProxy.GetOrAddProductItem(stdConnectItem);
                                createdStdConnectItems.Add(stdConnectItem);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Caught exception " + e + " stack trace " + e.StackTrace);
                        }
                    }

                    response = new SageResponse();
                    response.IsOk = true;
#pragma warning disable CS0618 // Type or member is obsolete
                    agentUtils.PostResponseList(identifier, request.OriginalRequestId,
                        createdStdConnectItems);
#pragma warning restore CS0618 // Type or member is obsolete
                    Logger.Info("post response  " + sageRequest.RequestedData);
                    break;
            }
        }

        /// <summary>
        /// A single NLog logger shared by all instances and named after this class by
        /// GetCurrentClassLogger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
