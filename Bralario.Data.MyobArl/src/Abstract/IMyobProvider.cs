/*
 * Declares the operations a provider offers over MYOB AccountRight data: fetching, searching and
 * adding contacts, jobs, tax codes, accounts, invoices, payments, bills and categories, plus
 * handling company files, session profiles, authorization codes, login and tokens. Several
 * operations come in two overloads, one with no user argument and one taking an OrganisationUser,
 * so callers can use either an implied context or a named user. Each Add method takes a list of
 * entities and returns a list of the same entity type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Services;
using System.Web;
using Bralario.Data.MyobArl.Entities;
using Bralario.Models;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Services.Contact;
using MYOB.AccountRight.SDK.Communication;

namespace Bralario.Data.MyobArl.Abstract {
    public interface IMyobProvider {
        List<MyobContact> FetchAllCustomers();
        List<MyobContact> FetchAllSuppliers();
        List<MyobJob> FetchAllJobs();
        List<MyobTaxCode> FetchAllTaxCodes();

        List<MyobAccount> FetchAllAccounts();

        List<MyobCompanyFile> FindCompanyFiles();
        List<MyobCompanyFile> FindCompanyFiles(OrganisationUser organisationUser);

        List<MyobPayment> FetchPaymentsFromDate(DateTime DateFrom);
        List<MyobPayment> AddPayment(List<MyobPayment> Payments);

        List<MyobInvoice> FetchInvoicesFromDate(DateTime DateFrom);
        /// <summary>
        /// Unlike FetchInvoicesFromDate, this bounds the range at both ends, with dateTo as the
        /// upper limit.
        /// </summary>
        List<MyobInvoice> FetchInvoicesFromDateRange(DateTime dateFrom, DateTime dateTo);
        List<MyobInvoice> AddInvoice(List<MyobInvoice> Invoices);

        List<MyobContact> AddCustomer(List<MyobContact> Customers);
        List<MyobJob> AddJob(List<MyobJob> Jobs);

		void InitialiseUser(OrganisationUser organisationUser);
		/// <summary>
		/// The session profile members all take an OrganisationUser, so a saved MyobSessionProfile
		/// is addressed by that user for restore, get and delete.
		/// </summary>
		void SaveSessionProfile(OrganisationUser organisationUser, MyobSessionProfile myobSessionData);
		MyobSessionProfile RestoreSessionProfile(OrganisationUser organisationUser);
		MyobSessionProfile GetSessionProfile(OrganisationUser organisationUser);
		void DeleteSessionProfile(OrganisationUser organisationUser);
		void DeleteSessionProfileIfInvalid(OrganisationUser organisationUser);

		/// <summary>
		/// Takes the web session state and a slug.
		/// </summary>
		void SetEnvironment(HttpSessionStateBase session, string Slug);
		MyobConnectionStatus CurrentConnection();
		MyobConnectionStatus CurrentConnection(OrganisationUser organisationUser);
		string ConnectionUrl { get; }		

		void SaveAuthorizationCode(string code);		
		void SaveAuthorizationCode(OrganisationUser organisationUser, string code);
		void ClearAuthorizationCode();
		void ClearAuthorizationCode(OrganisationUser organisationUser);

		/// <summary>
		/// Returns a bool so callers can branch on the login result.
		/// </summary>
		bool Login(OrganisationUser organisationUser, string id, string username, string password);
		void Logout();
		void LogoutMyobOnline(OrganisationUser organisationUser);

		string GetCompanyName();

		void RefreshTokensIfExpired(OrganisationUser organisationUser);
		void RefreshTokens(OrganisationUser organisationUser);

		List<MyobContact> FindCustomers(string search);
		List<MyobContact> FindSuppliers(string search);
		List<MyobContact> FindEmployees(string search);
		MyobContact FindEmployee(string lastName, string firstName, string cardId);
		/// <summary>
		/// Has the same parameters as FindEmployee, so callers can switch between the two without
		/// changing arguments.
		/// </summary>
		MyobContact FindEmployeeFromCache(string lastName, string firstName, string cardId);

		MyobAccount GetAccountByCode(string accountCode);

		List<MyobAccount> FetchPaymentAccounts();
		List<MyobAccount> FetchRevenueAccounts();
		DateTime GetLockDate();
		List<MyobAccount> FetchExpenseAccounts();
		List<MyobBill> FetchBillsFromDate(DateTime DateFrom);
		MyobAccount GetExpenseAccountByCode(string accountCode);
		/// <summary>
		/// Takes MyobSupplier, while FetchAllSuppliers and FindSuppliers return MyobContact, so
		/// suppliers are read and written as different types.
		/// </summary>
		List<MyobSupplier> AddSupplier(List<MyobSupplier> suppliers);
		List<MyobBill> AddBill(List<MyobBill> bills);
		List<MyobCategory> FetchCategories();
	}
}
