/*
 * Stores and looks up per-organisation financial control rows through the injected practice
 * context, each row taking effect from its integer Start value onward. Onboard seeds one default
 * row for an organisation that has none, with some values changed by country. Create and Rollback
 * add the newest row or remove it. Lookups by date pick the row with the greatest Start not after
 * the date, either by querying the context or from a list held in memory for one organisation at a
 * time. Rows are only added to or removed from the context here; nothing in this class saves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Concrete
{
    public class FinancialControlsRepository : IFinancialControlsRepository
    {
        private IPracticeDbContext _context;

        /// <summary>
        /// Rows loaded for _cacheOrganisationId. The list is null until the first load and is reset
        /// whenever a different organisation is asked for, so only one organisation's rows are held
        /// at a time.
        /// </summary>
        private List<FinancialControl> _cache;
        private long _cacheOrganisationId;

        public FinancialControlsRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Reloads from the context only when the organisation differs from the last call or
        /// nothing is loaded yet. Example: Cache(5) queries, a second Cache(5) returns the same
        /// list, then Cache(7) drops it and queries again. The first call for organisation 0 still
        /// queries because the list starts null.
        /// </summary>
        public List<FinancialControl> Cache(long organisationId)
        {
            if (_cacheOrganisationId != organisationId)
            {
                _cache = null;
                _cacheOrganisationId = organisationId;
            }

            if (_cache == null)
            {
                _cache = _context.FinancialControls.AsQueryable()
                .Where(c => c.OrganisationId == organisationId)
                .ToList();
            }

            return _cache;
        }

        public void Onboard(long organisationId, string country)
        {
            TraceLogger.LogTrace("OnBoarding - FinancialControlsRepository.Onboard - step 1");

            // Seeding happens only when the organisation has no rows at all, so calling Onboard
            // again does not add a second default row.
            if (_context.FinancialControls.AsQueryable().Where(f => f.OrganisationId == organisationId).ToList().Count == 0)
            {
                var fc = new FinancialControl
                {
                    Start = 19010101,
                    Super = new decimal(9.5),
                    OverheadFactor = 2,
                    AvailabilityFactor = 82,
                    TargetProfit = 25,
                    UtilisationFactor = 85,
                    HoursPerWeek = new decimal(37.5),
                    HolidayWeeks = 4,
                    HolidayLoading = 0.7m,
                    PublicHolidayWeeks = new decimal(1.6),
                    SickLeaveWeeks = new decimal(1.6),
                    LongServiceWeeks = new decimal(1.3),
                    TotalWeeks = 52,
                    AvailableWeeks = new decimal(42.8),
                    AnnualPracticeCost = 0,
                    AnnualStaffSalaries = 0,
                    AnnualCasualStaffAllowance = 0
                };
                // The country checks override the defaults. Super becomes zero for the United
                // Kingdom, America and New Zealand, and America also gets a 40-hour week.
                fc.OrganisationId = organisationId;
                if (WellKnownConstants.CountryIsUnitedKingdom(country))
                {
                    fc.Super = 0;
                }
                if (WellKnownConstants.CountryIsAmerica(country))
                {
                    fc.Super = 0;
                    //The Fair Labor Standards Act (FLSA), promulgated by the U.S. Department of Labor, 
                    // establishes that for overtime purposes a standard 40-hour workweek constitutes a 
                    // normal level of labour and the remuneration in excess of this is referred to as 
                    // “overtime compensation”. 
                    fc.HoursPerWeek = 40m;
                }
                if (WellKnownConstants.CountryIsNewZealand(country))
                {
                    fc.Super = 0;
                }
                _context.FinancialControls.Add(fc);
            }

            TraceLogger.LogTrace("OnBoarding - FinancialControlsRepository.Onboard - step 2");
        }

        public IPagingList<FinancialControl> GetAllPages(long organisationId, FilterCriteria criteria)
        {
            return _context.FinancialControls.AsQueryable()
                .Where(c => c.OrganisationId == organisationId)
                .OrderByDescending(f => f.Start)
                .ToPagingList(criteria, true);
        }

        public IList<FinancialControl> GetAll(long organisationId)
        {
            return _context.FinancialControls.AsQueryable()
                .Where(f => f.OrganisationId == organisationId)                
                .OrderByDescending(f => f.Start)
                .ToList();
        }

        public FinancialControl Current(long organisationId)
        {
            // Today comes from the current user's own time when a user is set, otherwise from UTC.
            // It is then converted to the same integer form as Start.
            var dateAsInt = _context.CurrentUser != null ? _context.CurrentUser.UserNow.DateToInt() : DateTime.UtcNow.DateToInt();
            // The effective row is the one with the largest Start on or before today. Example:
            // Starts 100 and 300 with today as 250 give the 100 row. The result is null when every
            // Start is later or the organisation has no rows.
            return _context.FinancialControls.AsQueryable().Where(f => f.OrganisationId == organisationId && f.Start <= dateAsInt)
                .OrderByDescending(f => f.Start)
                .FirstOrDefault();
        }

        public FinancialControl GetByDate(long organisationId, DateTime date)
        {
            var dateAsInt = date.DateToInt();
            return _context.FinancialControls.AsQueryable().Where(f => f.OrganisationId == organisationId && f.Start <= dateAsInt)
                .OrderByDescending(f => f.Start)
                .FirstOrDefault();
        }

        public FinancialControl GetByDateCached(long organisationId, DateTime date)
        {
            var dateAsInt = date.DateToInt();
            // This uses the same selection as GetByDate but runs over the in-memory list. Rows
            // added to the context after the list was loaded do not appear here unless the
            // organisation changes first.
            return Cache(organisationId).Where(f => f.Start <= dateAsInt)
                .OrderByDescending(f => f.Start)
                .FirstOrDefault();
        }

        public FinancialControl Create(long organisationId, FinancialControl financialControl)
        {
            // The organisation id passed in overrides whatever the object carried.
            financialControl.OrganisationId = organisationId;
            _context.FinancialControls.Add(financialControl);
            return financialControl;
        }

        public FinancialControl Rollback(long organisationId)
        {
            // Takes the newest row by Start, and only that row is ever removed. Repeated calls
            // therefore step back one row at a time until only the seeded row remains.
            var fc = _context.FinancialControls.AsQueryable().Where(f => f.OrganisationId == organisationId)
                .OrderByDescending(f => f.Start)
                .FirstOrDefault();


            if (fc != null)
            {
                // always keep the end of time one
                if (fc.Start != 19010101)
                {
                    _context.FinancialControls.Remove(fc);
                }
            }

            // The row is returned whether or not it was removed, and the result is null when the
            // organisation has no rows.
            return fc;
        }

        public void UpdateTransactionsFromDate(long organisationId, DateTime date)
        {
        }


        public FinancialControl FindForDate(long organisationId, DateTime date)
        {
            var dateAsInt = date.DateToInt();
            return _context.FinancialControls.AsQueryable().Where(f => f.OrganisationId == organisationId && f.Start <= dateAsInt)
                .OrderByDescending(f => f.Start)
                .FirstOrDefault();
        }
    }
}
