/*
 * Builds the column layouts that list screens use: each public method creates a fresh ListViews,
 * fills it with ListView entries that carry ListColumn definitions (key, localized heading,
 * formatting flags), and returns it. The methods for project transactions, projects, staff and
 * financials first load the organisation's security matrix into a shared field. They then add or
 * leave out whole views or single columns according to its flags. Where a column is dropped,
 * several of them add its width to the first column's Span. The stage and rate-group methods
 * instead turn caller-supplied lists into one view each. No method changes its arguments.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;
using L10nResources = Bralario.L10n.Strings;
namespace Bralario.Business.Practice.Concrete
{
    public class ListViewsService : BaseSecurityService, IListViewsService
    {
        /// <summary>
        /// Holds the matrix loaded by the most recent call that needs one. ProjectTransactionViews,
        /// ProjectViews, StaffViews, ProjectFincancials and OfficeFincancials each assign it from
        /// SecurityMatrix(organisationId) as their first statement, so within one of those calls it
        /// belongs to that call's organisation. The other methods neither set nor read it, and its
        /// value between calls is whatever the last such call left behind.
        /// </summary>
        private SecurityMatrix _securityMatrix;
        /// <summary>
        /// Only forwards the security service to the base class, where the SecurityMatrix lookup
        /// used by this class lives; nothing is loaded until a view method runs.
        /// </summary>
        public ListViewsService(ISecurityService security)
             : base(security)
        {

        }

        #region Invoice Views
        /// <summary>
        /// Return list of view columns for user based on security matrix.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public ListViews OrganisationInvoiceViewsForCurrentUser(long organisationId)
        {

            // Builds three invoice views in this order: default, invoice contact and aged debtor.
            // No security check is made, so every caller gets the same columns and only
            // OrganisationId differs. Every view uses Id 0 and IsStandard true, and the ListName
            // values "default", "invoiceContact" and "agedDebtor" tell the views apart within the
            // returned set.
            ListViews lvss = new ListViews();
            // The default view's Name is the literal "Default", whereas
            // ProjectInvoiceViewsForCurrentUser takes the name from the Default resource.
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // The first argument is the key of the value the column shows; dotted keys such as
            // Project.Name reach through a related item. The second is the localized heading.
            // Date, project, contact and status are the card-view columns here, each at
            // CardViewSize 6.
            d.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate) { IsShortDate = true, CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("Project.Name", L10nResources.Project) { IsLink = true, CardViewVisable = true, CardViewSize = 6 });
            // Contact is the only column in this view that passes a third constructor argument,
            // here 1, and the only one with ContactPopup set.
            d.Columns.Add(new ListColumn("Contact", L10nResources.Contact, 1) { ContactPopup = true, CardViewVisable = true, CardViewSize = 6 });
            // This view keys status on StatusDisplay, whereas ContactInvoiceViewsForCurrentUser
            // keys it on Status.
            d.Columns.Add(new ListColumn("StatusDisplay", L10nResources.Status) { CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("DueDate", L10nResources.DueDate) { IsShortDate = true });
            // string.Format fills the localized XYZbreakABC pattern with two resource strings,
            // here Total and ExTax, to build the heading. The same pattern builds the Adjusted,
            // Payments and Owing headings below, paired with ExTax or IncTax.
            d.Columns.Add(new ListColumn("DisplayInvoiceTotalExTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Total, L10nResources.ExTax))
            {
                IsCurrency = true,
                Sum = true
            });
            // The credits heading is one resource string rather than a formatted pair. All six
            // money columns set IsCurrency and Sum. Only the last two, PaymentsIncTax and
            // OwingIncTax, are shown in card view, at size 3.
            d.Columns.Add(new ListColumn("DisplayCreditTotalExTax", L10nResources.CreditsAndWriteOffsExTaxInvoiceListHeading)
            {
                IsCurrency = true,
                Sum = true
            });
            // Adjusted amounts appear twice, once ex tax and once inc tax. The two columns differ
            // only in key and in the second resource passed to the heading pattern.
            d.Columns.Add(new ListColumn("AdjustedAmountExTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.ExTax))
            {
                IsCurrency = true,
                Sum = true

            });
            d.Columns.Add(new ListColumn("AdjustedAmountIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true

            });
            d.Columns.Add(new ListColumn("PaymentsIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Payments, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            d.Columns.Add(new ListColumn("OwingIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Owing, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            // Views are added in the order default, invoice contact, aged debtor. Each view's
            // Columns are complete before the view is added.
            lvss.Views.Add(d);

            // The invoice-contact view lists the attention contact's name, phone and email and the
            // invoice company name. These four columns turn Sortable off. Date and status leave it
            // unset, and status is the only card-view column, at size 3.
            ListView invoiceContactView = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "invoiceContact",
                Name = L10nResources.InvoiceContacts,
                OrganisationId = organisationId,
                Username = "username"
            };
            invoiceContactView.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate, 2) { IsShortDate = true });
            invoiceContactView.Columns.Add(new ListColumn("StatusDisplay", L10nResources.Status) { CardViewVisable = true, CardViewSize = 3 });
            invoiceContactView.Columns.Add(new ListColumn("Attention", L10nResources.AttentionContactName, 2) { ContactPopup = true, Sortable = false });
            invoiceContactView.Columns.Add(new ListColumn("Contact", L10nResources.InvoiceCompanyName, 2) { ContactPopup = true, Sortable = false });
            // IsPhone and IsEmail flag the display-ready attention phone and email columns by
            // kind. Both columns pass a third argument of 2, like every column here except status.
            invoiceContactView.Columns.Add(new ListColumn("AttentionPhoneDisplay", L10nResources.AttentionToContactPhone, 2) { Sortable = false, IsPhone = true });
            invoiceContactView.Columns.Add(new ListColumn("AttentionEmailDisplay", L10nResources.AttentionToContactEmail, 2) { Sortable = false, IsEmail = true });
            lvss.Views.Add(invoiceContactView);

            // The aged-debtor view's Name is the literal "Aged debtor", while the project version
            // takes it from the AgedDebtor resource. ListName "agedDebtor" is the same in both.
            ListView agedDebtorView = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "agedDebtor",
                Name = "Aged debtor",
                OrganisationId = organisationId,
                Username = "username"
            };

            agedDebtorView.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate, 2) { IsShortDate = true });
            agedDebtorView.Columns.Add(new ListColumn("DueDate", L10nResources.DueDate) { IsShortDate = true });
            agedDebtorView.Columns.Add(new ListColumn("StatusDisplay", L10nResources.Status) { CardViewVisable = true,CardViewSize =3 });
            // PaymentDays and the unsortable AgedDebtor column sit between status and the money
            // columns, each with a third argument of 2.
            agedDebtorView.Columns.Add(new ListColumn("PaymentDays", L10nResources.InvoicePaymentDays, 2));
            agedDebtorView.Columns.Add(new ListColumn("AgedDebtor", L10nResources.AgedDebtor, 2) { Sortable = false });
            // AmountIncTax is shown under the Adjusted/IncTax heading. The default view gives that
            // same heading to AdjustedAmountIncTax, so the two views label different keys alike.
            agedDebtorView.Columns.Add(new ListColumn("AmountIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            agedDebtorView.Columns.Add(new ListColumn("PaymentsIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Payments, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            // Only this OwingIncTax passes a third argument of 1; the default view's OwingIncTax
            // column passes none.
            agedDebtorView.Columns.Add(new ListColumn("OwingIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Owing, L10nResources.IncTax), 1) 
            { 
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            lvss.Views.Add(agedDebtorView);
            return lvss;

        }

        /// <summary>
        /// Returns one default view for invoices listed under a contact, with no invoice-contact or
        /// aged-debtor view. Compared with the organisation default view, it has no Contact column
        /// and passes 2 as the Project.Name third argument. It also keys status on Status instead
        /// of StatusDisplay and sets CardViewSize 0, not 6, on date, project and status.
        /// </summary>
        public ListViews ContactInvoiceViewsForCurrentUser(long organisationId)
        {

            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Date, project and status are visible in card view with CardViewSize 0. The money
            // columns that follow match the organisation default view key for key.
            d.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate) { IsShortDate = true, CardViewVisable = true, CardViewSize = 0 });
            d.Columns.Add(new ListColumn("Project.Name", L10nResources.Project, 2) { IsLink = true, CardViewVisable = true, CardViewSize = 0 });
            d.Columns.Add(new ListColumn("Status", L10nResources.Status) { CardViewVisable = true, CardViewSize = 0 });
            d.Columns.Add(new ListColumn("DueDate", L10nResources.DueDate) { IsShortDate = true });
            d.Columns.Add(new ListColumn("DisplayInvoiceTotalExTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Total, L10nResources.ExTax))
            {
                IsCurrency = true,
                Sum = true
            });
            d.Columns.Add(new ListColumn("DisplayCreditTotalExTax", L10nResources.CreditsAndWriteOffsExTaxInvoiceListHeading)
            {
                IsCurrency = true,
                Sum = true
            });
            d.Columns.Add(new ListColumn("AdjustedAmountExTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.ExTax))
            {
                IsCurrency = true,
                Sum = true

            });
            d.Columns.Add(new ListColumn("AdjustedAmountIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true

            });
            // PaymentsIncTax and OwingIncTax stay the card-view money columns at size 3, as in the
            // organisation version.
            d.Columns.Add(new ListColumn("PaymentsIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Payments, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            d.Columns.Add(new ListColumn("OwingIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Owing, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            lvss.Views.Add(d);
            return lvss;

        }

        /// <summary>
        /// Builds the same three views as the organisation version, this time for invoices of one
        /// project. The default view has no Project.Name column, Contact passes a third argument of
        /// 2, and status is a size-3 card column instead of size 6. The default and aged-debtor
        /// names come from localized resources rather than literals.
        /// </summary>
        public ListViews ProjectInvoiceViewsForCurrentUser(long organisationId)
        {
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = L10nResources.Default,
                OrganisationId = organisationId,
                Username = "username"
            };
            // Date and contact are the size-6 card columns here. Contact is the only column with
            // ContactPopup.
            d.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate) { IsShortDate = true, CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("Contact", L10nResources.Contact, 2) { ContactPopup = true, CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("StatusDisplay", L10nResources.Status) { CardViewVisable = true, CardViewSize = 3 });
            d.Columns.Add(new ListColumn("DueDate", L10nResources.DueDate) { IsShortDate = true });
            d.Columns.Add(new ListColumn("DisplayInvoiceTotalExTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Total, L10nResources.ExTax))
            {
                IsCurrency = true,
                Sum = true
            });
            d.Columns.Add(new ListColumn("DisplayCreditTotalExTax", L10nResources.CreditsAndWriteOffsExTaxInvoiceListHeading)
            {
                IsCurrency = true,
                Sum = true
            });
            d.Columns.Add(new ListColumn("AdjustedAmountExTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.ExTax))
            {
                IsCurrency = true,
                Sum = true

            });
            d.Columns.Add(new ListColumn("AdjustedAmountIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true

            });
            d.Columns.Add(new ListColumn("PaymentsIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Payments, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            d.Columns.Add(new ListColumn("OwingIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Owing, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            lvss.Views.Add(d);

            // The invoice-contact view matches the organisation version column for column,
            // including the localized InvoiceContacts name.
            ListView invoiceContactView = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "invoiceContact",
                Name = L10nResources.InvoiceContacts,
                OrganisationId = organisationId,
                Username = "username"
            };
            invoiceContactView.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate, 2) { IsShortDate = true });
            invoiceContactView.Columns.Add(new ListColumn("StatusDisplay", L10nResources.Status) { CardViewVisable = true, CardViewSize = 3 });
            invoiceContactView.Columns.Add(new ListColumn("Attention", L10nResources.AttentionContactName, 2) { ContactPopup = true, Sortable = false });
            invoiceContactView.Columns.Add(new ListColumn("Contact", L10nResources.InvoiceCompanyName, 2) { ContactPopup = true, Sortable = false });
            invoiceContactView.Columns.Add(new ListColumn("AttentionPhoneDisplay", L10nResources.AttentionToContactPhone, 2) { Sortable = false, IsPhone = true });
            invoiceContactView.Columns.Add(new ListColumn("AttentionEmailDisplay", L10nResources.AttentionToContactEmail, 2) { Sortable = false, IsEmail = true });
            lvss.Views.Add(invoiceContactView);

            // Apart from its localized Name, the aged-debtor view matches the organisation
            // version, including the third argument of 1 on OwingIncTax.
            ListView agedDebtorView = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "agedDebtor",
                Name = L10nResources.AgedDebtor,
                OrganisationId = organisationId,
                Username = "username"
            };

            agedDebtorView.Columns.Add(new ListColumn("Date", L10nResources.InvoiceDate, 2) { IsShortDate = true });
            agedDebtorView.Columns.Add(new ListColumn("DueDate", L10nResources.DueDate) { IsShortDate = true });
            agedDebtorView.Columns.Add(new ListColumn("StatusDisplay", L10nResources.Status) { CardViewVisable = true, CardViewSize = 3 });
            agedDebtorView.Columns.Add(new ListColumn("PaymentDays", L10nResources.InvoicePaymentDays, 2));
            agedDebtorView.Columns.Add(new ListColumn("AgedDebtor", L10nResources.AgedDebtor, 2) { Sortable = false });
            agedDebtorView.Columns.Add(new ListColumn("AmountIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Adjusted, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            agedDebtorView.Columns.Add(new ListColumn("PaymentsIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Payments, L10nResources.IncTax))
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            agedDebtorView.Columns.Add(new ListColumn("OwingIncTax", string.Format(Bralario.L10n.Strings.XYZbreakABC, L10nResources.Owing, L10nResources.IncTax), 1)
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 3
            });
            lvss.Views.Add(agedDebtorView);
            return lvss;
        }
        #endregion
        #region Project transactions column views

        /// <summary>
        /// Return list of view columns for user based on security matrix.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public ListViews ProjectTransactionViewsForCurrentUser(long organisationId, bool isOfficeProject)
        {
            // The matrix is loaded first because the overtime column, the reason-code column and
            // the unearned-income view below depend on it. The default and WIP views are always
            // returned. When isOfficeProject is false, the invoiced and written-off views follow,
            // and the unearned-income view comes last only when UnearnedIncomeTracking is set. An
            // office project therefore gets exactly two views, and a non-office one three or four.
            _securityMatrix = SecurityMatrix(organisationId);
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Most default-view columns are card-visible at size 6. DisplayDescription is
            // card-visible without a size and, like Task.Name, passes a third argument of 1.
            d.Columns.Add(new ListColumn("Date", L10nResources.Date) { IsShortDate = true, CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("DisplayDescription", L10nResources.Description, 1) { CardViewVisable = true });
            d.Columns.Add(new ListColumn("Rate.Name", L10nResources.Rate) { CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("Task.Name", L10nResources.Task, 1) { CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("TransactionType", L10nResources.Type) { CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("Status", L10nResources.Status) { CardViewVisable = true, CardViewSize = 6 });
            // Overtime is listed only when the matrix reports BusOrAbove. Without it the default
            // view has one column fewer, and no other column's Span is raised to make up for it.
            if (_securityMatrix.BusOrAbove)
            {
                d.Columns.Add(new ListColumn("DisplayOvertime", L10nResources.Overtime) { CardViewVisable = true, CardViewSize = 6 });
            }
            // Units is summed and right-aligned through the text-right CSS class rather than a
            // numeric format flag. The written-off and unearned views format their units with
            // IsDecimal instead.
            d.Columns.Add(new ListColumn("Units", L10nResources.Units)
            {
                Sum = true,
                Classes = new List<string>() { "text-right" },
                CardViewVisable = true,
                CardViewSize = 6
            });
            d.Columns.Add(new ListColumn("ValueTotal", L10nResources.ValueTotal) { IsCurrency = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("ExpenseType.Name", L10nResources.ExpenseType) { CardViewVisable = true, CardViewSize = 6 });
            // The note shows as the more-ring icon and cannot be sorted. It is the last column of
            // the default view.
            d.Columns.Add(new ListColumn("Note", L10nResources.Note) { IconName = "more-ring", Sortable = false, CardViewVisable = true, CardViewSize = 6 });
            lvss.Views.Add(d);

            // The WIP view has IsDefault false, unlike the other transaction views. None of its
            // columns sets CardViewSize. Its ValueTotal is headed WIPValue, and Task.Name passes 2
            // as its third argument against 1 in the default view. Status comes after the money
            // columns here, and the note column is not card-visible.
            ListView w = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "wip",
                Name = "WIP",
                OrganisationId = organisationId,
                Username = "username"
            };
            w.Columns.Add(new ListColumn("Date", L10nResources.Date) { IsShortDate = true, CardViewVisable = true });
            w.Columns.Add(new ListColumn("DisplayDescription", L10nResources.Description, 1) { CardViewVisable = true });
            w.Columns.Add(new ListColumn("Rate.Name", L10nResources.Rate) { CardViewVisable = true });
            w.Columns.Add(new ListColumn("Task.Name", L10nResources.Task, 2) { CardViewVisable = true });
            w.Columns.Add(new ListColumn("TransactionType", L10nResources.Type) { CardViewVisable = true });
            w.Columns.Add(new ListColumn("Units", L10nResources.Units)
            {
                Sum = true,
                Classes = new List<string>() { "text-right" },
                CardViewVisable = true
            });
            w.Columns.Add(new ListColumn("ValueTotal", L10nResources.WIPValue) { IsCurrency = true, Sum = true, CardViewVisable = true });
            w.Columns.Add(new ListColumn("Status", L10nResources.Status) { CardViewVisable = true });
            w.Columns.Add(new ListColumn("Note", L10nResources.Note) { IconName = "more-ring", Sortable = false });
            lvss.Views.Add(w);
            // Office projects stop here and get no invoiced, written-off or unearned-income view.
            if (!isOfficeProject)
            {
                // The invoiced view uses the invoice-side keys: InvoiceRate.Name for the rate and
                // InvoiceUnits for units. It ends with three summed currency columns (net invoiced
                // total ex tax, invoiced revenue and markup) and then the invoice number.
                ListView iv = new ListView
                {
                    IsDefault = true,
                    IsStandard = true,
                    Id = 0,
                    ListName = "invoice",
                    Name = "Invoiced",
                    OrganisationId = organisationId,
                    Username = "username"
                };
                iv.Columns.Add(new ListColumn("Date", L10nResources.Date) { IsShortDate = true, CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("DisplayDescription", L10nResources.Description, 1) { CardViewVisable = true });
                iv.Columns.Add(new ListColumn("InvoiceRate.Name", L10nResources.InvoicedRate) { CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("Task.Name", L10nResources.Task, 1) { CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("TransactionType", L10nResources.Type) { CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("Status", L10nResources.Status) { CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("InvoiceUnits", L10nResources.InvoicedUnits)
                {
                    Sum = true,
                    Classes = new List<string>() { "text-right" },
                    CardViewVisable = true,
                    CardViewSize = 6
                });
                iv.Columns.Add(new ListColumn("NetInvoiceTotalExTax", L10nResources.NetInvoicedTotalExTax) { IsCurrency = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("RevenueTotalExTax", L10nResources.InvoicedRevenueValue) { IsCurrency = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("InvoiceMarkupTotal", L10nResources.Markup) { IsCurrency = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                iv.Columns.Add(new ListColumn("InvoiceNumber", L10nResources.InvoiceNumber) { CardViewVisable = true, CardViewSize = 6 });
                lvss.Views.Add(iv);

                // The written-off view keeps the ordinary Rate.Name, Units and ValueTotal keys.
                // Units is IsDecimal here rather than right-aligned by class, and
                // DisplayDescription and Task.Name pass 2 as their third argument.
                ListView wo = new ListView
                {
                    IsDefault = true,
                    IsStandard = true,
                    Id = 0,
                    ListName = "writtenoff",
                    Name = "Written off",
                    OrganisationId = organisationId,
                    Username = "username"
                };
                wo.Columns.Add(new ListColumn("Date", L10nResources.Date) { IsShortDate = true, CardViewVisable = true, CardViewSize = 6 });
                wo.Columns.Add(new ListColumn("DisplayDescription", L10nResources.Description, 2) { CardViewVisable = true });
                wo.Columns.Add(new ListColumn("Rate.Name", L10nResources.Rate) { CardViewVisable = true, CardViewSize = 6 });
                wo.Columns.Add(new ListColumn("Task.Name", L10nResources.Task, 2) { CardViewVisable = true, CardViewSize = 6 });
                wo.Columns.Add(new ListColumn("TransactionType", L10nResources.Type) { CardViewVisable = true, CardViewSize = 6 });
                wo.Columns.Add(new ListColumn("Status", L10nResources.Status) { CardViewVisable = true, CardViewSize = 6 });
                wo.Columns.Add(new ListColumn("Units", L10nResources.Units) { IsDecimal = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                wo.Columns.Add(new ListColumn("ValueTotal", L10nResources.ValueTotal) { IsCurrency = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                // The reason-code column is added last and only with ProjectWIPWriteOffReasons.
                // Its key reaches the Code of the related ReasonCode, and it cannot be sorted.
                if (_securityMatrix.ProjectWIPWriteOffReasons)
                {
                    wo.Columns.Add(new ListColumn("ReasonCode.Code", L10nResources.ReasonCode) { Sortable = false });
                }

                lvss.Views.Add(wo);

                // The unearned-income view is nested in the non-office branch, so it needs both a
                // non-office project and UnearnedIncomeTracking.
                if (_securityMatrix.UnearnedIncomeTracking)
                {
                    ListView u = new ListView
                    {
                        IsDefault = true,
                        IsStandard = true,
                        Id = 0,
                        ListName = "unearned",
                        Name = "Unearned income",
                        OrganisationId = organisationId,
                        Username = "username"
                    };
                    // This view has no Task.Name column. Rate.Name and TransactionType take third
                    // arguments of 2 and 1, and the money column is UnearnedIncomeValue.
                    u.Columns.Add(new ListColumn("Date", L10nResources.Date) { IsShortDate = true, CardViewVisable = true, CardViewSize = 6 });
                    u.Columns.Add(new ListColumn("DisplayDescription", L10nResources.Description, 2) { CardViewVisable = true });
                    u.Columns.Add(new ListColumn("Rate.Name", L10nResources.Rate, 2) { CardViewVisable = true, CardViewSize = 6 });
                    u.Columns.Add(new ListColumn("TransactionType", L10nResources.Type, 1) { CardViewVisable = true, CardViewSize = 6 });
                    u.Columns.Add(new ListColumn("Status", L10nResources.Status) { CardViewVisable = true, CardViewSize = 6 });
                    u.Columns.Add(new ListColumn("Units", L10nResources.Units) { IsDecimal = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                    u.Columns.Add(new ListColumn("UnearnedIncomeValue", L10nResources.UnearnedIncome) { IsCurrency = true, Sum = true, CardViewVisable = true, CardViewSize = 6 });
                    lvss.Views.Add(u);
                }
            }

            return lvss;
        }
        #endregion
        /// <summary>
        /// Get the list of Project Views
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public ListViews ProjectViewsForCurrentUser(long organisationId)
        {
            // The matrix is loaded because ProjectPerformance reshapes the default and fees views,
            // and ProjectFinancials decides whether the fees view exists at all. Views come out as
            // default, site address and tags, then fees when allowed, so callers get three or four
            // views.
            _securityMatrix = SecurityMatrix(organisationId);
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Primary contact and manager both set ContactPopup. Start and end dates use
            // short-date formatting.
            d.Columns.Add(new ListColumn("PrimaryContact", L10nResources.PrimaryContact, 2) { ContactPopup = true });
            d.Columns.Add(new ListColumn("StartDate", L10nResources.StartDate) { IsShortDate = true });
            d.Columns.Add(new ListColumn("EndDate", L10nResources.EndDate) { IsShortDate = true });
            // With ProjectPerformance, the type column passes 1 and a Rating column passing 1 is
            // appended at the end. Without it, the type column passes 2 and there is no rating.
            // Either way the type and rating arguments add up to 2.
            if (_securityMatrix.ProjectPerformance)
            {
                d.Columns.Add(new ListColumn("ProjectType.Name", L10nResources.Type, 1));
            }
            else
            {
                d.Columns.Add(new ListColumn("ProjectType.Name", L10nResources.Type, 2));
                
            }
            d.Columns.Add(new ListColumn("ManagerContact", L10nResources.ProjectManager, 1) { ContactPopup = true });
            d.Columns.Add(new ListColumn("Status.Name", L10nResources.Status,1));
            if (_securityMatrix.ProjectPerformance)
            {
                // The rating heading carries a help link whose title, description and URL all come
                // from localized resources.
                d.Columns.Add(new ListColumn("Rating", L10nResources.Rating, 1)
                {
                    ShowHelpLink = true,
                    HelpTitle = L10nResources.RatingHelpLinkTitle,
                    HelpDescription = L10nResources.RatingHelpLinkDescription,
                    HelpUrl = L10nResources.RatingHelpLinkUrl
                });
            }
            lvss.Views.Add(d);

            // The site-address view is not the default. Each part is read from the project's
            // Address, and the two address lines pass a third argument of 2.
            ListView addressView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "address",
                Name = L10nResources.SiteAddress,
                OrganisationId = organisationId,
                Username = "username"
            };
            addressView.Columns.Add(new ListColumn("Address.Address1", L10nResources.AddressLine1, 2));
            addressView.Columns.Add(new ListColumn("Address.Address2", L10nResources.AddressLine2, 2));
            addressView.Columns.Add(new ListColumn("Address.Town", L10nResources.SuburbTown));
            addressView.Columns.Add(new ListColumn("Address.State", L10nResources.State));
            addressView.Columns.Add(new ListColumn("Address.ZipCode", L10nResources.PostCode));
            addressView.Columns.Add(new ListColumn("Address.Country", L10nResources.Country));
            lvss.Views.Add(addressView);

            // Tags are one unsortable column with the IsTags flag and a third argument of 4.
            // ListName and Name are both "Tags".
            ListView tagsView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "Tags",
                Name = "Tags",
                OrganisationId = organisationId,
                Username = "username"
            };
            tagsView.Columns.Add(new ListColumn("Tags", L10nResources.Tags, 4) { Sortable = false, IsTags = true });
            lvss.Views.Add(tagsView);
            // The fees view exists only for users whose matrix grants ProjectFinancials; otherwise
            // the method returns after the tags view.
            if (_securityMatrix.ProjectFinancials)
            {
                ListView financialsView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "fees",
                    Name = L10nResources.Fees,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                // This uses the same trade as the default view: Status.Name passes 1 when the
                // Rating column is appended below, and 2 when it is not.
                if (_securityMatrix.ProjectPerformance)
                {
                    financialsView.Columns.Add(new ListColumn("Status.Name", L10nResources.Status, 1));
                }
                else
                {
                    financialsView.Columns.Add(new ListColumn("Status.Name", L10nResources.Status, 2));
                }
                // All seven money columns are currency and summed. They run in this order: fee or
                // cap, agreed fee or cap, net invoiced ex tax, residual, WIP value, total charge
                // and net residual.
                financialsView.Columns.Add(new ListColumn("FeeAndCap", L10nResources.FeeOrCap) { IsCurrency = true, Sum = true });
                financialsView.Columns.Add(new ListColumn("AgreedFeeAndCap", L10nResources.AgreedFeeOrCap) { IsCurrency = true, Sum = true });
                financialsView.Columns.Add(new ListColumn("NetInvoiceTotalExTax", L10nResources.NetInvoicedExTax) { IsCurrency = true, Sum = true });
                financialsView.Columns.Add(new ListColumn("Residual", L10nResources.Residual) { IsCurrency = true, Sum = true });
                financialsView.Columns.Add(new ListColumn("TransactionWipValue", L10nResources.WIPValue) { IsCurrency = true, Sum = true });
                financialsView.Columns.Add(new ListColumn("TransactionOriginalValue", L10nResources.TotalCharge) { IsCurrency = true, Sum = true });
                financialsView.Columns.Add(new ListColumn("NetResidual", L10nResources.NetResidual) { IsCurrency = true, Sum = true });
                if (_securityMatrix.ProjectPerformance)
                {
                    financialsView.Columns.Add(new ListColumn("Rating", L10nResources.Rating, 1)
                    {
                        ShowHelpLink = true,
                        HelpTitle = L10nResources.RatingHelpLinkTitle,
                        HelpDescription = L10nResources.RatingHelpLinkDescription,
                        HelpUrl = L10nResources.RatingHelpLinkUrl
                    });
                }
                lvss.Views.Add(financialsView);
            }
            return lvss;

        }
        /// <summary>
        /// Return list of contact view columns for user.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public ListViews ContactViewsForCurrentUser(long organisationId)
        {
            // Builds four contact views with no security check: default, address, phone and email,
            // then tags and roles. Only the default view has IsDefault true.
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Type, parent contact, card id, status and account manager are card-visible without a
            // size. The parent contact is rendered as a link and passes a third argument of 3.
            d.Columns.Add(new ListColumn("TypeColumnDisplay", L10nResources.Type, 1) {CardViewVisable =true });
            d.Columns.Add(new ListColumn("ParentContact.Name", L10nResources.ParentContactName, 3) { IsLink = true, CardViewVisable = true });
            d.Columns.Add(new ListColumn("CardId", L10nResources.CardId) { CardViewVisable = true });
            d.Columns.Add(new ListColumn("ContactStatus.Name", L10nResources.Status) { CardViewVisable = true });
            d.Columns.Add(new ListColumn("AccountManager.Name", L10nResources.AccountManager, 2) { CardViewVisable = true });
            // The website column shows the outline_website icon as a link opened in a new window.
            // It is centred with the text-center class.
            d.Columns.Add(new ListColumn("Website", L10nResources.Website,1) { IconName = "outline_website",IsLink=true, OpenInNewWindow=true,Classes = new List<string>() { "text-center" } });
            lvss.Views.Add(d);

           ListView addressView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "address",
                Name = "Address",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Address parts are read from AddressHome, and the two address lines pass a third
            // argument of 2.
            addressView.Columns.Add(new ListColumn("AddressHome.Address1", L10nResources.AddressLine1, 2));
            addressView.Columns.Add(new ListColumn("AddressHome.Address2", L10nResources.AddressLine2, 2));
            addressView.Columns.Add(new ListColumn("AddressHome.Town", L10nResources.SuburbTown));
            addressView.Columns.Add(new ListColumn("AddressHome.State", L10nResources.State));
            addressView.Columns.Add(new ListColumn("AddressHome.ZipCode", L10nResources.PostCode));
            // The map column keys on the whole AddressHome value rather than one of its parts. It
            // shows the location icon as a link opened in a new window, centred.
            addressView.Columns.Add(new ListColumn("AddressHome", L10nResources.ShowMap,1) { IconName = "location", IsLink = true, OpenInNewWindow = true, Classes = new List<string>() { "text-center" } });
            lvss.Views.Add(addressView);

            ListView phoneView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "phone",
                Name = "Phone and Email",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Phone numbers come from the contact's Phones. The two email columns are top-level
            // keys and pass a third argument of 2.
            phoneView.Columns.Add(new ListColumn("Phones.Phone", L10nResources.Phone));
            phoneView.Columns.Add(new ListColumn("Phones.Mobile", L10nResources.Mobile));
            phoneView.Columns.Add(new ListColumn("Phones.Phone2", L10nResources.Phone2));
            phoneView.Columns.Add(new ListColumn("Phones.Phone3", L10nResources.Phone3));
            phoneView.Columns.Add(new ListColumn("Email", L10nResources.Email,2));
            phoneView.Columns.Add(new ListColumn("Email2", L10nResources.Email2,2));
            lvss.Views.Add(phoneView);
            
            ListView tagsView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "TagsAndRoles",
                Name = "Tags And Roles",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Tags use the tag-column CSS class here. Roles come from RolesDisplay and, like tags,
            // are unsortable with a third argument of 4.
            tagsView.Columns.Add(new ListColumn("Tags", L10nResources.Tags,4) { Sortable = false, IsTags = true,Classes = new List<string>() { "tag-column"} });
            tagsView.Columns.Add(new ListColumn("RolesDisplay", L10nResources.Roles,4) { Sortable=false });
            lvss.Views.Add(tagsView);
            
            return lvss;

        }
        /// <summary>
        /// Return the Staff View list
        /// </summary>
        /// <param name="organisationId"></param>
        public ListViews StaffViewsForCurrentUser(long organisationId)
        {
            // The matrix is stored in the field for the StaffEdit check further down. The
            // calculated-costs check reads a separately loaded matrix through its Can method.
            _securityMatrix = SecurityMatrix(organisationId);
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // With the StaffCalculatedCosts permission, the default view starts with Email,
            // FormalTitle, ReportsTo.Name and PrimaryRateName, passing 2, 1, 1 and 1. Without it,
            // only Email and FormalTitle are added, passing 3 and 2. Both branches add up to 5.
            if(SecurityMatrix(organisationId).Can("StaffCalculatedCosts"))
            {
                d.Columns.Add(new ListColumn("Email", L10nResources.Email,2));
                d.Columns.Add(new ListColumn("FormalTitle", L10nResources.FormalTitle,1));
                d.Columns.Add(new ListColumn("ReportsTo.Name", L10nResources.ReportsTo,1));
                d.Columns.Add(new ListColumn("PrimaryRateName", L10nResources.DefaultRate, 1));
            }
            else
            {
                d.Columns.Add(new ListColumn("Email", L10nResources.Email, 3));
                d.Columns.Add(new ListColumn("FormalTitle", L10nResources.FormalTitle, 2));
            }
            // The remaining default columns are the same for every user. Only SecurityLevel.Name
            // is card-visible, at size 3.
            d.Columns.Add(new ListColumn("StaffId", L10nResources.CardId));
            d.Columns.Add(new ListColumn("DateEmployment", L10nResources.StartDate) { IsShortDate = true });
            d.Columns.Add(new ListColumn("DateTermination", L10nResources.EndDate) { IsShortDate = true });
            d.Columns.Add(new ListColumn("SecurityLevel.Name", L10nResources.Security) {CardViewVisable=true, CardViewSize = 3});
            lvss.Views.Add(d);

            // The phone and social view reads everything from Phones. IsTwitter, IsLinkedIn and
            // IsSkype mark the kind of each social column, and the main phone and mobile pass a
            // third argument of 2.
            ListView phonesView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "phones",
                Name = "Phone and social",
                OrganisationId = organisationId,
                Username = "username"
            };
            phonesView.Columns.Add(new ListColumn("Phones.Phone", L10nResources.Phone,2));
            phonesView.Columns.Add(new ListColumn("Phones.Mobile", L10nResources.Mobile,2));
            phonesView.Columns.Add(new ListColumn("Phones.Phone2", L10nResources.Phone2));
            phonesView.Columns.Add(new ListColumn("Phones.Phone3", L10nResources.Phone3));
            phonesView.Columns.Add(new ListColumn("Phones.Twitter", L10nResources.Twitter) { IsTwitter = true });
            phonesView.Columns.Add(new ListColumn("Phones.LinkedIn", L10nResources.LinkedIn) { IsLinkedIn = true });
            phonesView.Columns.Add(new ListColumn("Phones.SkypeName", L10nResources.SkypeName) { IsSkype = true });
            lvss.Views.Add(phonesView);
            
            ListView emailView = new ListView()
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "emails",
                Name = "Emails",
                OrganisationId = organisationId,
                Username = "username"
            };
            // The emails view lists up to four addresses. The first passes 3 and the rest pass 2.
            emailView.Columns.Add(new ListColumn("Email", L10nResources.Email,3));
            emailView.Columns.Add(new ListColumn("Email2", L10nResources.Email2,2));
            emailView.Columns.Add(new ListColumn("Email3", L10nResources.Email3,2));
            emailView.Columns.Add(new ListColumn("Email4", L10nResources.Email4,2));
            lvss.Views.Add(emailView);

            // The addresses view is added only when the matrix grants StaffEdit. Between the
            // emails and tags views, callers without it see one view fewer.
            if(_securityMatrix.StaffEdit)
            {
                ListView addressView = new ListView()
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "addresses",
                    Name = L10nResources.Addresses,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                // Here width is set through the Span initializer rather than a constructor
                // argument: 3 for home and 2 each for work, postal and other. Each reads the
                // address's Singleline value.
                addressView.Columns.Add(new ListColumn("AddressHome.Singleline", L10nResources.HomeAddress) {Span=3 });
                addressView.Columns.Add(new ListColumn("AddressWork.Singleline", L10nResources.WorkAddress) { Span = 2 });
                addressView.Columns.Add(new ListColumn("AddressPostal.Singleline", L10nResources.PostalAddress) { Span = 2 });
                addressView.Columns.Add(new ListColumn("AddressOther.Singleline", L10nResources.OtherAddress) { Span = 2 });
                lvss.Views.Add(addressView);

            }
            ListView tagsView = new ListView()
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "Tags",
                Name = "Tags",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Staff tags use the tag-column class like the contact tags view. This view always
            // comes last.
            tagsView.Columns.Add(new ListColumn("Tags", L10nResources.Tags,4) { Sortable = false, IsTags = true,Classes = new List<string>() { "tag-column"} });
            lvss.Views.Add(tagsView);
            return lvss;

        }
        /// <summary>
        /// Document list columns view
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public ListViews DocumentViewsForCurrentUser(long organisationId, string areaName)
        {
            // Document views carry no columns; each only supplies a list name and a display name.
            // The default, search, email details, recently updated and checked-out views are
            // always present, the first two with IsDefault true.
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(d);

            ListView se = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "search",
                Name = "Search",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(se);
            ListView ed = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "email",
                Name = "Email details",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(ed);

            ListView ru = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "recentlyUpdated",
                Name = "Recently updated",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(ru);

            // The two shared-document views are skipped only when areaName is exactly "staff" or
            // "contact". The comparison is case-sensitive, so "Staff", any other area, or a null
            // areaName still gets both.
            if (areaName != "staff" && areaName != "contact")
            {
                ListView rv = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "recentlyViewedDocumentsView",
                    Name = "Downloaded shared documents",
                    OrganisationId = organisationId,
                    Username = "username"
                };
                lvss.Views.Add(rv);

                ListView ru1 = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "notViewedSharedDocumentsView",
                    Name = "Not downloaded",
                    OrganisationId = organisationId,
                    Username = "username"
                };
                lvss.Views.Add(ru1);

            }

            // Checked-out documents are always added last, after the optional shared-document
            // views, so the set has five or seven entries.
            ListView ru2 = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "checkedOutDocumentsView",
                Name = "Checked-out documents",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(ru2);

            return lvss;
        }
        /// <summary>
        /// Image list columns view
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public ListViews ImageViewsForCurrentUser(long organisationId)
        {

            // Image views are three column-less entries, with list names default, medium and
            // large. Default and medium have IsDefault true and large does not.
            ListViews lvss = new ListViews();

            ListView small = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(small);

            ListView medium = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "medium",
                Name = "Medium",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(medium);

            ListView large = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "large",
                Name = "Large",
                OrganisationId = organisationId,
                Username = "username"
            };
            lvss.Views.Add(large);
            return lvss;

        }
        /// <summary>
        /// Communication list columns 
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public ListViews CommunicationViewsForCurrentUser(long organisationId)
        {
            // Builds a default communication view and a tags view with no security check.
            ListViews lvss = new ListViews();
            ListView listView = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            // Direction and RecipientsDisplay turn Sortable off. The sender is read through
            // FromContact.Name, and the subject is shown under the Title heading with a third
            // argument of 2.
            listView.Columns.Add(new ListColumn("Direction", L10nResources.Direction,1) { Sortable = false });
            listView.Columns.Add(new ListColumn("Subject", L10nResources.Title,2));
            listView.Columns.Add(new ListColumn("CommunicationCategory.Name", L10nResources.Type,1));
            listView.Columns.Add(new ListColumn("Status", L10nResources.Status,1));
            listView.Columns.Add(new ListColumn("FromContact.Name", L10nResources.CommunicationSender,2));
            listView.Columns.Add(new ListColumn("RecipientsDisplay", L10nResources.Recipients,2) { Sortable = false });
            // Response-by and issued dates both use short-date formatting and pass 1.
            listView.Columns.Add(new ListColumn("ResponseRequiredByDate", L10nResources.ResponseBy,1) { IsShortDate =true});
            listView.Columns.Add(new ListColumn("IssuedDate", L10nResources.IssuedDate,1) { IsShortDate = true });
            lvss.Views.Add(listView);
            
            ListView tagsView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "Tags",
                Name = "Tags",
                OrganisationId = organisationId,
                Username = "username"
            };
            tagsView.Columns.Add(new ListColumn("Tags", L10nResources.Tags,4) { Sortable = false, IsTags = true });
            lvss.Views.Add(tagsView);

            return lvss;
        }

        
        #region project finincials
        /// <summary>
        /// Project Fincials client list columns
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="showActualCosts"></param>
        /// <param name="showProfitGross"></param>
        /// <param name="isFlat"></param>
        /// <returns></returns>
        public ListViews ProjectFincancialsViewsForCurrentUser(long organisationId, bool showActualCosts = false, bool showProfitGross = false, bool isFlat = true)
        {
            // The matrix is loaded first, because every view after the default one and several
            // columns inside the default and WIP views depend on its flags. The optional views
            // follow in a fixed order, each only when its flag is set: budget summary, WIP, capped
            // rates, revenue, charge values, costs, invoiced profits, profit excluding WIP, profit
            // including WIP, and profit including WIP cost and value.
            _securityMatrix = SecurityMatrix(organisationId);
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = L10nResources.Default,
                OrganisationId = organisationId,
                Username = "username"
            };
            // Every default-view column passes 1 as its third argument. Status and fee type are
            // card-visible at size 6, and the money and percentage columns at size 4.
            d.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1) { CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1) { CardViewVisable = true, CardViewSize = 6 });
            d.Columns.Add(new ListColumn("Fee",
                L10nResources.Fee,1)
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 4
            });
            d.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1)
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 4
            });
            // Percent complete is a percentage and, unlike the money columns around it, is not
            // summed.
            d.Columns.Add(new ListColumn("PercentComplete", L10nResources.PercentComplete,1)
            {
                IsPercentage = true,
                CardViewVisable = true,
                CardViewSize = 4
            });
            // The four invoice columns (invoiced, write-off, write-up and residual) are added only
            // with ProjectFinancialsInvoice. Residual's card size is 8 rather than 4.
            if (_securityMatrix.ProjectFinancialsInvoice)
            {
                d.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1)
                {
                    IsCurrency = true,
                    Sum = true,
                    CardViewVisable = true,
                    CardViewSize = 4
                });
                d.Columns.Add(new ListColumn("InvoiceWriteOffExTax", L10nResources.InvoiceWriteOffExTax,1)
                {
                    IsCurrency = true,
                    Sum = true,
                    CardViewVisable = true,
                    CardViewSize = 4
                });
                d.Columns.Add(new ListColumn("InvoiceWriteUpExTax", L10nResources.InvoiceWriteUpExTax,1)
                {
                    IsCurrency = true,
                    Sum = true,
                    CardViewVisable = true,
                    CardViewSize = 4
                });
                d.Columns.Add(new ListColumn("Residual", L10nResources.Residual,1) { IsCurrency = true, Sum = true,CardViewVisable = true,
                    CardViewSize = 8 });
            }
            else
            {
                // Without ProjectFinancialsInvoice, the four invoice columns are left out and
                // StatusName's Span grows by 4 instead, one for each column dropped. Columns[0] is
                // StatusName only because it was added first, so changing the add order would move
                // this extra width onto another column.
                d.Columns[0].Span += 4;
            }
            // NetResidual is always added after either the invoice group or the Span increase.
            d.Columns.Add(new ListColumn("NetResidual", L10nResources.NetResidual,1)
            {
                IsCurrency = true,
                Sum = true,
                CardViewVisable = true,
                CardViewSize = 4
            });

            lvss.Views.Add(d);
            
            // The budget summary needs ProjectFinancialsBudgetSummary. The same flag later adds
            // the Budget column to the WIP view and BudgetAtCost to the costs view.
            if(_securityMatrix.ProjectFinancialsBudgetSummary)
            {
                ListView budgetSummaryView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "summary",
                    Name = L10nResources.BudgetSummary,
                    OrganisationId = organisationId,
                    Username = "username"
                };

                budgetSummaryView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                budgetSummaryView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                budgetSummaryView.Columns.Add(new ListColumn("Fee", L10nResources.Fee,1) { IsCurrency = true, Sum = true });
                budgetSummaryView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                budgetSummaryView.Columns.Add(new ListColumn("Budget", L10nResources.Budget,1) { IsCurrency = true, Sum = true });
                // Charge value and budget variance pass 2. Budget percent complete is a percentage
                // and is not summed.
                budgetSummaryView.Columns.Add(new ListColumn("TransactionOriginalValue", L10nResources.ChargeValue,2) { IsCurrency = true, Sum = true });
                budgetSummaryView.Columns.Add(new ListColumn("BudgetVariance", L10nResources.BudgetVariance,2) { IsCurrency = true, Sum = true });
                budgetSummaryView.Columns.Add(new ListColumn("BudgetPercentComplete", L10nResources.BudgetPercentComplete,1) { IsPercentage = true});
                

                lvss.Views.Add(budgetSummaryView);
            }
            // The WIP view needs ProjectFinancialsWIP. It also checks the budget-summary, cost and
            // two profit flags for individual columns.
            if(_securityMatrix.ProjectFinancialsWIP)
            {
                ListView wipView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "wip",
                    Name = L10nResources.Wip,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                wipView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                wipView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                // The Budget column appears only when the budget-summary flag is also set. In that
                // case FeeType receives no extra Span.
                if (_securityMatrix.ProjectFinancialsBudgetSummary)
                {
                    wipView.Columns.Add(new ListColumn("Budget", L10nResources.Budget, 1) { IsCurrency = true, Sum = true });
                }
                wipView.Columns.Add(new ListColumn("TransactionOriginalValue", L10nResources.ChargeValue,1) { IsCurrency = true, Sum = true });
                // CostColumnSpan starts at 2 and drops to 1 only when both ProjectFinancialsCost
                // and ProjectFinancialsBudgetSummary are set. With cost and budget summary: Budget
                // 1 + WIP cost 1 + total cost 1 = 3. With cost but no budget summary: 0 + 2 + 1 =
                // 3.
                var CostColumnSpan = 2;
                if (_securityMatrix.ProjectFinancialsCost)
                {
                    if (_securityMatrix.ProjectFinancialsBudgetSummary)
                    {
                        CostColumnSpan = 1;
                    }
                    wipView.Columns.Add(new ListColumn("TransactionWipCost", L10nResources.WIPCost, CostColumnSpan){ IsCurrency = true, Sum = true });
                    wipView.Columns.Add(new ListColumn("TransactionWIPInvoiceAndWrittenOffCost", L10nResources.TotalCost,1) { IsCurrency = true, Sum = true });
                }
                else
                {
                    // Without the cost flag, FeeType's Span gains the unchanged value 2. The
                    // budget-summary check that lowers it sits inside the cost branch, so this
                    // stays 2 whether or not the Budget column was added.
                    wipView.Columns[0].Span += CostColumnSpan;
                }
                
                wipView.Columns.Add(new ListColumn("Residual", L10nResources.Residual,1) { IsCurrency = true, Sum = true});
                wipView.Columns.Add(new ListColumn("ChargeWIP", L10nResources.ChargeWIP,1) { IsCurrency = true, Sum = true });
                wipView.Columns.Add(new ListColumn("NetResidual", L10nResources.NetResidual,1) { IsCurrency = true, Sum = true });
                // ProfitWIP appears when either the gross-profit or the markup-profit flag is set.
                // Otherwise FeeType's Span gains the 1 that column would have taken.
                if (_securityMatrix.ProjectFinancialsGrossProfit || _securityMatrix.ProjectFinancialsMarkUpProfit)
                {
                    wipView.Columns.Add(new ListColumn("ProfitWIP", L10nResources.PandL, 1) { IsCurrency = true, Sum = true });
                }
                else
                {
                    wipView.Columns[0].Span += 1;
                }
                lvss.Views.Add(wipView);
            }
            // The capped-rate view pairs cap value and the used and available percentages with
            // invoiced, WIP and residual money. Only the currency columns are summed.
            if(_securityMatrix.ProjectFinacialsCappedRate)
            {
                ListView cappedRateView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "cappedrate",
                    Name = L10nResources.CappedRates,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                cappedRateView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                cappedRateView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                cappedRateView.Columns.Add(new ListColumn("CapValue", L10nResources.CapValue,2) { IsCurrency = true, Sum = true });
                cappedRateView.Columns.Add(new ListColumn("CapUsedPercent", L10nResources.CapUsedPercent,1) { IsPercentage = true});
                cappedRateView.Columns.Add(new ListColumn("CapAvailablePercent", L10nResources.CapAvailable,1) { IsPercentage = true});
                cappedRateView.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1) { IsCurrency = true, Sum = true });
                cappedRateView.Columns.Add(new ListColumn("ChargeWIP", L10nResources.ChargeWIP,1) { IsCurrency = true, Sum = true });
                cappedRateView.Columns.Add(new ListColumn("Residual", L10nResources.Residual,1) { IsCurrency = true, Sum = true });
                // ProfitPercentIncludingWIP follows the same either-profit-flag rule as the WIP
                // view. StatusName gains 1 in Span when the column is left out.
                if (_securityMatrix.ProjectFinancialsGrossProfit || _securityMatrix.ProjectFinancialsMarkUpProfit)
                {
                    cappedRateView.Columns.Add(new ListColumn("ProfitPercentIncludingWIP", L10nResources.ProfitPercent, 1) { IsPercentage = true });
                }
                else
                {
                    cappedRateView.Columns[0].Span += 1;
                }
                lvss.Views.Add(cappedRateView);
            }
            // The revenue view is gated on ProjectFinancialsCost, not on a revenue flag.
            if(_securityMatrix.ProjectFinancialsCost)
            {
                ListView revenueView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "revenue",
                    Name = L10nResources.Revenue,
                    OrganisationId = organisationId,
                    Username = "username"
                };

                revenueView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                revenueView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                revenueView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                // The three invoice columns are added only with ProjectFinancialsInvoice. When
                // they are left out, no column's Span is raised, so the view is three units
                // narrower.
                if (_securityMatrix.ProjectFinancialsInvoice)
                {
                    revenueView.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1) { IsCurrency = true, Sum = true });
                    revenueView.Columns.Add(new ListColumn("InvoiceWriteUpExTax", L10nResources.InvoiceWriteUpExTax,1) { IsCurrency = true, Sum = true });
                    revenueView.Columns.Add(new ListColumn("InvoiceAndWip", L10nResources.InvoiceWip,1) { IsCurrency = true, Sum = true });
                }
                revenueView.Columns.Add(new ListColumn("NetResidual", L10nResources.NetResidual,1) { IsCurrency = true, Sum = true });
                // InvoiceRatio is shown as a decimal with a third argument of 2, and
                // InvoiceRatioPercent as a percentage. Neither is summed.
                revenueView.Columns.Add(new ListColumn("InvoiceRatio", L10nResources.InvoiceRatio,2) { IsDecimal = true });
                revenueView.Columns.Add(new ListColumn("InvoiceRatioPercent", L10nResources.InvoiceRatioPercent,1) { IsPercentage = true});
                lvss.Views.Add(revenueView);
            }
            // The charge-values view shares the ProjectFinancialsInvoice flag with the invoice
            // columns of the default view.
            if(_securityMatrix.ProjectFinancialsInvoice)
            {
                ListView chargeValueView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "chargeValue",
                    Name = L10nResources.ChargeValues,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                chargeValueView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                chargeValueView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                chargeValueView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                chargeValueView.Columns.Add(new ListColumn("ChargeInvoiced", L10nResources.ChargeInvoiced,1) { IsCurrency = true, Sum = true });
                chargeValueView.Columns.Add(new ListColumn("TransactionOriginalValue", L10nResources.ChargeValue,2) { IsCurrency = true, Sum = true });
                chargeValueView.Columns.Add(new ListColumn("Residual", L10nResources.Residual,1) { IsCurrency = true, Sum = true });
                chargeValueView.Columns.Add(new ListColumn("ChargeWIP", L10nResources.ChargeWIP,2) { IsCurrency = true, Sum = true });
                chargeValueView.Columns.Add(new ListColumn("NetResidual", L10nResources.NetResidual,1) { IsCurrency = true, Sum = true });
                lvss.Views.Add(chargeValueView);
            }
            // The costs view needs ProjectFinancialsProfit, as do the last three profit views.
            if(_securityMatrix.ProjectFinancialsProfit)
            {
                ListView costView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "costs",
                    Name = L10nResources.Cost,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                costView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                costView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                costView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                // BudgetAtCost is a currency column but, unlike the other money columns in this
                // view, is not summed. When it is left out, StatusName gains 1 in Span.
                if (_securityMatrix.ProjectFinancialsBudgetSummary)
                {
                    costView.Columns.Add(new ListColumn("BudgetAtCost", L10nResources.BudgetAtCost,1) { IsCurrency = true });
                }
                else
                {
                    costView.Columns[0].Span += 1;
                }
                costView.Columns.Add(new ListColumn("TransactionInvoiceAndWrittenOffCost", L10nResources.InvoicedCost,1) { IsCurrency = true, Sum = true });
                costView.Columns.Add(new ListColumn("TransactionWipCost",L10nResources.WIPCost,1) { IsCurrency = true, Sum = true });
                // Written-off cost and total cost pass 2. Total cost reads the combined WIP,
                // invoiced and written-off cost key.
                costView.Columns.Add(new ListColumn("WrittenOffCost", L10nResources.WrittenOffCost,2) { IsCurrency = true, Sum = true });
                costView.Columns.Add(new ListColumn("TransactionWIPInvoiceAndWrittenOffCost", L10nResources.TotalCost,2) { IsCurrency = true, Sum = true });
                lvss.Views.Add(costView);
            }
            // The invoiced-profits view is also gated on ProjectFinancialsInvoice, not on a profit
            // flag.
            if(_securityMatrix.ProjectFinancialsInvoice)
            {
                ListView invoicedProfitsView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "invoicedProfits",
                    Name = L10nResources.InvoicedProfits,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                invoicedProfitsView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                invoicedProfitsView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                invoicedProfitsView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                invoicedProfitsView.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1) { IsCurrency = true, Sum = true });
                invoicedProfitsView.Columns.Add(new ListColumn("CreditTotalExTax", L10nResources.CreditsExTax,1) { IsCurrency = true, Sum = true });
                invoicedProfitsView.Columns.Add(new ListColumn("RevenueTotalExTax", L10nResources.RevenueExTax,1) { IsCurrency = true, Sum = true });
                // Profit here reads ProfitInvoiced with a third argument of 2, and the percentage
                // reads ProfitPercentExcludingWIP.
                invoicedProfitsView.Columns.Add(new ListColumn("ProfitInvoiced", L10nResources.Profit,2) { IsCurrency = true, Sum = true });
                invoicedProfitsView.Columns.Add(new ListColumn("ProfitPercentExcludingWIP", L10nResources.ProfitPercent,1) { IsPercentage = true });
                invoicedProfitsView.Columns.Add(new ListColumn("InvoiceWriteOffExTax", L10nResources.InvoiceWrittenOff,1) { IsCurrency = true, Sum = true });
                lvss.Views.Add(invoicedProfitsView);
            }
            if(_securityMatrix.ProjectFinancialsProfit)
            {
                // This view has no StatusName column. Invoice write-off and total cost pass 2, and
                // profit reads ProfitInvoiced with 1.
                ListView profitExcludingWIPView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "profitExcludingWIP",
                    Name = L10nResources.ProfitExcludingWIP,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                profitExcludingWIPView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                profitExcludingWIPView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                profitExcludingWIPView.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1) { IsCurrency = true, Sum = true });
                profitExcludingWIPView.Columns.Add(new ListColumn("InvoiceWriteOffExTax", L10nResources.InvoiceWrittenOff,2) { IsCurrency = true, Sum = true });
                profitExcludingWIPView.Columns.Add(new ListColumn("TransactionInvoiceAndWrittenOffCost", L10nResources.TotalCost,2) { IsCurrency = true, Sum = true });
                profitExcludingWIPView.Columns.Add(new ListColumn("Residual", L10nResources.Residual,1) { IsCurrency = true, Sum = true });
                profitExcludingWIPView.Columns.Add(new ListColumn("ProfitInvoiced", L10nResources.Profit,1) { IsCurrency = true, Sum = true });
                profitExcludingWIPView.Columns.Add(new ListColumn("ProfitPercentExcludingWIP", L10nResources.ProfitPercent,1) { IsPercentage = true });
                lvss.Views.Add(profitExcludingWIPView);
            }
            if(_securityMatrix.ProjectFinancialsProfit)
            {
                // This view adds WIP cost and WIP value. Its profit and percentage read Profit and
                // ProfitPercentIncludingWIP.
                ListView profitIncludingWIPView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "profitIncludingWIP",
                    Name = L10nResources.ProfitIncludingWIP,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                profitIncludingWIPView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                profitIncludingWIPView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("TransactionWipCost", L10nResources.WIPCost,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("TransactionWipValue", L10nResources.WIPValue,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("InvoiceWriteOffExTax", L10nResources.InvoiceWrittenOff,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("TransactionWIPInvoiceAndWrittenOffCost", L10nResources.TotalCost,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("Residual", L10nResources.Residual, 1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("Profit", L10nResources.Profit,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPView.Columns.Add(new ListColumn("ProfitPercentIncludingWIP", L10nResources.ProfitPercent,1) { IsPercentage = true });
                lvss.Views.Add(profitIncludingWIPView);
            }
            if (_securityMatrix.ProjectFinancialsProfit)
            {
                // This view lists the same columns as the previous one with invoiced and
                // written-off swapped in order. Its profit and percentage read ProfitEstimated and
                // ProfitPercentIncWIPCostAndValue.
                ListView profitIncludingWIPCostAndValueView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "profitIncludingWIPCostAndValue",
                    Name = L10nResources.ProfitIncludingWIPCostAndValue,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("TransactionWipCost", L10nResources.WIPCost,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("TransactionWipValue", L10nResources.WIPValue,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("AmountExTax", L10nResources.InvoicedExTax,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("InvoiceWriteOffExTax", L10nResources.InvoiceWrittenOff,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("TransactionWIPInvoiceAndWrittenOffCost", L10nResources.TotalCost,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("Residual", L10nResources.Residual, 1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("ProfitEstimated", L10nResources.Profit,1) { IsCurrency = true, Sum = true });
                profitIncludingWIPCostAndValueView.Columns.Add(new ListColumn("ProfitPercentIncWIPCostAndValue", L10nResources.ProfitPercent,1) { IsPercentage = true });
                lvss.Views.Add(profitIncludingWIPCostAndValueView);
            }
            return lvss;
        }

        /// <summary>
        /// Office Fincials Columns based on security matrix
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="showActualCosts"></param>
        /// <returns></returns>
        public ListViews OfficeFincancialsViewsForCurrentUser(long organisationId, bool showActualCosts = false)
        {
            // Builds financial views for an office project. A default view without fee columns is
            // always added, then budget summary, charge values and costs views when their flags
            // allow.
            _securityMatrix = SecurityMatrix(organisationId);
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = L10nResources.Default,
                OrganisationId = organisationId,
                Username = "username"
            };
            d.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
            d.Columns.Add(new ListColumn("PercentComplete", L10nResources.PercentComplete,1) { IsPercentage = true });
            // Budget passes 2 when ProjectBudgets is set; otherwise StatusName gains 2. TotalCost
            // works the same way under ProjectFinancialsCost, so without either flag StatusName
            // ends at 1 + 2 + 2 = 5.
            if(_securityMatrix.ProjectBudgets)
            {
                d.Columns.Add(new ListColumn("Budget", L10nResources.Budget,2) { IsCurrency = true, Sum = true });
            }
            else
            {
                d.Columns[0].Span += 2;
            }

            if (_securityMatrix.ProjectFinancialsCost)
            {
                d.Columns.Add(new ListColumn("TotalCost", L10nResources.TotalCost,2) { IsCurrency = true, Sum = true });
            }
            else
            {
                d.Columns[0].Span += 2;
            }
            // ChargeWIP and charge value are added for every caller, each passing 2.
            d.Columns.Add(new ListColumn("ChargeWIP",L10nResources.ChargeWIP,2) { IsCurrency = true, Sum = true });
            d.Columns.Add(new ListColumn("TransactionOriginalValue",L10nResources.ChargeValue,2) { IsCurrency = true, Sum = true });
            lvss.Views.Add(d);

            // Here BudgetPercentComplete is both a percentage and summed; the project version does
            // not set Sum on it. The view has no fee type or agreed fee columns.
            if (_securityMatrix.ProjectFinancialsBudgetSummary)
            {
                ListView summaryView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "summary",
                    Name = L10nResources.BudgetSummary,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                summaryView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                summaryView.Columns.Add(new ListColumn("Budget", L10nResources.Budget,1) { IsCurrency = true, Sum = true });
                summaryView.Columns.Add(new ListColumn("TransactionOriginalValue", L10nResources.ChargeValue,2) { IsCurrency = true, Sum = true });
                summaryView.Columns.Add(new ListColumn("BudgetVariance", L10nResources.BudgetVariance,2) { IsCurrency = true, Sum = true });
                summaryView.Columns.Add(new ListColumn("BudgetPercentComplete", L10nResources.BudgetPercentComplete,1) { IsPercentage = true, Sum = true });
                lvss.Views.Add(summaryView);
            }
            // The charge-values columns match the project version except that ChargeInvoiced is
            // absent.
            if (_securityMatrix.ProjectFinancialsInvoice)
            {
                ListView cvView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "chargeValue",
                    Name = L10nResources.ChargeValues,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                cvView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                cvView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                cvView.Columns.Add(new ListColumn("AgreedFee", L10nResources.AgreedFee,1) { IsCurrency = true, Sum = true });
                cvView.Columns.Add(new ListColumn("TransactionOriginalValue", L10nResources.ChargeValue,2) { IsCurrency = true, Sum = true });
                cvView.Columns.Add(new ListColumn("Residual", L10nResources.Residual,1) { IsCurrency = true, Sum = true });
                cvView.Columns.Add(new ListColumn("ChargeWIP", L10nResources.ChargeWIP,2) { IsCurrency = true, Sum = true });
                cvView.Columns.Add(new ListColumn("NetResidual", L10nResources.NetResidual,1) { IsCurrency = true, Sum = true });
                lvss.Views.Add(cvView);
            }


            // The costs view uses FeeLessMargin (currency, not summed) in place of AgreedFee and
            // has no invoiced or WIP cost columns. Only written-off cost and total cost are
            // summed.
            if (_securityMatrix.ProjectFinancialsProfit)
            {
                ListView cView = new ListView
                {
                    IsDefault = false,
                    IsStandard = true,
                    Id = 0,
                    ListName = "costs",
                    Name = L10nResources.Cost,
                    OrganisationId = organisationId,
                    Username = "username"
                };
                cView.Columns.Add(new ListColumn("StatusName", L10nResources.Status,1));
                cView.Columns.Add(new ListColumn("FeeType", L10nResources.FeeType,1));
                cView.Columns.Add(new ListColumn("FeeLessMargin", L10nResources.FeeLessMargin,1) { IsCurrency = true });
                // BudgetAtCost again depends on the budget-summary flag. StatusName gains 1 in
                // Span when it is missing.
                if(_securityMatrix.ProjectFinancialsBudgetSummary)
                {
                    cView.Columns.Add(new ListColumn("BudgetAtCost", L10nResources.BudgetAtCost,1) { IsCurrency = true });
                }
                else
                {
                    cView.Columns[0].Span += 1;
                }
                cView.Columns.Add(new ListColumn("WrittenOffCost", L10nResources.WrittenOffCost,2) { IsCurrency = true, Sum = true });
                cView.Columns.Add(new ListColumn("TotalCost", L10nResources.TotalCost,2) { IsCurrency = true, Sum = true });
                lvss.Views.Add(cView);
            }
            return lvss;
        }
        #endregion

        /// <summary>
        /// Returns two column-less views that share ListType "CostColumnView" and the Cost toggle
        /// label, and differ in name, IsDefault and ParameterValue. breakEven, named ActualCost, is
        /// the default and carries "true". budget, named StandardCost, carries "false".
        /// </summary>
        public ListViews CostColumnView(long organisationId)
        {
            ListViews lvss = new ListViews();
            ListView as2 = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "breakEven",
                Name = L10nResources.ActualCost,
                OrganisationId = organisationId,
                Username = "username",
                ParameterValue = "true",
                ListType = "CostColumnView",
                ToggleLabelName = L10nResources.Cost
            };
            lvss.Views.Add(as2);

            ListView as1 = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "budget",
                Name = L10nResources.StandardCost,
                OrganisationId = organisationId,
                Username = "username",
                ParameterValue = "false",
                ListType = "CostColumnView",
                ToggleLabelName = L10nResources.Cost
            };
            lvss.Views.Add(as1);
            return lvss;
        }


        /// <summary>
        /// Returns two column-less views with ListType "ProfitColumnView" and the Profit toggle
        /// label. gross, named Gross, is the default and carries ParameterValue "true". markup,
        /// named Markup, carries "false".
        /// </summary>
        public ListViews ProfitColumnView(long organisationId)
        {
            ListViews lvss = new ListViews();
            ListView breakEvenView = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "gross",
                Name = L10nResources.Gross,
                OrganisationId = organisationId,
                Username = "username",
                ParameterValue = "true",
                ListType = "ProfitColumnView",
                ToggleLabelName = L10nResources.Profit
            };
            lvss.Views.Add(breakEvenView);

            ListView standardCostView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "markup",
                Name = L10nResources.Markup,
                OrganisationId = organisationId,
                Username = "username",
                ParameterValue = "false",
                ListType = "ProfitColumnView",
                ToggleLabelName = L10nResources.Profit
            };
            lvss.Views.Add(standardCostView);
            return lvss;
        }

        #region Office Project views
        /// <summary>
        /// Office project lists need no matrix. The default view has no end date, rating or
        /// financial columns; type and manager pass 2. A tags view follows.
        /// </summary>
        public ListViews OfficeProjectViewsForCurrentUser(long organisationId)
        {
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            d.Columns.Add(new ListColumn("PrimaryContact", L10nResources.PrimaryContact,2) { ContactPopup = true });
            d.Columns.Add(new ListColumn("StartDate", L10nResources.StartDate) { IsShortDate = true });
            d.Columns.Add(new ListColumn("ProjectType.Name", L10nResources.Type,2));
            d.Columns.Add(new ListColumn("ManagerContact", L10nResources.ProjectManager,2) { ContactPopup = true });
            d.Columns.Add(new ListColumn("Status.Name", L10nResources.Status,1));
            lvss.Views.Add(d);

            ListView tagsView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "Tags",
                Name = "Tags",
                OrganisationId = organisationId,
                Username = "username"
            };
            tagsView.Columns.Add(new ListColumn("Tags", L10nResources.Tags,4) { Sortable = false, IsTags = true });
            lvss.Views.Add(tagsView);
            return lvss;
        }
        #endregion

        #region Project Contact Views
        /// <summary>
        /// Every column here is unsortable and carries its own CSS classes (col-lg-*, col-sm-*,
        /// row-only, and sometimes pull-right or text-right) alongside the third argument. The
        /// address and social views read through PersonnelContact.
        /// </summary>
        public ListViews ProjectContactViewsForCurrentUser(long organisationId)
        {
            ListViews lvss = new ListViews();
            ListView d = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "default",
                Name = "Default",
                OrganisationId = organisationId,
                Username = "username"
            };
            d.Columns.Add(new ListColumn("Position", L10nResources.JobTitle,2) { Sortable = false, Classes = new List<string>() { "col-lg-1 col-sm-1 row-only"} });
            d.Columns.Add(new ListColumn("Flags", L10nResources.Flags,2) { Sortable = false, Classes = new List<string>() { "col-lg-2 col-sm-2 row-only  pull-right"} });
            d.Columns.Add(new ListColumn("Contact", L10nResources.Contact,2) { Sortable = false, Classes = new List<string>() { "col-lg-2 col-sm-2 row-only  pull-right" } });
            lvss.Views.Add(d);

            ListView addressView = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "address",
                Name = "Address",
                OrganisationId = organisationId,
                Username = "username"
            };
            // The address view has a single column, the home address Singleline, which passes 5
            // and uses the matching col-lg-5 col-sm-5 classes.
            addressView.Columns.Add(new ListColumn("PersonnelContact.AddressHome.Singleline", L10nResources.Address,5) { Sortable = false, Classes = new List<string>() { "col-lg-5 col-sm-5 row-only" } });
            lvss.Views.Add(addressView);
            
            ListView tagsAndSocial = new ListView
            {
                IsDefault = false,
                IsStandard = true,
                Id = 0,
                ListName = "socialAndTags",
                Name = "Social And Tags",
                OrganisationId = organisationId,
                Username = "username"
            };
            // The social and tags view reads website, tags and TwitterDisplay through
            // PersonnelContact. Tags carry the IsTags flag.
            tagsAndSocial.Columns.Add(new ListColumn("PersonnelContact.Website", L10nResources.Website, 1) { Sortable = false, Classes = new List<string>() { "col-lg-1 col-sm-1 row-only"} });
            tagsAndSocial.Columns.Add(new ListColumn("PersonnelContact.Tags", L10nResources.Tags,2) { Sortable = false, IsTags = true, Classes = new List<string>() { "col-lg-2 col-sm-2 row-only" } });
            tagsAndSocial.Columns.Add(new ListColumn("PersonnelContact.TwitterDisplay", L10nResources.Social, 2) { Sortable = false, Classes = new List<string>() { "col-lg-2 col-sm-2 text-right row-only" } });
            lvss.Views.Add(tagsAndSocial);
            return lvss;
        }
        #endregion

        /// <summary>
        /// The first view represents the project itself, with ListName "0" and a localized
        /// "Project: name" label. It is followed by one view per stage in list order. The projectId
        /// argument is not read here.
        /// </summary>
        public ListViews ProjectRateGroupListView(long organisationId, long projectId, string projectName, bool arePhasesEnabled, List<Stage> stages)
        {
            ListViews rateGroupList = new ListViews();
            ListView lvss = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "0",
                Name = $"{L10nResources.Project}: {projectName}",
                OrganisationId = organisationId,
                Username = "username"
            };
            rateGroupList.Views.Add(lvss);
            // A null stages list is tolerated and yields only the project view; an empty list
            // gives the same result.
            if (stages != null)
            {
                foreach (var stage in stages)
                {
                    // Each stage view uses the stage Id as Id and ListName, so stage 42 gives
                    // ListName "42" and ParameterValue "42 val". Its name starts with two spaces.
                    // GroupName is the phase name only when phases are enabled; with no Phase it
                    // is null, and with phases disabled it is empty.
                    rateGroupList.Views.Add(new ListView
                    {
                        IsDefault = false,
                        IsStandard = true,
                        Id = stage.Id,
                        ListName = stage.Id.ToString(),
                        Name = $"  {L10nResources.Stage} : {stage.Name}",
                        OrganisationId = organisationId,
                        Username = "username",
                        GroupName = arePhasesEnabled ? stage.Phase?.Name : string.Empty,
                        ParameterValue = stage.Id.ToString() + " val"
                    });
                }
            }
            return rateGroupList;
        }

        /// <summary>
        /// The standard rate-group view comes first, with ListName "0" and IsActive true. One
        /// non-standard view follows for each supplied rate group whose Id is not 0, in list order.
        /// </summary>
        public ListViews RateGroupListView(long organisationId, List<RateGroup> rateGroups)
        {
            ListViews rateGroupList = new ListViews();
            ListView rgl = new ListView
            {
                IsDefault = true,
                IsStandard = true,
                Id = 0,
                ListName = "0",
                Name = L10nResources.StandardRateGroup,
                OrganisationId = organisationId,
                Username = "username",
                IsActive = true
            };
            rateGroupList.Views.Add(rgl);
            // A null rateGroups list yields only the standard entry.
            if (rateGroups != null)
            {
                foreach (var rateGroup in rateGroups)
                {
                    // Rate groups with Id 0 are skipped, so no other view shares ListName "0" with
                    // the standard entry. Other duplicate Ids are not filtered and produce
                    // repeated views.
                    if (rateGroup.Id != 0)
                    {
                        // Each rate-group view copies Id, Description and IsActive from its group.
                        // For Id 7, ListName is "7" and ParameterValue is "7 val".
                        rateGroupList.Views.Add(new ListView
                        {
                            IsDefault = false,
                            IsStandard = false,
                            Id = rateGroup.Id,
                            ListName = rateGroup.Id.ToString(),
                            Name = rateGroup.Description,
                            OrganisationId = organisationId,
                            Username = "username",
                            ParameterValue = rateGroup.Id.ToString() + " val",
                            IsActive = rateGroup.IsActive
                        });
                    }
                }
            }
            return rateGroupList;
        }
    }
    
}
