using Bralario.Business.Practice.Abstract;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Implementation Unity registers for IPortalAccessLevelService, so that the services taking
    /// it by constructor can be built; it has no members because no caller uses any.
    /// </summary>
    public class PortalAccessLevelService : IPortalAccessLevelService
    {
    }
}
