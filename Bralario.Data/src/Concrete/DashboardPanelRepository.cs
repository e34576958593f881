namespace Bralario.Data.Concrete
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Abstract;
    using Models;
    using Infrastructure.Concrete;

    public class DashboardPanelRepository : EfRepository<IPracticeDbContext, DashboardPanel>, IDashboardPanelRepository
    {
        private IPracticeDbContext _db;

        public DashboardPanelRepository(IPracticeDbContext db) : base(db)
        {
            _db = db;            
        }

        public IDictionary<int, DashboardPanel> GetAll(long organisationId, long contactId)
        {
            return _db.DashboardPanel.Where(d => d.OrganisationId == organisationId && d.ContactId == contactId).ToDictionary(d => d.DashboardPanelTypeId, d => d);
        }

        public DashboardPanel GetByType(long organisationId, long contactId, int dashboardPanelTypeId)
        {
            return _db.DashboardPanel.FirstOrDefault(d => d.OrganisationId == organisationId && d.ContactId == contactId && d.DashboardPanelTypeId == dashboardPanelTypeId);
        }

        public DashboardPanel Create(DashboardPanel dashboardPanel)
        {
            return _db.DashboardPanel.Add(dashboardPanel);
        }

        public DashboardPanel Delete(DashboardPanel dashboardPanel)
        {
            return _db.DashboardPanel.Remove(dashboardPanel);
        }
    }
}
