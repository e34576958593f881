/*
 * Assigns numbering rules to an organisation's projects that come back from the repository without
 * one. FixNumberingsForProjects first looks up, or creates and saves, two project numbering rules
 * and caches them in fields. It then streams the unnumbered projects in pages of 50 and passes
 * each one to Fix. Fix gives office projects numbered "Internal" the internal rule and copies its
 * prefix; every other project gets the number-only rule. Fix reads the cached fields, so the
 * lookup has to run before any project is handled.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class FixProjectNumberingService : IFixProjectNumberingService
    {
        private IDatabaseUnitOfWork _unitOfWork;

        /// <summary>
        /// These are filled by SetRequiredNumberings on each FixNumberingsForProjects call and read
        /// by Fix, so they stay null until that call has run.
        /// </summary>
        private Numbering _numberOnlyNumbering;
        private Numbering _internalNumbering;

        public FixProjectNumberingService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public void FixNumberingsForProjects(long organisationId)
        {
            SetRequiredNumberings(organisationId);

            foreach (var projectWithoutNumbering in GetProjectsWithoutNumbering(organisationId))
            {
                Fix(projectWithoutNumbering);
            }
        }

        private void Fix(Project projectWithoutNumbering)
        {
            if (IsInternal(projectWithoutNumbering))
            {
                projectWithoutNumbering.NumberingId = _internalNumbering.Id;
                projectWithoutNumbering.Prefix = _internalNumbering.Prefix;
            }
            else
            {
                projectWithoutNumbering.NumberingId = _numberOnlyNumbering.Id;
            }

            // Saving after each project stores it before the paging query fetches the next page.
            _unitOfWork.SaveChanges();
        }

        private void SetRequiredNumberings(long organisationId)
        {
            var allNumberings = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Project");

            _internalNumbering = EnsureInternalProjectNumbering(organisationId, allNumberings);
            _numberOnlyNumbering = EnsureNumberOnlyProjectNumbering(organisationId, allNumberings);
        }

        private Numbering EnsureInternalProjectNumbering(long organisationId, IList<Numbering> allNumberings)
        {
            // This is an exact prefix match; if several rules carry it, the first in list order
            // wins.
            var internalNumbering = allNumberings.Where(eachNumbering => eachNumbering.Prefix == "Internal")
                                                       .FirstOrDefault();
            if (internalNumbering == null)
            {
                // The rule is created with IsActive false and saved at once, so its Id is ready
                // for Fix.
                internalNumbering = new Numbering
                {
                    OrganisationId = organisationId,
                    NumberingType = "Project",
                    Prefix = "Internal",
                    Format = "0000",
                    StartFrom = 1,
                    IsActive = false
                };
                internalNumbering = _unitOfWork.Numberings.CreateNumberRule(organisationId, internalNumbering);
                _unitOfWork.SaveChanges();
            }

            return internalNumbering;
        }

        private Numbering EnsureNumberOnlyProjectNumbering(long organisationId, IList<Numbering> allNumberings)
        {
            // A null prefix is filtered out before Contains is called. Both the text and NoPrefix
            // must match, so a "- Number only -" rule with NoPrefix false is not reused and
            // another one is created.
            var numberOnly = allNumberings
                .Where(eachNumbering => eachNumbering.Prefix != null && eachNumbering.Prefix.Contains("Number only") && eachNumbering.NoPrefix)
                .FirstOrDefault();

            if (numberOnly == null)
            {
                numberOnly = new Numbering
                {
                    NumberingType = "Project",
                    Prefix = "- Number only -",
                    PrefixFormat = "",
                    Format = "00000000",
                    StartFrom = 1,
                    NoPrefix = true,
                    IsActive = true
                };
                numberOnly = _unitOfWork.Numberings.CreateNumberRule(organisationId, numberOnly);
                _unitOfWork.SaveChanges();
            }

            return numberOnly;
        }

        private IEnumerable<Project> GetProjectsWithoutNumbering(long organisationId)
        {
            var pageSize = 50;
            var projectCount = 0;
            var pagingCriteria = new PagingCriteria()
            {
                Page = 1,
                PageSize = pageSize,
            };

            // Page is never advanced, so each pass asks for page 1 again. Because the enumeration
            // is lazy, every project from the previous page has already gone through Fix and been
            // saved before the next request runs.
            do
            {
                var projects = _unitOfWork.Projects.GetProjectsByNumberings(organisationId, 0, pagingCriteria);

                foreach (var project in projects.Items)
                {
                    yield return project;
                }

                // A full page of 50 may mean there are more projects, so the loop runs again. A
                // page of 37 or 0 ends it.
                projectCount = projects.Items.Count();
            }
            while (projectCount == pageSize);
        }

        /// <summary>
        /// All three conditions must hold. A project numbered "Internal" that is not an office
        /// project, or that already has a NumberingId, is not treated as internal.
        /// </summary>
        private bool IsInternal(Project project)
        {
            return project.Number == "Internal" && project.IsOfficeProject && project.NumberingId == 0;
        }
    }
}
