/*
 * Produces dashboard statistics for organisations, projects, contacts and staff, and recomputes
 * the stored counters those statistics are read from. The read methods copy precomputed entity
 * fields into statistics objects inside ApplicationDataCache.GetOrAddMinutes with a five-minute
 * lifetime. They colour overdue invoices and WIP through InvoicesService, and set IsRebuilding
 * when an entity's StatisticsUpdatedDate is missing or older than its UpdatedDate. When a project,
 * contact or staff record is stale, the read path also posts a request through the API task
 * repository, to a URL ending in the matching Rebuild name. The Rebuild methods recompute values
 * on the entity, raise the unit of work's suppress flags around SaveChanges, and time themselves
 * with MeasureDuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Identity.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Statistics
{
    public class StatisticsService : BaseSecurityService, IStatisticsService
    {
        /// <summary>
        /// The Rebuild methods set and clear this unit of work's SuppressTimestampUpdate and
        /// SuppressAPITasks flags around their saves.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        private IApiTaskStatisticsRepository _apiTaskStatisticsRepository;
        private IUserImageService _userImageService;
        private IFeedItemService feedService;
        private IFeedItemReadService _feedItemReadService;

        public StatisticsService(           
            IDatabaseUnitOfWork unitOfWork,
            ISecurityService securityService,
            IApiTaskStatisticsRepository apiTaskStatisticsRepository,
            IFeedItemService feedService,
            IFeedItemReadService feedItemReadService)
            : base(securityService)
        {
            this._unitOfWork = unitOfWork;
            this._apiTaskStatisticsRepository = apiTaskStatisticsRepository;
            // This is built here rather than injected; Project uses it for the default and manager
            // avatar URLs, both at size 30.
            this._userImageService = new Identity.Concrete.UserImageService();
            this.feedService = feedService;
            this._feedItemReadService = feedItemReadService;
        }

        #region Organisation

        #region RebuildOrganisations(): void

        public void RebuildOrganisations()
        {

        }

        #endregion RebuildOrganisations(): void

        #region RebuildOrganisation(long organisationId): void

        public void RebuildOrganisation(long organisationId)
        {
            // Stop runs after the save, so the logged duration covers both the statistics update
            // and the commit.
            var measure = new MeasureDuration("StatisticService.RebuildOrganisation(" + organisationId.ToString() + ")");

            // The read methods compare StatisticsUpdatedDate against UpdatedDate, so a save that
            // moved UpdatedDate forward would make a freshly rebuilt record look stale again.
            _unitOfWork.SuppressTimestampUpdate = true;
            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.Organisations.UpdateStatistics(organisationId);
            _unitOfWork.SaveChanges();
            _unitOfWork.SuppressTimestampUpdate = false;

            measure.Stop();
        }

        #endregion RebuildOrganisation(long organisationId): void

        #region RebuildContact(long organisationId)

        public void RebuildContact(long organisationId, long contactId)
        {
            // This follows the same raise-flags, update, save and clear-timestamp-flag sequence as
            // RebuildOrganisation, but for a single contact.
            var measure = new MeasureDuration("StatisticService.RebuildContact(" + organisationId.ToString() + ", " + contactId.ToString() + ")");

            _unitOfWork.SuppressTimestampUpdate = true;
            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.Contacts.UpdateStatistics(organisationId, contactId);
            _unitOfWork.SaveChanges();
            _unitOfWork.SuppressTimestampUpdate = false;

            measure.Stop();
        }

        #endregion RebuildContact(long organisationId)

        #region RebuildTimesheets(long organisationId): void
        public void RebuildTimesheets(long organisationId)
        {
            
        }
        #endregion RebuildTimesheets(long organisationId): void

        #region RebuildProject(long organisationId, long projectId): void

        public void RebuildProject(long organisationId, long projectId)
        {
            // This follows the same sequence as RebuildOrganisation, applied to one project's
            // statistics.
            var measure = new MeasureDuration("StatisticService.RebuildProject(" + organisationId.ToString() + ", " + projectId.ToString() +")");

            _unitOfWork.SuppressTimestampUpdate = true;
            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.Projects.UpdateStatistics(organisationId, projectId);
            _unitOfWork.SaveChanges();
            _unitOfWork.SuppressTimestampUpdate = false;

            measure.Stop();
        }

        #endregion RebuildProject(long organisationId, long projectId): void

        #endregion Organisation

        #region Organisation(long organisationId): OrganisationStatistic

        public OrganisationStatistic Organisation(long organisationId)
        {
            // The cache key includes the current user's name, so each user has a separate
            // five-minute entry. The project, contact and staff keys below depend only on ids.
            return ApplicationDataCache.GetOrAddMinutes<OrganisationStatistic>(String.Format("auto_organisationid_{0}_{1}_organisation_statistics", organisationId, _unitOfWork.CurrentUser.UserName), 5, () =>
            {
                var measure = new MeasureDuration("StatisticService.Organisation(" + organisationId.ToString() +")");

                var o = new OrganisationStatistic();

                // Today is the current user's local date (UserNow), not the UTC date, and it feeds
                // the aged-debtor colour.
                var today = _unitOfWork.CurrentUser.UserNow.Date;
                Configuration configuration = _unitOfWork.Organisations.GetConfigurationById(organisationId);
                var organisation = _unitOfWork.Organisations.GetById(organisationId);
                if (organisation == null)
                {
                    // When the organisation is missing, the factory returns a statistic holding
                    // only default values.
                    return o;
                }
                o.Name = organisation.Name;
                var staffMember = _unitOfWork.Staff.FindByUserName(organisationId, _unitOfWork.CurrentUser.UserName);

                // Projects is the sum of both kinds. For example, 12 billable plus 3 non-billable
                // gives 15, with 12 external and 3 internal. This line is reached only when
                // organisation was found.
                o.Projects = organisation.ActiveBillableProjects + organisation.ActiveNonBillableProjects;
                o.ExternalProjects = organisation.ActiveBillableProjects;
                o.InternalProjects = organisation.ActiveNonBillableProjects;
                o.Contacts = organisation.ActiveContacts;                
                o.Staff = organisation.ActiveStaff;
                o.DraftInvoices = organisation.DraftInvoices;
                o.UnpaidInvoices = organisation.UnpaidInvoices;
                // The colour comes from the organisation's configuration, the unpaid invoice
                // count, the latest unpaid invoice date and due date, all compared with today.
                o.UnpaidInvoicesColor = InvoicesService.CalculateAgedDebtorColor(configuration, organisation.UnpaidInvoices, organisation.MaxUnpaidInvoiceDate, organisation.MaxUnpaidInvoiceDueDate, today);
                // For example, an organisation updated after its last statistics run gives true.
                // The GetValueOrDefault fallback only applies when there is no value, and the
                // first test has already caught that case.
                o.IsRebuilding = !organisation.StatisticsUpdatedDate.HasValue || organisation.StatisticsUpdatedDate.GetValueOrDefault(DateTime.UtcNow) < organisation.UpdatedDate;
                measure.Stop();
                return o;
            });
        }

        #endregion Organisation(long organisationId)

        #region Project

        public ProjectStatistics Project(string slug, long organisationId, long projectId)
        {
            // This is read outside the cache factory so that it is current on every call. It is
            // assigned to the returned object after the cache lookup.
            var today = _unitOfWork.CurrentUser.UserNow.Date;

            var statistics = ApplicationDataCache.GetOrAddMinutes<ProjectStatistics>(String.Format("auto_organisationid_{0}_projectid_{1}_statistics", organisationId, projectId), 5, () =>
            {
                var measure = new MeasureDuration("Get Project Statistics");

                var p = new ProjectStatistics();

                // A default avatar is set first and is replaced further down only when the project
                // has a manager contact.
                p.ManagerUrl = _userImageService.DefaultImageUrl(30);

                Configuration configuration = _unitOfWork.Organisations.GetConfigurationById(organisationId);

                measure.Progress("Configuration");

                // An unknown project yields an empty statistics object, but Today is still set on
                // it after the cache lookup.
                var project = _unitOfWork.Projects.GetByIdFast(organisationId, projectId);

                if (project == null)
                {
                    return p;
                }

                measure.Progress("Project");

                p.IsFlat = project.IsFlat;
                p.IsOfficeProject = project.IsOfficeProject;
                p.Start = project.StartDate;
                p.End = project.EndDate;
                p.CreatedDate = project.CreatedDate;
                p.OwingTotalIncTax = project.OwingTotalIncTax;
                p.ProfitPercent = project.ProfitPercentBudgetInvoiced;
                p.ActiveStages = project.ActiveStagesCount;
                p.ActiveTasks = project.ActiveTasksCount;
                p.TaskCompletePercent = project.TaskCompletePercent;
                p.Invoices = project.Invoices;
                p.DraftInvoices = project.DraftInvoices;
                p.OwingInvoices = project.OwingInvoices;
                p.Documents = project.Documents;
                p.Images = project.Images;
                p.Contacts = project.ProjectContactCount;
                p.AgreedFee = project.FeeAndCap;
                p.Budget = project.Budget;
                p.BudgetUsedPercent = project.PercentBudgetUsed;
                p.BudgetRemainingPercent = project.PercentBudgetRemaining;
                p.TransactionCount = project.TransactionCount;
                p.Wip = project.TransactionWipValue;                                

                measure.Progress("Counts");

                // This sums ValueTotal of WIP transactions whose age in days is strictly greater
                // than AgedWipTo1. The age is TotalDays rounded by Convert.ToInt32 and measured
                // from DateTime.Now, not from the user's today. For example, with AgedWipTo1 = 30,
                // transactions aged 31 and 10 days worth 200 and 50 give 200, and one aged exactly
                // 30 days is left out. A null threshold fails every row and gives 0.
                p.AgedWip = _unitOfWork.Transactions
                    .GetAllWIPByProjectId(organisationId, projectId)
                    .Where(x =>
                        Convert.ToInt32((DateTime.Now - x.Date).TotalDays) > (configuration.AgedWipTo1 ?? 0) && configuration.AgedWipTo1 != null)
                    .Sum(x => x.ValueTotal);

                measure.Progress("Aged Wip");

                p.Feed = _feedItemReadService.GetUnreadCount(organisationId, projectId);

                measure.Progress("Feed");

                // OwingInvoices is converted to int because that is the count type the colour
                // helper receives.
                p.OwingInvoicesColor = InvoicesService.CalculateAgedDebtorColor(configuration, (int) project.OwingInvoices, project.MaxUnpaidInvoiceDate, project.MaxUnpaidInvoiceDueDate, today);

                measure.Progress("Owing Color");

                // The WIP colour depends on the total WIP value and the oldest WIP date, compared
                // with today.
                p.WipColor = InvoicesService.CalculateAgedWIPColor(configuration, project.TransactionWipValue, project.MinWipDate, today);

                measure.Progress("Wip Color");

                if (project.ManagerContact != null)
                {
                    p.ManagerEmail = project.ManagerContact.Email;
                    p.ManagerName = project.ManagerContact.Name;
                    p.ManagerUrl = _userImageService.UserImageUrl(30, p.ManagerEmail, p.ManagerName);
                }

                measure.Progress("Manager");

                // A rebuild is requested only when the project is stale, and the statistics object
                // itself is sent as the payload. Because this runs inside the cache factory, the
                // request is posted only when the factory runs, not on every call.
                p.IsRebuilding = !project.StatisticsUpdatedDate.HasValue || project.StatisticsUpdatedDate.GetValueOrDefault(DateTime.UtcNow) < project.UpdatedDate;
                if (!project.StatisticsUpdatedDate.HasValue || project.StatisticsUpdatedDate < project.UpdatedDate)
                {
                    measure.Progress("post rebuild");
                    _apiTaskStatisticsRepository.Post("/Api/v2/Organisation/" + slug + "/Statistics/" + projectId + "/RebuildProject", p);
                }

                measure.Stop();
                return p;
            });

            // Today is overwritten on every call, including on an object that came from the cache.
            statistics.Today = today;

            return statistics;
        }
        #endregion Project

        #region Contact

        #region Contact(string slug, long organisationId, long contactId)

        public ContactStatistics Contact(string slug, long organisationId, long contactId)
        {

            // Unlike Organisation, this key depends only on the organisation and contact ids, so
            // all users share one entry.
            return ApplicationDataCache.GetOrAddMinutes<ContactStatistics>(String.Format("auto_organisationid_{0}_contactid_{1}_contact_statistics", organisationId, contactId), 5, () =>
            {
                var measure = new MeasureDuration("StatisticService.Contact(" + organisationId.ToString() + ", " + contactId.ToString() + ")");

                var c = new ContactStatistics();

                var today = _unitOfWork.CurrentUser.UserNow.Date;
                var contact = _unitOfWork.Contacts.GetById(organisationId, contactId);
                Configuration configuration = _unitOfWork.Organisations.GetConfigurationById(organisationId);
                if (contact == null)
                {
                    return c;
                }
                c.ContactId = contact.Id;
                c.PersonnelCount = contact.PersonnelCount;
                c.SubOfficeCount = contact.SubOfficeCount;
                c.ActiveProjectCount = contact.ActiveProjectCount;
                c.CompletedProjectCount = contact.CompletedProjectCount;
                c.InvoiceTotal = contact.InvoiceTotalIncTax;
                c.InvoiceTotalCount = contact.TotalInvoicesCount;
                c.UnpaidInvoiceTotal = contact.InvoiceOwingIncTax;
                c.UnpaidInvoiceTotalCount = contact.UnpaidInvoicesCount;
                c.UnpaidInvoiceTotalColor = "";
                c.BillCount = contact.BillsCount;
                c.NoteCount = contact.NotesCount;
                c.DocCount = contact.DocumentsCount;
                c.ImagesCount = contact.ImagesCount;
                c.RateVariationCount = contact.RateVariationsCount;
                c.UnpaidInvoiceTotalColor = InvoicesService.CalculateAgedDebtorColor(configuration, contact.UnpaidInvoicesCount, contact.MaxUnpaidInvoiceDate, contact.MaxUnpaidInvoiceDueDate, today);
                // IsPersonnel is true only when ContactTypeId equals 31.
                c.IsPersonnel = contact.ContactTypeId == 31;
                c.IsRebuilding = !contact.StatisticsUpdatedDate.HasValue || contact.StatisticsUpdatedDate.GetValueOrDefault(DateTime.UtcNow) < contact.UpdatedDate;

                measure.Stop();

                // Stop has already run, so this rebuild request is not timed. The payload carries
                // only the organisation id.
                if (!contact.StatisticsUpdatedDate.HasValue || contact.StatisticsUpdatedDate < contact.UpdatedDate)
                {
                    _apiTaskStatisticsRepository.Post("/Api/v2/Organisation/" + slug + "/Statistics/" + contactId + "/RebuildContact", new { OrganisationId = organisationId });
                }

                return c;
            });
        }

        #endregion Contact(string slug, long organisationId, long contactId)

        #endregion Contact

        #region RebuildStaff(long organisationId, long staffId)

        /// <summary>
        /// This recomputes cached staff fields on the contact record, then stamps
        /// StatisticsUpdatedDate so that Staff stops reporting IsRebuilding. Any field whose source
        /// row is missing keeps its previous value, apart from ActualCost as described below.
        /// </summary>
        public void RebuildStaff(long organisationId, long staffId)
        {
            var measure = new MeasureDuration("StatisticService.RebuildStaff(" + organisationId.ToString() + ", " + staffId.ToString() + ")");

            var today = _unitOfWork.CurrentUser.UserNow.Date;
            // todayInt is today in the integer form used by the Start and End of staff costs and
            // calendars. Range checks below include both ends.
            var todayInt = today.DateToInt();
            var configuration = _unitOfWork.Organisations.GetConfigurationById(organisationId);

            _unitOfWork.SuppressTimestampUpdate = true;
            _unitOfWork.Contacts.Update(organisationId, staffId, staff =>
            {
                // The cost with the latest Start wins. StaffTypeId 7 takes SetCost and any other
                // type takes CostPerHour. With no costs at all, CostPerHour is left unchanged.
                var staffCost = staff.StaffCosts
                    .OrderByDescending(s => s.Start)
                    .FirstOrDefault();
                if (staffCost != null)
                {
                    staff.CostPerHour = staffCost.StaffTypeId == 7
                        ? staffCost.SetCost
                        : staffCost.CostPerHour;
                }

                // The first default rate is used, and within it the standard, non-deleted
                // variation with the latest End. If either is missing, DefaultRate is left
                // unchanged.
                var staffRate = staff.StaffRates
                    .Where(s => s.IsDefault)
                    .Select(s => s.Rate)
                    .FirstOrDefault();
                if (staffRate != null)
                {
                    var rateVariation = staffRate.Variations
                        .Where(v => v.IsStandard && !v.IsDeleted)
                        .OrderByDescending(v => v.End)
                        .FirstOrDefault();
                    if (rateVariation != null)
                    {
                        staff.DefaultRate = rateVariation.Value;
                    }
                }

                // ActualCost changes only when a financial control exists for today. In that case,
                // the cost whose range covers today is calculated with a factor of 1 and copied
                // across, and when no cost covers today the value is set to 0. Without a control,
                // the old value stays.
                var financialControl = _unitOfWork.FinancialControls.GetByDate(organisationId, today.Date);
                if (financialControl != null)
                {
                    var currentCost = staff.StaffCosts
                        .Where(eachCost => todayInt >= eachCost.Start && todayInt <= eachCost.End)
                        .FirstOrDefault();
                    if (currentCost != null)
                    {
                        currentCost.Calculate(financialControl, 1);
                        staff.ActualCost = currentCost.ActualCost;
                    }
                    else
                    {
                        staff.ActualCost = 0;
                    }
                }

                // Hours come from the calendar whose range covers today. If no calendar covers
                // today, HoursPerWeek is left unchanged.
                var staffCalendar = staff.ContactCalendars
                    .Where(c => todayInt >= c.Start && todayInt <= c.End)
                    .FirstOrDefault();
                if (staffCalendar != null)
                {
                    staff.HoursPerWeek = staffCalendar.HoursPerWeek;
                }

                staff.OvertimeRatesCount = staff.StaffOvertimes.Count();
                // These counts come from other repositories, and the note and document totals are
                // cast to int.
                staff.ActiveProjectCount = _unitOfWork.ProjectContacts.CountByStaffId(organisationId, staffId);
                staff.NotesCount = (int)_unitOfWork.Notes.GetNotesCount(new NoteCriteria { OrganisationId = organisationId, ContactId = staffId });
                staff.DocumentsCount = (int)_unitOfWork.Documents.GetStaffTotalDocuments(organisationId, staffId);

                // This is the timestamp that Staff compares with UpdatedDate to decide
                // IsRebuilding.
                staff.StatisticsUpdatedDate = DateTime.UtcNow;
            });
            // SuppressAPITasks is raised only for this save, and then both flags are cleared.
            _unitOfWork.SuppressAPITasks = true;
            _unitOfWork.SaveChanges();
            _unitOfWork.SuppressAPITasks = false;
            _unitOfWork.SuppressTimestampUpdate = false;

            measure.Stop();
        }

        #endregion RebuildStaff(long organisationId, long staffId)

        #region Staff(string slug, long organisationId, long staffId)

        public StaffStatistics Staff(string slug, long organisationId, long staffId)
        {
            // The key depends only on the organisation and staff ids, so all users share one
            // entry.
            var cacheKey = String.Format("auto_organisationid_{0}_contactid_{1}_staff_statistics", organisationId, staffId);

            var today = _unitOfWork.CurrentUser.UserNow.Date;

            var staff = ApplicationDataCache.GetOrAddMinutes<StaffStatistics>(cacheKey, 5, () =>
            {
                var measure = new MeasureDuration("StatisticService.Staff(" + organisationId.ToString() + ", " + staffId.ToString() + ")");                
                var o = new StaffStatistics();
                var contact = _unitOfWork.Staff.GetById(organisationId, staffId);

                var configuration = _unitOfWork.Organisations.GetConfigurationById(organisationId);

                if (contact == null)
                {
                    return o;
                }

                o.ContactId = contact.Id;
                o.ActiveProjectCount = contact.ActiveProjectCount;
                o.DefaultRate = contact.DefaultRate;
                o.CostPerHour = contact.CostPerHour;
                o.HoursPerWeek = contact.HoursPerWeek;
                o.NoteCount = contact.NotesCount;
                o.DocumentCount = contact.DocumentsCount;
                // With no employment date, StartDate is the today of the call that filled the
                // cache.
                o.StartDate = contact.DateEmployment ?? today;
                o.EndDate = contact.DateTermination;
                o.OvertimeRatesCount = contact.OvertimeRatesCount;
                o.ActualCost = contact.ActualCost;
                o.IsRebuilding = !contact.StatisticsUpdatedDate.HasValue || contact.StatisticsUpdatedDate.GetValueOrDefault(DateTime.UtcNow) < contact.UpdatedDate;
                measure.Stop();

                if (!contact.StatisticsUpdatedDate.HasValue || contact.StatisticsUpdatedDate < contact.UpdatedDate)
                {
                    _apiTaskStatisticsRepository.Post("/Api/v2/Organisation/" + slug + "/Statistics/" + staffId + "/RebuildStaff", new { OrganisationId = organisationId });
                }

                return o;
            });

            // This is computed after the cache lookup on every call, ending at EndDate or today.
            // For example, a StartDate 100 days before today with no EndDate gives 100. A
            // StartDate that fell back to today gives 0 on the day the cache was filled.
            staff.DaysEmployed = (staff.EndDate.GetValueOrDefault(today).Date - staff.StartDate.Date).Days;

            return staff;
        }

        #endregion Staff(string slug, long organisationId, long staffId)
    }
}
