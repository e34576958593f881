/*
 * Declares how dashboard panels are built for a user: initial panels come from the organisation
 * and a SecurityMatrix, then custom panels or preferences for a contact are applied to that set,
 * and panel changes or a reset are saved per contact.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDashboardPanelService
    {
        IEnumerable<DashboardPanel> GetInitialDashboardPanels(long organisationId, SecurityMatrix securityMatrix);

        DashboardPanel GetInitialDashboardPanel(long organisationId, int dashboardPanelTypeId, SecurityMatrix securityMatrix);

        IEnumerable<DashboardPanel> ApplyCustomDashboardPanels(long organisationId, long contactId, IEnumerable<DashboardPanel> initialDashboards, SecurityMatrix securityMatrix);

        IEnumerable<DashboardPanel> ApplyPreferencesOnly(long organisationId, long contactId, IEnumerable<DashboardPanel> initialDashboards, SecurityMatrix securityMatrix);

        /// <summary>
        /// Single-panel counterpart of the list overload above, pairing with
        /// GetInitialDashboardPanel.
        /// </summary>
        DashboardPanel ApplyPreferencesOnly(long organisationId, long contactId, DashboardPanel initialDashboard, SecurityMatrix securityMatrix);

        void UpdatePanels(long organisationId, long contactId, IEnumerable<DashboardPanel> updatedPanels);

        void UpdatePreferencePanel(long organisationId, long contactId, DashboardPanel updatedPreferencePanel);

        void ResetPanels(long organisationId, long contactId);
    }
}
