/*
 * Provides data access for report templates, which are stored without an organisation (shared by
 * all) or under one organisation. GetById, Update and Delete take the absolute value of the id, so
 * a negative id finds the same row as its positive form. Create and Update hand the entity to a
 * caller's callback and then leave it tracked in the context without saving. GetPaged filters in
 * SQL first, then in memory by the current staff member's security level, and pages last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using SReportColumn = Bralario.Models.ReportDesignColumn;
using SReportFilter = Bralario.Models.ReportDesignFilter;
using SReportFilterGroup = Bralario.Models.ReportDesignFilterGroup;
using SReportSort = Bralario.Models.ReportDesignSort;

namespace Bralario.Data.Concrete
{
    public class ReportTemplatesRepository : EfRepository<IPracticeDbContext, ReportTemplate>, IReportTemplatesRepository
    {
        private IDatabaseUnitOfWork _databaseUnitOfWork;
        private IReportsConfigurationRepository _configuration;

        public ReportTemplatesRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork, IReportsConfigurationRepository configuration) : base(context)
        {
            _databaseUnitOfWork = databaseUnitOfWork;
            _configuration = configuration;
        }
        /// <summary>
        /// Looks up a template by the absolute value of the id, so -5 and 5 return the same row, or
        /// null when nothing matches.
        /// </summary>
        public ReportTemplate GetById(long id)
        {
            if (id < 0)
            {
                id *= -1;
            }
            return Context.ReportTemplates.Where(r => r.Id == id).FirstOrDefault();
        }
        public ReportTemplate GetByTitle(string title)
        {
            return Context.ReportTemplates.Where(r => r.Title == title).FirstOrDefault();
        }
        /// <summary>
        /// Builds a new active template, lets the callback fill it in, and adds it to the context;
        /// no save is made here.
        /// </summary>
        public ReportTemplate Create(Action<ReportTemplate> onCreated)
        {
            ReportTemplate reportTemplate = new ReportTemplate
            {
                IsActive = true
            };

            // Fills in only collections the entity does not already set, so the callback can
            // always add to them without a null check.
            if (reportTemplate.ReportTemplateLayouts == null)
            {
                reportTemplate.ReportTemplateLayouts = new List<ReportTemplateLayout>();
            }

            if (reportTemplate.ReportTemplateShares == null)
            {
                reportTemplate.ReportTemplateShares = new List<ReportTemplateShare>();
            }

            // The callback runs before the entity is added, so any fields it sets are part of the
            // tracked state when it is added.
            onCreated(reportTemplate);

            Context.ReportTemplates.Add(reportTemplate);

            return reportTemplate;
        }
        /// <summary>
        /// Applies the callback to the stored template and throws a ValidationException when no row
        /// matches; the caller must save the change.
        /// </summary>
        public ReportTemplate Update(long id, Action<ReportTemplate> onUpdate)
        {
            if (id < 0)
            {
                id *= -1;
            }
            var reportTemplate = GetById(id);

            if (reportTemplate == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            onUpdate(reportTemplate);

            return reportTemplate;
        }

        /// <summary>
        /// Marks the template and its layouts and shares for removal, or returns null and does
        /// nothing when the id is not found.
        /// </summary>
        public ReportTemplate Delete(long id)
        {
            if (id < 0)
            {
                id *= -1;
            }
            var reportTemplate = Context.ReportTemplates.SingleOrDefault(x => x.Id == id);

            if (reportTemplate != null)
            {
                // ToList takes a copy first, so removing items does not change the collection the
                // loop is walking.
                reportTemplate.ReportTemplateLayouts.ToList().ForEach(r =>
                {
                    Context.ReportTemplateLayouts.Remove(r);
                });

                reportTemplate.ReportTemplateShares.ToList().ForEach(r =>
                {
                    Context.ReportTemplateShares.Remove(r);
                });

                Context.ReportTemplates.Remove(reportTemplate);
            }

            return reportTemplate;
        }

        /// <summary>
        /// Marks every share of the given template for removal but keeps the template; the caller
        /// saves.
        /// </summary>
        public void RemoveShares(ReportTemplate reportTemplate)
        {
            reportTemplate.ReportTemplateShares.ToList().ForEach(r =>
            {
                Context.ReportTemplateShares.Remove(r);
            });
        }

        /// <summary>
        /// Returns templates sorted by title, filtered by criteria and then by the current user's
        /// access, paged by the same criteria or by default paging when criteria is null.
        /// </summary>
        public IPagingList<ReportTemplate> GetPaged(ReportTemplateCriteria criteria)
        {
            IQueryable<ReportTemplate> reportTemplates = Context.ReportTemplates
                .Include(p => p.ReportTemplateLayouts)
                .Include(p => p.ReportTemplateShares);

            if (criteria != null)
            {
                // An organisation id of 0 means no organisation filter; otherwise templates with
                // no organisation are kept alongside that organisation's own.
                if (criteria.OrganisationId != 0)
                {
                    reportTemplates = reportTemplates.Where(r => r.OrganisationId == null || r.OrganisationId == criteria.OrganisationId);
                }

                // ActiveId null or 1 keeps active templates and 0 keeps inactive ones; any other
                // value applies no active filter.
                if (criteria.ActiveId == null || criteria.ActiveId == 1)
                {
                    reportTemplates = reportTemplates.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId == 0)
                {
                    reportTemplates = reportTemplates.Where(x => x.IsActive == false);
                }

                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    // Search is case-insensitive because both sides are lowercased, and it matches
                    // title, description, tags or the owning organisation's name.
                    var searchText = criteria.Search.ToLower();
                    reportTemplates = reportTemplates.Where(d => d.Title.ToLower().Contains(searchText) || d.Description.ToLower().Contains(searchText) || d.Tags.ToLower().Contains(searchText) || (d.OrganisationId != null && d.Organisation.Name.ToLower().Contains(searchText)));
                }
            }


            // Materialising here is required because the access check below runs as C# code on
            // each template and not in the query.
            var res = reportTemplates.OrderBy(o => o.Title).ToList();

            // Criteria is checked for null here as it is above.
            if (criteria != null && criteria.OrganisationId != 0)
            {
                // The access filter applies only when an organisation is given and a current staff
                // member is found for it; otherwise every template that passed the query is
                // returned.
                var currentUser = _databaseUnitOfWork.Staff.Current(criteria.OrganisationId);
                if (currentUser != null)
                {
                    res = res.Where(r =>
                    {
                        return r.CanAccess(currentUser.BaseSecurityLevel);
                    }).ToList();
                }
            }


            return res.ToPagingList(criteria ?? new ReportTemplateCriteria());
        }

        /// <summary>
        /// Returns true when no other template with this id excluded has the same title and
        /// organisation, so a template may keep its own title.
        /// </summary>
        public bool IsUnique(long id, string title, long? organisationId)
        {
            // An organisation id of 0 is turned into null, so IsUnique(7, "X", 0) checks against
            // shared templates titled "X" other than id 7.
            if (organisationId.HasValue && organisationId == 0)
            {
                organisationId = null;
            }
            var reportTemplate = Context.ReportTemplates.Where(t => t.Id != id && title == t.Title && t.OrganisationId == organisationId).FirstOrDefault();
            if (reportTemplate == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private ReportTemplate transactionWip()
        {
            ReportDesign def = new ReportDesign { StartingTable = "Transactions" };

            // columns
            def.Columns.Add(new SReportColumn { Column = "Projects.Number", Path = "Transactions.Projects", Header = "Project #" });
            def.Columns.Add(new SReportColumn { Column = "Projects.Name", Path = "Transactions.Projects", Header = "Project Title" });
            def.Columns.Add(new SReportColumn { Column = "Stages.Name", Path = "Transactions.Stages", Header = "Stage", Width = 2 });
            def.Columns.Add(new SReportColumn { Column = "Stages.Fee", Path = "Transactions.Stages", Header = "Fee" });
            def.Columns.Add(new SReportColumn { Column = "Staff.Name", Path = "Transactions.Staff", Header = "Staff" });
            def.Columns.Add(new SReportColumn { Column = "Tasks.Name", Path = "Transactions.Tasks", Header = "Task" });
            def.Columns.Add(new SReportColumn { Column = "Rates.Name", Path = "Transactions.Rates", Header = "Rate" });
            def.Columns.Add(new SReportColumn { Column = "Transactions.Date", Path = "Transactions", Header = "Date", Alignment = "right" });
            def.Columns.Add(new SReportColumn { Column = "Transactions.Units", Path = "Transactions", Header = "Units", Alignment = "right" });
            def.Columns.Add(new SReportColumn { Column = "Transactions.Value", Path = "Transactions", Header = "Value", Alignment = "right", Totals = "SUM" });

            // sorts
            def.Sorts.Add(new SReportSort { Column = "Transactions.Date", Path = "Transactions", Descending = true });

            // filter
            SReportFilterGroup grp = new SReportFilterGroup();
            grp.Filters.Add(new SReportFilter { FilterType = "STRING", Header = Strings.ProjectNumber, Column = "Projects.Number", Operation = "IS NOT", Path = "Transactions.Projects", Value1 = "Internal" });
            def.FilterGroups.Add(grp);

            // create report template
            return new ReportTemplate
            {
                Id = -1,
                Title = "Transaction WIP Report",
                Description = "A transaction wip report",
                Tags = "Trasnsaction,Values"
            };
        }
    }
}
