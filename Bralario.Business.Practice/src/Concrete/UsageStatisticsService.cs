/*
 * Records usage statistics for each live organisation and reads them back for period charts.
 * Refresh counts staff, company contacts, projects, transactions, invoices and connect sessions
 * for each organisation, summing them into running totals. It upserts each organisation's counts
 * as DAILY, WEEK and MONTH rows dated today, the first day of this week and the first day of this
 * month. It then writes the totals, with organisation counts per product type and active portal
 * users, as the same three rows under the gartanor subscription. The two read methods fetch MONTH
 * or WEEK rows for a slug's subscription and pad the list with empty rows dated further back.
 */
namespace Bralario.Business.Practice.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bralario.Business.Admin.Abstract;
    using Business.Practice.Abstract;
    using Business.Practice.Abstract.Connect;
    using Data.Abstract;
    using Identity.Concrete;
    using Infrastructure;
    using Infrastructure.Models;
    using Bralario.Models;
    using static Bralario.Infrastructure.WellKnownConstants;

    public class UsageStatisticsService : IUsageStatisticsService
    {
        /// <summary>
        /// Store of UsageStatistics rows, written by Refresh and read by the two query methods.
        /// </summary>
        private readonly ITableUnitOfWork _tableUnitOfWork;

        /// <summary>
        /// Relational unit of work for organisations and subscriptions, which Refresh resets every
        /// 100 organisations.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;

        private readonly IProjectsService _projectsService;

        private readonly IStaffService _staffService;

        private readonly ITransactionService _transactionService;

        private readonly IInvoicesService _invoiceService;

        private readonly IContactsService _contactService;

        /// <summary>
        /// Source of the connect-session history counts, one per remote provider id.
        /// </summary>
        private readonly IBaseConnectService _baseConnectService;

        private readonly ISubscriptionsRepository _subscriptionsRepository;

        /// <summary>
        /// Supplies the subscription ids that Refresh leaves out of every count.
        /// </summary>
        private readonly ISubscriptionsService _subscriptionService;

        public UsageStatisticsService(
            ITableUnitOfWork tableUnitOfWork,
            IDatabaseUnitOfWork unitOfWork,
            IProjectsService projectsService,
            IStaffService staffService,
            ITransactionService transactionService,
            IInvoicesService invoiceService,
            IContactsService contactService,
            IBaseConnectService baseConnectService,
            ISubscriptionsRepository subscriptionsRepository,
            ISubscriptionsService subscriptionService)
        {
            _tableUnitOfWork = tableUnitOfWork;
            _unitOfWork = unitOfWork;
            _projectsService = projectsService;
            _staffService = staffService;
            _transactionService = transactionService;
            _invoiceService = invoiceService;
            _contactService = contactService;
            _baseConnectService = baseConnectService;
            _subscriptionsRepository = subscriptionsRepository;
            _subscriptionService = subscriptionService;
        }

        /// <summary>
        /// Writes a DAILY, WEEK and MONTH row for each live organisation, then the same three rows
        /// of totals under the gartanor organisation.
        /// </summary>
        public void Refresh()
        {
            // Every row is dated from this one UTC date. WEEK and MONTH rows sit on the first day
            // of their period, so each run in the same week or month upserts rows with the same
            // Date and Period for a given organisation.
            var usageStatisticsLogDate = DateTime.UtcNow.Date;
            // gartanor is left out of the loop because its rows hold the totals across all other
            // organisations.
            var organisations = _unitOfWork.Organisations.All().Where(o => o.Slug != "gartanor" && o.IsActive && o.Subscription.Expired == false).ToList();

            // Organisations on the ignore list are removed before any counting, so they get no
            // rows of their own and add to no total.
            var renewalAndStaffcountIgnoreList = _subscriptionService.GetSubscriptionIdIgnoreList();
            organisations.RemoveAll(t => renewalAndStaffcountIgnoreList.Contains(t.SubscriptionId));

            // Running totals across all counted organisations. The nonTrial set below adds only
            // organisations that are not on one of the three trial product types.
            int totalProfessionalTrialOrgCount = 0;
            int totalBusinessTrialOrgCount = 0;
            int totalEnterpriseTrialOrgCount = 0;
            int totalProfessionalOrgCount = 0;
            int totalBusinessOrgCount = 0;
            int totalEnterpriseOrgCount = 0;
            int totalActiveStaffCount = 0;
            int totalActiveExternalUserCount = 0;
            int totalCompanyContactCount = 0;
            int totalProjectCount = 0;
            int totalTransactionCount = 0;
            int totalInvoiceCount = 0;
            int totalConnectSessionXeroCount = 0;
            int totalConnectSessionMyobCount = 0;
            int totalConnectSessionQboCount = 0;

            int nonTrialActiveStaffCount = 0;
            int nonTrialCompanyContactCount = 0;
            int nonTrialProjectCount = 0;
            int nonTrialTransactionCount = 0;
            int nonTrialInvoiceCount = 0;
            int nonTrialConnectSessionXeroCount = 0;
            int nonTrialConnectSessionMyobCount = 0;
            int nonTrialConnectSessionQboCount = 0;

            // Counts the organisations handled since the unit of work was last reset.
            int loopCount = 0;

            organisations.Where(o => o.IsActive && !o.Subscription.Expired)
                .ToList().ForEach(o =>
                {
                    // This WEEK row is filled first. The DAILY and MONTH rows are then made from
                    // it with CopyToNew and given their own Date and Period.
                    var usageStatisticsForWeek = new UsageStatistics
                    {
                        Date = usageStatisticsLogDate.FirstDayOfWeek().Date,
                        Period = "WEEK"
                    };

                    // isNonTrial starts true, so a product type outside the six cases adds to the
                    // non-trial totals but to none of the organisation-type counts.
                    bool isNonTrial = true;
                    switch (o.Subscription.ProductTypeId)
                    {
                        case ProductType.ProfessionalTrial:
                            totalProfessionalTrialOrgCount++;
                            isNonTrial = false;
                            break;

                        case ProductType.BusinessTrial:
                            totalBusinessTrialOrgCount++;
                            isNonTrial = false;
                            break;

                        case ProductType.EnterpriseTrial:
                            totalEnterpriseTrialOrgCount++;
                            isNonTrial = false;
                            break;

                        case ProductType.Professional:
                            totalProfessionalOrgCount++;
                            break;

                        case ProductType.Business:
                            totalBusinessOrgCount++;
                            break;

                        case ProductType.Enterprise:
                            totalEnterpriseOrgCount++;
                            break;
                        default:
                            break;
                    }

                    // The staff total is converted with Convert.ToInt32 so it can be stored and
                    // summed as an int.
                    var activeStaffCount = Convert.ToInt32(_staffService.Total(o.Id));

                    usageStatisticsForWeek.ActiveStaffCount = activeStaffCount;
                    totalActiveStaffCount += activeStaffCount;
                    if (isNonTrial)
                    {
                        usageStatisticsForWeek.NonTrialActiveStaffCount = activeStaffCount;
                        nonTrialActiveStaffCount += activeStaffCount;
                    }

                    var companyContactCount = _contactService.GetCompanyContactCountByOrganisationId(o.Id);
                    usageStatisticsForWeek.CompanyContactCount = companyContactCount;
                    totalCompanyContactCount += companyContactCount;
                    if (isNonTrial)
                    {
                        usageStatisticsForWeek.NonTrialCompanyContactCount = companyContactCount;
                        nonTrialCompanyContactCount += companyContactCount;
                    }

                    var projectCount = _projectsService.GetProjectCountByOrganisation(o.Id);
                    usageStatisticsForWeek.ProjectCount = projectCount;
                    totalProjectCount += projectCount;
                    if (isNonTrial)
                    {
                        usageStatisticsForWeek.NonTrialProjectCount = projectCount;
                        nonTrialProjectCount += projectCount;
                    }

                    var transactionCount = _transactionService.GetCountByOrganisationId(o.Id);
                    // Unlike the other counts, transaction and invoice counts are written to the
                    // row only when non-zero, so a zero leaves the field as a new UsageStatistics
                    // holds it. The totals are the same either way.
                    if (transactionCount != 0)
                    {
                        usageStatisticsForWeek.TransactionCount = transactionCount;
                        totalTransactionCount += transactionCount;
                        if (isNonTrial)
                        {
                            usageStatisticsForWeek.NonTrialTransactionCount = transactionCount;
                            nonTrialTransactionCount += transactionCount;
                        }
                    }

                    var invoiceCount = _invoiceService.GetInvoiceCountByOrganisationId(o.Id);
                    if (invoiceCount != 0)
                    {
                        usageStatisticsForWeek.InvoiceCount = invoiceCount;
                        totalInvoiceCount += invoiceCount;
                        if (isNonTrial)
                        {
                            usageStatisticsForWeek.NonTrialInvoiceCount = invoiceCount;
                            nonTrialInvoiceCount += invoiceCount;
                        }
                    }

                    // Connect-session history is counted separately for remote provider ids 1, 2
                    // and 3, each into its own field, its own total and its own non-trial total.
                    var connectSessionXeroCount = _baseConnectService.GetConnectHistoryCountByRemoteProviderId(o.Id, 1);
                    usageStatisticsForWeek.ConnectSessionXeroCount = connectSessionXeroCount;
                    totalConnectSessionXeroCount += connectSessionXeroCount;
                    if (isNonTrial)
                    {
                        usageStatisticsForWeek.NonTrialConnectSessionXeroCount = connectSessionXeroCount;
                        nonTrialConnectSessionXeroCount += connectSessionXeroCount;
                    }

                    var connectSessionMyobCount = _baseConnectService.GetConnectHistoryCountByRemoteProviderId(o.Id, 2);
                    usageStatisticsForWeek.ConnectSessionMyobCount = connectSessionMyobCount;
                    totalConnectSessionMyobCount += connectSessionMyobCount;
                    if (isNonTrial)
                    {
                        usageStatisticsForWeek.NonTrialConnectSessionMyobCount = connectSessionMyobCount;
                        nonTrialConnectSessionMyobCount += connectSessionMyobCount;
                    }

                    var connectSessionQboCount = _baseConnectService.GetConnectHistoryCountByRemoteProviderId(o.Id, 3);
                    usageStatisticsForWeek.ConnectSessionQboCount = connectSessionQboCount;
                    totalConnectSessionQboCount += connectSessionQboCount;
                    if (isNonTrial)
                    {
                        usageStatisticsForWeek.NonTrialConnectSessionQboCount = connectSessionQboCount;
                        nonTrialConnectSessionQboCount += connectSessionQboCount;
                    }

                    ((BasePracticeModelWithOrganisationId)usageStatisticsForWeek).OrganisationId = o.Id;

                    // OrganisationId is assigned through the base type just before the DAILY and
                    // MONTH rows are made from this one.
                    var usageStatisticsForDay = usageStatisticsForWeek.CopyToNew<UsageStatistics>();
                    usageStatisticsForDay.Date = usageStatisticsLogDate;
                    usageStatisticsForDay.Period = "DAILY";

                    var usageStatisticsForMonth = usageStatisticsForWeek.CopyToNew<UsageStatistics>();
                    usageStatisticsForMonth.Date = usageStatisticsLogDate.FirstDayOfMonth().Date;
                    usageStatisticsForMonth.Period = "MONTH";

                    _tableUnitOfWork.UsageStatistics.Upsert(usageStatisticsForDay);
                    _tableUnitOfWork.UsageStatistics.Upsert(usageStatisticsForWeek);
                    _tableUnitOfWork.UsageStatistics.Upsert(usageStatisticsForMonth);

                    loopCount++;
                    // After every 100 organisations the unit of work is reset and
                    // ForceAllowAllOrganisations is set to true again. With 250 organisations this
                    // happens after the 100th and the 200th, and the remaining 50 run after the
                    // second reset.
                    if (loopCount == 100)
                    {
                        _unitOfWork.Reset();
                        _unitOfWork.ForceAllowAllOrganisations = true;
                        loopCount = 0;
                    }
                });

            // Active portal users come from a new SynergyUserManager on a new SynergyDbContext,
            // with no organisation argument. They are counted once and go only into the totals
            // rows, so the organisation rows leave ActiveExternalUserCount unset.
            var activePortalUsers = new SynergyUserManager(new SynergyDbContext()).GetActivePortalUsers().ToList();
            if (activePortalUsers != null)
            {
                totalActiveExternalUserCount = activePortalUsers.Count();
            }

            // The totals are stored under this subscription's Id as OrganisationId, the same kind
            // of key the read methods below query with for a slug.
            var gartaNorRecord = _unitOfWork.Subscriptions.GetByOrganisationSlug("gartanor");
            // If no gartanor subscription is found the totals are written under organisation id 0.
            var gartaNorOrganisationId = gartaNorRecord?.Id ?? 0;

            // Built in the same way as an organisation's rows: a WEEK row first, then copied to
            // DAILY and MONTH, so for one run the totals share their Date and Period values with
            // the organisation rows.
            var usageStatisticsForGartaNor = new UsageStatistics
            {
                Date = usageStatisticsLogDate.FirstDayOfWeek().Date,
                Period = "WEEK"
            };
            ((BasePracticeModelWithOrganisationId)usageStatisticsForGartaNor).OrganisationId = gartaNorOrganisationId;
            // Only the totals rows carry organisation counts. For example, 40 organisations with
            // 10 on ProfessionalTrial, 25 on Business and 5 on some other product type give
            // ProfessionalTrialOrgCount 10, BusinessOrgCount 25 and 0 for the other four.
            usageStatisticsForGartaNor.ProfessionalTrialOrgCount = totalProfessionalTrialOrgCount;
            usageStatisticsForGartaNor.BusinessTrialOrgCount = totalBusinessTrialOrgCount;
            usageStatisticsForGartaNor.EnterpriseTrialOrgCount = totalEnterpriseTrialOrgCount;
            usageStatisticsForGartaNor.ProfessionalOrgCount = totalProfessionalOrgCount;
            usageStatisticsForGartaNor.BusinessOrgCount = totalBusinessOrgCount;
            usageStatisticsForGartaNor.EnterpriseOrgCount = totalEnterpriseOrgCount;
            usageStatisticsForGartaNor.ActiveStaffCount = totalActiveStaffCount;
            usageStatisticsForGartaNor.ActiveExternalUserCount = totalActiveExternalUserCount;
            usageStatisticsForGartaNor.CompanyContactCount = totalCompanyContactCount;
            usageStatisticsForGartaNor.ProjectCount = totalProjectCount;
            usageStatisticsForGartaNor.TransactionCount = totalTransactionCount;
            usageStatisticsForGartaNor.InvoiceCount = totalInvoiceCount;
            usageStatisticsForGartaNor.ConnectSessionXeroCount = totalConnectSessionXeroCount;
            usageStatisticsForGartaNor.ConnectSessionMyobCount = totalConnectSessionMyobCount;
            usageStatisticsForGartaNor.ConnectSessionQboCount = totalConnectSessionQboCount;

            // For example, organisation A on Professional with 12 staff and organisation B on
            // BusinessTrial with 3 give ActiveStaffCount 15 but NonTrialActiveStaffCount 12.
            usageStatisticsForGartaNor.NonTrialActiveStaffCount = nonTrialActiveStaffCount;
            usageStatisticsForGartaNor.NonTrialCompanyContactCount = nonTrialCompanyContactCount;
            usageStatisticsForGartaNor.NonTrialProjectCount = nonTrialProjectCount;
            usageStatisticsForGartaNor.NonTrialTransactionCount = nonTrialTransactionCount;
            usageStatisticsForGartaNor.NonTrialInvoiceCount = nonTrialInvoiceCount;
            usageStatisticsForGartaNor.NonTrialConnectSessionXeroCount = nonTrialConnectSessionXeroCount;
            usageStatisticsForGartaNor.NonTrialConnectSessionMyobCount = nonTrialConnectSessionMyobCount;
            usageStatisticsForGartaNor.NonTrialConnectSessionQboCount = nonTrialConnectSessionQboCount;

            var usageStatisticsForGartaNorForDay = usageStatisticsForGartaNor.CopyToNew<UsageStatistics>();
            usageStatisticsForGartaNorForDay.Date = usageStatisticsLogDate;
            usageStatisticsForGartaNorForDay.Period = "DAILY";

            var usageStatisticsForGartaNorForMonth = usageStatisticsForGartaNor.CopyToNew<UsageStatistics>();
            usageStatisticsForGartaNorForMonth.Date = usageStatisticsLogDate.FirstDayOfMonth().Date;
            usageStatisticsForGartaNorForMonth.Period = "MONTH";

            // These upserts run only after the loop has finished, so an exception part-way through
            // leaves rows written for the earlier organisations but no totals for the run.
            _tableUnitOfWork.UsageStatistics.Upsert(usageStatisticsForGartaNorForDay);
            _tableUnitOfWork.UsageStatistics.Upsert(usageStatisticsForGartaNor);
            _tableUnitOfWork.UsageStatistics.Upsert(usageStatisticsForGartaNorForMonth);
        }

        /// <summary>
        /// Returns null when no subscription matches the slug. Otherwise it returns the MONTH rows
        /// the table query gives for a limit of 13, padded with empty rows up to 13.
        /// </summary>
        public List<UsageStatistics> UsageStatisticsByMonthFor12Months(string slug)
        {
            var subscription = _subscriptionsRepository.GetByOrganisationSlug(slug);
            if (subscription != null)
            {
                // The subscription's Id is the key passed both to the table query and to the
                // padding rows.
                var fetchedData = _tableUnitOfWork.UsageStatistics.All(subscription.Id, "MONTH", 13);
                fetchedData = PopulateDummyMonthRecords(subscription.Id, fetchedData, 13);
                return fetchedData;
            }

            return null;
        }

        /// <summary>
        /// weeks + 1 rows are requested and padded to, so asking for 4 weeks gives at least 5 WEEK
        /// rows.
        /// </summary>
        public List<UsageStatistics> UsageStatisticsByWeek(string slug, int weeks)
        {
            var subscription = _subscriptionsRepository.GetByOrganisationSlug(slug);
            if (subscription != null)
            {
                var fetchedData = _tableUnitOfWork.UsageStatistics.All(subscription.Id, "WEEK", weeks + 1);
                fetchedData = PopulateDummyWeekRecords(subscription.Id, fetchedData, weeks + 1);
                return fetchedData;
            }

            return null;
        }

        /// <summary>
        /// Appends empty WEEK rows until the list holds totalRequiredRecordCount, stepping back
        /// seven days per row. When there are already at least that many rows the loop does not
        /// run. Dates here come from local DateTime.Now, whereas Refresh dates rows from
        /// DateTime.UtcNow.
        /// </summary>
        private List<UsageStatistics> PopulateDummyWeekRecords(long organisationId, List<UsageStatistics> fetchedData, int totalRequiredRecordCount)
        {
            var recordsToCreateCount = totalRequiredRecordCount - fetchedData.Count;
            var dummyRecords = new List<UsageStatistics>();

            for (int dummyCount = 0; dummyCount < recordsToCreateCount; dummyCount++)
            {
                var date = DateTime.Now.Date;
                // With nothing fetched, padding starts at the current week's first day. Otherwise
                // it starts one week before the week of the list's last row.
                if (fetchedData.Count == 0)
                {
                    date = DateTime.Now.FirstDayOfWeek().Date;
                    // For example, with nothing fetched and 5 required, dummyCount 0 to 4 gives
                    // this week's first day and the four week starts before it.
                    date = date.AddDays(-(7 * dummyCount));
                }
                else
                {
                    date = fetchedData.Last().Date.FirstDayOfWeek().Date;
                    // The + 1 puts the first padding row one week before the last fetched row's
                    // week rather than on it. Three fetched rows and 5 required add rows one and
                    // two weeks before that week.
                    date = date.AddDays(-(7 * (dummyCount + 1)));
                }

                // Padding rows set only Period, Date and OrganisationId, so every count keeps the
                // value a new UsageStatistics holds.
                var dummyRecord = new UsageStatistics
                {
                    Period = "WEEK",
                    Date = date
                };
                ((BasePracticeModelWithOrganisationId)dummyRecord).OrganisationId = organisationId;
                dummyRecords.Add(dummyRecord);
            }

            // The fetched list is extended in place and returned, so the caller gets the same list
            // object with the padding at its end.
            fetchedData.AddRange(dummyRecords);
            return fetchedData;
        }

        /// <summary>
        /// Works like PopulateDummyWeekRecords, but steps back from the first day of a month with
        /// AddMonths instead of by seven days.
        /// </summary>
        private List<UsageStatistics> PopulateDummyMonthRecords(long organisationId, List<UsageStatistics> fetchedData, int totalRequiredRecordCount)
        {
            var recordsToCreateCount = totalRequiredRecordCount - fetchedData.Count;
            var dummyRecords = new List<UsageStatistics>();

            for (int dummyCount = 0; dummyCount < recordsToCreateCount; dummyCount++)
            {
                var date = DateTime.Now.Date;
                if (fetchedData.Count == 0)
                {
                    date = DateTime.Now.FirstDayOfMonth().Date;
                    // With nothing fetched and 13 required, this gives the first day of the
                    // current month and of each of the 12 months before it.
                    date = date.AddMonths(-dummyCount);
                }
                else
                {
                    date = fetchedData.Last().Date.FirstDayOfMonth().Date;
                    // With 10 fetched and the last row in some month, the three padding rows fall
                    // on the first days of the three months before it.
                    date = date.AddMonths(-(dummyCount + 1));
                }

                var dummyRecord = new UsageStatistics
                {
                    Period = "MONTH",
                    Date = date
                };
                ((BasePracticeModelWithOrganisationId)dummyRecord).OrganisationId = organisationId;
                dummyRecords.Add(dummyRecord);
            }

            fetchedData.AddRange(dummyRecords);
            return fetchedData;
        }
    }
}
