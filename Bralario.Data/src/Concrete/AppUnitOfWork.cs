/*
 * Wraps an IAppDbContext in a unit of work that hands out repositories and keeps the current user
 * attached to whichever context is live. The constructor and Reset both copy CurrentUser onto the
 * context, so a replacement context carries the same user. Initialize registers how the
 * applications repository is built, and Applications fetches it through Get.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Concrete
{
    public class AppUnitOfWork : EfUnitOfWork<IAppDbContext>, IAppUnitOfWork
    {
        public AppUnitOfWork(ICurrentUser currentUser, IAppDbContext context) : base(context)
        {
            CurrentUser = currentUser;
            Context.CurrentUser = currentUser;
        }

        public Database Database => Context.Database;

        public ICurrentUser CurrentUser { get; private set; }

        protected override void Initialize(IAppDbContext context)
        {
            // The factory receives both the context and this unit of work, so the repository can
            // reach either one.
            Register(ctx => new ApplicationsRepository(ctx, this));
        }

        // The very last failsafe measure to allow us to start from scratch if (when) something bad happens.
        public override void Reset()
        {
            Context.Dispose();
            Context = Activator.CreateInstance<AppDbContext>();
            Context.CurrentUser = CurrentUser;
            // Registered repositories are cleared after the swap because each was built by its
            // factory from the disposed context.
            clearRepositories();
        }

        public void RunMaintenance()
        {
        }

        public void DetachEntity(object entity)
        {
            ((IObjectContextAdapter)Context).ObjectContext.Detach(entity);
        }

        public override void postSaveChanges()
        {
            base.postSaveChanges();
        }

        public IApplicationsRepository Applications => Get<IApplicationsRepository>();

        /// <summary>
        /// This explicit interface member forwards IAppUnitOfWork.SaveChanges to the base class
        /// SaveChanges.
        /// </summary>
        void IAppUnitOfWork.SaveChanges()
        {
            SaveChanges();
        }
    }
}
