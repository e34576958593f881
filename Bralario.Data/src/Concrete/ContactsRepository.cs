/*
 * Reads one organisation's contacts and staff as filtered, sorted and paged queries, and keeps an
 * in-memory list of staff rates and another of staff costs. GetPagedContacts passes its criteria
 * to BuildQuery, which starts from contactsQuery and narrows it one filter at a time before
 * ToPagingList runs it. GetPagedStaff does the same, starting from staffQuery. The two cache
 * methods work the same way: each keeps one list for one organisation id and drops it when a
 * different id is asked for, so an instance holds at most one organisation's rates and one
 * organisation's costs.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
	public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
	{
		IPracticeDbContext _db;
		IDatabaseUnitOfWork _parentUnitOfWork;
		/// <summary>
		/// Null means the rates are not yet loaded for _cacheStaffRatesOrganisationId.
		/// </summary>
		List<StaffRate> _cacheStaffRates;
		/// <summary>
		/// Starts at 0, so a first call for organisation 0 skips the reset but still loads, because
		/// the list is null.
		/// </summary>
		long _cacheStaffRatesOrganisationId;
		List<StaffCost> _cacheStaffCosts;
		long _cacheStaffCostsOrganisationId;

		public ContactsRepository(IPracticeDbContext context, IDatabaseUnitOfWork parentUnitOfWork) : base(context)
		{
			_parentUnitOfWork = parentUnitOfWork;
			_db = context;
		}

		public List<StaffRate> CacheStaffRates(long organisationId)
		{
			// Switching organisation empties the cache. For example, calls for 5, then 7, then 7
			// query the database twice, and the third call returns the list already held.
			if (_cacheStaffRatesOrganisationId != organisationId)
			{
				_cacheStaffRates = null;
				_cacheStaffRatesOrganisationId = organisationId;
			}
			if (_cacheStaffRates == null)
			{
				// Include loads each rate's Rate in the same query. Later calls return this same
				// list instance, so a caller that changes it changes the cache.
				_cacheStaffRates = _db.StaffRates.AsQueryable().Where(c => c.OrganisationId == organisationId).Include(s => s.Rate).ToList().ToList();
			}
			return _cacheStaffRates;
		}
		public List<StaffCost> CacheStaffCosts(long organisationId)
		{
			if (_cacheStaffCostsOrganisationId != organisationId)
			{
				_cacheStaffCosts = null;
				_cacheStaffCostsOrganisationId = organisationId;
			}
			if (_cacheStaffCosts == null)
			{
				// Unlike the rates, no related entities are included here.
				_cacheStaffCosts = _db.StaffCosts.AsQueryable().Where(c => c.OrganisationId == organisationId).ToList();
			}
			return _cacheStaffCosts;
		}
		public IPagingList<Contact> GetPagedContacts(ContactListCriteria criteria)
		{
			// Paging from the criteria is applied to the query after BuildQuery has filtered and
			// ordered it.
			return BuildQuery(criteria).ToPagingList(criteria);
		}
		/// <summary>
		/// Each filter is added only when its criterion is set. Every Where narrows the previous
		/// one, so all the filters combine with AND. Nothing runs until the caller enumerates the
		/// result.
		/// </summary>
		IQueryable<Contact> BuildQuery(ContactListCriteria criteria)
		{
			var query = contactsQuery(criteria.OrganisationId);
			// Under a given parent, the company flag picks that parent's sub offices; otherwise it
			// picks the parent's personnel.
			if (criteria.ParentContactId.HasValue)
			{
				query = query.Where(x => x.ParentContactId == criteria.ParentContactId);
				if (criteria.IsCompany) {
					query = query.Where(x => x.ContactTypeId == Contact.SubOffice);
				} else {
					query = query.Where(x => x.ContactTypeId == Contact.Personnel);
				}
			}
			if (!String.IsNullOrWhiteSpace(criteria.Search))
			{
				// A contact matches if the text appears in its name, any of the four emails, any
				// phone or the mobile, the card id, ABN or ACN. It also matches on any address
				// field, but only for addresses with type id 10, 20, 30 or 40; addresses with
				// other type ids are not searched.
				query = query.Where(x => x.Name.Contains(criteria.Search) || x.Email.Contains(criteria.Search) || x.Email2.Contains(criteria.Search) || x.Email3.Contains(criteria.Search) || x.Email4.Contains(criteria.Search) || x.Phones.Phone.Contains(criteria.Search) || x.Phones.Phone2.Contains(criteria.Search) || x.Phones.Phone3.Contains(criteria.Search) || x.Phones.Mobile.Contains(criteria.Search) || x.CardId.Contains(criteria.Search) || x.ABN.Contains(criteria.Search) || x.ACN.Contains(criteria.Search) || x.ContactAddress.Any(y =>
						(
							y.ContactAddressTypeId == 10 &&
							(
								y.Address.Address1.Contains(criteria.Search)
								|| y.Address.Address2.Contains(criteria.Search)
								|| y.Address.Town.Contains(criteria.Search)
								|| y.Address.State.Contains(criteria.Search)
								|| y.Address.Country.Contains(criteria.Search)
								|| y.Address.ZipCode.Contains(criteria.Search)
							)

						) ||
						(
							y.ContactAddressTypeId == 20 &&
							(
								y.Address.Address1.Contains(criteria.Search) ||
								y.Address.Address2.Contains(criteria.Search) ||
								y.Address.Town.Contains(criteria.Search) ||
								y.Address.State.Contains(criteria.Search) ||
								y.Address.Country.Contains(criteria.Search) ||
								y.Address.ZipCode.Contains(criteria.Search)
							)
						) ||
						(
							y.ContactAddressTypeId == 30 &&
							(
								y.Address.Address1.Contains(criteria.Search) ||
								y.Address.Address2.Contains(criteria.Search) ||
								y.Address.Town.Contains(criteria.Search) ||
								y.Address.State.Contains(criteria.Search) ||
								y.Address.Country.Contains(criteria.Search) ||
								y.Address.ZipCode.Contains(criteria.Search)
							)
						) ||
						(
							y.ContactAddressTypeId == 40 &&
							(
								y.Address.Address1.Contains(criteria.Search) ||
								y.Address.Address2.Contains(criteria.Search) ||
								y.Address.Town.Contains(criteria.Search) ||
								y.Address.State.Contains(criteria.Search) ||
								y.Address.Country.Contains(criteria.Search) ||
								y.Address.ZipCode.Contains(criteria.Search)
							)
						)
					));
			}
			// Null ActiveId keeps only active contacts and 0 keeps only inactive ones. Any other
			// value adds no status filter.
			if (criteria.ActiveId == null)
			{
				query = query.Where(x => x.ContactStatus.ContactIsActive == true);
			}
			else if (criteria.ActiveId == 0)
			{
				query = query.Where(x => x.ContactStatus.ContactIsActive == false);
			}
			// A null or zero role id means no role filter.
			if ((criteria.RoleId ?? 0) != 0)
			{
				query = query.Where(x => x.Roles.Any(
				c => c.RoleId == criteria.RoleId
				));
			}

			// Only "Personnel" and "CompanyAndIndividual" narrow the query. "All", null or any
			// other value leaves it unchanged.
			if (criteria.ContactTypeFilterValue != "All")
			{
				switch (criteria.ContactTypeFilterValue)
				{
					case "Personnel":
						query = query.Where(x => x.ContactTypeId == Contact.Personnel);
						break;
					case "CompanyAndIndividual":
						query = query.Where(x => x.ContactTypeId == Contact.Company || x.ContactTypeId == Contact.Individual);
						break;
				}
			}
			// A ProjectId of 0 means no project filter. Otherwise the contact must be linked to
			// that project.
			if (criteria.ProjectId != default(long))
			{
				query = query.Where(x => x.ProjectContacts.Any(a => a.ProjectId == criteria.ProjectId));
			}
			// Each range keeps names that start with one of its listed characters: VToZ covers
			// five letters and 0To9 ten digits. A value not in the list adds no filter.
			if (!String.IsNullOrEmpty(criteria.StartsWithRange))
			{
				if (criteria.StartsWithRange == "AToC")
				{
					query = query.Where(x => x.Name.StartsWith("A") || x.Name.StartsWith("B") || x.Name.StartsWith("C"));
				}
				if (criteria.StartsWithRange == "DToF")
				{
					query = query.Where(x => x.Name.StartsWith("D") || x.Name.StartsWith("E") || x.Name.StartsWith("F"));
				}
				if (criteria.StartsWithRange == "GToI")
				{
					query = query.Where(x => x.Name.StartsWith("G") || x.Name.StartsWith("H") || x.Name.StartsWith("I"));
				}
				if (criteria.StartsWithRange == "JToL")
				{
					query = query.Where(x => x.Name.StartsWith("J") || x.Name.StartsWith("K") || x.Name.StartsWith("L"));
				}
				if (criteria.StartsWithRange == "MToO")
				{
					query = query.Where(x => x.Name.StartsWith("M") || x.Name.StartsWith("N") || x.Name.StartsWith("O"));
				}
				if (criteria.StartsWithRange == "PToR")
				{
					query = query.Where(x => x.Name.StartsWith("P") || x.Name.StartsWith("Q") || x.Name.StartsWith("R"));
				}
				if (criteria.StartsWithRange == "SToU")
				{
					query = query.Where(x => x.Name.StartsWith("S") || x.Name.StartsWith("T") || x.Name.StartsWith("U"));
				}
				if (criteria.StartsWithRange == "VToZ")
				{
					query = query.Where(x => x.Name.StartsWith("V") || x.Name.StartsWith("W") || x.Name.StartsWith("X") || x.Name.StartsWith("Y") || x.Name.StartsWith("Z"));
				}
				if (criteria.StartsWithRange == "0To9")
				{
					query = query.Where(x => x.Name.StartsWith("0") || x.Name.StartsWith("1") || x.Name.StartsWith("2") || x.Name.StartsWith("3") || x.Name.StartsWith("4") || x.Name.StartsWith("5") || x.Name.StartsWith("6") || x.Name.StartsWith("7") || x.Name.StartsWith("8") || x.Name.StartsWith("9"));
				}
			}
			if (!String.IsNullOrEmpty(criteria.Tags))
			{
				// The tags are split on commas. A contact matches if any of its contact tags
				// contains any of the terms, with both sides lowercased and trimmed. For example,
				// "vip, Board" matches a tag "VIP Client". An empty term, such as one left by a
				// trailing comma, matches every contact tag.
				var tagCol = criteria.Tags.Split(',');
				// This stays a query of parent ids and is composed into the contacts query at the
				// next step, not loaded first.
				var contactIdTags = _db.Tags.Where(a => a.ParentTypeId == (long)WellKnownConstants.TagParentType.Contact && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim())))
									.Select(p => p.ParentId);
				query = query.Where(p => contactIdTags.Contains(p.Id));
			}
			if (criteria.CustomFieldCriteria.CustomFieldFilterId > 0)
			{
				IQueryable<long> customFieldContactIds = null;
				// The data type id decides how the value is compared: 2 is a case-insensitive text
				// contains, 4 and 6 are numeric equality, 3 is a date with the time cut off, 5 is
				// one chosen option, and 1 is an exact multi-select set. Any other id leaves
				// customFieldContactIds null, so no filter is added.
				switch (criteria.CustomFieldCriteria.CustomFieldDataTypeId)
				{
					case 2:
						customFieldContactIds = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
						cfv.Value.ToUpper().Contains(criteria.CustomFieldCriteria.CustomFieldTextValue.ToUpper())).Select(cfv => cfv.ParentId);
						break;
					case 4:
					case 6:
						customFieldContactIds = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
						cfv.NumericValue == criteria.CustomFieldCriteria.CustomFieldNumberValue).Select(cfv => cfv.ParentId);
						break;
					case 3:
						customFieldContactIds = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
						DbFunctions.TruncateTime(cfv.DateValue).Value == criteria.CustomFieldCriteria.CustomFieldDateValue).Select(cfv => cfv.ParentId);
						break;
					case 5:
						customFieldContactIds = _db.CustomFieldValueSelections.Where(cfs => cfs.CustomFieldOptionId == criteria.CustomFieldCriteria.CustomFieldOptionId &&
						cfs.CustomFieldValue.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId).Select(cfs => cfs.CustomFieldValue.ParentId);
						break;
					case 1:
						// The selections are comma-separated ids, so "3,5" gives [3, 5]. A
						// non-numeric entry such as "3,x" makes long.Parse throw a
						// FormatException.
						var customFieldSelectionIds = criteria.CustomFieldCriteria.CustomFieldMultiSelections.Split(',').ToList().Select(sel => long.Parse(sel)).ToList();

						// All plus Count together require exactly the requested set. With [3, 5],
						// a value holding {3, 5} matches, {3} fails the count, and {3, 5, 7} fails
						// All.
						customFieldContactIds = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
							//all in selection requested are found in value selection
							cfv.CustomFieldValueSelections.All(cfs => customFieldSelectionIds.Contains(cfs.CustomFieldOptionId)) &&
							//and must count must be the same
							cfv.CustomFieldValueSelections.Count() == (customFieldSelectionIds.Count())).Select(cfv => cfv.ParentId);
						break;
				}
				if (customFieldContactIds != null)
				{
					query = query.Where(a => customFieldContactIds.Contains(a.Id));
				}
			}
			if (!String.IsNullOrEmpty(criteria.OrderByField))
			{
				// Sorting by type uses the localized label, so the order follows the label text,
				// not the type id. Any type id not listed sorts as an empty string.
				Expression<Func<Contact, string>> typeColumnDisplay = s =>
					s.ContactTypeId == Contact.Company ? Strings.Company :
					s.ContactTypeId == Contact.SubOffice ? Strings.SubOffice :
					s.ContactTypeId == Contact.Individual ? Strings.Individual :
					s.ContactTypeId == Contact.Personnel ? Strings.Personnel :
					s.ContactTypeId == 12 ? Strings.Volunteer :
					s.ContactTypeId == 11 ? Strings.Contractor :
					s.ContactTypeId == 10 ? Strings.Employee : "";
				switch (criteria.OrderByField)
				{
					case "TypeColumnDisplay":
						if (criteria.OrderByFieldAscending)
						{
							query = query.OrderBy(typeColumnDisplay);
						}
						else
						{
							query = query.OrderByDescending(typeColumnDisplay);
						}
						break;
					case "ParentContact.Name":
						if (criteria.OrderByFieldAscending)
						{
							// Rows sort by their parent's name, or by their own name when they
							// have no parent. This places sub offices and personnel next to their
							// parent, and ties are ordered by type label.
							query = query.OrderBy(s => s.ParentContact == null ? s.Name : s.ParentContact.Name).ThenBy(typeColumnDisplay);
						}
						else
						{
							query = query.OrderByDescending(s => s.ParentContact == null ? s.Name : s.ParentContact.Name).ThenByDescending(typeColumnDisplay);
						}
						break;
					default:
						// Any other field name goes to OrderByField with the requested direction.
						query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
						break;
				}
			}
			else
			{
				// With no sort field given, contacts are ordered by name.
				query = query.OrderBy(c => c.Name);
			}
			return query;

		}

		/// <summary>
		/// Loads every contact of the organisation into memory by name, with none of BuildQuery's
		/// filters.
		/// </summary>
		public IList<Contact> GetAllContacts(long organisationId)
		{
			return contactsQuery(organisationId).OrderBy(c => c.Name).ToList();
		}

		public IPagingList<Contact> GetPagedStaff(StaffCriteria criteria)
		{
			// The staff filters also combine with AND, and the search covers first name, last
			// name, email and user name.
			var query = staffQuery(criteria.OrganisationId);
			if (!String.IsNullOrWhiteSpace(criteria.Search))
			{
				query = query.Where(x => x.FirstName.Contains(criteria.Search) ||
				x.LastName.Contains(criteria.Search) ||
				x.Email.Contains(criteria.Search) ||
				x.UserName.Contains(criteria.Search));
			}
			if (criteria.SecurityLevelId != null)
			{
				query = query.Where(x => x.SecurityLevelId == criteria.SecurityLevelId);
			}

			// A null or zero staff type means no staff type filter.
			if (criteria.StaffTypeId != null)
				if (criteria.StaffTypeId.Value != 0)
				{
					query = query.Where(x => x.StaffTypeId == criteria.StaffTypeId);
				}

			// Staff are always ordered by name, whatever the criteria hold, before paging.
			query = query.OrderBy(c => c.Name);
			return query.ToPagingList(criteria);
		}
	}
}
