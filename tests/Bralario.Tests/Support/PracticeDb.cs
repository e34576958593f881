using System;
using System.Data.Entity;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Unity;

namespace Bralario.Tests.Support
{
    /// <summary>
    /// The practice database (PostgreSQL, started by .ci/start-servers) as the program joins it: a
    /// scope is a child of the program's container (004) holding the user, so it builds its own
    /// PracticeDbContext, unit of work and services. A test writes its rows through a context of
    /// its own and reads what a job stored through a new one; keys are the database's.
    /// </summary>
    public static class PracticeDb
    {
        /// <summary>A scope of the program's container for the user (the worker when none is given).</summary>
        public static IUnityContainer Scope(ICurrentUser user = null)
        {
            var scope = ContainerHost.Program.Value.CreateChildContainer();
            scope.RegisterInstance(user ?? new JobCurrentUser());
            return scope;
        }

        /// <summary>Adds the rows (with what they reference) through a new context and saves them.</summary>
        public static void Add(params object[] rows)
        {
            using (var scope = Scope())
            {
                var context = scope.Resolve<IPracticeDbContext>();
                AddRows(context, rows);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Makes the change through a new context and saves it as the worker's jobs save, with the
        /// API tasks off: no inline project recalculation after the save (it reads through T-SQL).
        /// </summary>
        public static void Change(Action<IPracticeDbContext> change)
        {
            using (var scope = Scope())
            {
                var context = scope.Resolve<IPracticeDbContext>();
                context.SuppressAPITasks = true;
                change(context);
                context.SaveChanges();
            }
        }

        /// <summary>Adds the rows (with what they reference) to the context's tables.</summary>
        public static void AddRows(IPracticeDbContext context, params object[] rows)
        {
            foreach (var row in rows)
            {
                ((DbContext)context).Set(row.GetType()).Add(row);
            }
        }

        /// <summary>Reads through a new context.</summary>
        public static T Read<T>(Func<IPracticeDbContext, T> read)
        {
            using (var scope = Scope())
            {
                return read(scope.Resolve<IPracticeDbContext>());
            }
        }

        /// <summary>The text with a suffix of its own, for names and slugs no other test uses.</summary>
        public static string Unique(string text)
        {
            return text + "-" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// A new organisation of its own name and slug, with its subscription, industry and address,
        /// onboarded by 001's job (numbering, tax rules, statuses, types, currency, default office …)
        /// unless asked not to.
        /// </summary>
        public static Organisation NewOrganisation(string name = "Practice", bool onboard = true)
        {
            var slug = Unique(name.ToLowerInvariant().Replace(" ", "-"));
            var organisation = new Organisation
            {
                Name = name,
                TradingAs = name,
                Slug = slug,
                IsActive = true,
                AllowPortalAccess = true,
                CultureId = "en-AU",
                TimeZoneId = "AUS Eastern Standard Time",
                Phones = new Phones(),
                Address = new Bralario.Models.Address { Country = "Australia" },
                Industry = new Industry { Name = "Architecture" },
                Subscription = new Subscription { Name = name, OwnerEmail = slug + "@practice.test", IsActive = true, BillingCurrency = new BillingCurrency { Name = "AUD", Currency = "AUD", Culture = "en-AU" } }
            };
            Add(organisation);
            if (onboard)
            {
                using (var scope = Scope())
                {
                    scope.Resolve<IOnBoardingService>().OnBoardAsync(organisation.Id, new OnBoard { Country = "Australia", DefaultTemplates = false });
                }
            }
            return Read(db => db.Organisations.Single(o => o.Id == organisation.Id));
        }
    

        /// <summary>
        /// A new active staff member of the organisation signing in as the user name, on the
        /// organisation's highest security level (when onboarded).
        /// </summary>
        public static Contact NewStaff(long organisationId, string userName, string firstName = "Ann")
        {
            var level = Read(db => db.SecurityLevels.Where(l => l.OrganisationId == organisationId).OrderByDescending(l => l.BaseAccessLevel).FirstOrDefault());
            var staff = new Contact { OrganisationId = organisationId, UserName = userName, FirstName = firstName, LastName = "Staff", IsStaff = true, IsActive = true, SecurityLevelId = level?.Id, Phones = new Phones() };
            Add(staff);
            return staff;
        }
    }
}
