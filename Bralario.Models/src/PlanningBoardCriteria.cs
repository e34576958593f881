/*
 * Search criteria objects for planning views, built on the inherited FilterCriteria.
 * BasePlanningBoardCriteria carries the date window, scale and fetch settings, and several lists,
 * all started empty; BaseProjectCriteria adds template and date-range switches. Each concrete
 * class stamps its CriteriaType, and its parameterless constructor appends its default filter
 * options to the inherited FilterOptions. Its bool constructor instead replaces FilterOptions with
 * an empty list. Base constructors run first, so the lists from BasePlanningBoardCriteria exist
 * before any subclass constructor body runs.
 */
using Bralario.Models.Api.v3;
using System;
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System.Linq;


namespace Bralario.Models
{
    public class BasePlanningBoardCriteria : FilterCriteria
    {
        /// <summary>
        /// Starts every list empty so callers can add to them without null checks. ScaleFactor and
        /// FetchPart are set explicitly to 0, which is also their default.
        /// </summary>
        public BasePlanningBoardCriteria()
        {
            RateTypes = new List<ForecastRateTypeJson>();
            Months = new List<ForecastMonthJson>();
            ProjectStatuses = new List<ForecastProjectStatusJson>();
            ProjectTypes = new List<ForecastProjectTypeJson>();
            Offices = new List<ForecastOfficeJson>();
            GraphData = new List<ForecastGraphJson>();
            ScaleFactor = 0;
            FetchPart = 0;
        }

        public long OrganisationId { get; set; }

        public DateTime FirstDate { get; set; }

        public DateTime LastDate { get; set; }

        public DateTime Today { get; set; }

        /// <summary>
        /// Set by callers; this class does not derive TotalDays or DaysFromFirstDate from
        /// FirstDate, LastDate or Today.
        /// </summary>
        public int TotalDays { get; set; }

        public int DaysFromFirstDate { get; set; }

        /// <summary>
        /// Indicates whether the result dataset is search filtered from the full dataset
        /// </summary>
        public bool IsSearchFiltered { get; set; }

        public long ProjectId { get; set; }

        public bool ShowCompleted { get; set; }

        /// <summary>
        /// Starts at 0 and has no range check in this class.
        /// </summary>
        public int ScaleFactor { get; set; }

        public int FetchPart { get; set; }

        public List<ForecastMonthJson> Months { get; set; }

        public List<ForecastRateTypeJson> RateTypes { get; set; }

        public List<ForecastProjectStatusJson> ProjectStatuses { get; set; }

        public List<ForecastProjectTypeJson> ProjectTypes { get; set; }

        public List<ForecastOfficeJson> Offices { get; set; }

        public List<ForecastGraphJson> GraphData { get; set; }
    }

    /// <summary>
    /// Adds project-level switches. Its empty constructor still runs the BasePlanningBoardCriteria
    /// constructor, so every inherited list is initialised.
    /// </summary>
    public class BaseProjectCriteria : BasePlanningBoardCriteria
    {
        public BaseProjectCriteria()
        { }

        /// <summary>
        /// Indicates whether project templates should be included in the search
        /// </summary>
        public bool IncludeTemplates { get; set; }

        public bool IncludeDateRange { get; set; }

        /// <summary>
        /// MinStartDate and MaxEndDate are non-nullable, so when unset they hold DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime MinStartDate { get; set; }

        public DateTime MaxEndDate { get; set; }
    }

    /// <summary>
    /// Tagged with CriteriaTypes.LeaveCalendar; its five default filters are all person- or
    /// contact-based, with none on projects.
    /// </summary>
    public class LeaveCalendarCriteria : BasePlanningBoardCriteria
    {
        /// <summary>
        /// FilterOptions must already be non-null here, because AddRange is called on the list the
        /// base constructors supplied, and these options are appended after any already there. Each
        /// option takes a filter type and a priority, both cast to int. PersonRole is the only
        /// Medium option; the other four are High.
        /// </summary>
        public LeaveCalendarCriteria()
        {
            CriteriaType = (int)CriteriaTypes.LeaveCalendar;
            FilterOptions.AddRange(
                new List<FilterOption>(
                new List<FilterOption>()
                {
                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonStaff, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonZone, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonRole, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ContactOffice, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonDepartment, (int)FilterPriority.High),
                }));
        }

        /// <summary>
        /// The argument value is not read: true and false both give CriteriaType LeaveCalendar and
        /// a new empty FilterOptions list, replacing any options the base constructor added.
        /// </summary>
        public LeaveCalendarCriteria(bool noInitialFilters)
        {
            CriteriaType = (int)CriteriaTypes.LeaveCalendar;
            FilterOptions = new List<FilterOption>();
        }
    }

    /// <summary>
    /// Project planning criteria with fourteen default filters, using every option kind:
    /// multi-select, text, tree, date and single-select.
    /// </summary>
    public class ProjectPlanningCriteria : BaseProjectCriteria
    {
        /// <summary>
        /// Appends fourteen options in the listed order; ContactCurrency is the only single-select
        /// and ProjectDate the only date filter. ProductService, ProjectDate, ProjectStatus,
        /// ProjectContract, ProjectPartner and ProjectDepartment are Medium priority, and the other
        /// eight are High.
        /// </summary>
        public ProjectPlanningCriteria()
        {
            CriteriaType = (int)CriteriaTypes.ProjectPlanning;

            FilterOptions.AddRange(
                new List<FilterOption>(
                new List<FilterOption>()
                {
                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonStaff, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonZone, (int)FilterPriority.High),

                    new TextFilterOption(
                        (int)ProjectFilterTypes.ProjectName, (int)FilterPriority.High),

                    new TreeSelectFilterOption(
                        (int)ProjectFilterTypes.ProductService, (int)FilterPriority.Medium),

                    new DateFilterOption(
                        (int)ProjectFilterTypes.ProjectDate, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectOffice, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectType, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectStatus, (int)FilterPriority.Medium),

                    new SingleSelectFilterOption(
                        (int)ProjectFilterTypes.ContactCurrency, (int)FilterPriority.High),
 
                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonRole, (int)FilterPriority.High),

                    new TreeSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectTagged, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectContract, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectPartner, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectDepartment, (int)FilterPriority.Medium),
                }));
        }

        /// <summary>
        /// The value is ignored: FilterOptions becomes a new empty list, and the inherited project
        /// switches keep their defaults.
        /// </summary>
        public ProjectPlanningCriteria(bool noInitialFilters)
        {
            CriteriaType = (int)CriteriaTypes.ProjectPlanning;
            FilterOptions = new List<FilterOption>();
        }
    }

    /// <summary>
    /// Narrower project criteria with eight defaults and no status, date, product, contract or
    /// department filters.
    /// </summary>
    public class ProjectScheduleCriteria : BaseProjectCriteria
    {
        /// <summary>
        /// ProjectPartner is the only Medium option; the other seven are High.
        /// </summary>
        public ProjectScheduleCriteria()
        {
            CriteriaType = (int)CriteriaTypes.ProjectSchedule;
            FilterOptions.AddRange(
                new List<FilterOption>(
                new List<FilterOption>()
                {
                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonStaff, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonZone, (int)FilterPriority.High),

                    new TextFilterOption(
                        (int)ProjectFilterTypes.ProjectName, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectOffice, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectType, (int)FilterPriority.High),

                    new SingleSelectFilterOption(
                        (int)ProjectFilterTypes.ContactCurrency, (int)FilterPriority.High),

                    new TreeSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectTagged, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectPartner, (int)FilterPriority.Medium),

                }));
        }

        /// <summary>
        /// Ignores its argument and leaves no filters.
        /// </summary>
        public ProjectScheduleCriteria(bool noInitialFilters)
        {
            CriteriaType = (int)CriteriaTypes.ProjectSchedule;
            FilterOptions = new List<FilterOption>();
        }
    }

    /// <summary>
    /// Adds ShowUnassigned and an HoursSummary list, and both constructors start HoursSummary
    /// empty.
    /// </summary>
    public class ResourcePlanningCriteria : BasePlanningBoardCriteria
    {
        public ResourcePlanningCriteria()
        {
            CriteriaType = (int)CriteriaTypes.ResourcePlanning;
            HoursSummary = new List<ResourceTotalWeeklyHoursJson>();

            // Fourteen defaults that mix project and person filters; this is the only set with
            // both ContactOffice and PersonDepartment alongside project filters. ContactCurrency
            // is Medium here but High in the planning and schedule sets, so priorities are chosen
            // per view, not per filter type.
            FilterOptions.AddRange(
            new List<FilterOption>(
            new List<FilterOption>()
            {
                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.PersonStaff, (int)FilterPriority.High),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.PersonZone, (int)FilterPriority.High),

                new TextFilterOption(
                    (int)ProjectFilterTypes.ProjectName, (int)FilterPriority.High),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectOffice, (int)FilterPriority.High),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectType, (int)FilterPriority.High),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectStatus, (int)FilterPriority.Medium),

                new SingleSelectFilterOption(
                    (int)ProjectFilterTypes.ContactCurrency, (int)FilterPriority.Medium),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.PersonRole, (int)FilterPriority.Medium),

                new TreeSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectTagged, (int)FilterPriority.High),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ContactOffice, (int)FilterPriority.High),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectContract, (int)FilterPriority.Medium),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectPartner, (int)FilterPriority.Medium),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.ProjectDepartment, (int)FilterPriority.Medium),

                new MultiSelectFilterOption(
                    (int)ProjectFilterTypes.PersonDepartment, (int)FilterPriority.High),   
            }));
        }

        /// <summary>
        /// Initialises HoursSummary as the parameterless constructor does, so only the contents of
        /// FilterOptions differ between the two constructors.
        /// </summary>
        public ResourcePlanningCriteria(bool noInitialFilters)
        {
            CriteriaType = (int)CriteriaTypes.ResourcePlanning;
            HoursSummary = new List<ResourceTotalWeeklyHoursJson>();
            FilterOptions = new List<FilterOption>();
        }

        public bool ShowUnassigned { get; set; }


        public List<ResourceTotalWeeklyHoursJson> HoursSummary { get; set; }
    }

    /// <summary>
    /// Adds a NumbersSummary list, which both constructors start empty.
    /// </summary>
    public class RevenueForecastingCriteria : BasePlanningBoardCriteria
    {
        public RevenueForecastingCriteria()
        {
            CriteriaType = (int)CriteriaTypes.RevenueForecasting;
            NumbersSummary = new List<ForecastNumbersSummaryJson>();

            // Eleven defaults, with no staff, zone, currency or contact-office filters.
            // ProjectStatus is High here, while the planning and resource sets mark it Medium.
            FilterOptions.AddRange(
                new List<FilterOption>(
                new List<FilterOption>()
                {
                    new TextFilterOption(
                        (int)ProjectFilterTypes.ProjectName, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectOffice, (int)FilterPriority.High),

                    new TreeSelectFilterOption(
                        (int)ProjectFilterTypes.ProductService, (int)FilterPriority.Medium),

                    new DateFilterOption(
                        (int)ProjectFilterTypes.ProjectDate, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectType, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectStatus, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.PersonRole, (int)FilterPriority.High),

                    new TreeSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectTagged, (int)FilterPriority.High),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectContract, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectPartner, (int)FilterPriority.Medium),

                    new MultiSelectFilterOption(
                        (int)ProjectFilterTypes.ProjectDepartment, (int)FilterPriority.Medium),
                }));
        }

        /// <summary>
        /// The value is ignored; the result has an empty filter list, with NumbersSummary still
        /// initialised.
        /// </summary>
        public RevenueForecastingCriteria(bool noInitialFilters)
        {
            CriteriaType = (int)CriteriaTypes.RevenueForecasting;
            NumbersSummary = new List<ForecastNumbersSummaryJson>();
            FilterOptions = new List<FilterOption>();
        }

        public List<ForecastNumbersSummaryJson> NumbersSummary { get; set; }
    }
}
