/*
 * Copies employees, cost centres, disciplines and expense types from the legacy database into the
 * new model for one organisation. Each kind goes through migrateMissingRows with a legacy table
 * name and a callback that builds one new record, saves it and writes the new id into the key
 * translation it returns. Employees become staff contacts whose rates, overtimes and offices are
 * resolved through translations already stored for the "rates", "overtime" and "office" tables, so
 * those tables and the access levels must be migrated first. Manager links are deferred: each new
 * staff member first reports to itself, and a map of new id to legacy manager id is resolved once
 * all employees exist. Cost centres and disciplines finish with a pass that marks one active row
 * as default when none is.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Item = Bralario.Models.Admin.Legacy.Item;
using Office = Bralario.Models.Office;
using Contact = Bralario.Models.Contact;
using Salutation = Bralario.Models.Salutation;


namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Builds one staff contact per legacy employee, with cost periods, rates, a work calendar,
        /// overtimes and offices, then rewires ReportsToId to the new ids. It throws if access
        /// levels, the default office, an employee's costs, a matching security level or a rate
        /// translation are missing.
        /// </summary>
        private void migrateEmployees(AccountConnection connection, long organisationId)
        {
            // Go on and get the employees from the legacy database
            List<Bralario.Models.Legacy.Employee> employees = _legacyUnitOfWork.Employees();

            // Get list of salutations and access levels
            List<Salutation> salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
            // Loaded once up front and captured by the row callback, so per-row lookups stay in
            // memory instead of hitting the database for every employee.
            List<SecurityLevel> accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
            // An empty list means no security level could be matched for any employee, so the
            // migration stops before creating anything.
            if (accessLevels.Count == 0)
                throw new Exception("Access levels have not been imported into the database");

            // Get the list of translations that may be required
            List<KeyTranslation> overtimeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("overtime", organisationId).ToList();
            // Rate translations are required: a legacy rate with no entry here makes the row
            // callback throw.
            List<KeyTranslation> rateKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rates", organisationId).ToList();
            // Office and overtime translations are optional: legacy rows without an entry are
            // skipped rather than failing the employee.
            List<KeyTranslation> officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToList();

            // Discover the DEFAULT office
            Office defaultOffice = _unitOfWork.Offices.GetDefaultOffice(organisationId);
            // Fallback office for any employee whose legacy offices all lack a translation.
            if (defaultOffice == null)
                throw new Exception("Unable to locate default office");

            // The migration below cannot resolve the manager yet, so keep a dictionary to restore this after all records have been created
            Dictionary<long, long> reportsToMap = new Dictionary<long, long>();

            // And migrate any missing data between old and new
            migrateMissingRows<Bralario.Models.Legacy.Employee>(
                            employees,
                            connection,
                            "employees",
                    (item, key) =>
                    {
                        // The lambda fills in the new contact before Create returns it; the new Id
                        // is only read after the SaveChanges further down.
                        Contact staff = _unitOfWork.Contacts.Create(organisationId, (contact) =>
                        {
                            // Contact & Staff details
                            // Salutation
                            salutations.Where(s => s.Name == item.Salutation).IfFirstExistsThen(salutation =>
                            {
                                // Only an exact name match sets the salutation; otherwise the
                                // contact keeps whatever Create gave it.
                                contact.Salutation = salutation;
                                contact.SalutationId = salutation.Id;
                            });

                            contact.IsStaff = true;
                            // These values are fixed for every migrated employee and do not come
                            // from legacy data.
                            contact.TimezoneId = "AUS Eastern Standard Time";
                            contact.ContactTypeId = 10;
                            contact.FirstName = item.Firstname;
                            contact.LastName = item.Lastname;
                            contact.FormalTitle = item.Position;
                            // Trim drops the joining space when one part is missing, e.g.
                            // Firstname "Ann" with a null Lastname formats as "Ann " and is stored
                            // as "Ann".
                            contact.Name = String.Format("{0} {1}", item.Firstname, item.Lastname).Trim();
                            contact.DateEmployment = item.Start;
                            contact.DateTermination = item.End;
                            // A blank or whitespace-only card ID is stored as an empty string, not
                            // null.
                            contact.StaffId = String.IsNullOrWhiteSpace(item.CardID) ? "" : item.CardID;

                            // The work and private addresses both pass through prepareEmail before
                            // being stored.
                            contact.Email = prepareEmail(item.Email);
                            contact.Email2 = prepareEmail(item.PrivateEmail);

                            // Phones is created only if Create left it null; AddressHome below is
                            // written to directly without being created here.
                            if (contact.Phones == null)
                                contact.Phones = new Phones();
                            contact.Phones.Phone = item.Tel;
                            contact.Phones.Mobile = item.Mobile;
                            contact.Phones.Phone2 = item.Extension;
                            contact.Phones.Phone3 = item.Fax;
                            contact.Phones.Phone4 = item.PrivateTel;
                            contact.Phones.Phone5 = item.PrivateMobile;
                            contact.Phones.Phone6 = item.PrivateFax;

                            contact.AddressHome.Address1 = item.Address1;
                            contact.AddressHome.Address2 = item.Address2;
                            contact.AddressHome.Town = item.Town;
                            contact.AddressHome.State = item.State;
                            contact.AddressHome.ZipCode = item.PostCode;
                            // A legacy country only overwrites the address when it is non-empty,
                            // so any country already on the contact is kept otherwise.
                            if (!string.IsNullOrEmpty(item.Country))
                                contact.AddressHome.Country = item.Country;

                            // Security level
                            SecurityLevel level = accessLevels.FindByBaseOrNoAccess(item.AccessLevel);
                            // A null result means no usable level was found for this legacy value,
                            // and the whole migration stops.
                            if (level == null)
                                throw new Exception(String.Format("Cannot find security level {0}", item.AccessLevel));
                            contact.SecurityLevelId = level.Id;
                            // The navigation property is loaded by id so SecurityLevel and
                            // SecurityLevelId agree.
                            contact.SecurityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, contact.SecurityLevelId.GetValueOrDefault(0));

                            // Employee Status
                            if (item.End.HasValue)
                            {
                                // An end date marks the employee as terminated. They get the
                                // organisation's default inactive status, and IsActive copies that
                                // status's ContactIsActive flag.
                                contact.ContactStatus = _unitOfWork.ContactStatus.GetDefaultInActive(organisationId);
                                if (contact.ContactStatus == null)
                                    throw new Exception("Cannot find default inactive contact status to use for an staff");
                                contact.ContactStatusId = contact.ContactStatus.Id;
                                contact.IsActive = contact.ContactStatus.ContactIsActive;
                            }
                            else
                            {
                                // Current employees get the default status; IsActive is not set in
                                // this branch.
                                contact.ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId);
                                contact.ContactStatusId = contact.ContactStatus.Id;
                            }

                            // Current Staff Costs
                            contact.StaffCosts = new List<StaffCost>();
                            // Read once per employee and shared by every cost period (Init and
                            // Calculate) and by the calendar fallback below.
                            FinancialControl currentFinancialControls = _unitOfWork.FinancialControls.Current(organisationId);
                            // Every employee must have at least one cost record, because the
                            // periods below are built from them.
                            if (item.Costs.Count == 0)
                                throw new Exception(String.Format("Cannot find employee costs {0}", item.Id));

                            // Sorting by FromDate lets each period end where the next begins.
                            List<EmployeeCost> costs = item.Costs.OrderBy(cost => cost.FromDate).ToList();
                            costs.ForEach(cost =>
                            {
                                // Position in the sorted list decides the period bounds. The first
                                // period always starts at the 19010101 sentinel whatever its
                                // FromDate, and a missing FromDate falls back to today.
                                int index = costs.IndexOf(cost);

                                var currentCost = new StaffCost()
                                {
                                    OrganisationId = organisationId
                                };
                                currentCost.Init(currentFinancialControls);

                                currentCost.Start = index == 0 ? 19010101 : cost.FromDate.GetValueOrDefault(DateTime.Now).DateToInt();


                                // The last period is open-ended. Any other period ends the day
                                // before the next one starts, e.g. costs dated 1 Mar and 1 Jul
                                // give 19010101 to 30 Jun, then 1 Jul to 99999999.
                                if (index == costs.Count - 1 || costs.Count == 1)
                                    currentCost.End = 99999999;
                                else
                                    currentCost.End = costs[index + 1].FromDate.GetValueOrDefault(DateTime.Now).AddDays(-1).DateToInt();

                                // Legacy pay type and calculation method are mapped through the
                                // conversion helpers; the rest of the figures are copied as they
                                // are.
                                currentCost.StaffTypeId = convertStaffType(cost.PayTypeId);
                                currentCost.CalculateBy = (int)convertStaffCalculateBy(cost.CalculateBy);
                                currentCost.AnnualPackage = cost.Package;
                                currentCost.AnnualBase = cost.Salary;
                                currentCost.CostPerHour = cost.Rate;
                                currentCost.AnnualExtras = cost.SalaryPlus;
                                currentCost.SuperRate = cost.Super;
                                currentCost.SuperTotal = cost.SuperValue;
                                currentCost.AnnualHours = cost.Hours;
                                currentCost.Availability = cost.AVFact;
                                currentCost.Utilisation = cost.UTFact;
                                currentCost.Cost = cost.Cost;
                                // The legacy cost seeds both Cost and SetCost before Calculate
                                // runs.
                                currentCost.SetCost = cost.Cost;
                                currentCost.OverheadAdjustment = cost.OHAdj;

                                // Calculate runs after all inputs are set; the audit fields follow
                                // it and are copied from the legacy row.
                                currentCost.Calculate(currentFinancialControls);

                                currentCost.CreatedDate = cost.CreatedUTC;
                                currentCost.CreatedBy = cost.CreatedBy;
                                currentCost.UpdatedDate = cost.UpdatedUTC;
                                currentCost.UpdatedBy = cost.UpdatedBy;

                                // If external generate a cost that multiplies the set cost by the overhead rate instead
                                if (currentCost.StaffTypeId == 7)
                                {
                                    // For staff type 7, Cost keeps the plain set cost and SetCost
                                    // is scaled by the overhead rate, e.g. SetCost 50 with
                                    // OverheadRate 1.5 leaves Cost 50 and SetCost 75.
                                    currentCost.Cost = currentCost.SetCost;
                                    currentCost.SetCost = currentCost.SetCost * currentCost.OverheadRate;
                                }

                                contact.StaffCosts.Add(currentCost);
                            });

                            contact.StaffRates = new List<StaffRate>();
                            item.Rates.ForEach(r =>
                            {
                                // Every legacy rate must already have been migrated; a missing
                                // translation aborts the employee and the run.
                                KeyTranslation rateKey = rateKeys.Where(b => b.LegacyId == r.Id).FirstOrDefault();
                                if (rateKey == null)
                                    throw new Exception(string.Format("Failed to find rate {0} that should have been imported", r.Id));

                                // A second legacy rate mapping to the same new rate is ignored, so
                                // the first one wins. IsDefault is true only for the legacy
                                // primary rate.
                                if (contact.StaffRates.Where(sr => sr.RateId == rateKey.KeylongValue).FirstOrDefault() == null)
                                    contact.StaffRates.Add(new StaffRate()
                                    {
                                        OrganisationId = organisationId,
                                        IsDefault = r.Id == item.PrimaryRateId,
                                        RateId = rateKey.KeylongValue
                                    });
                            });

                            // If bypass due to legacy inspector value then always add Inspections rate
                            if (item.Inspections)
                                _unitOfWork.Rates.All(organisationId).Where(r => r.TypeId == 2).ToList().ForEach(r =>
                                {
                                    // Employees flagged for inspections get every rate of type 2
                                    // as a non-default rate unless they already hold it.
                                    if (contact.StaffRates.Where(s => s.RateId == r.Id).FirstOrDefault() == null)
                                        contact.StaffRates.Add(new StaffRate()
                                        {
                                            OrganisationId = organisationId,
                                            IsDefault = false,
                                            RateId = r.Id
                                        });
                                });

                            // Convert the calendar
                            contact.ContactCalendars = new List<ContactCalendar>();
                            // Default working day used when neither a legacy calendar nor
                            // financial controls supply hours.
                            decimal hoursPerDay = 8;
                            // With no legacy calendar, Monday to Friday each get HoursPerWeek / 5
                            // (e.g. 38 gives 7.6) and the weekend stays at zero. The temporary
                            // calendar only carries these values into the saved one.
                            if (item.Calendars.Count == 0)
                            {
                                if (currentFinancialControls != null && currentFinancialControls.HoursPerWeek > 0)
                                    hoursPerDay = currentFinancialControls.HoursPerWeek / 5;
                                ContactCalendar legacyCalendar = new ContactCalendar() { Monday = hoursPerDay, Tuesday = hoursPerDay, Wednesday = hoursPerDay, Thursday = hoursPerDay, Friday = hoursPerDay };

                                contact.ContactCalendars.Add(new ContactCalendar()
                                {
                                    OrganisationId = organisationId,
                                    Start = 19010101,
                                    End = 99999999,
                                    Monday = legacyCalendar.Monday,
                                    Tuesday = legacyCalendar.Tuesday,
                                    Wednesday = legacyCalendar.Wednesday,
                                    Thursday = legacyCalendar.Thursday,
                                    Friday = legacyCalendar.Friday,
                                    Saturday = legacyCalendar.Saturday,
                                    Sunday = legacyCalendar.Sunday
                                });
                            }
                            else
                            {
                                // Only the last legacy calendar is used. It becomes a single
                                // open-ended calendar where each flagged weekday gets its Hours
                                // and unflagged days get 0.
                                EmployeeCalendar legacyCalendar = item.Calendars.Last();
                                hoursPerDay = legacyCalendar.Hours;

                                ContactCalendar cal = new ContactCalendar()
                                {
                                    OrganisationId = organisationId,
                                    Start = 19010101,
                                    End = 99999999,
                                    Monday = legacyCalendar.Mon ? hoursPerDay : 0,
                                    Tuesday = legacyCalendar.Tue ? hoursPerDay : 0,
                                    Wednesday = legacyCalendar.Wed ? hoursPerDay : 0,
                                    Thursday = legacyCalendar.Thu ? hoursPerDay : 0,
                                    Friday = legacyCalendar.Fri ? hoursPerDay : 0,
                                    Saturday = legacyCalendar.Sat ? hoursPerDay : 0,
                                    Sunday = legacyCalendar.Sun ? hoursPerDay : 0,
                                    CreatedDate = legacyCalendar.CreatedUTC,
                                    CreatedBy = legacyCalendar.CreatedBy,
                                    UpdatedDate = legacyCalendar.UpdatedUTC,
                                    UpdatedBy = String.IsNullOrEmpty(legacyCalendar.UpdatedBy) ? legacyCalendar.CreatedBy : legacyCalendar.UpdatedBy
                                };

                                contact.ContactCalendars.Add(cal);
                            }

                            // Convert the overtimes
                            item.Overtimes.ForEach(o =>
                            {
                                // The list is created lazily, so an employee with no legacy
                                // overtimes keeps a null StaffOvertimes.
                                if (contact.StaffOvertimes == null)
                                    contact.StaffOvertimes = new List<StaffOvertime>();

                                // Overtimes without a translation are skipped. The first one
                                // actually added becomes the default, because the list is still
                                // empty at that point.
                                KeyTranslation k = overtimeKeys.Where(b => b.LegacyId == o.Id).FirstOrDefault();
                                if (k != null)
                                    contact.StaffOvertimes.Add(new StaffOvertime()
                                    {
                                        OrganisationId = organisationId,
                                        IsDefault = contact.StaffOvertimes.Count == 0,
                                        OvertimeId = k.KeylongValue,
                                        Selected = true
                                    });
                            });

                            // Convert to staff_offices
                            contact.StaffOffices = new List<StaffOffice>();
                            // Legacy offices without a translation are dropped. If none remain,
                            // the default office is added as the default, and if no kept office is
                            // primary, the first one is made default.
                            item.Offices.ForEach(office =>
                            {
                                // What is the translation key for legacy office ID
                                KeyTranslation officeKey = officeKeys.Where(k => k.LegacyId == office.OfficeId).FirstOrDefault();
                                if (officeKey != null)
                                {
                                    contact.StaffOffices.Add(new StaffOffice()
                                    {
                                        OrganisationId = organisationId,
                                        OfficeId = officeKey.KeylongValue,
                                        IsDefault = office.IsPrimary
                                    });
                                }
                            });

                            // Are there any offices?
                            if (contact.StaffOffices.Count == 0)
                                contact.StaffOffices.Add(new StaffOffice()
                                {
                                    OrganisationId = organisationId,
                                    OfficeId = defaultOffice.Id,
                                    IsDefault = true
                                });

                            // Is there one office set as default
                            if (!contact.StaffOffices.Any(o => o.IsDefault))
                                contact.StaffOffices.FirstOrDefault().IsDefault = true;
                        });

                        // The legacy audit fields are set on the saved entity after Create, with
                        // SuppressTimestampUpdate switched on for the saves that follow and reset
                        // to false afterwards.
                        staff.CreatedDate = item.CreatedUTC;
                        staff.CreatedBy = item.CreatedBy;
                        staff.UpdatedDate = item.UpdatedUTC;
                        staff.UpdatedBy = item.UpdatedBy;

                        // We need to save staff before doing the mappings
                        _unitOfWork.SuppressTimestampUpdate = true;
                        // This save gives the staff member an Id, which is needed for the key
                        // translation and the self-reference below.
                        _unitOfWork.SaveChanges();
                        // Records the new id against the legacy employee so later lookups,
                        // including the manager pass, can translate it.
                        key.KeylongValue = staff.Id;

                        // We can't just map the reportsTo field as we may not have created the new record for staff yet
                        // For now default to oneself, and it is resolved after all records have been inserted
                        if (staff.ReportsToId == null)
                        {
                            // The manager may not exist yet, so the staff member temporarily
                            // reports to itself and the legacy manager id is queued in
                            // reportsToMap.
                            staff.ReportsToId = staff.Id;
                            _unitOfWork.SaveChanges();
                            reportsToMap.Add(staff.Id, item.ReportsToId);
                        }
                        _unitOfWork.SuppressTimestampUpdate = false;

                        // The filled-in key translation goes back to migrateMissingRows.
                        return key;
                    },
                () =>
                    {
                        // Second callback given to migrateMissingRows: it reloads salutations and
                        // access levels into the captured lists, so rows built after it runs see
                        // the fresh data.
                        salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
                        accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
                    });            

            // Now time to go and update all the reportsTo relationships with the NEW ids
            foreach (var item in reportsToMap)
            {               
                // Employee translations are re-read for each entry, so they include every employee
                // created above. A legacy manager with no translation leaves the staff member
                // reporting to itself.
                KeyTranslation reportsToKey = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).Where(b => b.LegacyId == item.Value).FirstOrDefault();
                if (reportsToKey != null)
                {
                    _unitOfWork.SuppressTimestampUpdate = true;
                    // Only ReportsToId is changed on the existing contact, with timestamp updates
                    // suppressed for this save.
                    _unitOfWork.Contacts.Update(organisationId, item.Key, (contact) => { contact.ReportsToId = reportsToKey.KeylongValue; });
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;
                }
            }
        }

        /// <summary>
        /// Migrates legacy cost centres, then makes sure one is the default.
        /// </summary>
        private void migrateCostCentres(AccountConnection connection, long organisationId)
        {
            // Go on and get the cost centres from the legacy database
            List<Item> costCentres = _legacyUnitOfWork.CostCentres();            

            // And migrate any missing data between old and new
            migrateMissingRows<Bralario.Models.Admin.Legacy.Item>(costCentres, connection, "costcenters",
                    (item, key) =>
                    {                        
                        // Legacy Description becomes Name; code, active flag and account code are
                        // copied directly.
                        CostCentre c = new CostCentre()
                        {
                            OrganisationId = organisationId,
                            Code = item.Code,
                            Name = item.Description,
                            Active = item.IsActive,
                            AccountCode = item.AccountCode
                        };

                        // A missing code is derived from the name, kept alphanumeric, upper-cased
                        // and stripped of spaces. Unlike disciplines, there is no further fallback
                        // if that is still empty.
                        if (string.IsNullOrEmpty(c.Code))
                            c.Code = c.Name.AlphaNumeric().ToUpper().Replace(" ", "");

                        // The Id of the returned entity is read after SaveChanges and stored in
                        // the translation key.
                        CostCentre created = _unitOfWork.CostCentres.Create(c);
                        _unitOfWork.SaveChanges();
                        key.KeylongValue = created.Id;
                        return key;
                    });

            // Make sure at least one centre is marked as default
            CostCentre firstActiveDefault = _unitOfWork.CostCentres.GetAll(organisationId, new FilterCriteria()).Where(c => c.IsDefault).FirstOrDefault();
            // Cost centres are queried with an empty filter. If none is default, the first active
            // one is marked default; if none is active, nothing changes.
            if (firstActiveDefault == null)
            {
                CostCentre firstActive = _unitOfWork.CostCentres.GetAll(organisationId, new FilterCriteria()).Where(c => c.Active).FirstOrDefault();
                if (firstActive != null)
                {
                    firstActive.IsDefault = true;
                    _unitOfWork.CostCentres.Update(firstActive);
                }
            }
        }

        /// <summary>
        /// Migrates legacy disciplines the same way as cost centres, with an extra fallback for the
        /// code.
        /// </summary>
        private void migrateDisciplines(AccountConnection connection, long organisationId)
        {
            // Go on and get the disciplines from the legacy database
            List<Item> disciplines = _legacyUnitOfWork.Disciplines();

            // And migrate any missing data between old and new
            migrateMissingRows<Bralario.Models.Admin.Legacy.Item>(disciplines, connection, "disciplines",
                    (item, key) =>
                    {
                        // Legacy Description becomes Name; code, active flag and account code are
                        // copied directly.
                        var d = new Discipline()
                        {
                            OrganisationId = organisationId,
                            Code = item.Code,
                            Name = item.Description,
                            Active = item.IsActive,
                            AccountCode = item.AccountCode
                        };

                        // A missing code is first derived from the name, upper-cased and without
                        // spaces.
                        if (string.IsNullOrEmpty(d.Code))
                            d.Code = d.Name.AlphaNumeric().ToUpper().Replace(" ", "");
                        // If the name yields nothing either, the legacy Id is used as the code, so
                        // a discipline never gets an empty code here.
                        if (string.IsNullOrEmpty(d.Code))
                            d.Code = item.Id.ToString();

                        // The Id of the returned entity is read after SaveChanges and stored in
                        // the translation key.
                        Discipline created = _unitOfWork.Disciplines.Create(d);
                        _unitOfWork.SaveChanges();
                        key.KeylongValue = created.Id;
                        return key;
                    });

            // Make sure at least one discipline is marked as default
            Discipline firstActiveDefault = _unitOfWork.Disciplines.GetAll(organisationId, new FilterCriteria()).Where(c => c.IsDefault).FirstOrDefault();
            // If no discipline is default, the first active one found is marked default and
            // updated.
            if (firstActiveDefault == null)
            {
                Discipline firstActive = _unitOfWork.Disciplines.GetAll(organisationId, new FilterCriteria()).Where(c => c.Active).FirstOrDefault();
                if (firstActive != null)
                {
                    firstActive.IsDefault = true;
                    _unitOfWork.Disciplines.Update(firstActive);
                }
            }
        }

        /// <summary>
        /// Migrates legacy expense types. They have no code and no default-marking pass.
        /// </summary>
        private void migrateExpenseTypes(AccountConnection connection, long organisationId)
        {
            List<Item> expenseTypes = _legacyUnitOfWork.ExpenseTypes();

            // And migrate any missing data between old and new
            migrateMissingRows<Bralario.Models.Admin.Legacy.Item>(expenseTypes, connection, "expensetypes",
                    (item, key) =>
                    {
                        var c = new ExpenseType()
                        {
                            OrganisationId = organisationId,
                            Name = item.Description,
                            Active = item.IsActive,
                            AccountCode = item.AccountCode
                        };

                        // The return value of Create is not used; the new Id is read from the
                        // object that was passed in once SaveChanges has run.
                        _unitOfWork.ExpenseTypes.Create(c);
                        _unitOfWork.SaveChanges();
                        key.KeylongValue = c.Id;
                        return key;
                    });
        }
    }
}
