/*
 * Repository contract for PracticeMonthlyCost records, where every method takes an organisationId.
 * It offers a FilterCriteria-driven paged list, a full list, a lookup by date, and an Upsert
 * returning a PracticeMonthlyCost.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
	public interface IPracticeMonthCostRepository
	{
        IPagingList<PracticeMonthlyCost> GetAllPages(long organisationId, FilterCriteria criteria);

        IList<PracticeMonthlyCost> GetAll(long organisationId);
        PracticeMonthlyCost GetByDate(long organisationId, DateTime date);
        PracticeMonthlyCost Upsert(long organisationId, PracticeMonthlyCost practiceMonthlyCost);
    }
}
