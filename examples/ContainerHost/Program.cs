/*
 * Loads each Bralario assembly in the base directory, fills one Unity container and then works in
 * two child scopes in turn. The first scope finds the organisation for the slug, creating it when
 * missing, and adds one project to it. The second scope lists that organisation's projects by
 * number. Only the organisation id passes from the first scope to the second.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.ComponentConfigure;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Unity;
using Unity.Lifetime;

namespace Bralario.Examples.ContainerHost
{
    /// <summary>
    /// The host's part, as a background worker does it: loads the parts beside it, registers the
    /// worker as the current user, fills the 004 container, and runs one job against the database
    /// its App.config names: a new project for the organisation of the slug given (made and
    /// onboarded when missing), then the organisation's projects.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Bralario*.dll"))
            {
                Assembly.Load(AssemblyName.GetAssemblyName(file));
            }
            IUnityContainer container = new UnityContainer();
            container.RegisterType<ICurrentUser, JobCurrentUser>();
            // Under HierarchicalLifetimeManager each child container gets its own instances, so
            // each scope below has a separate database context that is disposed with it.
            UnityConfigure.RegisterTypes(container, () => new HierarchicalLifetimeManager());
            // With no arguments, the slug is "example".
            var slug = args.Length > 0 ? args[0] : "example";

            long organisationId;
            using (var scope = container.CreateChildContainer())
            {
                var db = scope.Resolve<IPracticeDbContext>();
                var organisation = db.Organisations.FirstOrDefault(o => o.Slug == slug);
                if (organisation == null)
                {
                    organisation = db.Organisations.Add(new Organisation { Name = slug, TradingAs = slug, Slug = slug, IsActive = true, CultureId = "en-AU", Phones = new Phones(), Industry = new Industry { Name = "Architecture" }, Subscription = new Subscription { Name = slug, IsActive = true, BillingCurrency = new BillingCurrency { Name = "AUD", Currency = "AUD" } } });
                    // This save comes first so that organisation.Id is assigned before onboarding
                    // and the contact use it.
                    db.SaveChanges();
                    scope.Resolve<IOnBoardingService>().OnBoardAsync(organisation.Id, new OnBoard { Country = "Australia", DefaultTemplates = false });
                    // The staff contact takes JobCurrentUser's worker user name.
                    db.Contacts.Add(new Contact { OrganisationId = organisation.Id, UserName = JobCurrentUser.WORKER_ROLE_USER_NAME, FirstName = "Worker", IsStaff = true, IsActive = true, Phones = new Phones() });
                    db.SaveChanges();
                }
                organisationId = organisation.Id;
                // The name carries the current UTC time in the "u" format.
                var project = scope.Resolve<IProjectsService>().Create(new Project { OrganisationId = organisationId, Name = "Project of " + DateTime.UtcNow.ToString("u") }, false);
                Console.WriteLine("Created {0} {1} for {2}", project.Number, project.Name, slug);
            }

            using (var scope = container.CreateChildContainer())
            {
                // ToList runs the query while the scope's context is still alive. It reads from a
                // new context, not the one that created the project.
                foreach (var project in scope.Resolve<IPracticeDbContext>().Projects.Where(p => p.OrganisationId == organisationId).OrderBy(p => p.Number).ToList())
                {
                    Console.WriteLine("{0}  {1}  (office {2}, created {3:u})", project.Number, project.Name, project.OfficeId, project.CreatedDate);
                }
            }
        }
    }
}
