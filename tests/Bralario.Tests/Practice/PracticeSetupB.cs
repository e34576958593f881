using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Tests.Support;
using Unity;

namespace Bralario.Tests.Practice
{
    /// <summary>
    /// Rows for the communication, export, statistics and template jobs' tests, made on the
    /// practice database as the program makes them: a new onboarded organisation with the worker
    /// as its staff member, its projects through 003's project job and its contacts through a
    /// context.
    /// </summary>
    public static class PracticeSetupB
    {
        /// <summary>A new onboarded organisation whose staff member is the background worker.</summary>
        public static Organisation Organisation(string name)
        {
            var organisation = PracticeDb.NewOrganisation(name);
            PracticeDb.NewStaff(organisation.Id, JobCurrentUser.WORKER_ROLE_USER_NAME);
            return organisation;
        }

        /// <summary>
        /// A project made by the project job in a scope of its own, at a fixed exchange rate as the
        /// form sends it, set as given first.
        /// </summary>
        public static Project Project(long organisationId, string name, Action<Project> set = null)
        {
            var project = new Project { OrganisationId = organisationId, Name = name, ExchangeRateType = (int)WellKnownConstants.ExchangeRateType.Fixed };
            set?.Invoke(project);
            using (var scope = PracticeDb.Scope())
            {
                return scope.Resolve<IProjectsService>().Create(project, false);
            }
        }

        /// <summary>A new active contact of the organisation (a client unless staff).</summary>
        public static Contact Contact(long organisationId, string firstName, bool staff = false)
        {
            var contact = new Contact { OrganisationId = organisationId, FirstName = firstName, LastName = "Contact", IsStaff = staff, IsActive = true, Phones = new Phones() };
            PracticeDb.Add(contact);
            return contact;
        }
    }
}
