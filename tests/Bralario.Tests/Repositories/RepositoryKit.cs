using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Models;
using Bralario.Tests.Support;
using Unity;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// Set-up shared by the repository tests over the practice database: a job run on 006's
    /// DatabaseUnitOfWork as a scope of the program's container builds it, rows written as they
    /// are given, and a project of an onboarded practice for rows that hang off one.
    /// </summary>
    public static class RepositoryKit
    {
        /// <summary>Runs the job on the unit of work of a new scope (the worker's) and saves it.</summary>
        public static T Work<T>(Func<IDatabaseUnitOfWork, T> job)
        {
            using (var scope = PracticeDb.Scope())
            {
                var unitOfWork = scope.Resolve<IDatabaseUnitOfWork>();
                var result = job(unitOfWork);
                unitOfWork.SaveChanges();
                return result;
            }
        }

        /// <summary>
        /// Adds the rows through a new context as they are given: their own created and updated
        /// times, and none of the save callbacks' checks and recalculations.
        /// </summary>
        public static void AddAsGiven(params object[] rows)
        {
            PracticeDb.Change(db =>
            {
                db.SuppressTimestampUpdate = true;
                PracticeDb.AddRows(db, rows);
            });
        }

        /// <summary>A project of a new onboarded practice, made by 003's project job.</summary>
        public static Project NewProject(string name)
        {
            var organisation = PracticeDb.NewOrganisation(name);
            PracticeDb.NewStaff(organisation.Id, JobCurrentUser.WORKER_ROLE_USER_NAME);
            using (var scope = PracticeDb.Scope())
            {
                return scope.Resolve<IProjectsService>().Create(new Project { OrganisationId = organisation.Id, Name = name }, false);
            }
        }
    }
}
