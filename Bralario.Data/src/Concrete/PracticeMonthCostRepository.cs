/*
 * Keeps one cost figure per organisation per calendar month, queried through the injected practice
 * context. Listings run newest first by year, then by month. GetByDate matches on a date's year
 * and month, and Upsert either overwrites the cost on that month's existing row or adds the given
 * one.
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
    public class PracticeMonthCostRepository : IPracticeMonthCostRepository
    {
        private IPracticeDbContext _context;

        public PracticeMonthCostRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public IPagingList<PracticeMonthlyCost> GetAllPages(long organisationId,
            FilterCriteria criteria)
        {
            return _context.PracticeMonthlyCosts.AsQueryable()
                .Where(c => c.OrganisationId == organisationId)
                .OrderByDescending(f => f.Year)
                .ThenByDescending(f => f.Month)
                .ToPagingList(criteria, true);
        }

        public IList<PracticeMonthlyCost> GetAll(long organisationId)
        {
            return _context.PracticeMonthlyCosts.AsQueryable()
                .Where(f => f.OrganisationId == organisationId)
                .OrderByDescending(f => f.Year)
                .ThenByDescending(f => f.Month)
                .ToList();
        }

        /// <summary>
        /// Only year and month are compared, so any two dates in the same month find the same row.
        /// The result is null if that month has no row.
        /// </summary>
        public PracticeMonthlyCost GetByDate(long organisationId, DateTime date)
        {
            var year = date.Year;
            var month = date.Month;
            return _context.PracticeMonthlyCosts.AsQueryable().Where(f => f.OrganisationId == organisationId 
            && f.Year == year 
            && f.Month == month)
                .FirstOrDefault();
        }

        public PracticeMonthlyCost Upsert(long organisationId, PracticeMonthlyCost practiceMonthlyCost)
        {
            // The organisation is set before the lookup, so a new row is stored under the given
            // organisation regardless of what the caller set.
            practiceMonthlyCost.OrganisationId = organisationId;

            var existing = _context.PracticeMonthlyCosts.AsQueryable().Where(f => f.OrganisationId == organisationId
            && f.Year == practiceMonthlyCost.Year
            && f.Month == practiceMonthlyCost.Month)
                .FirstOrDefault();
            // When a row for that month exists, only its Cost is copied over and the passed object
            // is not added, so any other fields set on it are dropped. Either way the argument
            // itself is returned, which is not the stored row when one already existed.
            if (existing != null)
            {
                existing.Cost = practiceMonthlyCost.Cost;
            }
            else
            {
                _context.PracticeMonthlyCosts.Add(practiceMonthlyCost);
            }
            return practiceMonthlyCost;
        }
    }
}
