/*
 * Declares the adapter for one connected accounting system. It exposes methods that read records
 * from that system, methods that write lists of records back, and methods for per-user session
 * data. Its type parameters carry the same constraints as the core service, plus types for tax
 * codes, accounts, categories and payment journals. Read methods filter by date or return full
 * lists. Each write method takes a list and returns a list of the same element type.
 */
using System.Collections.Generic;
using Bralario.Models.Abstract.Connect;

namespace Bralario.Models.Abstract
{
	/// <summary>
	/// The Fetch and Add methods take no user argument, so any user context they need must come
	/// from state the implementation holds, such as the user passed to InitialiseUser and returned
	/// by GetUser. FetchAllSuppliers returns ConnectContact, not ConnectSupplier. The optional
	/// cusPaymentJournalId defaults to an empty string. A caller that omits it through this
	/// interface gets that default whatever the implementation declares. FetchPaymentsFromDate also
	/// takes the fetched credits, so credits are fetched before payments.
	/// </summary>
	public interface IConnectProvider<ConnectInvoice, ConnectCredit, ConnectInvoiceLine, ConnectLineItem, ConnectContact, ConnectPayment, ConnectTaxCode, ConnectPaymentLine, ConnectErrorItem, ConnectAccount, ConnectCategory, ConnectBill, ConnectBillLine, ConnectSupplier, CustomerPaymentJournal>
		where ConnectInvoice : IConnectInvoice<ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectErrorItem>
		where ConnectCredit : IConnectCredit<ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectErrorItem>
		where ConnectInvoiceLine : IConnectInvoiceLine<ConnectLineItem, ConnectErrorItem>
		where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
		where ConnectContact : IConnectContact<ConnectErrorItem>
		where ConnectPayment:IConnectPayment<ConnectPaymentLine,ConnectErrorItem>
		where ConnectTaxCode : IConnectTaxCode
		where ConnectPaymentLine : IConnectPaymentLine
		where ConnectErrorItem : IConnectValidationError, new()
        where ConnectAccount : IConnectAccount
        where ConnectCategory : IConnectCategory
		where ConnectBill : IConnectBill<ConnectBillLine, ConnectLineItem, ConnectSupplier, ConnectErrorItem>
        where ConnectBillLine : IConnectBillLine<ConnectLineItem, ConnectErrorItem>
        where ConnectSupplier : IConnectSupplier<ConnectErrorItem>
		where CustomerPaymentJournal : ICustomerPaymentJournal
	{
		void InitialiseUser(OrganisationUser organisationUser);
		System.DateTime GetLockDate(OrganisationUser organisationUser);
        List<ConnectBill> FetchBillsFromDate(System.DateTime DateFrom);
		List<ConnectInvoice> FetchInvoicesFromDate(System.DateTime DateFrom);
		ConnectInvoice FetchInvoiceByNumberAndDate(string number, System.DateTime invoiceDate);
		List<ConnectInvoice> FetchInvoicesFromDateRange(System.DateTime dateFrom, System.DateTime dateTo);
		List<ConnectCredit> FetchCreditsFromDate(System.DateTime dateFrom);
		List<ConnectPayment> FetchPaymentsFromDate(System.DateTime DateFrom, List<ConnectCredit> credits, string cusPaymentJournalId = "");
		List<ConnectLineItem> FetchAllItems();
		List<ConnectContact> FetchAllCustomers();
		List<ConnectContact> FetchAllSuppliers();
		string GetAccountCode();
        List<ConnectTaxCode> FetchAllTaxCodes();
        string GetPaymentAccount();
        List<ConnectAccount> FetchAllPaymentAccounts();
        List<ConnectAccount> FetchAllExpenseAccounts();
        List<ConnectCategory> FetchAllCategories();
        IConnectSessionProfile GetSessionProfile(OrganisationUser organisationUser);
        List<ConnectLineItem> AddLineItems(List<ConnectLineItem> exportLineItems);
		List<ConnectContact> AddCustomers(List<ConnectContact> exportContacts);
		List<ConnectInvoice> AddInvoice(List<ConnectInvoice> exportInvoices);
		List<ConnectCredit> AddCredits(List<ConnectCredit> exportCredits);
		List<ConnectPayment> AddPayments(List<ConnectPayment> exportPayments, string cusPaymentJournalId = "");
		List<ConnectBill> AddBill(List<ConnectBill> exportBills);
		List<CustomerPaymentJournal> FetchAllCustomerPaymentJournals(); 
		OrganisationUser GetUser();
	}
}
