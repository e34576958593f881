/*
 * Database context contract that adds three entity sets, for applications, authorized applications
 * and pre-authorized applications, to IDbContext.
 */
using Bralario.Models;
using System.Data.Entity;
using System.Data.Entity.Validation;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IAppDbContext : IDbContext
    {
        IDbSet<Application> Applications { get; }
        IDbSet<AuthorizedApplication> AuthorizedApplications { get; }
        IDbSet<PreAuthorizedApplication> PreAuthorizedApplications { get; }
    }
}
