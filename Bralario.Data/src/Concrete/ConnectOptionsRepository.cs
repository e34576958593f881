/*
 * Serves a fixed catalogue of connection setting choices, held in code rather than read from
 * storage. Each choice is a ConnectSettingsOption that sets one platform flag (QboSetting,
 * XeroSetting or MyobSetting) and one category flag, such as InvoiceSource, PaymentSource or
 * TrackingOption. GetAllConnectOptions builds the whole catalogue. GetById picks one entry from
 * it, and every other method filters it on one platform flag plus one category flag to give the
 * choices for a single setting. No state is kept between calls, so the methods can be called in
 * any order, and each call works on freshly built objects.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Models.Connect;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Implements IConnectOptionsRepository with no database behind it. Adding or changing a choice
    /// means editing the initializer in GetAllConnectOptions. A getter below picks up the new entry
    /// only when that entry sets the matching platform flag and the matching category flag.
    /// </summary>
    public class ConnectOptionsRepository : IConnectOptionsRepository
    {
        /// <summary>
        /// Each call returns a new list of new objects, so a caller may sort, trim or edit what it
        /// gets without affecting later calls. Ids are unique across all three platforms but are
        /// neither contiguous nor sorted here. The same Name often recurs under different ids: the
        /// discipline choice for the invoice service setting is Id 2, 18 and 29, one per platform.
        /// Code should therefore store and compare the Id, never the Name. Declaration order
        /// matters, because every filter below keeps it.
        /// </summary>
        public IList<ConnectSettingsOption> GetAllConnectOptions()
        {
            // The entry with Id -1 and an empty Name sets QboSetting but no category flag in its
            // initializer. No category filter below returns it; only the full list or GetById(-1)
            // reaches it.
            return new List<ConnectSettingsOption>
            {
                new ConnectSettingsOption { Id = -1, Name = "", QboSetting = true },
                //QuickBooks
                new ConnectSettingsOption { Id = 4, Name = "Export all invoices to QuickBooks Online", InvoiceSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 5, Name = "Include by Synergy invoice prefix", InvoiceSource = true, QboSetting = true },
                //service
                new ConnectSettingsOption { Id = 63, Name = "Synergy project number", ServiceOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 2, Name = "Synergy discipline", ServiceOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 3, Name = "Synergy cost centre", ServiceOption = true, QboSetting = true },

                new ConnectSettingsOption { Id = 9, Name = "No Contact Export", ContactSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 10, Name = "Export All Contacts", ContactSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 11, Name = "Export Contacts with Invoices", ContactSource = true, QboSetting = true },

                new ConnectSettingsOption { Id = 12, Name = "No Payment Synchronisation", PaymentSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 13, Name = "Import Payments from Quickbooks into Synergy", PaymentSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 14, Name = "Export Payments from Synergy into Quickbooks", PaymentSource = true, QboSetting = true },

                new ConnectSettingsOption { Id = 64, Name = "None", ReferenceSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 65, Name = "Synergy project name", ReferenceSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 66, Name = "Synergy client reference number", ReferenceSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 67, Name = "Fixed QuickBooks Online account", AccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 68, Name = "Synergy discipline", AccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 69, Name = "Synergy cost centre", AccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 70, Name = "None", TrackingOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 71, Name = "Project manager", TrackingOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 72, Name = "Contact account manager", TrackingOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 73, Name = "Stage manager", TrackingOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 74, Name = "Discipline", TrackingOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 75, Name = "Cost centre", TrackingOption = true, QboSetting = true },

                new ConnectSettingsOption { Id = 121, Name = "Synergy expense type", BillLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 122, Name = "Synergy bill line description", BillLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 123, Name = "Fixed QBO account", BillAccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 124, Name = "Synergy expense type", BillAccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 126, Name = "Synergy expense type", BillServiceOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 127, Name = "Synergy discipline", BillServiceOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 128, Name = "Synergy cost centre", BillServiceOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 129, Name = "Synergy project, stage, rate and expense type", ExpenseLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 130, Name = "Synergy project and stage", ExpenseLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 131, Name = "Synergy rate and expense type", ExpenseLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 132, Name = "Synergy expense type", ExpenseLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 133, Name = "Synergy expense note", ExpenseLineDescriptionOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 134, Name = "Fixed QBO account", ExpenseAccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 135, Name = "Synergy expense type", ExpenseAccountSource = true, QboSetting = true },
                new ConnectSettingsOption { Id = 137, Name = "Synergy project name", ExpenseServiceOption = true, QboSetting = true },
                new ConnectSettingsOption { Id = 138, Name = "Synergy expense type", ExpenseServiceOption = true, QboSetting = true },

                //Xero

                new ConnectSettingsOption { Id = 15, Name = "Export all invoices to Xero", InvoiceSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 16, Name = "Include by Synergy invoice prefix", InvoiceSource = true, XeroSetting = true },
                //services option
                new ConnectSettingsOption { Id = 26, Name = "None", ServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 38, Name = "Synergy project number", ServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 18, Name = "Synergy discipline", ServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 19, Name = "Synergy cost centre", ServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 20, Name = "No Contact Export", ContactSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 21, Name = "Export All Contacts", ContactSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 22, Name = "Export Contacts with Invoices", ContactSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 23, Name = "No Payment Synchronisation", PaymentSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 24, Name = "Import Payments from Xero into Synergy", PaymentSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 25, Name = "Export Payments from Synergy into Xero", PaymentSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 47, Name = "None", ReferenceSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 41, Name = "Synergy invoice text", ReferenceSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 42, Name = "Synergy project number", ReferenceSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 43, Name = "Synergy client reference number", ReferenceSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 44, Name = "Fixed Xero account", AccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 45, Name = "Synergy discipline", AccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 46, Name = "Synergy cost centre", AccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 48, Name = "None", TrackingOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 49, Name = "Project manager", TrackingOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 50, Name = "Contact account manager", TrackingOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 51, Name = "Stage manager", TrackingOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 52, Name = "Discipline", TrackingOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 53, Name = "Cost centre", TrackingOption = true, XeroSetting = true },

                new ConnectSettingsOption { Id = 79, Name = "Synergy expense type", BillLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 80, Name = "Synergy bill line description", BillLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 81, Name = "Fixed Xero account", BillAccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 82, Name = "Synergy expense type", BillAccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 83, Name = "None", BillServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 85, Name = "Synergy expense type", BillServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 96, Name = "Synergy discipline", BillServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 97, Name = "Synergy cost centre", BillServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 86, Name = "Synergy project, stage, rate and expense type", ExpenseLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 87, Name = "Synergy project and stage", ExpenseLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 88, Name = "Synergy rate and expense type", ExpenseLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 89, Name = "Synergy expense type", ExpenseLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 90, Name = "Synergy expense note", ExpenseLineDescriptionOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 91, Name = "Fixed Xero account", ExpenseAccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 92, Name = "Synergy expense type", ExpenseAccountSource = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 93, Name = "None", ExpenseServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 94, Name = "Synergy project number", ExpenseServiceOption = true, XeroSetting = true },
                new ConnectSettingsOption { Id = 95, Name = "Synergy expense type", ExpenseServiceOption = true, XeroSetting = true },

                new ConnectSettingsOption { Id = 37, Name = "Export all invoices to MYOB", InvoiceSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 27, Name = "Include by Synergy invoice prefix",InvoiceSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 40, Name = "None", ServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 39, Name = "Synergy project name", ServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 29, Name = "Synergy discipline", ServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 30, Name = "Synergy cost centre", ServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 31, Name = "No Contact Export", ContactSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 32, Name = "Export All Contacts", ContactSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 33, Name = "Export Contacts with Invoices", ContactSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 34, Name = "No Payment Synchronisation", PaymentSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 35, Name = "Import Payments from MYOB into Synergy", PaymentSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 36, Name = "Export Payments from Synergy into MYOB",PaymentSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 54, Name = "Not used", InvoiceTextOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 56, Name = "As MYOB header transaction line", InvoiceTextOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 55, Name = "In MYOB invoice comment field", InvoiceTextOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 57, Name = "Not used", ReferenceSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 58, Name = "Synergy project name", ReferenceSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 59, Name = "Synergy project external name", ReferenceSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 60, Name = "Fixed MYOB account", AccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 61, Name = "Synergy discipline", AccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 62, Name = "Synergy cost centre", AccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 116, Name = "None", TrackingOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 117, Name = "Office", TrackingOption = true, MyobSetting = true },

                new ConnectSettingsOption { Id = 98, Name = "Synergy expense type", BillLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 99, Name = "Synergy bill line description", BillLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 100, Name = "Fixed MYOB account", BillAccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 101, Name = "Synergy expense type", BillAccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 102, Name = "None", BillServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 103, Name = "Synergy expense type", BillServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 104, Name = "Synergy discipline", BillServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 105, Name = "Synergy cost centre", BillServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 106, Name = "Synergy project, stage, rate and expense type", ExpenseLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 107, Name = "Synergy project and stage", ExpenseLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 108, Name = "Synergy rate and expense type", ExpenseLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 109, Name = "Synergy expense type", ExpenseLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 110, Name = "Synergy expense note", ExpenseLineDescriptionOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 111, Name = "Fixed MYOB account", ExpenseAccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 112, Name = "Synergy expense type", ExpenseAccountSource = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 113, Name = "None", ExpenseServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 114, Name = "Synergy project name", ExpenseServiceOption = true, MyobSetting = true },
                new ConnectSettingsOption { Id = 115, Name = "Synergy expense type", ExpenseServiceOption = true, MyobSetting = true }
            };
        }

        /// <summary>
        /// Builds the full catalogue and returns the single entry whose Id equals the argument.
        /// Single throws InvalidOperationException when nothing matches, so an id absent from the
        /// catalogue, such as 0 or 1, fails with an exception instead of returning null. It would
        /// also throw if two entries ever shared an id, which is why ids must stay unique across
        /// all platforms.
        /// </summary>
        public ConnectSettingsOption GetById(long id)
        {
            // The whole catalogue is rebuilt for each lookup, so calling this in a loop repeats
            // that construction on every pass.
            return GetAllConnectOptions().Single(x => x.Id == id);
        }

        /// <summary>
        /// Keeps entries where both QboSetting and ServiceOption are true; the == true tests treat
        /// any flag not set as a non-match. The result is Ids 63, 2 and 3 in that order. This list
        /// has no "None" entry, so its first entry is Id 63.
        /// </summary>
        public List<ConnectSettingsOption> GetServiceOptionForQboInvoices()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.ServiceOption == true).ToList();
        }

        /// <summary>
        /// QBO invoice-source choices: Id 4 (export all invoices) and Id 5 (include by invoice
        /// prefix), in that order.
        /// </summary>
        public List<ConnectSettingsOption> GetInvoiceSourceForQboInvoices()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.InvoiceSource == true).ToList();
        }

        /// <summary>
        /// QBO contact-export choices: Ids 9, 10 and 11, running from no export, through all
        /// contacts, to only contacts that have invoices.
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForQboContacts()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.ContactSource == true).ToList();
        }

        /// <summary>
        /// QBO payment synchronisation choices: Id 12 (none), Id 13 (import payments) and Id 14
        /// (export payments).
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForQboPayments()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.PaymentSource == true).ToList();
        }

        /// <summary>
        /// Account source for QBO invoices: Id 67 (a fixed account), then Ids 68 and 69, which take
        /// the account from discipline or cost centre.
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForQboInvoices()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.AccountSource == true).ToList();
        }

        /// <summary>
        /// QBO invoice reference choices: Ids 64, 65 and 66, with Id 64 "None" first.
        /// </summary>
        public List<ConnectSettingsOption> GetReferenceSourceForQboInvoices()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.ReferenceSource == true).ToList();
        }

        /// <summary>
        /// Filters on TrackingOption, the same category flag that the Xero and MYOB
        /// tracking-category methods use, so the QBO class choices are the six entries with Ids 70
        /// to 75.
        /// </summary>
        public List<ConnectSettingsOption> GetQboClassSourceForQboInvoices()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.TrackingOption == true).ToList();
        }

        /// <summary>
        /// QBO bill account source: Id 123 (a fixed account) and Id 124 (from expense type).
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForQboBills()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.BillAccountSource == true).ToList();
        }

        /// <summary>
        /// QBO bill line description choices: Ids 121 and 122.
        /// </summary>
        public List<ConnectSettingsOption> GetLineDescriptionSourceForQboBills()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.BillLineDescriptionOption == true).ToList();
        }

        /// <summary>
        /// Filters on BillServiceOption, which gives Ids 126, 127 and 128 for QBO bills. As with
        /// the QBO invoice service list, there is no "None" entry.
        /// </summary>
        public List<ConnectSettingsOption> GetJobItemSourceForQboBills()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.BillServiceOption == true).ToList();
        }

        /// <summary>
        /// QBO expense account source: Id 134 (a fixed account) and Id 135 (from expense type).
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForQboExpenses()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.ExpenseAccountSource == true).ToList();
        }

        /// <summary>
        /// QBO expense line description choices: five entries, Ids 129 to 133, in declaration
        /// order.
        /// </summary>
        public List<ConnectSettingsOption> GetLineDescriptionSourceForQboExpenses()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.ExpenseLineDescriptionOption == true).ToList();
        }

        /// <summary>
        /// Filters on ExpenseServiceOption, which gives Ids 137 and 138 for QBO expenses.
        /// </summary>
        public List<ConnectSettingsOption> GetJobItemSourceForQboExpenses()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.ExpenseServiceOption == true).ToList();
        }

        //Xero

        public List<ConnectSettingsOption> GetServiceOptionForXeroInvoices()
        {
            // Xero service choices come back in declaration order, not by Id: 26 ("None"), 38, 18,
            // 19. Any caller that sorts by Id would move "None" out of first place.
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.ServiceOption == true).ToList();
        }

        /// <summary>
        /// Xero invoice-source choices: Id 15 (export all invoices) and Id 16 (include by invoice
        /// prefix).
        /// </summary>
        public List<ConnectSettingsOption> GetInvoiceSourceForXeroInvoices()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.InvoiceSource == true).ToList();
        }

        /// <summary>
        /// Account source for Xero invoices: Id 44 (a fixed account), then Ids 45 and 46 for
        /// discipline and cost centre.
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForXeroInvoices()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.AccountSource == true).ToList();
        }

        /// <summary>
        /// Xero reference choices: 47 ("None"), 41, 42, 43. "None" leads even though it has the
        /// highest id of the four.
        /// </summary>
        public List<ConnectSettingsOption> GetReferenceSourceForXeroInvoices()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.ReferenceSource == true).ToList();
        }

        /// <summary>
        /// Filters on TrackingOption with XeroSetting, which gives the six entries with Ids 48 to
        /// 53. Their names match the QBO entries at Ids 70 to 75, but the ids are different.
        /// </summary>
        public List<ConnectSettingsOption> GetTrackingCategorySourceForXeroInvoices()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.TrackingOption == true).ToList();
        }

        /// <summary>
        /// Xero contact-export choices: Ids 20, 21 and 22.
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForXeroContacts()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.ContactSource == true).ToList();
        }

        /// <summary>
        /// Xero payment synchronisation choices: Id 23 (none), Id 24 (import) and Id 25 (export).
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForXeroPayments()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.PaymentSource == true).ToList();
        }

        /// <summary>
        /// Xero bill account source: Id 81 (a fixed account) and Id 82 (from expense type).
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForXeroBills()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.BillAccountSource == true).ToList();
        }

        /// <summary>
        /// Xero bill line description choices: Ids 79 and 80.
        /// </summary>
        public List<ConnectSettingsOption> GetLineDescriptionSourceForXeroBills()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.BillLineDescriptionOption == true).ToList();
        }

        /// <summary>
        /// Filters on BillServiceOption, so the Xero bill inventory-item choices are 83 ("None"),
        /// 85, 96 and 97, in that order.
        /// </summary>
        public List<ConnectSettingsOption> GetInventoryItemSourceForXeroBills()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.BillServiceOption == true).ToList();
        }

        /// <summary>
        /// Xero expense account source: Id 91 (a fixed account) and Id 92 (from expense type).
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForXeroExpenses()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.ExpenseAccountSource == true).ToList();
        }

        /// <summary>
        /// Xero expense line description choices: five entries, Ids 86 to 90.
        /// </summary>
        public List<ConnectSettingsOption> GetLineDescriptionSourceForXeroExpenses()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.ExpenseLineDescriptionOption == true).ToList();
        }

        /// <summary>
        /// Filters on ExpenseServiceOption, so the Xero expense inventory-item choices are 93
        /// ("None"), 94 and 95.
        /// </summary>
        public List<ConnectSettingsOption> GetInventoryItemSourceForXeroExpenses()
        {
            return GetAllConnectOptions().Where(x => x.XeroSetting == true && x.ExpenseServiceOption == true).ToList();
        }

        //MYOB

        public List<ConnectSettingsOption> GetServiceOptionForMyobInvoices()
        {
            // MYOB service choices in declaration order: 40 ("None"), 39, 29, 30.
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.ServiceOption == true).ToList();
        }

        /// <summary>
        /// MYOB invoice-source choices: Id 37 (export all) comes before Id 27 (include by prefix),
        /// because results follow declaration order, not Id.
        /// </summary>
        public List<ConnectSettingsOption> GetInvoiceSourceForMyobInvoices()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.InvoiceSource == true).ToList();
        }

        /// <summary>
        /// MYOB contact-export choices: Ids 31, 32 and 33.
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForMyobContacts()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.ContactSource == true).ToList();
        }

        /// <summary>
        /// MYOB payment synchronisation choices: Id 34 (none), Id 35 (import) and Id 36 (export).
        /// </summary>
        public List<ConnectSettingsOption> GetSourceForMyobPayments()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.PaymentSource == true).ToList();
        }

        /// <summary>
        /// Account source for MYOB invoices: Id 60 (a fixed account), then Ids 61 and 62 for
        /// discipline and cost centre.
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForMyobInvoices()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.AccountSource == true).ToList();
        }

        /// <summary>
        /// MYOB reference choices: 57 ("Not used"), 58, 59.
        /// </summary>
        public List<ConnectSettingsOption> GetReferenceSourceForMyobInvoices()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.ReferenceSource == true).ToList();
        }

        /// <summary>
        /// Only MYOB entries set InvoiceTextOption in the catalogue. The result is 54 ("Not used"),
        /// 56, 55, so the header-line choice comes before the comment-field choice.
        /// </summary>
        public List<ConnectSettingsOption> GetInvoiceTextOptionForMyobInvoices()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.InvoiceTextOption == true).ToList();
        }

        /// <summary>
        /// MYOB bill account source: Id 100 (a fixed account) and Id 101 (from expense type).
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForMyobBills()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.BillAccountSource == true).ToList();
        }

        /// <summary>
        /// MYOB bill line description choices: Ids 98 and 99.
        /// </summary>
        public List<ConnectSettingsOption> GetLineDescriptionSourceForMyobBills()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.BillLineDescriptionOption == true).ToList();
        }

        /// <summary>
        /// Filters on BillServiceOption, which gives 102 ("None") through 105 for MYOB bills.
        /// </summary>
        public List<ConnectSettingsOption> GetJobItemSourceForMyobBills()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.BillServiceOption == true).ToList();
        }

        /// <summary>
        /// MYOB expense account source: Id 111 (a fixed account) and Id 112 (from expense type).
        /// </summary>
        public List<ConnectSettingsOption> GetAccountSourceForMyobExpenses()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.ExpenseAccountSource == true).ToList();
        }

        /// <summary>
        /// MYOB expense line description choices: five entries, Ids 106 to 110.
        /// </summary>
        public List<ConnectSettingsOption> GetLineDescriptionSourceForMyobExpenses()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.ExpenseLineDescriptionOption == true).ToList();
        }

        /// <summary>
        /// Filters on ExpenseServiceOption, which gives 113 ("None"), 114 and 115 for MYOB
        /// expenses.
        /// </summary>
        public List<ConnectSettingsOption> GetJobItemSourceForMyobExpenses()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.ExpenseServiceOption == true).ToList();
        }

        /// <summary>
        /// MYOB tracking choices are just two entries: 116 ("None") and 117 ("Office"). This is
        /// fewer than the six that QBO and Xero each have.
        /// </summary>
        public List<ConnectSettingsOption> GetTrackingCategorySourceForMyobInvoices()
        {
            return GetAllConnectOptions().Where(x => x.MyobSetting == true && x.TrackingOption == true).ToList();
        }

        /// <summary>
        /// Takes no platform argument and filters with QboSetting fixed. An entry appears here only
        /// if its initializer in GetAllConnectOptions sets both QboSetting and SegmentSource.
        /// </summary>
        public List<ConnectSettingsOption> GetSegmentSource()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.SegmentSource == true).ToList();
        }
        /// <summary>
        /// Like GetSegmentSource, this is tied to QboSetting. An entry appears only if it sets both
        /// QboSetting and AttributeContact.
        /// </summary>
        public List<ConnectSettingsOption> GetAttributeContact()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.AttributeContact == true).ToList();
        }

        /// <summary>
        /// Tied to QboSetting as well. An entry appears only if it sets both QboSetting and
        /// AttributeProject.
        /// </summary>
        public List<ConnectSettingsOption> GetAttributeProject()
        {
            return GetAllConnectOptions().Where(x => x.QboSetting == true && x.AttributeProject == true).ToList();
        }
    }
}
