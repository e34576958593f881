/*
 * Holds one staff row read from a spreadsheet import, where each property tagged with ExcelColumn
 * carries the raw text of one cell under a resource-style key. Untagged companions such as
 * SalutationId, OfficeId, TeamId, ParsedStartDate, ParsedEndDate, SecurityLevelId, StaffTypeId and
 * RateId hold resolved values, and nothing in this class sets them. Phones and the four
 * ContactAddress slots have no column tag. Beyond the inherited ImportRow members, the only logic
 * is the private CopyAddress helper, which builds a separate copy of an address.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ImportStaffRow : ImportRow
    {
        [ExcelColumn("ImportStaffColumn_Title")]
        public string Title { get; set; }

        /// <summary>
        /// No column tag. It is nullable, so it can stay null, whereas the non-nullable
        /// SecurityLevelId, StaffTypeId and RateId below read 0 when never set.
        /// </summary>
        public long? SalutationId { get; set; }

        [ExcelColumn("ImportStaffColumn_FirstName")]
        public string FirstName { get; set; }

        [ExcelColumn("ImportStaffColumn_LastName")]
        public string LastName { get; set; }

        [ExcelColumn("ImportStaffColumn_UniqueID")]
        public string UniqueID { get; set; }

        [ExcelColumn("ImportStaffColumn_Office")]
        public string Office { get; set; }
        /// <summary>
        /// A nullable id beside the Office text, so null and 0 stay distinct; TeamId below follows
        /// the same pattern.
        /// </summary>
        public long? OfficeId { get; set; }

        [ExcelColumn("ImportStaffColumn_Team")]
        public string Team { get; set; }
        public long? TeamId { get; set; }

        /// <summary>
        /// Start and end dates are kept as text. The nullable DateTime fields below are separate
        /// properties, so a date that is absent can be held as null there.
        /// </summary>
        [ExcelColumn("ImportStaffColumn_StartDate")]
        public string StartDate { get; set; }

        [ExcelColumn("ImportStaffColumn_EndDate")]
        public string EndDate { get; set; }

        public DateTime? ParsedStartDate { get; set; }
        public DateTime? ParsedEndDate { get; set; }

        [ExcelColumn("ImportStaffColumn_SecurityAccessLevel")]
        public string SecurityAccessLevel { get; set; }
        /// <summary>
        /// This id is non-nullable, so a row whose level is never resolved carries 0 rather than
        /// null.
        /// </summary>
        public long SecurityLevelId { get; set; }

        public Phones Phones { get; set; }

        [ExcelColumn("ImportStaffColumn_Email")]
        public string Email { get; set; }

        [ExcelColumn("ImportStaffColumn_ReportsTo")]
        public string ReportsTo { get; set; }

        [ExcelColumn("ImportStaffColumn_Email2")]
        public string Email2 { get; set; }

        [ExcelColumn("ImportStaffColumn_Tags")]
        public string Tags { get; set; }

        [ExcelColumn("ImportStaffColumn_JobTitle")]
        public string JobTitle { get; set; }

        [ExcelColumn("ImportStaffColumn_DefaultProjectNumber")]
        public string DefaultProjectNumberPrefix { get; set; }

        /// <summary>
        /// There are columns only for Monday to Friday, and each day's hours stay as text.
        /// </summary>
        [ExcelColumn("ImportStaffColumn_CalendarHoursMonday")]
        public string CalendarHoursMonday { get; set; }

        [ExcelColumn("ImportStaffColumn_CalendarHoursTuesday")]
        public string CalendarHoursTuesday { get; set; }

        [ExcelColumn("ImportStaffColumn_CalendarHoursWednesday")]
        public string CalendarHoursWednesday { get; set; }

        [ExcelColumn("ImportStaffColumn_CalendarHoursThursday")]
        public string CalendarHoursThursday { get; set; }

        [ExcelColumn("ImportStaffColumn_CalendarHoursFriday")]
        public string CalendarHoursFriday { get; set; }

        /// <summary>
        /// All of the cost, utilisation, rate and salary cells from here down are held as strings,
        /// so any conversion to numbers happens outside this class.
        /// </summary>
        [ExcelColumn("ImportStaffColumn_CostExtras")]
        public string CostExtras { get; set; }

        [ExcelColumn("ImportStaffColumn_CostSuper")]
        public string CostSuper { get; set; }

        [ExcelColumn("ImportStaffColumn_CostHoursPerYear")]
        public string CostHoursPerYear { get; set; }

        [ExcelColumn("ImportStaffColumn_CostAvailability")]
        public string CostAvailability { get; set; }

        [ExcelColumn("ImportStaffColumn_CostOverheadAdjustment")]
        public string CostOverheadAdjustment { get; set; }

        [ExcelColumn("ImportStaffColumn_TargetUtilisation")]
        public string TargetUtilisation { get; set; }

        [ExcelColumn("ImportStaffColumn_SelectedRate")]
        public string SelectedRate { get; set; }

        [ExcelColumn("ImportStaffColumn_SalaryType")]
        public string SalaryType { get; set; }
        public long StaffTypeId { get; set; }

        [ExcelColumn("ImportStaffColumn_SalaryPackage")]
        public string SalaryPackage { get; set; }

        [ExcelColumn("ImportStaffColumn_PersonDefaultRate")]
        public string DefaultRate { get; set; }
        public long RateId { get; set; }

        /// <summary>
        /// None of the four address slots has a column tag or an initializer, so each starts as
        /// null.
        /// </summary>
        public ContactAddress StreetAddress { get; set; }

        public ContactAddress PostalAddress { get; set; }

        public ContactAddress BillingAddress { get; set; }

        public ContactAddress OtherAddress { get; set; }
        /// <summary>
        /// Returns a new ContactAddress carrying the source's ContactAddressTypeId, ContactId and
        /// Id, plus a newly created Address. The source must not be null, because the first read
        /// would then throw NullReferenceException.
        /// </summary>
        private static ContactAddress CopyAddress(ContactAddress source)
        {
            ContactAddress newAddress = new ContactAddress();
            newAddress.ContactAddressTypeId = source.ContactAddressTypeId;
            newAddress.ContactId = source.ContactId;
            newAddress.Id = source.Id;

            // The Address is always created, so a source whose Address is null still yields a
            // non-null, empty Address.
            newAddress.Address = new Address();
            if (source.Address != null)
            {
                // Values are assigned field by field into the new object, so the copy owns its own
                // Address instance and later edits to it do not reach the source.
                newAddress.Address.Address1 = source.Address.Address1;
                newAddress.Address.Address2 = source.Address.Address2;
                newAddress.Address.AddressTypeId = source.Address.AddressTypeId;
                newAddress.Address.Country = source.Address.Country;
                newAddress.Address.State = source.Address.State;
                newAddress.Address.Country = source.Address.Country;
                newAddress.Address.ZipCode = source.Address.ZipCode;
                newAddress.Address.Town = source.Address.Town;
            }
            return newAddress;
        }

    }
}
