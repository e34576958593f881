/*
 * Holds the practice context for user dashboard data; it only stores the context passed to its
 * constructor.
 */
namespace Bralario.Data.Concrete
{
  using Bralario.Data.Abstract;

  public class UserDashboardRepository : IUserDashboardRepository
  {
    #region Private Fields

    private IPracticeDbContext _context;

    #endregion Private Fields

    #region Public Constructors

    public UserDashboardRepository(IPracticeDbContext context)
    {
      _context = context;
    }

    #endregion Public Constructors
  }
}
