/*
 * Declares portal lookups, either for the current user or for a named user.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IPortalRepository
    {
        List<Portal> FindForCurrentUser();
        List<Portal> FindAccessedPortalsByUserName(string userName);
    }
}
