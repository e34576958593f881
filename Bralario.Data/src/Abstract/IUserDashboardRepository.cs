namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Repository for user dashboard data, reached through IDatabaseUnitOfWork.UserDashboard; it
    /// declares no queries of its own.
    /// </summary>
    public interface IUserDashboardRepository
    {
    }
}
