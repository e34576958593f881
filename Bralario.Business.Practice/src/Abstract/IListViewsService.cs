/*
 * Declares the contract for building named sets of list views, one set per kind of list (invoices,
 * project transactions, projects, contacts, staff, documents, images, communications, financials
 * and rate groups), each built for a given organisation. Every member returns a ListViews value.
 * Several members take extra flags or names that the implementation can use to add or drop views
 * or columns.
 */
namespace Bralario.Business.Practice.Abstract
{
    using Bralario.Models;
    public interface IListViewsService
    {
        ListViews OrganisationInvoiceViewsForCurrentUser(long organisationId);
        ListViews ContactInvoiceViewsForCurrentUser(long organisationId);
        ListViews ProjectInvoiceViewsForCurrentUser(long organisationId);
        ListViews ProjectTransactionViewsForCurrentUser(long organisationId, bool isOfficeProject);
        ListViews ProjectViewsForCurrentUser(long organisationId);
        ListViews ContactViewsForCurrentUser(long organisationId);
        ListViews StaffViewsForCurrentUser(long organisationId);
        ListViews DocumentViewsForCurrentUser(long organisationId, string areaName);
        ListViews ImageViewsForCurrentUser(long organisationId);
        ListViews CommunicationViewsForCurrentUser(long organisationId);
        /// <summary>
        /// The optional flags default to false, false and true, so callers can pass only the
        /// organisation id.
        /// </summary>
        ListViews ProjectFincancialsViewsForCurrentUser(long organisationId, bool showActualCosts = false, bool showProfitGross = false, bool isFlat = true);
        ListViews OfficeFincancialsViewsForCurrentUser(long organisationId, bool showActualCosts = false);
        ListViews CostColumnView(long organisationId);
        ListViews ProfitColumnView(long organisationId);
        ListViews OfficeProjectViewsForCurrentUser(long organisationId);
        ListViews ProjectContactViewsForCurrentUser(long organisationId);
        /// <summary>
        /// Unlike the other members, the last two take their entries from the caller, as a stage
        /// list or a rate-group list, and build one view per entry after a leading fixed view.
        /// </summary>
        ListViews ProjectRateGroupListView(long organisationId, long projectId, string projectName, bool arePhasesEnabled, System.Collections.Generic.List<Bralario.Models.Stage> stages);
        ListViews RateGroupListView(long organisationId, System.Collections.Generic.List<Bralario.Models.RateGroup> rateGroups);
    }
}
