/*
 * Maps a staff Contact to and from flat JSON-style objects for create and edit screens, and
 * defines a few small row types and empty classes. Each CopyToJson builds a new object from a
 * Contact, and each CopyFromJson writes values back onto an existing Contact. Dates travel as
 * integers from DateToInt, and 0 stands for "no date"; CopyFromJson turns 0 back into null, so an
 * absent date survives a round trip. The edit mapper also picks the staff cost record in force on
 * the user's current date. It uses that record for pay and cost figures and builds selection lists
 * from the full office and team lists the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Shape used when creating a staff member; only part of it is filled by CopyToJson, and the
    /// rest keeps the defaults from the constructor.
    /// </summary>
    public class AutoTestStaffCreateJson
    {
        /// <summary>
        /// Pre-creates every nested object that CopyFromJson dereferences (ReportsTo,
        /// DefaultProjectNumber, Phones, the four addresses), so a fresh instance can be copied
        /// back without null checks; Offices, Teams and PrimaryRate are left null.
        /// </summary>
        public AutoTestStaffCreateJson()   
        {
            AddressHome = new AutoTestAddressJson();
            AddressWork = new AutoTestAddressJson();
            AddressPostal = new AutoTestAddressJson();
            AddressOther = new AutoTestAddressJson();
            Phones = new AutoTestPhoneJson();
            StaffRates = new List<AutoTestStaffRateJson>();
            Calendar = new AutoTestContactCalendarJson();
            StaffCost = new AutoTestStaffCostJson();
            ReportsTo = new AutoTestReportsToJson();
            DefaultProjectNumber = new AutoTestProjectNumberJson();
            CustomFields = new List<AutoTestCustomFieldValueJson>();

            // A bool already defaults to false, so this assignment only makes the starting value
            // explicit.
            OrganisationIsPartOfAGroup = false;
        }
        public string TimezoneId { get; set; }

        public List<AutoTestCustomFieldValueJson> CustomFields { get; set; }
        public AutoTestReportsToJson ReportsTo { get; set; }
        public AutoTestProjectNumberJson DefaultProjectNumber { get; set; }

        public AutoTestStaffRateJson PrimaryRate { get; set; }
        public List<AutoTestStaffRateJson> StaffRates { get; set; }
        public List<AutoTestStaffOfficeJson> Offices { get; set; }
        public List<AutoTestStaffTeamJson> Teams { get; set; }
        public AutoTestContactCalendarJson Calendar { get; set; }
        public AutoTestStaffCostJson StaffCost { get; set; }
        public AutoTestAddressJson AddressHome { get; set; }
        public AutoTestAddressJson AddressWork { get; set; }
        public AutoTestAddressJson AddressPostal { get; set; }
        public AutoTestAddressJson AddressOther { get; set; }
        public AutoTestPhoneJson Phones { get; set; }
        public string Tags { get; set; }
        public long SalutationId { get; set; }
        public string Salutation { get; set; }
        public bool IsOverLimit { get; set; }

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string Email2 { get; set; }
        public string Email3 { get; set; }
        public string Email4 { get; set; }
        public long ContactTypeId { get; set; }
        public string CardId { get; set; }
        public int DateEmploymentAsInt { get; set; }
        public int DateTerminationAsInt { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateUpdated { get; set; }
        public string Position { get; set; }
        public string FormalTitle { get; set; }
        public string Rate { get; set; }
        public string RateDisplay { get; set; }
        public bool IsActive { get; set; }
        public string Twitter { get; set; }

        public decimal PayRate { get; set; }
        public string PayType { get; set; }
        public long PayTypeId { get; set; }
        public bool IsPaidPerHour { get; set; }
        public DateTime PayRateEffectiveDate { get; set; }
        public long SecurityLevelId { get; set; }
        public string SecurityLevel { get; set; }
        public bool SendConfirmationEmail { get; set; }
        public bool ShowDefaultProjectNumber { get; set; }
        public bool IsPrimaryForOrganisationGroup { get; set; }
        public bool OrganisationIsPartOfAGroup { get; set; }

        /// <summary>
        /// Requires model.Organisation.Subscription to be non-null; nested objects such as
        /// addresses, phones, ReportsTo and rates are not filled here and stay as the empty
        /// instances from the constructor.
        /// </summary>
        public static AutoTestStaffCreateJson CopyToJson(Contact model)
        {
            // CardId is taken from the model's StaffId, and CopyFromJson writes it back to
            // StaffId. ShowDefaultProjectNumber is true for a ProductTypeId of 500 or more, e.g.
            // 500 gives true and 499 gives false.
            AutoTestStaffCreateJson json = new AutoTestStaffCreateJson
            {
                TimezoneId = model.TimezoneId,
                Id = model.Id,
                CardId = model.StaffId,
                ContactTypeId = model.ContactTypeId,
                Email = model.Email,
                Email2 = model.Email2,
                Email3 = model.Email3,
                Email4 = model.Email4,
                FirstName = model.FirstName,
                LastName = model.LastName,
                IsActive = model.IsActive,
                FormalTitle = model.FormalTitle,
                Name = model.Name,
                Position = model.Position,
                Twitter = model.TwitterDisplay,

                ShowDefaultProjectNumber = (model.Organisation.Subscription.ProductTypeId >= 500),
            };

            // A missing date becomes 0, which CopyFromJson reads back as null rather than as a
            // real date.
            json.DateEmploymentAsInt = (model.DateEmployment.HasValue ? model.DateEmployment.Value.DateToInt() : 0);
            json.DateTerminationAsInt = (model.DateTermination.HasValue ? model.DateTermination.Value.DateToInt() : 0);

            // Without a security level, SecurityLevelId stays 0 and SecurityLevel stays null.
            if (model.SecurityLevel != null)
            {
                json.SecurityLevelId = model.SecurityLevel.Id;
                json.SecurityLevel = model.SecurityLevel.Name;
            }

            return json;
        }

        /// <summary>
        /// Overwrites fields on an existing Contact; Id, ContactTypeId, IsActive, Name, pay fields
        /// and custom fields on the model are left untouched. json.ReportsTo,
        /// json.DefaultProjectNumber, json.Phones and the four json addresses must be non-null, and
        /// so must the matching objects on the model.
        /// </summary>
        public static void CopyFromJson(Contact model, AutoTestStaffCreateJson json)
        {
            model.TimezoneId = json.TimezoneId;
            model.StaffId = json.CardId;
            model.Email = json.Email;
            model.Email2 = json.Email2;
            model.Email3 = json.Email3;
            model.Email4 = json.Email4;
            model.FirstName = json.FirstName;
            model.LastName = json.LastName;
            model.SalutationId = json.SalutationId;
            // 0 maps to null; any other value goes through IntToDate, the inverse of the DateToInt
            // used in CopyToJson.
            model.DateEmployment = json.DateEmploymentAsInt == 0 ? (DateTime?)null : json.DateEmploymentAsInt.IntToDate();
            model.DateTermination = json.DateTerminationAsInt == 0 ? (DateTime?)null : json.DateTerminationAsInt.IntToDate();
            model.FormalTitle = json.FormalTitle;
            model.Position = json.Position;
            model.SecurityLevelId = json.SecurityLevelId;
            model.ReportsToId = json.ReportsTo.Id;
            model.DefaultProjectNumberId = json.DefaultProjectNumber.Id;
            model.IsPrimaryForOrganisationGroup = json.IsPrimaryForOrganisationGroup;
            // Direction is json to model, copying into the model's existing phone and address
            // objects without excluding any property, unlike the edit mapper.
            json.Phones.CopyPropertiesTo(model.Phones);
            json.AddressHome.CopyPropertiesTo(model.AddressHome);
            json.AddressWork.CopyPropertiesTo(model.AddressWork);
            json.AddressPostal.CopyPropertiesTo(model.AddressPostal);
            json.AddressOther.CopyPropertiesTo(model.AddressOther);
        }
    }

    /// <summary>
    /// Shape used when viewing or editing an existing staff member; it carries display names beside
    /// ids, and optional salary and cost figures.
    /// </summary>
    public class AutoTestStaffEditJson
    {
        /// <summary>
        /// Offices, Teams and StaffCosts are not created here; CopyToJson assigns Offices and
        /// Teams, and assigns StaffCosts only when both cost flags are set. Custom fields use
        /// CustomFieldValueJson, not the AutoTest type used by the create shape.
        /// </summary>
        public AutoTestStaffEditJson()
        {
            AddressHome = new AutoTestAddressJson();
            AddressWork = new AutoTestAddressJson();
            AddressPostal = new AutoTestAddressJson();
            AddressOther = new AutoTestAddressJson();
            Phones = new AutoTestPhoneJson();
            CustomFields = new List<CustomFieldValueJson>();
        }
        public string TimezoneId { get; set; }

        public List<CustomFieldValueJson> CustomFields { get; set; }
        /// <summary>
        /// Nullable so a staff member without a manager stays null through CopyToJson and back
        /// through CopyFromJson.
        /// </summary>
        public long? ReportsToId { get; set; }
        public string ReportsTo { get; set; }
        public string ReportsToStaffId { get; set; }

        public AutoTestAddressJson AddressHome { get; set; }
        public AutoTestAddressJson AddressWork { get; set; }
        public AutoTestAddressJson AddressPostal { get; set; }
        public AutoTestAddressJson AddressOther { get; set; }
        public AutoTestPhoneJson Phones { get; set; }
        public string Tags { get; set; }
        public long? SalutationId { get; set; }
        public string Salutation { get; set; }
        public bool IsOverLimit { get; set; }

        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string Email2 { get; set; }
        public string Email3 { get; set; }
        public string Email4 { get; set; }
        public long ContactTypeId { get; set; }
        public string StaffId { get; set; }
        /// <summary>
        /// Dates appear both as integers and as DateTime values; CopyFromJson reads only the
        /// integer forms.
        /// </summary>
        public int DateEmploymentAsInt { get; set; }
        public int DateTerminationAsInt { get; set; }
        public DateTime? DateEmployment { get; set; }
        public DateTime? DateTermination { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string Position { get; set; }
        public string FormalTitle { get; set; }
        public decimal PrimaryRateValue { get; set; }
        public string PrimaryRateName { get; set; }
        public string Rate { get; set; }
        public string RateDisplay { get; set; }
        public bool IsActive { get; set; }
        public string Twitter { get; set; }
        public string StaffType { get; set; }

        public decimal PayRate { get; set; }
        public decimal? AnnualBase { get; set; }
        public decimal? AnnualPackage { get; set; }
        public decimal? AnnualHours { get; set; }
        public string PayType { get; set; }
        public long PayTypeId { get; set; }
        public bool IsPaidPerHour { get; set; }
        public DateTime PayRateEffectiveDate { get; set; }
        public long SecurityLevelId { get; set; }
        public string SecurityLevel { get; set; }
        public bool SendConfirmationEmail { get; set; }
        public bool IsOwner { get; set; }
        public long? DefaultProjectNumberId { get; set; }
        public string DefaultProjectNumber { get; set; }
        public string DefaultProjectNumberPreview { get; set; }
        public bool ShowDefaultProjectNumber { get; set; }
        public string PublicHolidayCalendar { get; set; }
        /// <summary>
        /// CopyToJson sets -1 when the contact has no calendar; CopyFromJson copies whatever value
        /// is present onto the model.
        /// </summary>
        public long? PublicHolidayCalendarId { get; set; }
        public List<AutoTestStaffOfficeJson> Offices { get; set; }
        public List<AutoTestStaffTeamJson> Teams { get; set; }
        public List<AutoTestStaffCostJson> StaffCosts { get; set; }
        public decimal Availability { get; set; }
        public decimal Utilisation { get; set; }
        public decimal Cost { get; set; }
        public decimal SetCost { get; set; }
        public decimal OverheadAdjustment { get; set; }
        public long BaseAccessLevel { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// showSalaryAndStaffCosts gates the pay fields, and StaffCosts needs both flags.
        /// allOffices and allTeams define which rows appear in the selection lists; either may be
        /// null or empty.
        /// </summary>
        public static AutoTestStaffEditJson CopyToJson(Contact model, IList<Office> allOffices, IList<Team> allTeams, IList<StaffType> staffTypes, bool showSalaryAndStaffCosts = false, bool includeStaffCosts = false)
        {
            // The user's current date, with the time dropped, decides which staff cost record
            // counts as current.
            DateTime today = model.UserCurrentDate.Date;
            int todayInt = today.DateToInt();
            // A record matches when todayInt lies within Start..End inclusive, compared as
            // integers. If several match, the most recently created wins; e.g. with todayInt 100,
            // records [90..110] and [95..120] both match, and the later-created one is chosen. sc
            // is null when none match.
            StaffCost sc = model.StaffCosts.Where(eachCost => todayInt >= eachCost.Start && todayInt <= eachCost.End).OrderByDescending(c => c.CreatedDate).FirstOrDefault();
            decimal? annualBase = (sc != null ? sc.AnnualBase : (decimal?)null);
            decimal? annualPackage = (sc != null ? sc.AnnualPackage : (decimal?)null);
            // The staff type is looked up only from the current cost record, so with no current
            // record StaffType stays null.
            StaffType st = null;
            if (sc != null) { st = staffTypes.FirstOrDefault(t => t.Id == sc.StaffTypeId); }

            decimal rate = 0;
            // A found staff type with Id above 3 takes the hourly CostPerHour as rate. Otherwise,
            // including an unmatched type, the record's AnnualBase is used. With no current record
            // the rate stays 0. E.g. Id 4 gives CostPerHour, and Id 2 gives AnnualBase.
            if (st != null && st.Id > 3)
            {
                rate = sc.CostPerHour;
            }
            else if (sc != null)
            {
                rate = sc.AnnualBase;
            }
            
            // IsOwner uses string ==, an ordinal, case-sensitive comparison, so emails that differ
            // only by letter case do not match. PrimaryRateName and RateDisplay start empty and
            // are replaced only when salary is shown.
            AutoTestStaffEditJson json = new AutoTestStaffEditJson
            {   TimezoneId = model.TimezoneId,
                Id = model.Id,
                OrganisationId = model.Organisation.Id,
                StaffId = model.StaffId,
                StaffType = st != null ? st.Name : null,
                ContactTypeId = model.ContactTypeId,
                Email = model.Email,
                Email2 = model.Email2,
                Email3 = model.Email3,
                Email4 = model.Email4,
                FirstName = model.FirstName,
                LastName = model.LastName,
                DateEmploymentAsInt = (model.DateEmployment.HasValue ? model.DateEmployment.Value.DateToInt() : 0),
                DateTerminationAsInt = (model.DateTermination.HasValue ? model.DateTermination.Value.DateToInt() : 0),
                DateEmployment = model.DateEmployment,
                DateTermination = model.DateTermination,
                IsActive = model.IsActive,
                FormalTitle = model.FormalTitle,
                Name = model.Name,
                Position = model.Position,
                PrimaryRateName = string.Empty,
                RateDisplay = string.Empty,
                Twitter = model.TwitterDisplay,
                Tags = model.Tags,
                IsOwner = (model.Email == model.Organisation.Subscription.OwnerEmail),
                ShowDefaultProjectNumber = (model.Organisation.Subscription.ProductTypeId >= 500),
                UserName = model.UserName
            };

            // When the flag is false, PayRate stays 0, AnnualBase and AnnualPackage stay null, and
            // Rate stays null, so callers cannot tell a hidden salary from a missing one.
            if (showSalaryAndStaffCosts)
            {
                json.PrimaryRateValue = model.PrimaryRateValue;
                json.PrimaryRateName = model.PrimaryRateName;
                json.Rate = model.PrimaryRate;
                json.RateDisplay = model.PrimaryRateName;

                json.AnnualBase = annualBase;
                json.AnnualPackage = annualPackage;
                json.PayRate = rate;
            }

            // BaseAccessLevel is filled only here; the create shape has no such field.
            if (model.SecurityLevel != null)
            {
                json.SecurityLevelId = model.SecurityLevel.Id;
                json.BaseAccessLevel = model.SecurityLevel.BaseAccessLevel;
                json.SecurityLevel = model.SecurityLevel.Name;
            }

            // A missing calendar is sent as an empty name with id -1, rather than null.
            if (model.PublicHolidayCalendar != null)
            {
                json.PublicHolidayCalendar = model.PublicHolidayCalendar.Name;
                json.PublicHolidayCalendarId = model.PublicHolidayCalendarId;
            }
            else
            {
                json.PublicHolidayCalendar = string.Empty;
                json.PublicHolidayCalendarId = -1;
            }

            // Salutation, ReportsTo and DefaultProjectNumber each stay null in the JSON when the
            // related object is absent.
            if (model.Salutation != null)
            {
                json.SalutationId = model.Salutation.Id;
                json.Salutation = model.Salutation.Name;
            }

            if (model.ReportsTo != null)
            {
                json.ReportsToId = model.ReportsTo.Id;
                json.ReportsTo = model.ReportsTo.Name;
                json.ReportsToStaffId = model.ReportsTo.StaffId;
            }

            if (model.DefaultProjectNumber != null)
            {
                json.DefaultProjectNumberId = model.DefaultProjectNumber.Id;
                // DefaultProjectNumber carries the short display text, and
                // DefaultProjectNumberPreview carries the preview text, with the id alongside.
                json.DefaultProjectNumber = model.DefaultProjectNumber.DisplayShort;
                json.DefaultProjectNumberPreview = model.DefaultProjectNumber.Preview;
            }

            json.CreatedDate = model.CreatedDate;
            json.UpdatedDate = model.UpdatedDate;
            // Direction here is model to json, the reverse of CopyFromJson; these model objects
            // must be non-null.
            model.Phones.CopyPropertiesTo(json.Phones);
            model.AddressHome.CopyPropertiesTo(json.AddressHome);
            model.AddressWork.CopyPropertiesTo(json.AddressWork);
            model.AddressPostal.CopyPropertiesTo(json.AddressPostal);
            model.AddressOther.CopyPropertiesTo(json.AddressOther);

            // Offices is always a list, empty when allOffices is null or empty, so callers can
            // iterate without a null check.
            json.Offices = new List<AutoTestStaffOfficeJson>();
            // The primary office is the first staff office marked IsDefault; the id is 0 when none
            // is marked.
            var primaryOfficeId = model.StaffOffices.Where(sf => sf.IsDefault).Select(sf => sf.OfficeId).FirstOrDefault();
            List<long> selectedOffices = model.StaffOffices.Select(sf => sf.OfficeId).ToList();
            // Builds one row per office in allOffices, flagged by the contact's memberships. An
            // office the contact belongs to but that is missing from allOffices does not appear.
            if (allOffices != null && allOffices.Count > 0)
            {
                foreach (Office o in allOffices)
                {
                    AutoTestStaffOfficeJson officeJson = new AutoTestStaffOfficeJson
                    {
                        Id = o.Id,
                        IsPrimary = (o.Id == primaryOfficeId ),
                        IsSelected = selectedOffices.Contains(o.Id),
                        Name = o.Name
                    };
                    json.Offices.Add(officeJson);
                }
            }

            json.Teams = new List<AutoTestStaffTeamJson>();
            // Teams mark the primary with IsPrimary, where offices use IsDefault; the same
            // 0-when-none rule applies.
            var primaryTeamId = model.TeamStaff.Where(sf => sf.IsPrimary).Select(sf => sf.TeamId).FirstOrDefault();
            var selectedTeams = model.TeamStaff.Select(sf => sf.TeamId).ToList();
            // Like offices, each team in allTeams gets a row, and teams outside allTeams are
            // dropped.
            if (allTeams != null && allTeams.Count > 0)
            {
                foreach (Team t in allTeams)
                {
                    AutoTestStaffTeamJson teamJson = new AutoTestStaffTeamJson
                    {
                        Id = t.Id,
                        IsPrimary = (t.Id == primaryTeamId),
                        IsSelected = selectedTeams.Contains(t.Id),
                        Name = t.Name
                    };
                    json.Teams.Add(teamJson);
                }
            }

            // Both flags must be true; includeStaffCosts alone shows nothing.
            if (includeStaffCosts && showSalaryAndStaffCosts)
            {
                // The summary figures come from the current record only and keep their defaults
                // when there is none.
                if (sc != null)
                {
                    json.Availability = sc.Availability;
                    json.Utilisation = sc.Utilisation;
                    json.Cost = sc.Cost;
                    json.SetCost = sc.SetCost;
                    json.OverheadAdjustment = sc.OverheadAdjustment;
                    json.AnnualHours = sc.AnnualHours;
                }
                // The full history is sent, mapping every cost record, not only the current one.
                json.StaffCosts = model.StaffCosts?.Select(x => AutoTestStaffCostJson.CopyToJson(x)).ToList();
            }

            return json;
        }

        /// <summary>
        /// Writes editable fields back onto an existing Contact. Names, ContactTypeId, IsActive,
        /// pay and cost fields and custom fields are not written. The nullable ids are copied as
        /// given, so a null ReportsToId or DefaultProjectNumberId clears the relation on the model.
        /// </summary>
        public static void CopyFromJson(Contact model, AutoTestStaffEditJson json)
        {
            model.TimezoneId = json.TimezoneId;
            model.StaffId = json.StaffId;
            model.Email = json.Email;
            model.Email2 = json.Email2;
            model.Email3 = json.Email3;
            model.Email4 = json.Email4;
            model.FirstName = json.FirstName;
            model.LastName = json.LastName;
            // SalutationId is nullable here, where the create shape uses a plain long.
            model.SalutationId = json.SalutationId;
            model.DateEmployment = json.DateEmploymentAsInt == 0 ? (DateTime?)null : json.DateEmploymentAsInt.IntToDate();
            model.DateTermination = json.DateTerminationAsInt == 0 ? (DateTime?)null : json.DateTerminationAsInt.IntToDate();
            model.FormalTitle = json.FormalTitle;
            model.Position = json.Position;
            model.SecurityLevelId = json.SecurityLevelId;
            model.ReportsToId = json.ReportsToId;
            model.DefaultProjectNumberId = json.DefaultProjectNumberId;
            model.PublicHolidayCalendarId = json.PublicHolidayCalendarId;

            // Excluding "Id" keeps the model's own key on each phone and address object. Excluding
            // "AddressTypeId" stops the json from changing what kind of address each slot holds.
            json.Phones.CopyPropertiesToExcept(model.Phones, "Id");
            json.AddressHome.CopyPropertiesToExcept(model.AddressHome,  "Id", "AddressTypeId");
            json.AddressWork.CopyPropertiesToExcept(model.AddressWork,  "Id", "AddressTypeId");
            json.AddressPostal.CopyPropertiesToExcept(model.AddressPostal, "Id", "AddressTypeId");

            json.AddressOther.CopyPropertiesToExcept(model.AddressOther,  "Id", "AddressTypeId");
        }
    }

    /// <summary>
    /// One rate row for a staff member, built from a StaffRate.
    /// </summary>
    public class AutoTestStaffRateJson
    {
        public long Id { get; set; }
        public long RateId { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public decimal StandardValue { get; set; }
        public decimal StandardCost { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// model.Rate must be non-null because its Name is read; the model's Selected maps to
        /// IsSelected.
        /// </summary>
        public static AutoTestStaffRateJson CopyFromModel(StaffRate model)
        {
            return new AutoTestStaffRateJson
            {
                Id = model.Id,
                RateId = model.RateId,
                Name = model.Rate.Name,
                StandardCost = model.StandardCost,
                StandardValue = model.StandardValue,
                IsDefault = model.IsDefault,
                IsSelected = model.Selected
            };
        }
    }

    /// <summary>
    /// One row in the edit screen's team list. IsSelected marks membership, and at most one row has
    /// IsPrimary.
    /// </summary>
    public class AutoTestStaffTeamJson
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class BillLine
    {

    }

    /// <summary>
    /// Pairs a bill id with a unit total.
    /// </summary>
    public class BillTotalUnitTransaction
    {
        public long BillId { get; set; }
        public decimal TotalUnits { get; set; }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class InvoiceBalance
    {
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class InvoiceLine
    {

    }
}
