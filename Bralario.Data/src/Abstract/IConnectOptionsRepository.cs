/*
 * Declares lookups that return lists of ConnectSettingsOption for the connect screens. They are
 * grouped by provider (QBO, Xero, MYOB) and by document kind (invoices, bills, expenses, contacts,
 * payments), with a few lookups that name no provider. None of the provider-specific getters take
 * a parameter, so nothing narrows their results by organisation or settings record. The only
 * key-based lookup is GetById; GetAllConnectOptions returns every option as an IList.
 */
using System.Collections.Generic;
using Bralario.Models.Connect;

namespace Bralario.Data.Abstract
{
    public interface IConnectOptionsRepository
    {
        List<ConnectSettingsOption> GetInvoiceSourceForQboInvoices();
        List<ConnectSettingsOption> GetServiceOptionForQboInvoices();
        List<ConnectSettingsOption> GetAccountSourceForQboInvoices();
        List<ConnectSettingsOption> GetReferenceSourceForQboInvoices();
        /// <summary>
        /// QBO invoices use a class source in the place where the Xero and MYOB invoice getters use
        /// a tracking category source.
        /// </summary>
        List<ConnectSettingsOption> GetQboClassSourceForQboInvoices();

        IList<ConnectSettingsOption> GetAllConnectOptions();
        /// <summary>
        /// Like every other getter here, this takes no organisation id, so the option id alone
        /// identifies the option.
        /// </summary>
        ConnectSettingsOption GetById(long id);
        List<ConnectSettingsOption> GetSegmentSource();
        List<ConnectSettingsOption> GetAttributeContact();
        List<ConnectSettingsOption> GetAttributeProject();

        //xero
        List<ConnectSettingsOption> GetInvoiceSourceForXeroInvoices();
        List<ConnectSettingsOption> GetServiceOptionForXeroInvoices();
        List<ConnectSettingsOption> GetSourceForXeroContacts();
        List<ConnectSettingsOption> GetSourceForXeroPayments();
        List<ConnectSettingsOption> GetAccountSourceForXeroInvoices();
        List<ConnectSettingsOption> GetReferenceSourceForXeroInvoices();
        /// <summary>
        /// Xero and MYOB both expose a tracking category source for invoices, so changes to one
        /// provider's option set may need matching changes in the other.
        /// </summary>
        List<ConnectSettingsOption> GetTrackingCategorySourceForXeroInvoices();

        /// <summary>
        /// The Xero bill getters and the Xero expense getters match one to one: account source,
        /// line description source and inventory item source.
        /// </summary>
        List<ConnectSettingsOption> GetAccountSourceForXeroBills();
        List<ConnectSettingsOption> GetLineDescriptionSourceForXeroBills();
        List<ConnectSettingsOption> GetInventoryItemSourceForXeroBills();

        List<ConnectSettingsOption> GetAccountSourceForXeroExpenses();
        List<ConnectSettingsOption> GetLineDescriptionSourceForXeroExpenses();
        List<ConnectSettingsOption> GetInventoryItemSourceForXeroExpenses();

        //MYOB Invoice Settings
        List<ConnectSettingsOption> GetServiceOptionForMyobInvoices();
        List<ConnectSettingsOption> GetInvoiceSourceForMyobInvoices();
        List<ConnectSettingsOption> GetSourceForMyobContacts();
        List<ConnectSettingsOption> GetSourceForMyobPayments();
        List<ConnectSettingsOption> GetAccountSourceForMyobInvoices();
        List<ConnectSettingsOption> GetReferenceSourceForMyobInvoices();
        /// <summary>
        /// Among the getters shown, only MYOB invoices have an invoice text option.
        /// </summary>
        List<ConnectSettingsOption> GetInvoiceTextOptionForMyobInvoices();
        List<ConnectSettingsOption> GetTrackingCategorySourceForMyobInvoices();

        //MYOB Bill Settings

        List<ConnectSettingsOption> GetAccountSourceForMyobBills();
        /// <summary>
        /// MYOB bills and expenses use a job item source where Xero uses an inventory item source.
        /// </summary>
        List<ConnectSettingsOption> GetLineDescriptionSourceForMyobBills();
        List<ConnectSettingsOption> GetJobItemSourceForMyobBills();

        //MYOB Expense Settings

        List<ConnectSettingsOption> GetAccountSourceForMyobExpenses();
        List<ConnectSettingsOption> GetLineDescriptionSourceForMyobExpenses();
        List<ConnectSettingsOption> GetJobItemSourceForMyobExpenses();


        //qbo

        List<ConnectSettingsOption> GetAccountSourceForQboBills();
        /// <summary>
        /// QBO bill and expense getters use the same account, line description and job item trio as
        /// MYOB, not the Xero inventory item form.
        /// </summary>
        List<ConnectSettingsOption> GetLineDescriptionSourceForQboBills();
        List<ConnectSettingsOption> GetJobItemSourceForQboBills();

        List<ConnectSettingsOption> GetAccountSourceForQboExpenses();
        List<ConnectSettingsOption> GetLineDescriptionSourceForQboExpenses();
        List<ConnectSettingsOption> GetJobItemSourceForQboExpenses();



    }
}
