using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;
using System.Linq;
using L10nStrings = Bralario.L10n.Strings;

namespace Bralario.Data.Concrete
{
	/// <summary>
	/// Rate groups for an organisation; id 0 stands for the standard rate group, which is never
	/// stored.
	/// </summary>
	public class RateGroupRepository : EfRepository<IPracticeDbContext, RateGroup>, IRateGroupRepository
	{
		private IPracticeDbContext _context;
		private IDatabaseUnitOfWork unitOfWork;

		public RateGroupRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork) : base(context)
		{
			_context = context;
			this.unitOfWork = unitOfWork;
		}

		public RateGroup CreateRateGroup(long organisationId, RateGroupEntry rateGroupEntry)
		{
			var rateGroup = new RateGroup()
			{
				OrganisationId = organisationId,
				Description = rateGroupEntry.Description,
				InitalPercent = rateGroupEntry.InitialPercent,
				AdjustmentMethod = rateGroupEntry.AdjustmentMethod,
				IsActive = true
			};
			// Only added to the context; nothing is saved here, so the caller's unit of work must
			// commit it.
			_context.RateGroups.Add(rateGroup);
			return rateGroup;
		}

		public List<RateGroup> GetAllRateGroups(long organisationId, bool includeInActive = false)
		{
			var allRateGroups = includeInActive
				? _context.RateGroups.Where(rg => rg.OrganisationId == organisationId).ToList()
				: _context.RateGroups.Where(rg => rg.IsActive == true && rg.OrganisationId == organisationId).ToList();
			//Add the standard rate group as well, however the item isnt actually saved in the databse
			allRateGroups.Add(new RateGroup { Id = 0, OrganisationId = organisationId, Description = L10nStrings.StandardRateGroup });
			allRateGroups = allRateGroups.OrderBy(rg => rg.Description).ToList();
			return allRateGroups;
		}

		/// <summary>
		/// Retrieve a rate group for an organisation.
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public RateGroup GetByName(long organisationId, string name)
		{
			return _context.RateGroups.Where(rg => rg.OrganisationId == organisationId &&
				rg.Description == name).FirstOrDefault();
		}

		/// <summary>
		/// Retrieve a rate group for an organisation.
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public RateGroup GetById(long organisationId, long id)
		{
			if (id == 0)
			{
				// Id 0 always maps to the standard group without a database lookup, and
				// organisationId is not checked or set.
				return new RateGroup { Id = 0, Description = L10nStrings.StandardRateGroup };
			}
			else
			{
				return _context.RateGroups.Where(rg => rg.OrganisationId == organisationId
												&& rg.Id == id).FirstOrDefault();
			}

		}

		public int GetInactiveRateCount(long organisationId, long rateGroupId, List<long> typeIds)
		{
			var inactiveCount = 0;
			// The standard group has no variations, so inactive rates are counted on the rates
			// themselves.
			if (rateGroupId == 0)
			{
				//look for inactive rates
				inactiveCount = _context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId
														&& c.OrganisationId == organisationId).Where(x => typeIds.Contains(x.TypeId)).Count(r => r.IsActive == false);
			}
			else
			{
				//look in the variatons instead
				inactiveCount = _context.Rates.AsQueryable().Where(c => c.OrganisationId == organisationId
														&& c.OrganisationId == organisationId).Where(x => typeIds.Contains(x.TypeId)).Where(r => r.Variations.Where(rv => rv.RateGroupId == rateGroupId && rv.IsActive == false).Any()).Distinct().Count();
			}
			return inactiveCount;
		}

		public List<long> GetActiveRateList(long organisationId, long rateGroupId, List<long> rateIds)
		{
			var rates = _context.Rates.Where(r => r.OrganisationId == organisationId && rateIds.Contains(r.Id) == true);
			// Keeps rate ids that have at least one active variation in the group; rates without
			// one yield 0 and are dropped, relying on 0 never being a real rate id.
			return rates.SelectMany(eachRate => _context.RateVariations.Where(rv => rv.RateId == eachRate.Id && rv.RateGroupId == rateGroupId && rv.IsActive == true).Take(1).DefaultIfEmpty(), (eachRate, eachVariation) => eachVariation == null ? 0 : eachVariation.RateId)
				.Where(rId => rId != 0).ToList();
		}


		/// <summary>
		/// Returns a list of rate variations related to the rate and group
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="rateId"></param>
		/// <param name="rateGroupId"></param>
		/// <returns></returns>
		public List<RateVariation> GetVariations(long organisationId, long rateId, long rateGroupId)
		{
			return _context.RateVariations.Where(rv => rv.OrganisationId == organisationId
													&& rv.RateId == rateId
													&& rv.RateGroupId == rateGroupId).ToList();
		}

		/// <summary>
		/// Only active Time rates are adjusted; anything else returns actualValue unchanged.
		/// </summary>
		public decimal GetAdjustedValue(int adjustmentMethod, decimal initialPercent, decimal actualValue, long rateTypeId, bool isActive)
		{
			//Looking for active rates with a Time type
			var doAdjust = (isActive && rateTypeId == ((long)WellKnownConstants.RateType.Time));
			decimal adjustedValue = actualValue;
			//Do the adjustment
			if (doAdjust)
			{
				// For example 120 at 10 percent gives 12, so Reduce yields 108 and any other
				// method 132.
				decimal adjustmentAmount = (actualValue * initialPercent) / 100;
				adjustmentAmount = ((int)WellKnownConstants.RateGroupAdjustmentMethod.Reduce == adjustmentMethod ? (adjustmentAmount * -1) : adjustmentAmount);
				// Rounds to a whole number using Math.Round's default banker's rounding, so 102.5
				// becomes 102.
				adjustedValue = System.Math.Round(actualValue + adjustmentAmount);
			}
			return adjustedValue;
		}

		/// <summary>
		/// Check for clashing names in the rate group table for an organisation. Standard rate group isnt stored in database so, doesnt need organisation
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool IsNameUnique(long organisationId, long existingRateGroupId, string name)
		{
			// Trimmed and lower-cased before comparing against stored descriptions.
			string formatted = name.Trim().ToLowerInvariant();
			//Prevent user adding in the standard rate group name that never exists in the database.
			if (string.Compare(name, L10nStrings.StandardRateGroup) == 0)
			{
				return false;
			}
			// Excludes the group being edited so renaming a group to its own name still passes.
			return !_context.RateGroups.Where(rg => rg.OrganisationId == organisationId
													&& rg.Id != existingRateGroupId
													&& rg.Description == formatted).Any();
		}
	}
}
