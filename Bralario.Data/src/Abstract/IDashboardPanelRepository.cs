/*
 * Stores dashboard panels per organisation and contact. GetAll returns them as a dictionary keyed
 * by an int, and GetByType fetches one panel by its dashboardPanelTypeId. Create and Delete both
 * take the panel entity, not ids.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDashboardPanelRepository
    {
        IDictionary<int, DashboardPanel> GetAll(long organisationId, long contactId);

        DashboardPanel GetByType(long organisationId, long contactId, int dashboardPanelTypeId);

        DashboardPanel Create(DashboardPanel dashboardPanel);

        DashboardPanel Delete(DashboardPanel dashboardPanel);
    }
}
