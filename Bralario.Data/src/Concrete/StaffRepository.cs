/*
 * Reads and writes staff members, which are Contact rows marked IsStaff or typed as employee,
 * contractor or volunteer, through the Entity Framework context in _db, and reaches sibling
 * repositories through the parent unit of work. buildQuery turns a StaffCriteria into one
 * filtered, ordered query, which GetPaged, All, GetAll, GetStaffForBudget and GetRecentStaff
 * share. SelectStaff then projects that query into Staff models at one of three detail levels. The
 * write methods only add, change or remove tracked entities, and none of them calls SaveChanges
 * here. Several writes also clear ApplicationDataCache entries or reset organisation statistics so
 * that derived data gets rebuilt.
 */
using Bralario.Data.Abstract;
using Bralario.Identity;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Address = Bralario.Models.Address;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// The Staff repository.
    /// </summary>
    public class StaffRepository : IStaffRepository
    {
        /// <summary>
        /// The current database context.
        /// </summary>
        private IPracticeDbContext _db;

        /// <summary>
        /// A reference to the parent unit of work.
        /// </summary>
        private IDatabaseUnitOfWork _parentUnitOfWork;
        
        /// <summary>
        /// Staff list with costs, rates, security level and salutation loaded, kept for one
        /// organisation at a time; filled lazily by Cache and read by GetByIdCached.
        /// </summary>
        private List<Contact> _cache;
        /// <summary>
        /// Organisation the cached list belongs to. It starts at 0, so the first call for any id
        /// still loads, because _cache is then null.
        /// </summary>
        private long _cacheOrganisationId;

        /// <summary>
        /// Detail levels for SelectStaff: MAX projects in the database with the most fields, MED
        /// projects in memory and adds RateIds, MIN projects in memory and drops the owner and
        /// admin flags.
        /// </summary>
        private const int DETAIL_MAX = 0;
        private const int DETAIL_MED = 1;
        private const int DETAIL_MIN = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="StaffRepository"/> class.
        /// </summary>
        /// <param name="context">The database context.</param>
        /// <param name="parentUnitOfWork">The parent unit of work.</param>
        public StaffRepository(IPracticeDbContext context, IDatabaseUnitOfWork parentUnitOfWork)
        {
            // Both dependencies are stored as given; every query runs against this context, and
            // other repositories are reached through the unit of work.
            _db = context;
            _parentUnitOfWork = parentUnitOfWork;
        }

        // methods ---------------------------------------------------------------------------------

        /// <summary>
        /// Gets the current cache
        /// </summary>
        /// <param name="organisationId">organisaion's id to filter</param>
        /// <returns>List of contancts</returns>
        public List<Contact> Cache (long organisationId)
        {
            // Switching organisation drops the list, so a single instance never returns another
            // organisation's staff. For example, calling Cache(5) and then Cache(7) reloads the
            // list for 7.
            if (_cacheOrganisationId != organisationId)
            {
                _cache = null;
                _cacheOrganisationId = organisationId;
            }
            // The list is loaded only once per organisation for the life of this instance. Calls
            // after that return the same list object, including inactive staff.
            if (_cache == null)
            {
                _cache = _db.Contacts.AsQueryable().Where(c => c.OrganisationId == organisationId && c.IsStaff == true)
                    .Include(c => c.StaffCosts).Include(c => c.StaffRates).Include(s => s.SecurityLevel).Include(s => s.Salutation).ToList();
            }
            // Callers get the shared list itself, so any change they make to an element is seen by
            // later calls.
            return _cache;
        }

        /// <summary>
        /// Builds the staff query.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>A queryable of staff</returns>
        private IQueryable<Contact> buildQuery(StaffCriteria criteria)
        {
            // build the query
            IQueryable<Contact> query = _db.Contacts.Where(x => x.OrganisationId == criteria.OrganisationId && x.IsStaff == true);

            // Full data also loads offices, costs, security level and salutation. MinimalData
            // loads only StaffRates, which every SelectStaff level reads for PrimaryRateId.
            if (!criteria.MinimalData)
            {
                query = query.Include(c => c.StaffCosts).Include(c => c.StaffRates)
                    .Include(s => s.SecurityLevel).Include(s => s.Salutation).Include(x => x.StaffOffices);
            }
            else
            {
                query = query.Include(c => c.StaffRates);
            }

            // Each optional criterion below adds its own Where clause, and all of them are
            // combined with AND. A null or whitespace string filter is skipped rather than matched
            // against empty values.
            if (criteria.Id != null)
            {
                query = query.Where(c => c.Id == criteria.Id);
            }

            if (!string.IsNullOrWhiteSpace(criteria.Name))
            {
                query = query.Where(c => c.Name == criteria.Name);
            }

            if (!string.IsNullOrWhiteSpace(criteria.FirstName))
            {
                query = query.Where(c => c.FirstName == criteria.FirstName);
            }

            if (!string.IsNullOrWhiteSpace(criteria.LastName))
            {
                query = query.Where(c => c.LastName == criteria.LastName);
            }

            if (!string.IsNullOrWhiteSpace(criteria.UserName))
            {
                query = query.Where(c => c.UserName == criteria.UserName);
            }

            if (!string.IsNullOrWhiteSpace(criteria.StaffId))
            {
                query = query.Where(s => s.StaffId == criteria.StaffId);
            }

            // OfficeId -1 means any office. Any other value keeps staff linked to that office
            // inside the same organisation.
            if (criteria.OfficeId.HasValue)
            {
                if (criteria.OfficeId.Value != -1)
                {
                    query = query.Where(s => s.StaffOffices.Any(x => x.OrganisationId == criteria.OrganisationId && x.OfficeId == criteria.OfficeId.Value));
                }
            }


            // Search and ActiveId are read through the FilterCriteria view of the criteria. A
            // blank search adds no filter.
            if (!string.IsNullOrWhiteSpace(((FilterCriteria)criteria).Search))
            {
                // Both sub-queries stay unexecuted and are folded into the main query as
                // sub-selects. officeIds holds the offices whose name contains the search text,
                // and reportsTo holds the staff whose full Name contains it.
                var officeIds = _db.Offices.Where(x => x.OrganisationId == criteria.OrganisationId && x.Name.Contains(((FilterCriteria)criteria).Search)).Select(x => x.Id);
                var reportsTo = _db.Contacts.Where(x => x.IsStaff== true && x.OrganisationId==criteria.OrganisationId && x.Name.Contains(((FilterCriteria)criteria).Search)).Select(s=>s.Id);
                // A staff member matches when any name, email or username field contains the text,
                // or their default office's name does. With IncludeDirectReports, a member whose
                // manager's name matches also counts. For example, a search for "Lee" then returns
                // "Ana Lee" and everyone who reports to her.
                query = query.Where(
                        x => x.FirstName.Contains(((FilterCriteria)criteria).Search) ||
                        x.LastName.Contains(((FilterCriteria)criteria).Search) ||
                        x.Email.Contains(((FilterCriteria)criteria).Search) ||
                        x.UserName.Contains(((FilterCriteria)criteria).Search) ||
                        x.Name.Contains(((FilterCriteria)criteria).Search) ||
                        ((criteria.IncludeDirectReports==true) && reportsTo.Contains((long)x.ReportsToId))||
                        x.StaffOffices.Any(s => s.OrganisationId == criteria.OrganisationId && officeIds.Contains(s.OfficeId) && s.IsDefault)
                );
            }

            // ActiveId null is treated as 1. So a null or 1 keeps only active staff, 0 keeps only
            // inactive staff, and any other value, such as 2, applies no activity filter.
            if (((FilterCriteria)criteria).ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (((FilterCriteria)criteria).ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            // Manager candidates are staff whose security level has a base access level of 5 or
            // more. Staff without a security level drop out through the join.
            if (criteria.CanBeAManager)
            {
                query = query.Where(x => x.SecurityLevel.BaseAccessLevel >= 5);
            }

            if (criteria.SecurityLevelId.HasValue)
            {
                query = query.Where(x => x.SecurityLevelId == criteria.SecurityLevelId);
            }
            // StaffTypeId 0 means all types. Otherwise a member needs a cost record of that type
            // whose End, in the integer form DateToInt gives, lies after the current time.
            if (criteria.StaffTypeId.HasValue)
            {
                if (criteria.StaffTypeId!=0)
                {
                    var now = DateTime.Now.DateToInt();
                    query = query.Where(x=> x.StaffCosts.Where(n=>n.End>now && n.StaffTypeId==criteria.StaffTypeId).Count()>0);
                }
                
            }
            // Only a null Email is excluded here; an empty string still passes.
            if (criteria.ExcludeNoEmails)
            {
                query = query.Where(o => o.Email != null);
            }
            // Both date filters are inclusive lower bounds and have no upper bound.
            if (criteria.CreatedDate.HasValue)
            {
                query = query.Where(x => x.CreatedDate >= criteria.CreatedDate.Value);
            }
            if (criteria.UpdatedDate.HasValue)
            {
                query = query.Where(x => x.UpdatedDate >= criteria.UpdatedDate.Value);
            }

            // Tag filtering runs the query at this point and continues in memory. From here on,
            // query is a LINQ to Objects sequence, so the custom-field filter and the ordering
            // below also run on the client.
            if (!string.IsNullOrEmpty(criteria.Tags))
            {
                // Each comma-separated term is trimmed and lower-cased, and a tag matches when its
                // trimmed, lower-cased text contains any term. So "sign" matches a tag reading
                // "Design", and staff need at least one matching staff tag.
                string[] tagCol = criteria.Tags.Split(',');
                var staffCol = query.ToList();
                var StaffIds = staffCol.Select((Contact a) => { return a.Id; }).ToArray();
                var tags = _db.Tags.Where(a => a.ParentTypeId == (long)WellKnownConstants.TagParentType.Staff && StaffIds.Contains(a.ParentId) 
                            && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim()))
                );
                // A member with several matching tags appears several times in StaffIds, but the
                // Contains test below still keeps each member once.
                StaffIds = tags.Select(a => a.ParentId).ToArray();
                query = staffCol.Where(a => StaffIds.Contains(a.Id)).AsQueryable();

            }

            // A CustomFieldFilterId of 0 or less means no custom-field filter. Otherwise the
            // current results are loaded, and only the ids whose value for that field passes the
            // type-specific test are kept.
            if (criteria.CustomFieldCriteria.CustomFieldFilterId > 0)
            {
                var staffCol = query.ToList();
                var StaffIds = staffCol.Select((Contact a) => { return a.Id; }).ToArray();
                // A data type not listed below leaves StaffIds unchanged, so the filter then keeps
                // every member.
                switch (criteria.CustomFieldCriteria.CustomFieldDataTypeId)
                {
                    case (int)CustomFieldDataTypes.Text:         
                        // Text matching is a case-insensitive substring test on the stored value.
                        // For example, "ack" matches "Backend".
                        var resultsCFTX = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                                StaffIds.Contains(cfv.ParentId) &&
                                                cfv.Value.ToUpper().Contains(criteria.CustomFieldCriteria.CustomFieldTextValue.ToUpper()));
                        StaffIds =  resultsCFTX.Select(cfv => cfv.ParentId).ToArray();
                        break;
                    case (int)CustomFieldDataTypes.Number:
                    case (int)CustomFieldDataTypes.Currency:
                        // Number and currency fields match only on exact equality of NumericValue.
                        var resultsCFNR = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId && 
                                                StaffIds.Contains(cfv.ParentId) && 
                                                cfv.NumericValue == criteria.CustomFieldCriteria.CustomFieldNumberValue);
                        StaffIds = resultsCFNR.Select(cfv => cfv.ParentId).ToArray();
                        break;
                    case (int)CustomFieldDataTypes.Date:
                        // The stored date is cut to midnight before comparing, so it matches only
                        // when the criteria date equals that day at midnight.
                        var resultsCFDT = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId && 
                                                StaffIds.Contains(cfv.ParentId) &&
                                                DateTime.Compare(DbFunctions.TruncateTime(cfv.DateValue).Value, criteria.CustomFieldCriteria.CustomFieldDateValue) == 0);
                        StaffIds = resultsCFDT.Select(cfv => cfv.ParentId).ToArray();
                        break;
                    case (int)CustomFieldDataTypes.Select:
                        var resultsSL = _db.CustomFieldValueSelections.Where(cfs => cfs.CustomFieldOptionId == criteria.CustomFieldCriteria.CustomFieldOptionId &&
                                                cfs.CustomFieldValue.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                                StaffIds.Contains(cfs.CustomFieldValue.ParentId));
                        StaffIds = resultsSL.Select(cfs => cfs.CustomFieldValue.ParentId).ToArray();
                        break;
                    case (int)CustomFieldDataTypes.MultiSelect:
                        // An empty selection list leaves StaffIds unchanged, so no filtering
                        // happens.
                        if (!string.IsNullOrEmpty(criteria.CustomFieldCriteria.CustomFieldMultiSelections))
                        {
                            // Each comma-separated entry must be a whole number; any other entry
                            // makes long.Parse throw FormatException.
                            var customFieldSelectionIds = criteria.CustomFieldCriteria.CustomFieldMultiSelections.Split(',').ToList().Select(sel => long.Parse(sel)).ToList();
                            // The match must be exact: every stored option must be in the
                            // requested set, and the counts must be equal. For example, "3,5"
                            // matches a value with options {3,5}, but not {3} or {3,5,7}.
                            var result = _db.CustomFieldValues.Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                                    StaffIds.Contains(cfv.ParentId) &&
                                                    cfv.CustomFieldValueSelections.All(cfs => customFieldSelectionIds.Contains(cfs.CustomFieldOptionId)) &&
                                                    cfv.CustomFieldValueSelections.Count() == customFieldSelectionIds.Count());//exact matches
                            StaffIds = result.Select(cfv => cfv.ParentId).ToArray();
                        }
                        break;
                }
                // The result is rebuilt from the already loaded contacts, so the next steps work
                // on in-memory data.
                query = staffCol.Where(a => StaffIds.Contains(a.Id)).AsQueryable();
            }

            // order criteria
            if (!string.IsNullOrEmpty(criteria.OrderByField))
            {
                // Staff type names are not on Contact, so the rows are loaded and StaffTypeName is
                // filled in from all staff types. A member with no type looks up id 0 and gets a
                // null name. The method returns at once with the sorted list.
                if (criteria.OrderByField == "StaffTypeName")
                {
                    var orderdStaffTypes = _parentUnitOfWork.StaffTypes.All().OrderBy(s => s.Name).ToList();
                    var staffData = query.ToList();
                    // Assigning StaffTypeName changes the loaded Contact objects, which may be
                    // tracked by the context.
                    staffData.ForEach(s => s.StaffTypeName = orderdStaffTypes.Where(t => t.Id == s.StaffTypeId.GetValueOrDefault(0)).Select(t => t.Name).FirstOrDefault());
                    
                    if (criteria.OrderByFieldAscending)
                    {
                        return staffData.OrderBy(s => s.StaffTypeName).AsQueryable();
                    }
                    else
                    {
                        return staffData.OrderByDescending(s => s.StaffTypeName).AsQueryable();
                    }
                }
                else if (criteria.OrderByField == "AddressHome.Singleline")
                {
                    // Address single-line text is a computed property, so these branches load the
                    // rows and sort in memory, then return immediately.
                    var staffData = query.ToList();
                    if (criteria.OrderByFieldAscending)
                    {
                        return staffData.OrderBy(s => s.AddressHome.Singleline).AsQueryable();
                    }
                    else
                    {
                        return staffData.OrderByDescending(s => s.AddressHome.Singleline).AsQueryable();
                    }
                }
                else if (criteria.OrderByField == "AddressWork.Singleline")
                {
                    var staffData = query.ToList();
                    if (criteria.OrderByFieldAscending)
                    {
                        return staffData.OrderBy(s => s.AddressWork.Singleline).AsQueryable();
                    }
                    else
                    {
                        return staffData.OrderByDescending(s => s.AddressWork.Singleline).AsQueryable();
                    }
                }
                else if (criteria.OrderByField == "AddressPostal.Singleline")
                {
                    var staffData = query.ToList();
                    if (criteria.OrderByFieldAscending)
                    {
                        return staffData.OrderBy(s => s.AddressPostal.Singleline).AsQueryable();
                    }
                    else
                    {
                        return staffData.OrderByDescending(s => s.AddressPostal.Singleline).AsQueryable();
                    }
                }
                else if (criteria.OrderByField == "AddressOther.Singleline")
                {
                    var staffData = query.ToList();
                    if (criteria.OrderByFieldAscending)
                    {
                        return staffData.OrderBy(s => s.AddressOther.Singleline).AsQueryable();
                    }
                    else
                    {
                        return staffData.OrderByDescending(s => s.AddressOther.Singleline).AsQueryable();
                    }
                }
                else if (criteria.OrderByField =="PrimaryRateName" )
                {
                    // Sorts by the name of the member's default rate; staff with no default rate
                    // sort on a null name. Direction applies only to that key.
                    if (criteria.OrderByFieldAscending)
                    {
                        query = query.OrderBy(s => s.StaffRates.Where(eachStaffRate=> eachStaffRate.IsDefault==true).Select(eachStaffRate => eachStaffRate.Rate.Name).FirstOrDefault());
                    }
                    else
                    {
                        query = query.OrderByDescending(s => s.StaffRates.Where(eachStaffRate => eachStaffRate.IsDefault == true).Select(eachStaffRate => eachStaffRate.Rate.Name).FirstOrDefault());
                    }

                }
                else if(criteria.OrderByField == "PrimaryRateThenFirstName")
                {
                    // With a search, members are grouped by ReportsToId, and inside each group the
                    // member who reports to themselves comes first. Only the DefaultRate key
                    // follows OrderByFieldAscending; rate name and first name always sort
                    // ascending.
                    if(!string.IsNullOrEmpty(criteria.Search))
                    {
                        var orderedQuery = query.OrderBy(s => s.ReportsToId).ThenBy(s => s.ReportsToId == s.Id ? 0: 1);
                        if (criteria.OrderByFieldAscending)
                        { 
                            orderedQuery = orderedQuery.ThenBy(s => s.DefaultRate);
                        }
                        else
                        { 
                           orderedQuery = orderedQuery.ThenByDescending(s => s.DefaultRate);
                        }

                        orderedQuery = orderedQuery
                           .ThenBy(s => s.StaffRates.Where(eachStaffRate => eachStaffRate.IsDefault == true).Select(eachStaffRate => eachStaffRate.Rate.Name).FirstOrDefault())
                           .ThenBy(s => s.FirstName);

                        query = orderedQuery;
                    }
                    else 
                    {
                        // Without a search there is no grouping; DefaultRate sets the direction,
                        // and ties are broken by default rate name and then by first name, both
                        // ascending.
                        if (criteria.OrderByFieldAscending)
                        {
                            query = query.OrderBy(s => s.DefaultRate)
                           .ThenBy(s => s.StaffRates.Where(eachStaffRate => eachStaffRate.IsDefault == true).Select(eachStaffRate => eachStaffRate.Rate.Name).FirstOrDefault())
                           .ThenBy(s => s.FirstName);
                        }
                        else
                        {
                            query = query.OrderByDescending(s => s.DefaultRate)
                                       .ThenBy(s => s.StaffRates.Where(eachStaffRate => eachStaffRate.IsDefault == true).Select(eachStaffRate => eachStaffRate.Rate.Name).FirstOrDefault())
                                       .ThenBy(s => s.FirstName);
                        }
                    }

                }
                else
                {
                    // Any other field name goes to the OrderByField extension, which gets the name
                    // and direction as given.
                    query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                }
            }
            else
            {
                // With no sort field, staff come back in Name order.
                query = query.OrderBy(c => c.Name);
            }

            return query;
        }

        /// <summary>
        /// Selects the staff from their tuple.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="detail">The detail.</param>
        /// <returns></returns>
        private IQueryable<Staff> SelectStaff(IQueryable<Contact> query, int detail = StaffRepository.DETAIL_MED)
        {
            // detail picks one of the three projections. The default is DETAIL_MED.
            IQueryable<Staff> staff = null;

            if (detail == StaffRepository.DETAIL_MAX)
            {
                // This projection is translated to SQL, so related values such as owner, security
                // level and salutation are read in the same query. PrimaryRateId is the RateId of
                // the first default staff rate, or 0 when there is none.
                staff = query.Select(c => new Staff()
                {
                    Id = c.Id,
                    OrganisationId = c.OrganisationId,

                    Name = c.Name,
                    FirstName = c.FirstName,
                    LastName = c.LastName,
                    Email = c.Email,
                    CardId = c.CardId,
                    IsActive = c.IsActive,

                    Mobile = c.Phones.Mobile,
                    Phone = c.Phones.Phone,
                    
                    UserName = c.UserName,
                    IsOwner = c.Email == c.Organisation.Subscription.OwnerEmail,

                    IsAdmin = c.SecurityLevel == null ? false : c.SecurityLevel.IsAdmin,
                    SalutationId = c.SalutationId,
                    FormalTitle = c.FormalTitle, // maps onto formal title of contact.
                    DateCreated = c.CreatedDate,
                    DateEmployment = c.DateEmployment,
                    DateTermination = c.DateTermination,
                    Phones = c.Phones,
                    Address = c.AddressHome,
                    SecurityLevelId = c.SecurityLevelId.GetValueOrDefault(),
                    SecurityLevelName = c.SecurityLevel != null ? c.SecurityLevel.Name : "",
                    BaseAccessLevel = c.SecurityLevel != null ? c.SecurityLevel.BaseAccessLevel : 0,
                    BusinessAddress = c.AddressWork,
                    UseBusinessAddress = c.UseAddress3,
                    ReportsToId = (long)(int)c.ReportsToId,
                    Salutation = c.Salutation.Name,
                    ContactTypeId = c.ContactTypeId,
                    PrimaryRateId = c.StaffRates.Where(a=>a.IsDefault==true).FirstOrDefault()==null?0:  c.StaffRates.Where(a => a.IsDefault == true).FirstOrDefault().RateId
                });
            }
            else if (detail == StaffRepository.DETAIL_MED)
            {
                // very slow use client side evaluation
                staff = query.ToList().Select(c => new Staff()
                {
                    Id = c.Id,
                    OrganisationId = c.OrganisationId,

                    Name = c.Name,
                    FirstName = c.FirstName,
                    LastName = c.LastName,
                    Email = c.Email,
                    CardId = c.CardId,
                    IsActive = c.IsActive,

                    Mobile = c.Phones.Mobile,
                    Phone = c.Phones.Phone,

                    UserName = c.UserName,
                    IsOwner = c.Email == c.Organisation.Subscription.OwnerEmail,

                    IsAdmin = c.SecurityLevel == null ? false : c.SecurityLevel.IsAdmin,
                    ContactTypeId = c.ContactTypeId,
                    FormalTitle = c.FormalTitle, // maps onto formal title of contact.
                    PrimaryRateId = c.StaffRates.Where(a => a.IsDefault == true).FirstOrDefault() == null ? 0 : c.StaffRates.Where(a => a.IsDefault == true).FirstOrDefault().RateId,
                    RateIds = c.StaffRates.ToList().Select(staffRate => staffRate.RateId).ToList(),
                }).ToList().AsQueryable();
            }
            else
            {
                // The minimal projection also runs in memory, but it leaves IsOwner, IsAdmin,
                // RateIds and the address, date and security fields at their defaults.
                staff = query.ToList().Select(c => new Staff()
                {
                    Id = c.Id,
                    OrganisationId = c.OrganisationId,

                    Name = c.Name,
                    FirstName = c.FirstName,
                    LastName = c.LastName,
                    Email = c.Email,
                    CardId = c.CardId,
                    IsActive = c.IsActive,

                    Mobile = c.Phones.Mobile,
                    Phone = c.Phones.Phone,

                    UserName = c.UserName,                    
                    ContactTypeId = c.ContactTypeId,
                    FormalTitle = c.FormalTitle, // maps onto formal title of contact.
                    PrimaryRateId = c.StaffRates.Where(a => a.IsDefault == true).FirstOrDefault() == null ? 0 : c.StaffRates.Where(a => a.IsDefault == true).FirstOrDefault().RateId,
                    

                }).ToList().AsQueryable();
            }

            // The MED and MIN results are already in-memory lists wrapped as queryables, so
            // further operators on them run on the client.
            return staff;
        }

        /// <summary>
        /// Maps the entity.
        /// </summary>
        /// <param name="edit">if set to <c>true</c> [edit].</param>
        /// <param name="staff">The staff.</param>
        /// <param name="entity">The entity.</param>
        private void MapEntity(bool edit, Staff staff, Contact entity)
        {
            // Only a new record takes the organisation and is made public; an edit never moves a
            // record to another organisation.
            if (!edit)
            {
                entity.OrganisationId = staff.OrganisationId;
                entity.IsPublic = true;
            }

            // When both names are blank, the email stands in as the first name, so Name below also
            // becomes the email.
            if (string.IsNullOrWhiteSpace(staff.FirstName) && string.IsNullOrWhiteSpace(staff.LastName))
            {
                staff.FirstName = staff.Email;
            }

            // A blank username is stored as the marker "||NOPROFILE", never as null or empty.
            entity.UserName = string.IsNullOrWhiteSpace(staff.UserName) ? "||NOPROFILE" : staff.UserName;
            entity.FirstName = staff.FirstName;
            entity.LastName = staff.LastName;
            // Name joins first and last name with one space, and the space is added only when a
            // last name exists. For example, "Ana" and "Lee" give "Ana Lee", and "Ana" with no
            // last name gives "Ana".
            entity.Name = staff.FirstName + (string.IsNullOrWhiteSpace(staff.LastName) ? string.Empty : " " + staff.LastName);

            entity.CardId = staff.CardId;
            entity.IsActive = staff.IsActive;
            entity.RateString = staff.RatesString;

            // set addresses.
            entity.ContactAddress.Where(a => a.ContactAddressTypeId == (long)ContactAddress.ContactAddressType.Home).FirstOrDefault().Address = staff.Address;
            // Both the Home and Work address rows must already exist on the entity, as CreateStaff
            // sets up; a missing row makes FirstOrDefault return null and the assignment throw.
            entity.ContactAddress.Where(a => a.ContactAddressTypeId == (long)ContactAddress.ContactAddressType.Work).FirstOrDefault().Address = staff.BusinessAddress;

            // personnel base
            entity.Phones = staff.Phones;
            entity.Email = staff.Email;

            entity.SalutationId = staff.SalutationId;
            entity.FormalTitle = staff.FormalTitle;

            entity.DateEmployment = staff.DateEmployment;
            entity.DateTermination = staff.DateTermination;

            entity.ReportsToId = (long?)staff.ReportsToId;

            // UseAddress3 has to be set before the last statement reads it.
            entity.UseAddress3 = staff.UseBusinessAddress;

            // this must be performed last.
            entity.ContactAddress.Where(a => a.ContactAddressTypeId == (long)ContactAddress.ContactAddressType.Work).FirstOrDefault().Address = entity.UseAddress3 ? staff.BusinessAddress : Address.CopyFrom(staff.Address);
        }


        /// <summary>
        /// Gets the current staff member based on logged in user criteria. Returns the first
        /// account that meets the criteria.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>The current staff's details or null.</returns>
        public Contact Current(long organisationId)
        {
            // The user name comes from the context's current user, so the result is the cached
            // lookup in ByUserName for that user.
            return ByUserName(organisationId, _db.CurrentUser.UserName);
        }

        /// <summary>
        /// Gets the by user name.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="userName">The user name.</param>
        /// <returns>A contact.</returns>
        public Contact ByUserName(long organisationId, string userName)
        {
            // The result is kept in the short-lived in-memory cache under a key made from the
            // organisation id and user name. Later calls with the same pair can therefore return
            // the same Contact without querying.
            return ApplicationDataCache.InMemoryGetOrAddShort<Contact>(
                String.Format("current_staff_organisation_{0}_{1}", organisationId, userName),
                () =>
                {
                    // Contacts in inactive organisations are excluded before anything is chosen,
                    // so such users resolve to null.
                    List<Contact> allContactsInOrganisation = _db.Contacts
                        .Where(c => c.Organisation.Id == organisationId && c.Organisation.IsActive && c.UserName == userName)
                        .Include(c => c.SecurityLevel).Include(c => c.Organisation.Subscription)
                        .Include(c => c.Organisation.Industry).Include(c => c.Organisation.Address)
                        .ToList();

                    // choose out of the people at this organisation with the same username.
                    {
                        // find the staff profile with the highest permissions.
                        Contact highest = allContactsInOrganisation.Where(c => c.IsStaff && c.IsActive && c.SecurityLevel != null).OrderByDescending(c => c.SecurityLevel.BaseAccessLevel).FirstOrDefault();
                        // When there is no active staff profile with a security level, the first
                        // active contact with this username is taken.
                        if (highest == null)
                        {
                            highest = allContactsInOrganisation.Where(c => c.IsActive).FirstOrDefault();
                        }
                        // This fallback is reached only when no active contact exists, so whatever
                        // it finds is inactive and is rejected just below.
                        if (highest == null)
                        {
                            highest = allContactsInOrganisation.FirstOrDefault();
                        }

                        // The method returns an active contact or nothing: an inactive match gives
                        // null.
                        if (highest == null || !highest.IsActive)
                        {
                            return null;
                        }
                        else
                        {
                            return highest; 
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Create a new staff instance. This methods sets default data a user will want.
        /// You MUST add a username and email to any instance created.
        /// </summary>
        /// <param name="organisationId">ID of the organisation.</param>
        /// <returns>A new staff instance.</returns>
        public Contact CreateStaff(long organisationId, Action<Contact> onCreated)
        {
            // get the organisation object
            Organisation organisation = _db.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();

            // create the object.
            Contact c = new Contact()
            {
                Organisation = organisation,

                ContactTypeId = (long)ContactTypeEnum.ContactEmployee,
                IsPublic = true, // default to being availble to everyone
                IsActive = true, // default to being active
                IsStaff = true,

                SecurityLevelId = 0,

                // add some default addresses. This also then allows us to use the Address.Set function to create labelled address lines.
                ContactAddress = new List<ContactAddress>()
                {
                    new ContactAddress() { ContactAddressTypeId = (long)ContactAddress.ContactAddressType.Home, Address = new Address()  { AddressTypeId = AddressType.Default } },
                    new ContactAddress() { ContactAddressTypeId = (long)ContactAddress.ContactAddressType.Other, Address = new Address() { AddressTypeId = AddressType.Default } },                    
                    new ContactAddress() { ContactAddressTypeId = (long)ContactAddress.ContactAddressType.Work, Address = new Address() { AddressTypeId = AddressType.Default } },
                    new ContactAddress() { ContactAddressTypeId = (long)ContactAddress.ContactAddressType.Postal, Address = new Address() { AddressTypeId = AddressType.Default } }
                }
            };

            //staff must be configured on creation.
            onCreated.Invoke(c);

            // Name is derived after the callback. Blank first and last names give the email, a
            // blank last name gives the first name alone, and otherwise the result is "First
            // Last".
            if (string.IsNullOrWhiteSpace(c.FirstName) && string.IsNullOrWhiteSpace(c.LastName))
            {
                c.Name = c.Email;
            }
            else if (string.IsNullOrWhiteSpace(c.LastName))
            {
                c.Name = c.FirstName;
            }
            else
            {
                c.Name = c.FirstName + " " + c.LastName;
            }

            c.Clean();

            // add to db so it can be saved.
            _db.Contacts.Add(c);

            // clear caches.
            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", c.OrganisationId));

            return c;
        }

        /// <summary>
        /// Gets the staff by organisation identifier with calendars.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <returns>A list of staff.</returns>
        public IList<Contact> GetStaffByOrganisationIdWithCalendars(long organisationId)
        {
            // Loads inactive staff as well, together with costs, rates, security level, salutation
            // and calendars.
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true)
                .Include(c => c.StaffCosts).Include(c => c.StaffRates).Include(s => s.SecurityLevel).Include(s => s.Salutation).Include(s => s.ContactCalendars).ToList();
        }

        /// <summary>
        /// Gets the staff by organisation identifier.  Should only be used for export, can be edited too
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <returns>A list of staff in an organisation.</returns>
        public IList<Contact> GetStaffByOrganisationId(long organisationId)
        {
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true)
                .Include(c => c.StaffCosts).Include(c => c.StaffRates).Include(s => s.SecurityLevel).Include(s => s.Salutation).ToList();
        }

        /// <summary>
        /// Loads only active staff, with no related entities.
        /// </summary>
        public IList<Contact> GetActiveStaffByOrganisationIdNoIncludes(long organisationId)
        {
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.IsActive == true).ToList();
        }

        /// <summary>
        /// Gets a staff instance without any related objects.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public Contact GetByIdFast(long organistaionId, long id)
        {
            // Returns null for an unknown id, an id from another organisation, or a contact that
            // is not staff.
            return _db.Contacts.Where(c => c.OrganisationId == organistaionId && c.Id == id && c.IsStaff == true).FirstOrDefault();
        }

        /// <summary>
        /// Unlike GetByIdFast, this loads costs, rates, security level and salutation; a missing id
        /// gives null.
        /// </summary>
        public Contact GetById(long organistaionId, long id)
        {
            // Clean is run on the loaded contact only when one was found.
            Contact p = _db.Contacts.Where(c => c.OrganisationId == organistaionId && c.Id == id && c.IsStaff == true)
                .Include(c => c.StaffCosts).Include(c => c.StaffRates)
                .Include(s => s.SecurityLevel).Include(s => s.Salutation)
                .FirstOrDefault();

            if (p != null)
            {
                p.Clean();
            }

            return p;
        }

        public Contact GetByEmail(long organistaionId, string email)
        {
            // Matches any of the four email columns exactly, and the first match found wins when
            // several staff share an address.
            var contact = _db.Contacts.Where(c => c.OrganisationId == organistaionId && c.IsStaff == true &&
                // email checks
                (c.Email == email || c.Email2 == email || c.Email3 == email || c.Email4 == email)
            ).FirstOrDefault();
            if (contact == null)
            {
                return contact;

            }
            contact.Clean();
            return contact;

        }

        /// <summary>
        /// Gets a staff by its id from the cache.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>A staff member.</returns>
        public Contact GetByIdCached(long organisationId, long id)
        {
            // Reads from the per-instance cache rather than the database, so recent changes in the
            // database may not show. Clean runs on the cached object itself.
            Contact contact = Cache(organisationId).Where(c => c.Id == id && c.IsStaff == true).FirstOrDefault();
            if (contact != null)
            {
                contact.Clean();
            }
            return contact;
        }


        /// <summary>
        /// Gets a paged list of staff.
        /// </summary>
        /// <param name="StaffCriteria">The criteria.</param>
        /// <returns>A PagingList.</returns>
        public IPagingList<Contact> GetPaged(StaffCriteria criteria)
        {
            // Paging, and anything else the criteria carry for ToPagingList, is applied after
            // buildQuery's filters and ordering.
            return buildQuery(criteria).ToPagingList(criteria, true);
        }

        /// <summary>
        /// A member recorded as reporting to themselves is not counted among their own reports.
        /// </summary>
        public int CountDirectReportsByStaffId(long organisationId, long id)
        {
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.ReportsToId == id && c.Id != id).Count();
        }
        /// <summary>
        /// Counts non-staff contacts whose account manager is this staff member.
        /// </summary>
        public int CountAccountsManagedByStaffId (long organisationId, long id)
        {
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == false && c.AccountManagerId == id).Count();
        }
        public IList<Contact> All(long organisationId)
        {
            // Default criteria mean ActiveId is null, so this returns active staff only, in Name
            // order. PageSize 0 is passed through to ToPagingList.
            var staffCriteria = new StaffCriteria { OrganisationId = organisationId, PageSize = 0 };
            return buildQuery(staffCriteria).ToPagingList(staffCriteria, true).Items.ToList();
        }

        

        public IList<Contact> GetResourcesForTask(long organisationId, long rateId)
        {

            // Returns every staff member, active or not, who has any staff rate for the given
            // rate.
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.StaffRates.Any(a => a.RateId == rateId))
                .Include(c => c.StaffRates).ToList();       
 
        }

        public IList<Contact> GetAllWithCalendars(long organisationId)
        {
            // Only active staff are returned, each with calendars loaded.
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.IsActive == true).Include(c => c.ContactCalendars).ToList();
        }

        public Contact GetByIdWithCalendar(long organisationId, long id)
        {
            // Unlike the other id lookups, this one has no IsStaff filter, so any contact with a
            // matching id is returned.
            return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.Id == id).Include(c => c.ContactCalendars).FirstOrDefault();
        }

        /// <summary>
        /// Gets all the staff based on a criteria result.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>
        /// A list of staff instances.
        /// </returns>
        public IList<Staff> GetAll(StaffCriteria criteria)
        {
            // build the query
            IQueryable<Contact> query = this.buildQuery(criteria);

            // MinimalData also switches the projection to the smallest detail level, to match the
            // lighter includes in buildQuery.
            int detail = DETAIL_MED;
            if (criteria.MinimalData == true)
            {
                detail = DETAIL_MIN;
            }

            // Do not use pagination - this is really a method that
            // we can send to views and grab ALL Staff.
            return SelectStaff(query, detail).ToList();
        }
        /// <summary>
        /// Searches across all organisations and excludes those of the given subscription. The
        /// update window includes updateToDate but not updateFromDate.
        /// </summary>
        public IList<Contact> GetStaffByUpdateDate(long subscriptionId, DateTime updateFromDate, DateTime updateToDate)
        {
                return _db.Contacts.Where(contact => contact.IsStaff == true &&
                                          contact.UpdatedDate > updateFromDate && contact.UpdatedDate <= updateToDate &&
                                          contact.Organisation.SubscriptionId != subscriptionId).ToList();
        }

        /// <summary>
        /// Always uses the medium projection, whatever MinimalData says; MinimalData still trims
        /// the includes in buildQuery.
        /// </summary>
        public IList<Staff> GetStaffForBudget(StaffCriteria criteria)
        {
            // build the query
            IQueryable<Contact> query = this.buildQuery(criteria);

            return SelectStaff(query).ToList();
        }

        /// <summary>
        /// Default criteria return active staff in Name order; total, when given, keeps only the
        /// first that many.
        /// </summary>
        public IList<Staff> GetRecentStaff(long organisationId, int? total)
        {
            IQueryable<Contact> query = this.buildQuery(new StaffCriteria()
            {
                OrganisationId = organisationId
            });

            var staff = this.SelectStaff(query);

            if (total != null)
            {
                // With the medium projection the list is already loaded, so Take trims it in
                // memory.
                return this.SelectStaff(query).Take(total.Value).ToList();
            }
            else
            {
                return this.SelectStaff(query).ToList();
            }
        }

        /// <summary>
        /// Gets the staff name by their id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The name of the staff member.</returns>
        public Staff GetStaffById(long organistaionId, long id)
        {
            // Only the name and email fields are filled. Any contact with the id matches, staff or
            // not, and null is returned when none is found.
            return _db.Contacts.Where(x => x.OrganisationId == organistaionId && x.Id == id)
                    .Select(x => new Staff()
                    {
                        FirstName = x.FirstName,
                        LastName = x.LastName,
                        Email = x.Email
                    })
                    .FirstOrDefault();
        }

        /// <summary>
        /// Deletes the specified staff instance.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="id">The staffid.</param>
        public void Delete(long organisationId, long id)
        {
            // The entity is looked up within the organisation before its address rows and then the
            // contact itself are removed.
            Contact entity = _db.Contacts.Where(x => x.OrganisationId == organisationId && x.Id == id).FirstOrDefault();

            // Removal of address rows sits in a try with an empty catch, so any exception there is
            // discarded and execution continues with removing the contact.
            try
            {
                // delete each address for the user.
                foreach (var ca in entity.ContactAddress.ToList())
                {
                    _db.Addresses.Remove(ca.Address);
                    _db.ContactAddresses.Remove(ca);
                }

            }
            catch { }

            _db.Contacts.Remove(entity);

            ApplicationDataCache.Clear(string.Format("timesheet_summary_{0}", organisationId));

            // Clear organization statistics
            _parentUnitOfWork.Organisations.ResetStatistics(organisationId);
        }

        public void DeleteStaffRate(StaffRate staffRate)
        {
            _db.StaffRates.Remove(staffRate);
        }

        public void DeleteStaffOvertime(StaffOvertime staffOvertime)
        {
            _db.StaffOvertimes.Remove(staffOvertime);
        }

        public void DeleteStaffOffice(StaffOffice staffOffice)
        {
            _db.StaffOffices.Remove(staffOffice);
        }

        public void DeleteCalendar(ContactCalendar calendar)
        {
            _db.ContactCalendars.Remove(calendar);
            // The calendar's organisation picks the timesheet summary cache entry to clear.
            ApplicationDataCache.Clear(String.Format("timesheet_summary_{0}", calendar.OrganisationId));
        }

        /// <summary>
        /// Determines whether the specified email is duplicated.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="email">The email.</param>
        /// <returns>
        ///   <c>true</c> if the specified organisation id has duplicated staff; otherwise, <c>false</c>.
        /// </returns>
        public bool HasDuplicatedStaff(long organisationId, string email)
        {
            // Any employee, contractor or volunteer with the same email counts, active or not,
            // including the record being edited, because no id is excluded.
            return _db.Contacts.Any(x => x.OrganisationId == organisationId && x.Email == email && (x.ContactTypeId == (long)ContactTypeEnum.ContactEmployee || x.ContactTypeId == (long)ContactTypeEnum.ContactContractor || x.ContactTypeId == (long)ContactTypeEnum.ContactVolunteer));
        }

        /// <summary>
        /// Edits the specified staff object.
        /// </summary>
        /// <param name="Staff">The staff model object.</param>
        public void Edit(Staff staff)
        {
            // The record must belong to the staff model's organisation; otherwise it is reported
            // as not found.
            Contact entity = _db.Contacts.Where(c => c.OrganisationId == staff.OrganisationId && c.Id == staff.Id).FirstOrDefault();

            if (entity == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // Editing keeps the existing organisation and IsPublic value, and copies every other
            // mapped field from the model, including null ones.
            this.MapEntity(true, staff, entity);

            //update  Service Users cache.
            ApplicationDataCache.ClearStartsWith("org_user_service_list_");

            // Clear organization statistics
            _parentUnitOfWork.Organisations.ResetStatistics(entity.OrganisationId);
        }

        /// <summary>
        /// Gets a dictionary of staff email addresses. 
        /// <para>Key is the staff id, value is the email address.</para>
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns></returns>
        public IList<ListItem> GetStaffEmailItems(long organisationId)
        {
            // Lists employees, contractors and volunteers, active or not, with the id cast to int
            // as the Value and the email as the Text.
            return _db.Contacts
                 .Where(x => x.OrganisationId == organisationId && (x.ContactTypeId == (long)ContactTypeEnum.ContactEmployee || x.ContactTypeId == (long)ContactTypeEnum.ContactContractor || x.ContactTypeId == (long)ContactTypeEnum.ContactVolunteer))
                 .Select(x => new ListItem { Value = (int)x.Id, Text = x.Email })
                 .ToList(); // Key = staff.Id, Value = staff.Email, etc...
        }

        /// <summary>
        /// Gets the organisation staff items.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>A list of ListItem</returns>
        public IList<ListItem> GetOrganisationStaffItems(long organisationId)
        {
            // The database query returns only id, name and security level name; the display text
            // is built in memory as "Name (Level)". For example, "Ana Lee (Admin)".
            return _db.Contacts
                .Where(x => x.OrganisationId == organisationId && (x.ContactTypeId == (long)ContactTypeEnum.ContactEmployee || x.ContactTypeId == (long)ContactTypeEnum.ContactContractor || x.ContactTypeId == (long)ContactTypeEnum.ContactVolunteer))
                .Select(s => new { Id = s.Id, Name = s.Name, Level = s.SecurityLevel.Name })
                .ToList()
                .Select(s => new ListItem { Value = (int)s.Id, Text = s.Name + " (" + s.Level + ")" })
                .ToList();
        }

        /// <summary>
        /// Gets the active organisation staff items.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>A list of ListItem</returns>
        public IList<ListItem> GetActiveOrganisationStaffItems(long organisationId)
        {
            // Same as GetOrganisationStaffItems, but only active contacts are listed.
            return _db.Contacts
                .Where(x => x.OrganisationId == organisationId && (x.ContactTypeId == (long)ContactTypeEnum.ContactEmployee || x.ContactTypeId == (long)ContactTypeEnum.ContactContractor || x.ContactTypeId == (long)ContactTypeEnum.ContactVolunteer)
                            && x.IsActive == true)
                .Select(s => new { Id = s.Id, Name = s.Name, Level = s.SecurityLevel.Name })
                .ToList()
                .Select(s => new ListItem { Value = (int)s.Id, Text = s.Name + " (" + s.Level + ")" })
                .ToList();
        }

        /// <summary>
        /// Gets the user staff level identifier.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>the id or 0 if not found</returns>
        public long GetUserLevelId(long organisationId)
        {
            // The first security level with base access level 1 in the organisation is used, and 0
            // means none was found.
            var level = _db.SecurityLevels.Where(x => x.OrganisationId == organisationId && x.BaseAccessLevel == 1).FirstOrDefault();
            if (level != null)
            {
                return level.Id;
            }
            return 0;
        }

        /// <summary>
        /// Finds the staff record.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="userName">The user name.</param>
        /// <returns></returns>
        public Contact FindByUserName(long organisationId, string userName)
        {
            // Unlike ByUserName, this lookup is not cached, does not filter on IsActive or
            // organisation status, and uses contact type instead of IsStaff.
            Contact person = _db.Contacts.Where(x => x.OrganisationId == organisationId &&
                    (
                        x.ContactTypeId == (long)ContactTypeEnum.ContactEmployee ||
                        x.ContactTypeId == (long)ContactTypeEnum.ContactContractor ||
                        x.ContactTypeId == (long)ContactTypeEnum.ContactVolunteer
                    )).Where(c => c.UserName == userName).FirstOrDefault(); // may be null.
            return person;

        }

        /// <summary>
        /// Gets the active total.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>the total staff marked as active in the system.</returns>
        public long GetActiveTotal(long organisationId)
        {
            return _db.Contacts.Where(x => x.OrganisationId == organisationId && x.IsStaff == true && x.IsActive == true).Count();
        }

        public bool IsUniqueStaffId (long organisationId, long id, string staffId)
        {
            // The staff id must not appear as another contact's CardId or StaffId in the
            // organisation. Passing the record's own id lets an edit keep its current value.
            return !_db.Contacts.Any(c => c.OrganisationId == organisationId && (c.CardId == staffId || c.StaffId == staffId) && c.Id != id );
        }

        public bool IsUniqueNameAndStaffId(long organisationId, long id, string name, string staffId)
        {
            // With no staff id, uniqueness means no other staff member has this name and also
            // lacks a staff id. With a staff id, the name and staff id pair must be unused.
            if (string.IsNullOrEmpty(staffId))
            {
                return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.Name == name && string.IsNullOrEmpty(c.StaffId) && c.Id != id).FirstOrDefault()==null;
            }
            else
            {
                return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.Name == name && c.StaffId == staffId && c.Id != id).FirstOrDefault()==null;
            }
        }

        public IList<StaffRate> GetAllStaffRatesForOrganisation(long organisationId)
        {
            // Rates are read without tracking, so changes to them are not saved by the context.
            return _db.StaffRates.AsNoTracking().Where(x => x.OrganisationId == organisationId).ToList();
        }
        public Contact GetByNameAndStaffId (long organisationId, string name, string staffId)
        {
            // When a staff id is given, it alone decides the match and the name is ignored;
            // otherwise the first staff member with that exact name is returned.
            if (!string.IsNullOrEmpty(staffId))
            {
                return _db.Contacts.Where(c=>c.OrganisationId==organisationId &&c.IsStaff==true &&c.StaffId==staffId).FirstOrDefault();
            }
            else
            {
                return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true && c.Name == name).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the staff member that is the subscription owner.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="subscriptionId">The subscription id.</param>
        /// <returns>the staff member, or a null staff if cannot identify.</returns>
        public Staff GetSubscriptionOwner(long organisationId, long subscriptionId)
        {
            // An empty Staff is returned instead of null when no owner is found.
            Staff subscriptionOwner = new Staff();

            // GetAll with default criteria sees only active staff. IsOwner comes from comparing
            // each email with the subscription owner's email, so an inactive owner is not found.
            var organisationStaffList = GetAll(new StaffCriteria() { OrganisationId = organisationId });
            var subscriptionOwners = organisationStaffList.Where(staff => staff.IsOwner);

            if (subscriptionOwners.Any())
            {
                subscriptionOwner = organisationStaffList.First(staff => staff.IsOwner);
            }    

            return subscriptionOwner;
        }

        /// <summary>
        /// Updates the statistics of a staff member.
        /// </summary>
        /// <param name="organisationId">The ID of the organisation.</param>
        /// <param name="staffId">The ID of the staff member.</param>
        public void UpdateStatistics(long organisationId, long staffId)
        {
            // now is the current user's local time, and it decides which financial control and
            // which cost period count as today.
            var now = _parentUnitOfWork.CurrentUser.UserNow;
            var organisation = _parentUnitOfWork.Organisations.GetConfigurationById(organisationId);

            // The changes are applied inside the Update callback on the contact repository; the
            // staff instance and its loaded collections come from there.
            _parentUnitOfWork.Contacts.Update(organisationId, staffId, staff =>
            {
                // The latest staff costs.
                var latestCost = staff.StaffCosts.OrderByDescending(s => s.Start).FirstOrDefault();
                // The latest cost is the one with the latest Start. When its StaffTypeId is 7,
                // SetCost is used instead of CostPerHour.
                if (latestCost != null)
                {
                    staff.CostPerHour = latestCost.StaffTypeId == 7 ? latestCost.SetCost : latestCost.CostPerHour;
                }

                // Staff default rate
                var latestRate = staff.StaffRates.Where(s => s.IsDefault == true).Select(s => s.Rate).FirstOrDefault();
                // The default rate's standard variation with the latest End sets DefaultRate. When
                // there is no default rate or no standard variation, the old value stays.
                if (latestRate != null)
                {
                    var CurrentRateVariation = latestRate.Variations.Where(v => v.IsStandard).OrderByDescending(v => v.End).FirstOrDefault();

                    if (CurrentRateVariation != null)
                    {
                        staff.DefaultRate = CurrentRateVariation.Value;
                    }
                }
                // Staff actual costs.
                var financialControl = _parentUnitOfWork.FinancialControls.GetByDate(organisationId, now.Date);
                // The financial control might have been deleted.
                if (financialControl != null)
                {
                    // A cost applies when today's integer date lies between its Start and End,
                    // both inclusive. When a financial control exists but no cost applies,
                    // ActualCost is set to 0.
                    var todayInt = now.Date.DateToInt();
                    var currentCost = staff.StaffCosts.Where(eachCost => todayInt >= eachCost.Start && todayInt <= eachCost.End).FirstOrDefault();
                    // this might not exist.
                    if (currentCost != null)
                    {
                        currentCost.Calculate(financialControl, 1.0m);
                        staff.ActualCost = currentCost.ActualCost;
                    }
                    else
                    {
                        staff.ActualCost = 0.0m;
                    }
                }

                // Staff hours per week.
                var latestCalendar = staff.ContactCalendars.OrderByDescending(c => c.Start).FirstOrDefault();
                // Hours per week come from the calendar with the latest Start; with no calendars
                // the old value stays.
                if (latestCalendar != null)
                {
                    staff.HoursPerWeek = latestCalendar.HoursPerWeek;
                }

                // Overtime rates count
                staff.OvertimeRatesCount = staff.StaffOvertimes.Count();

                // Active projects count
                staff.ActiveProjectCount = _parentUnitOfWork.ProjectContacts.CountByStaffId(organisationId, staffId);

                // Notes count
                staff.NotesCount = (int) _parentUnitOfWork.Notes.GetNotesCount(new NoteCriteria()
                {
                    OrganisationId = organisationId,
                    ContactId = staffId
                });

                // Documents count
                staff.DocumentsCount = (int)_parentUnitOfWork.Documents.GetStaffTotalDocuments(organisationId, staffId);

                // The timestamp is in UTC, while the dates used above are based on the user's
                // local time.
                staff.StatisticsUpdatedDate = DateTime.UtcNow;
            });
        }
    }
}
