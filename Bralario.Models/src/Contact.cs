/*
 * Contact is an Entity Framework entity that keeps companies, individuals, staff, sub-offices and
 * personnel in one table, told apart by ContactTypeId. Stored columns sit beside many [NotMapped]
 * getters that build display text, addresses, rates and hours from navigations the caller must
 * load first. When a navigation is absent, many of those getters give an empty string, null or
 * zero, while a few throw. The time-based figures start from UserToday, the contact's own date in
 * its TimezoneId, which picks the calendar, cost row and rate variation whose Start..End range
 * holds it. HoursPerMonth and HoursPerMonthExcludingAvailability feed ActualCostsPerMonth and
 * GetChargableHoursAtDate, and the four typed address getters feed the export columns and
 * HasAddresses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Newtonsoft.Json;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    /// <summary>
    /// OrganisationId from the base class is overridden further down, and that override is where
    /// this entity puts its index attributes on the column.
    /// </summary>
    public class Contact : BasePracticeModelWithOrganisationId
    {
        // ContactTypeId values (ContactTypeEnum) under the names the queries use.
        public const long Company = (long)ContactTypeEnum.ContactCompany;
        public const long Individual = (long)ContactTypeEnum.ContactIndivisual;
        public const long SubOffice = (long)ContactTypeEnum.SubOffice;
        public const long Personnel = (long)ContactTypeEnum.Personnel;

        /// <summary>
        /// ContactTypeId values, for callers that convert them.
        /// </summary>
        public enum ContactType
        {
            /// <summary>
            /// Employee exists only in this enum and has no long constant above. Every member here
            /// takes its number from ContactTypeEnum, so casting between the two enums keeps the
            /// value.
            /// </summary>
            Employee = ContactTypeEnum.ContactEmployee,
            Company = ContactTypeEnum.ContactCompany,
            Individual = ContactTypeEnum.ContactIndivisual,
            SubOffice = ContactTypeEnum.SubOffice,
            Personnel = ContactTypeEnum.Personnel
        }

        /// <summary>
        /// Only the TimezoneId property reads and writes this backing field.
        /// </summary>
        private string _timezoneId;

        /// <summary>
        /// These invoice totals have no [NotMapped], so Entity Framework maps them as stored
        /// columns by convention. Nothing in this class works them out.
        /// </summary>
        public int InvoicePaymentDays { get; set; }
        public decimal InvoiceTotalExTax { get; set; }
        public decimal InvoiceTotalIncTax { get; set; }
        public decimal InvoiceTotalTax { get; set; }
        public decimal InvoicePaymentsIncTax { get; set; }
        public decimal InvoiceOwingIncTax { get; set; }
        public DateTime? MinOwingInvoiceDate { get; set; }
        public DateTime? MinOwingDueDate { get; set; }

        /// <summary>
        /// Like the invoice totals, these statistics are plain columns. This class only holds them
        /// and never recalculates them.
        /// </summary>
        public DateTime? StatisticsUpdatedDate { get; set; }
        public int MissingTimesheets { get; set; }
        public int LeaderboardPosition { get; set; }

        public decimal HoursThisWeek { get; set; }
        public decimal CashThisWeek { get; set; }
        public decimal TravelThisWeek { get; set; }
        public int DirectReportCount { get; set; }
        /// <summary>
        /// The chargeable-hours code below takes utilisation from the current StaffCost row, not
        /// from this column.
        /// </summary>
        public decimal Utilisation { get; set; }
        public int PersonnelCount { get; set; }
        public int SubOfficeCount { get; set; }
        public int ActiveProjectCount { get; set; }
        public int CompletedProjectCount { get; set; }
        public int TotalInvoicesCount { get; set; }
        public int UnpaidInvoicesCount { get; set; }
        public int BillsCount { get; set; }
        public int NotesCount { get; set; }
        public int DocumentsCount { get; set; }
        public int ImagesCount { get; set; }
        public int RateVariationsCount { get; set; }
        public DateTime? MaxUnpaidInvoiceDate { get; set; }
        public DateTime? MaxUnpaidInvoiceDueDate { get; set; }
        /// <summary>
        /// PrimaryRateValue and ActualCostsPerMonth work out their own figures from StaffRates and
        /// StaffCosts. They read neither DefaultRate nor CostPerHour.
        /// </summary>
        public decimal DefaultRate { get; set; }
        public decimal CostPerHour { get; set; }
        /// <summary>
        /// The monthly-hours getters below read HoursPerWeek from the current ContactCalendar, not
        /// from this column, so the two can differ.
        /// </summary>
        public decimal HoursPerWeek { get; set; }
        public int OvertimeRatesCount { get; set; }
        public decimal ActualCost { get; set; }

        /// <summary>
        /// New contacts start as an active, non-staff company with empty phones, roles and
        /// sub-contacts. The search timestamp is set in UTC.
        /// </summary>
        public Contact()
        {
            // Company is the default type, so a contact built without setting ContactTypeId
            // reports IsCompany as true.
            ContactTypeId = (long)ContactTypeEnum.ContactCompany;
            IsStaff = false;
            IsV4ConcurrentLicenseUser = false;
            IsActive = true;
            // Phones starts non-null, so the Phone display getters and HasSocials can be read on a
            // new contact without a null check.
            Phones = new Phones();
            // Roles and SubContacts start empty, so RolesDisplay gives an empty string on a new
            // contact. The constructor sets none of the other collections declared here, so they
            // stay null until assigned or loaded.
            Roles = new List<ContactRole>();
            SubContacts = new List<Contact>();
            // The other ForSearch columns are left null here.
            UpdatedDateForSearch = DateTime.UtcNow;
        }

        /// <summary>
        /// Id is the identity key and is also the second column of IX_Contact_1, after
        /// OrganisationId.
        /// </summary>
        [Index("IX_Contact_1", Order = 2), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// OrganisationId leads each composite index, so lookups are expected to be scoped to one
        /// organisation first.
        /// </summary>
        [Index("IX_Contact_1", Order = 1), Index("IX_Contact_2", Order = 1), Index("IX_OrganisationIDCardID", Order = 1)]
        public override long OrganisationId { get; set; }
        /// <summary>
        /// This navigation is not read anywhere in this class.
        /// </summary>
        public virtual Organisation Organisation { get; set; }

        /// <summary>
        /// IsStaff is the second column of two indexes: IX_Contact_2 (OrganisationId, IsStaff,
        /// UserName) and IX_Contact_3 (UserName, IsStaff, IsActive).
        /// </summary>
        [Index("IX_Contact_2", Order = 2), Index("IX_Contact_3", Order = 2)]
        public bool IsStaff { get; set; }
        public bool IsV4ConcurrentLicenseUser { get; set; }

        /// <summary>
        /// The id is nullable. ContactStatusDisplay reads only the ContactStatus navigation and
        /// gives an empty string when that is null.
        /// </summary>
        [Display(Name = "Status", ResourceType = typeof(Strings))]
        public long? ContactStatusId { get; set; }
        public virtual ContactStatus ContactStatus { get; set; }

        /// <summary>
        /// This column is not nullable. TypeColumnDisplay, TypeDisplay and IsCompany all branch on
        /// it, and values they do not list give an empty string, null or false.
        /// </summary>
        public long ContactTypeId { get; set; }

        //hydrated from JOIN
        [NotMapped]
        public string ContactTypeName
        {
            get; set;
        }

        //hydrated from JOIN
        [NotMapped]
        public bool HasTimesheetsPendingApproval { get; set; }

        /// <summary>
        /// StaffTypeName below is [NotMapped], so it is never read from this table and stays null
        /// unless code assigns it.
        /// </summary>
        public long? StaffTypeId { get; set; }

        [NotMapped]
        public string StaffTypeName { get; set; }

        /// <summary>
        /// Marked as computed so Entity Framework reads this column but never writes it. The empty
        /// setter lets it be materialised without changing the value, which is always derived from
        /// ContactTypeId.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string TypeColumnDisplay
        {
            get
            {
                string type = "";

                // Unknown type ids give an empty string here, while TypeDisplay gives null.
                switch (this.ContactTypeId)
                {
                    // The cases match literal numbers rather than the constants above, so changing
                    // ContactTypeEnum does not change this switch or the one in TypeDisplay.
                    case 10:
                        type = Strings.Employee;
                        break;
                    case 11:
                        type = Strings.Contractor;
                        break;
                    case 12:
                        type = Strings.Volunteer;
                        break;
                    case 20:
                        type = Strings.Company;
                        break;
                    case 21:
                        type = Strings.Individual;
                        break;
                    case 30:
                        type = Strings.SubOffice;
                        break;
                    case 31:
                        type = Strings.Personnel;
                        break;
                    default:
                        break;
                }

                return type;
            }
            private set { }
        }

        /// <summary>
        /// Unlike TypeColumnDisplay, this is not stored, and for types 20 and 21 it depends on
        /// ParentContact. So it gives a different label when that navigation is null at the time of
        /// reading.
        /// </summary>
        [NotMapped]
        public string TypeDisplay
        {
            get
            {
                string type = null;
                switch (this.ContactTypeId)
                {
                    case 10:
                        type = Strings.Employee;
                        break;
                    case 11:
                        type = Strings.Contractor;
                        break;
                    case 12:
                        type = Strings.Volunteer;
                        break;
                    case 20:
                        // A company or individual that has a parent is shown as an office or
                        // personnel. Without a parent, it keeps its base name. Type 30 has no case
                        // here, so it shows as null.
                        type = ParentContact == null ? Strings.Company : Strings.Office;
                        break;
                    case 21:
                        type = ParentContact == null ? Strings.Individual : Strings.Personnel;
                        break;
                    // Type 31 always shows as Personnel, whether or not it has a parent.
                    case 31:
                        type = Strings.Personnel;
                        break;
                    default:
                        break;
                }

                return type;
            }
        }

        #region company

        /// <summary>
        /// UserName leads IX_Contact_3 and is third in IX_Contact_2. The 200 limit appears twice,
        /// as StringLength with a localized message from Strings and as MaxLength. The same pairing
        /// recurs on the fields below, and each pair must change together.
        /// </summary>
        [Index("IX_Contact_2", Order = 3), Index("IX_Contact_3", Order = 1)]
        [StringLength(200, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string UserName { get; set; }

        /// <summary>
        /// This is null for a top-level contact. TypeDisplay, ParentContactNameDisplay and
        /// ParentContactNameDisplaySort branch on the ParentContact navigation, not on this id.
        /// </summary>
        public long? ParentContactId { get; set; }
        /// <summary>
        /// Ignored in JSON so that serialising a contact does not walk up to its parent, or down
        /// through SubContacts, and loop.
        /// </summary>
        [JsonIgnore]
        [ForeignKey("ParentContactId")]
        public virtual Contact ParentContact { get; set; }

        /// <summary>
        /// InverseProperty ties this collection to ParentContact. It keeps the link apart from the
        /// two other self-references in this class, ReportsTo and AccountManager.
        /// </summary>
        [JsonIgnore]
        [InverseProperty("ParentContact")]
        public virtual ICollection<Contact> SubContacts { get; set; }

        /// <summary>
        /// ReportsTo and DirectReports form a second self-reference. Unlike ParentContact and
        /// SubContacts, they are not marked [JsonIgnore].
        /// </summary>
        [Display(Name = "ReportsTo", ResourceType = typeof(Strings))]
        public long? ReportsToId { get; set; }
        [ForeignKey("ReportsToId")]
        public virtual Contact ReportsTo { get; set; }

        [InverseProperty("ReportsTo")]
        public virtual ICollection<Contact> DirectReports { get; set; }

        public virtual ICollection<SubscriptionAddonLicenses> SubscriptionAddonLicenses { get; set; }

        [Obsolete]
        public long? PublicContactId { get; set; }

        /// <summary>
        /// IsCompany compares against ContactTypeEnum values, while the two display switches above
        /// compare against literal numbers.
        /// </summary>
        [NotMapped]
        public bool IsCompany
        {
            get
            {
                // An office counts as a company too.
                return ContactTypeId == (long)ContactTypeEnum.ContactCompany || ContactTypeId == (long)ContactTypeEnum.SubOffice;
            }
        }

        /// <summary>
        /// Other contacts display this contact through Name, in ParentContactNameDisplay,
        /// AccountManagerName, AccountManagerDisplay and ReportsToDisplay.
        /// </summary>
        [StringLength(200, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        [Display(Name = "Name", ResourceType = typeof(Strings))]
        public string Name { get; set; }

        [StringLength(200, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Description { get; set; }

        [StringLength(20, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(20)]
        [Display(Name = "ABN", ResourceType = typeof(Strings))]
        public string ABN { get; set; }

        [StringLength(20, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(20)]
        [Display(Name = "ACN", ResourceType = typeof(Strings))]
        public string ACN { get; set; }

        /// <summary>
        /// CardId is the second column of IX_OrganisationIDCardID, after OrganisationId. The index
        /// is not declared unique, so these attributes alone do not stop two contacts in one
        /// organisation from sharing a CardId.
        /// </summary>
        [Index("IX_OrganisationIDCardID", Order = 2)]
        [Display(Name = "CardId", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string CardId { get; set; }

        # region supplier group

        /// <summary>
        /// SupplierId and StaffId both use the CardId label. SupplierId allows 30 characters, while
        /// CardId and StaffId allow 50.
        /// </summary>
        [StringLength(30, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(30)]
        [Display(Name = "CardId", ResourceType = typeof(Strings))]
        public string SupplierId { get; set; }

        # endregion

        # region staff group

        [Display(Name = "CardId", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string StaffId { get; set; }

        [Display(Name = "AccountCode", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string AccountCode { get; set; }

        [Display(Name = "AccountManager", ResourceType = typeof(Strings))]
        public long? AccountManagerId { get; set; }

        /// <summary>
        /// AccountManager is the third self-reference. It is paired with ContactAccounts through
        /// the InverseProperty below.
        /// </summary>
        [ForeignKey("AccountManagerId")]
        public virtual Contact AccountManager { get; set; }

        [InverseProperty("AccountManager")]
        public virtual ICollection<Contact> ContactAccounts { get; set; }

        /// <summary>
        /// AccountManagerName gives the same result as AccountManagerDisplay further down: the
        /// manager's Name, or an empty string when the navigation is null.
        /// </summary>
        [NotMapped]
        public string AccountManagerName
        {
            get { return AccountManager == null ? "" : AccountManager.Name; }
        }

        public bool IsPublic { get; set; }

        /// <summary>
        /// The display getters below return an empty string only when Phones itself is null. A null
        /// field inside a non-null Phones comes back as null.
        /// </summary>
        public Phones Phones { get; set; }

        // Primary Methods of Contact
        [Index("IX_Contact_4", Order = 1)]
        [StringLength(100, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        [Display(Name = "PrimaryEmail", ResourceType = typeof(Strings))]
        public string Email { get; set; }

        /// <summary>
        /// HasEmails checks Email through Email4, and any one non-empty address makes it true.
        /// PrivateEmail is not part of that check.
        /// </summary>
        [StringLength(100, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        [Display(Name = "Email2", ResourceType = typeof(Strings))]
        public string Email2 { get; set; }

        [StringLength(100, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        [Display(Name = "Email3", ResourceType = typeof(Strings))]
        public string Email3 { get; set; }

        [StringLength(100, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        [Display(Name = "Email4", ResourceType = typeof(Strings))]
        public string Email4 { get; set; }

        [StringLength(100, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        [Display(Name = "Website", ResourceType = typeof(Strings))]
        public string Website { get; set; }

        public bool UseAddress2 { get; set; }
        public bool UseAddress3 { get; set; }
        public bool UseAddress4 { get; set; }

        #endregion

        # region person

        /// <summary>
        /// StatusId is a separate, non-nullable column from ContactStatusId. ContactStatusDisplay
        /// follows only ContactStatusId's navigation.
        /// </summary>
        public long StatusId { get; set; }

        /// <summary>
        /// The id and the Salutation navigation share the Title label. SalutationDisplay reads the
        /// navigation and gives an empty string when it is null.
        /// </summary>
        [Display(Name = "Title", ResourceType = typeof(Strings))]
        public long? SalutationId { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Strings))]
        public virtual Salutation Salutation { get; set; }

        /// <summary>
        /// The value is stored as Position but labelled JobTitle on forms.
        /// </summary>
        [Display(Name = "JobTitle", ResourceType = typeof(Strings))]
        [StringLength(200, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        public string Position { get; set; }

        [Display(Name = "FirstName", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string FirstName { get; set; }

        [Display(Name = "LastName", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50)]
        public string LastName { get; set; }

        [StringLength(200, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(200)]
        [Display(Name = "FormalTitle", ResourceType = typeof(Strings))]
        public string FormalTitle { get; set; }

        /// <summary>
        /// Both employment dates are nullable and appear on forms as StartDate and EndDate.
        /// </summary>
        [Display(Name = "StartDate", ResourceType = typeof(Strings))]
        public DateTime? DateEmployment { get; set; }

        [Display(Name = "EndDate", ResourceType = typeof(Strings))]
        public DateTime? DateTermination { get; set; }

        # endregion

        # region access controls

        /// <summary>
        /// SecurityLevelDisplay and BaseSecurityLevel read the navigation. When it is not loaded or
        /// not set, they give an empty string and 0.
        /// </summary>
        [Display(Name = "SecurityLevel", ResourceType = typeof(Strings))]
        public long? SecurityLevelId { get; set; }
        public virtual SecurityLevel SecurityLevel { get; set; }

        #endregion

        # region accounting

        /// <summary>
        /// The invoice term appears on forms under the PaymentTerm label.
        /// </summary>
        [Display(Name = "PaymentTerm", ResourceType = typeof(Strings))]
        public long? InvoiceTermId { get; set; }
        public virtual InvoiceTerm InvoiceTerm { get; set; }

        /// <summary>
        /// ForeignKey links DefaultProjectNumber to this nullable id, so a contact may have no
        /// default numbering.
        /// </summary>
        public long? DefaultProjectNumberId { get; set; }
        [ForeignKey("DefaultProjectNumberId")]
        public virtual Numbering DefaultProjectNumber { get; set; }

        #endregion

        #region rate

        /// <summary>
        /// The rate getters below read StaffRates and never parse this text.
        /// </summary>
        [StringLength(1000, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(1000)]
        public string RateString { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Every getter below that matches a Start..End range against today depends on this value
        /// through UserToday, so changing a contact's timezone can move which calendar, cost row or
        /// rate variation counts as current.
        /// </summary>
        [MaxLength(100)]
        [Display(Name = "Timezone", ResourceType = typeof(Strings))]
        public string TimezoneId { get => _timezoneId; set => _timezoneId = value; }

        [Display(Name = "EmailDomain", ResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string EmailDomain { get; set; }

        /// <summary>
        /// IsActive is the last column of IX_Contact_3, and the constructor sets it to true.
        /// </summary>
        [Index("IX_Contact_3", Order = 3)]
        public bool IsActive { get; set; }

        // trackable

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// The constructor sets neither CreatedDate nor UpdatedDate, so a new contact holds
        /// DateTime.MinValue in both until something assigns them.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public long BambooId { get; set; }
        public string XeroGuid { get; set; }

        public long? HubspotId { get; set; }
        public bool? IgnoreForHubspotSync { get; set; }
        public DateTime? HubspotSyncUpdatedDate { get; set; }

        /// <summary>
        /// Display is given no ResourceType here, so "Tags" is used as literal text rather than
        /// looked up in Strings. The value is not stored.
        /// </summary>
        [Display(Name = "Tags")]
        [NotMapped]
        public string Tags { get; set; }

        /// <summary>
        /// This is today in the contact's own timezone, not the server's. All of the "current"
        /// rate, cost and calendar lookups are keyed off this.
        /// </summary>
        public DateTime UserCurrentDate => DateTime.UtcNow.AsLocalTime(TimezoneId);
        /// <summary>
        /// The integer form of today's date is what the Start/End ranges on calendars, costs and
        /// rate variations are compared against.
        /// </summary>
        public int UserToday => UserCurrentDate.Date.DateToInt();

        /// <summary>
        /// This applies the same AsLocalTime conversion that UserCurrentDate uses, so a time
        /// converted here lines up with the contact's own today.
        /// </summary>
        public DateTime ToLocalTime(DateTime dateTime) => dateTime.AsLocalTime(TimezoneId);

        /// <summary>
        /// These job and payment figures are stored columns. No getter in this class computes them.
        /// </summary>
        public int TotalJobCount { get; set; }
        public decimal TotalJobValue { get; set; }
        public decimal AverageJobValue { get; set; }
        public decimal AverageInvoicePaymentDays { get; set; }
        public decimal WinRate { get; set; }

        /// <summary>
        /// Other code fills these search columns. Within this class, only the constructor sets one
        /// of them, UpdatedDateForSearch.
        /// </summary>
        public DateTime? UpdatedDateForSearch { get; set; }
        public string CustomFieldValuesForSearch { get; set; }
        public string TagValuesForSearch { get; set; }
        public string ParentContactNameForSearch { get; set; }
        public string SalutationNameForSearch { get; set; }

        public virtual ICollection<ContactRole> Roles { get; set; }
        /// <summary>
        /// Both collections hold ProjectContact rows. MaxPortalAccessLevel and ProjectRolesDisplay
        /// read only ProjectContacts.
        /// </summary>
        public virtual ICollection<ProjectContact> ProjectContacts { get; set; }
        public virtual ICollection<ProjectContact> ProjectContactsPersonnel { get; set; }
        /// <summary>
        /// StaffRates feeds the PrimaryRate getters, HasRate and HasPrimaryRate. StaffCosts feeds
        /// the monthly-hours, cost and chargeable-hours getters.
        /// </summary>
        public virtual ICollection<StaffRate> StaffRates { get; set; }
        public virtual ICollection<StaffOvertime> StaffOvertimes { get; set; }
        public virtual ICollection<StaffCost> StaffCosts { get; set; }
        public virtual ICollection<StaffSessionDetails> StaffSessionDetails { get; set; }
        public virtual ICollection<DocumentShare> DocumentShares { get; set; }
        /// <summary>
        /// The monthly-hours getters use the first calendar whose Start..End holds UserToday, and
        /// take HoursPerWeek from it.
        /// </summary>
        public virtual ICollection<ContactCalendar> ContactCalendars { get; set; }
        public virtual ICollection<InvoiceContact> InvoiceContacts { get; set; }
        /// <summary>
        /// Despite the singular name, this is the collection that AddressHome, AddressWork,
        /// AddressPostal and AddressOther search by ContactAddressTypeId.
        /// </summary>
        public virtual ICollection<ContactAddress> ContactAddress { get; set; }

        public bool IsPrimaryForOrganisationGroup { get; set; }

        /// <summary>
        /// The value is recomputed on every read. UserToday is evaluated again inside each lambda,
        /// and each evaluation reads DateTime.UtcNow.
        /// </summary>
        [NotMapped]
        public decimal HoursPerMonth
        {
            get
            {
                // Only the first calendar whose Start..End range holds today counts. With no
                // calendar for today, the result is zero even when cost rows exist.
                ContactCalendar currentCC = ContactCalendars == null ? null : ContactCalendars.Where(c => UserToday.IsBetween(c.Start, c.End)).FirstOrDefault();

                // Both a current calendar and at least one cost row are needed. If either is
                // missing, the monthly hours are zero.
                if (currentCC != null && StaffCosts != null && StaffCosts.Any())
                {
                    // If several cost rows hold today, the first in collection order wins, the
                    // same rule as for the calendar above.
                    StaffCost currentSC = StaffCosts.Where(x => UserToday.IsBetween(x.Start, x.End)).FirstOrDefault();
                    // When no cost row covers today, the first row in the collection is used
                    // instead. Its order is whatever the collection holds, so the choice depends
                    // on load order.
                    currentSC = currentSC ?? StaffCosts.FirstOrDefault();

                    // Availability is worked out through the cost row's own Contact, so that
                    // navigation must be loaded or this line throws.
                    decimal availability = currentSC.Contact.CalculateAvailability(currentSC);

                    // Monthly hours spread a week over a year, then scale by availability: 38
                    // hours a week gives 38 * 52 / 12 = 164.67, and at availability 0.8 that is
                    // 131.73.
                    return (currentCC.HoursPerWeek * 52 / 12) * availability;
                }
                else
                {
                    return 0M;
                }
            }
        }

        [NotMapped]
        public decimal HoursPerMonthExcludingAvailability
        {
            get
            {
                ContactCalendar currentCC = ContactCalendars == null ? null : ContactCalendars.Where(c => UserToday.IsBetween(c.Start, c.End)).FirstOrDefault();

                // With a calendar for today but StaffCosts null or empty, this returns 0, so a
                // contact needs at least one cost row to have any monthly hours here.
                if (currentCC != null && StaffCosts != null && StaffCosts.Any())
                {
                    StaffCost currentSC = StaffCosts.Where(x => UserToday.IsBetween(x.Start, x.End)).FirstOrDefault();
                    currentSC = currentSC ?? StaffCosts.FirstOrDefault();

                    // Fixing availability at 1 is the only difference from HoursPerMonth, which
                    // scales by the cost row's availability instead.
                    decimal availability = 1;

                    // For example, 40 hours a week gives 40 * 52 / 12 = 173.33 hours.
                    return (currentCC.HoursPerWeek * 52 / 12) * availability;
                }
                else
                {
                    return 0M;
                }
            }
        }

        [NotMapped]
        public decimal ActualCostsPerMonth
        {
            get
            {
                if (StaffCosts != null && StaffCosts.Any())
                {
                    // The cost row is chosen by the same rule HoursPerMonth uses, so the hourly
                    // cost and the hours come from the same row. For example, 40 hours a week,
                    // availability 1 and SetCost 50 give 173.33 * 50 = 8666.67.
                    StaffCost currentSC = StaffCosts.Where(x => UserToday.IsBetween(x.Start, x.End)).FirstOrDefault();
                    currentSC = currentSC ?? StaffCosts.FirstOrDefault();

                    // The hourly figure is the cost row's SetCost.
                    decimal costPerHour = currentSC == null ? 0M : currentSC.SetCost;
                    // This uses HoursPerMonth, which already includes availability, so an empty
                    // calendar gives a zero cost even when a cost row exists.
                    return HoursPerMonth * costPerHour;
                }
                else
                {
                    return 0M;
                }
            }
        }

        [NotMapped]
        public decimal ChargableHours
        {
            get
            {
                return this.GetChargableHoursAtDate(UserToday);
            }
        }

        /// <summary>
        /// The date is the integer form made by DateToInt and is matched against each cost row's
        /// Start..End range. Only the cost row follows this date.
        /// HoursPerMonthExcludingAvailability still uses the user's today for its calendar.
        /// </summary>
        public decimal GetChargableHoursAtDate(int date)
        {
            // When there are no cost rows at all, a flat 85% utilisation applies, so 173.33
            // monthly hours gives 147.33 chargeable hours.
            decimal utilisationDefault = (decimal)85 / (decimal)100;
            // The branch depends only on whether any cost rows exist, not on whether one of them
            // holds the given date.
            if (StaffCosts != null && StaffCosts.Any())
            {
                // When no row holds the date, the first row is used instead, so a date outside
                // every range still takes some row's utilisation.
                StaffCost currentSC = StaffCosts.Where(x => date.IsBetween(x.Start, x.End)).FirstOrDefault();
                currentSC = currentSC ?? StaffCosts.FirstOrDefault();

                // Utilisation is stored as a percentage, so 75 means 0.75. A row with 0
                // utilisation gives zero chargeable hours instead of falling back to the 85%
                // default.
                decimal utilisation = (currentSC == null ? 0M : currentSC.Utilisation) / (decimal)100;

                // For example, 40 hours a week and a utilisation of 75 give 173.33 * 0.75 = 130.00
                // chargeable hours.
                return HoursPerMonthExcludingAvailability * utilisation;
            }
            else
            {
                // This branch reads the calendar directly, because
                // HoursPerMonthExcludingAvailability returns 0 when there are no cost rows. The
                // calendar is still matched on UserToday, not on the date argument.
                ContactCalendar currentCC = ContactCalendars == null ? null : ContactCalendars.Where(c => UserToday.IsBetween(c.Start, c.End)).FirstOrDefault();
                return currentCC == null ? 0M : (currentCC.HoursPerWeek * 52 / 12) * utilisationDefault;
            }
        }

        [NotMapped]
        public int MaxPortalAccessLevel
        {
            get
            {
                if (ProjectContacts != null)
                {
                    // Max over an empty list of nullable values gives null, so a contact with no
                    // project links returns 0. The list is built twice, once for the test and once
                    // for the value.
                    return ProjectContacts.ToList().Max(a => a.PortalAccessLevel) == null ? 0 : ProjectContacts.ToList().Max(a => a.PortalAccessLevel).Value;
                }
                else
                {
                    return 0;
                }
            }
        }

        #region Derived Properties

        [NotMapped]
        public virtual Address AddressHome
        {
            get
            {
                // This empty Address is only returned when there are no address rows at all.
                Address hAdd = new Address();

                if (this.ContactAddress != null && this.ContactAddress.Any())
                {
                    // If the collection is non-empty but has no type 10 entry, this gives null
                    // rather than the empty Address. Callers below check for null for that reason.
                    // Types used here are 10 home, 20 work, 30 postal and 40 other.
                    hAdd = this.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressType.Home).FirstOrDefault()?.Address;
                }
                return hAdd;
            }
        }

        [NotMapped]
        public virtual Address AddressWork
        {
            get
            {
                // The same rule applies as in AddressHome: an empty Address when there are no
                // rows, and null when rows exist but none has the Work type.
                Address wAdd = new Address();

                if (this.ContactAddress != null && this.ContactAddress.Any())
                {
                    wAdd = this.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressType.Work).FirstOrDefault()?.Address;
                }
                return wAdd;
            }
        }

        [NotMapped]
        public virtual Address AddressPostal
        {
            get
            {
                // The rule is the same as AddressHome, with the Postal type.
                Address pAdd = new Address();

                if (this.ContactAddress != null && this.ContactAddress.Any())
                {
                    pAdd = this.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressType.Postal).FirstOrDefault()?.Address;
                }
                return pAdd;
            }
        }

        [NotMapped]
        public virtual Address AddressOther
        {
            get
            {
                // The rule is the same as AddressHome, with the Other type.
                Address oAdd = new Address();

                if (this.ContactAddress != null && this.ContactAddress.Any())
                {
                    oAdd = this.ContactAddress.Where(a => a.ContactAddressTypeId == ContactAddressType.Other).FirstOrDefault()?.Address;
                }
                return oAdd;
            }
        }

        #endregion

        public virtual ICollection<NoteComment> NoteComments { get; set; }
        public virtual ICollection<Note> Notes { get; set; }
        public virtual ICollection<StaffOffice> StaffOffices { get; set; }
        public virtual ICollection<TeamStaff> TeamStaff { get; set; }
        public virtual ICollection<StaffLeavePolicy> StaffLeavePolicies { get; set; }

        /// <summary>
        /// This builds a comma-separated list of this contact's roles on one project. A manager
        /// link adds the localized ProjectManager text, and any other link adds its RoleName.
        /// Several links to the same project each add an entry, so a name can appear more than
        /// once.
        /// </summary>
        public string ProjectRolesDisplay(long ProjectId)
        {
            // ProjectContacts must be loaded. A null collection throws here.
            List<ProjectContact> contacts = ProjectContacts.Where(a => a.ProjectId == ProjectId).ToList();
            List<string> roles = new List<string>();
            contacts.ForEach(a => {
                if (a.IsManager)
                {
                    roles.Add(Strings.ProjectManager);
                }
                else if (a.RoleName != "")
                {
                    // A null RoleName is not equal to "", so it is added, and string.Join writes
                    // it as an empty entry between separators.
                    roles.Add(a.RoleName);
                }
            });
            // When no links match the project, this returns an empty string.
            return string.Join(", ", roles);
        }

        [NotMapped]
        public string RolesDisplay
        {
            get
            {
                // Each role needs its Role navigation loaded. Roles itself must not be null.
                return string.Join(", ", Roles.Select(x => x.Role.Name).ToArray());
            }
        }

        [NotMapped]
        public string ParentContactNameDisplay
        {
            get
            {
                return ParentContact == null ? "" : ParentContact.Name;
            }
        }

        [NotMapped]
        public string ParentContactNameDisplaySort
        {
            get
            {
                // Top-level contacts sort by their own name, and sub-contacts sort under their
                // parent's name, so they group together.
                return ParentContact == null ? Name : ParentContact.Name;
            }
        }

        [NotMapped]
        public string ParentContactCardIdDisplay
        {
            get
            {
                return ParentContact == null ? "" : ParentContact.CardId;
            }
        }

        [NotMapped]
        public string ContactStatusDisplay
        {
            get
            {
                return this.ContactStatus == null ? "" : this.ContactStatus.Name;
            }
        }

        [NotMapped]
        public string SalutationDisplay
        {
            get
            {
                return this.Salutation == null ? "" : this.Salutation.Name;
            }
        }

        [NotMapped]
        public string AccountManagerDisplay
        {
            get
            {
                return AccountManager == null ? "" : AccountManager.Name;
            }
        }

        /// <summary>
        /// The result is an empty string only when Phones is null. Otherwise it is the stored field
        /// as is, which may be null.
        /// </summary>
        [NotMapped]
        public string PhoneDisplay
        {
            get
            {
                return Phones == null ? "" : Phones.Phone;
            }
        }

        [NotMapped]
        public string Phone2Display
        {
            get
            {
                return Phones == null ? "" : Phones.Phone2;
            }
        }

        [NotMapped]
        public string Phone3Display
        {
            get
            {
                return Phones == null ? "" : Phones.Phone3;
            }
        }

        [NotMapped]
        public string MobileDisplay
        {
            get
            {
                return Phones == null ? "" : Phones.Mobile;
            }
        }

        [NotMapped]
        public string SkypeNameDisplay
        {
            get
            {
                return Phones == null ? "" : Phones.SkypeName;
            }
        }

        [NotMapped]
        public string TwitterDisplay
        {
            get
            {
                return Phones == null ? "" : Phones.Twitter;
            }
        }

        [NotMapped]
        public string LinkedInDisplay
        {
            get
            {
                return Phones == null ? "" : Phones.LinkedIn;
            }
        }

        #region Properties for Spreadsheet export
        /// <summary>
        /// Address1 through Address4 in these names stand for Home, Work, Postal and Other, in that
        /// order. Each getter reads its derived address twice, so the address rows are searched
        /// twice per call. With no rows at all, the fields come from the new empty Address rather
        /// than being "".
        /// </summary>
        [NotMapped]
        public string Address1Address1Display
        {
            get
            {
                return AddressHome == null ? "" : AddressHome.Address1;
            }
        }

        [NotMapped]
        public string Address1Address2Display
        {
            get
            {
                return AddressHome == null ? "" : AddressHome.Address2;
            }
        }

        [NotMapped]
        public string Address1TownDisplay
        {
            get
            {
                return AddressHome == null ? "" : AddressHome.Town;
            }
        }

        [NotMapped]
        public string Address1StateDisplay
        {
            get
            {
                return AddressHome == null ? "" : AddressHome.State;
            }
        }

        [NotMapped]
        public string Address1ZipCodeDisplay
        {
            get
            {
                return AddressHome == null ? "" : AddressHome.ZipCode;
            }
        }

        [NotMapped]
        public string Address1CountryDisplay
        {
            get
            {
                return AddressHome == null ? "" : AddressHome.Country;
            }
        }

        [NotMapped]
        public string Address2Address1Display
        {
            get
            {
                return AddressWork == null ? "" : AddressWork.Address1;
            }
        }

        [NotMapped]
        public string Address2Address2Display
        {
            get
            {
                return AddressWork == null ? "" : AddressWork.Address2;
            }
        }

        [NotMapped]
        public string Address2TownDisplay
        {
            get
            {
                return AddressWork == null ? "" : AddressWork.Town;
            }
        }

        [NotMapped]
        public string Address2StateDisplay
        {
            get
            {
                return AddressWork == null ? "" : AddressWork.State;
            }
        }

        [NotMapped]
        public string Address2ZipCodeDisplay
        {
            get
            {
                return AddressWork == null ? "" : AddressWork.ZipCode;
            }
        }

        [NotMapped]
        public string Address2CountryDisplay
        {
            get
            {
                return AddressWork == null ? "" : AddressWork.Country;
            }
        }

        [NotMapped]
        public string Address3Address1Display
        {
            get
            {
                return AddressPostal == null ? "" : AddressPostal.Address1;
            }
        }

        [NotMapped]
        public string Address3Address2Display
        {
            get
            {
                return AddressPostal == null ? "" : AddressPostal.Address2;
            }
        }

        [NotMapped]
        public string Address3TownDisplay
        {
            get
            {
                return AddressPostal == null ? "" : AddressPostal.Town;
            }
        }

        [NotMapped]
        public string Address3StateDisplay
        {
            get
            {
                return AddressPostal == null ? "" : AddressPostal.State;
            }
        }

        [NotMapped]
        public string Address3ZipCodeDisplay
        {
            get
            {
                return AddressPostal == null ? "" : AddressPostal.ZipCode;
            }
        }

        [NotMapped]
        public string Address3CountryDisplay
        {
            get
            {
                return AddressPostal == null ? "" : AddressPostal.Country;
            }
        }

        [NotMapped]
        public string Address4Address1Display
        {
            get
            {
                return AddressOther == null ? "" : AddressOther.Address1;
            }
        }

        [NotMapped]
        public string Address4Address2Display
        {
            get
            {
                return AddressOther == null ? "" : AddressOther.Address2;
            }
        }

        [NotMapped]
        public string Address4TownDisplay
        {
            get
            {
                return AddressOther == null ? "" : AddressOther.Town;
            }
        }

        [NotMapped]
        public string Address4StateDisplay
        {
            get
            {
                return AddressOther == null ? "" : AddressOther.State;
            }
        }

        [NotMapped]
        public string Address4ZipCodeDisplay
        {
            get
            {
                return AddressOther == null ? "" : AddressOther.ZipCode;
            }
        }

        [NotMapped]
        public string Address4CountryDisplay
        {
            get
            {
                return AddressOther == null ? "" : AddressOther.Country;
            }
        }
        #endregion

        #region ViewHelpers

        [NotMapped]
        public bool HasEmails
        {
            get
            {
                // Null and empty strings both count as no address. Whitespace counts as an
                // address.
                return (!string.IsNullOrEmpty(Email) || !string.IsNullOrEmpty(Email2) || !string.IsNullOrEmpty(Email3)) || !string.IsNullOrEmpty(Email4);
            }
        }

        [NotMapped]
        public bool HasSocials
        {
            get
            {
                // Phones is read without a null check, unlike the display properties above. It is
                // set in the constructor but can be replaced with null.
                return (!string.IsNullOrEmpty(Phones.SkypeName) || !string.IsNullOrEmpty(Phones.LinkedIn)) || !string.IsNullOrEmpty(Phones.Twitter);
            }
        }

        [NotMapped]
        public bool HasAddresses
        {
            get
            {
                // The null checks are needed because each typed address is null when rows exist
                // but none has that type. For an address that is found, HasAddress decides.
                return (AddressHome != null && AddressHome.HasAddress) || (AddressWork != null && AddressWork.HasAddress) || (AddressPostal != null && AddressPostal.HasAddress) || (AddressOther != null && AddressOther.HasAddress);
            }
        }

        [NotMapped]
        public string PrimaryRate
        {
            get
            {
                // The result stays an empty string when there are no rates, no default rate, or
                // the default rate has no Rate or variations.
                string PrimaryRate = "";
                if (StaffRates != null && StaffRates.Count > 0)
                {
                    // Unlike PrimaryRateValue, this takes the first variation with no date or
                    // deletion filter, so the two can disagree.
                    RateVariation rate = StaffRates.Where(a => a.IsDefault).FirstOrDefault()?.Rate?.Variations?.FirstOrDefault();
                    if (rate != null)
                    {
                        PrimaryRate = rate.DisplayValue;
                    }
                }

                return PrimaryRate;
            }
        }

        /// <summary>
        /// This has no [NotMapped], but it is read-only, so Entity Framework does not map it.
        /// </summary>
        public string PrimaryRateName
        {
            get
            {
                string PrimaryRateName = "";
                if (StaffRates != null && StaffRates.Count > 0)
                {
                    // If several rates are marked IsDefault, only the first in collection order
                    // counts. The same rule holds in PrimaryRate, PrimaryRateValue and
                    // PrimaryRateId.
                    StaffRate staffrates = StaffRates.Where(a => a.IsDefault).FirstOrDefault();
                    if (staffrates != null)
                    {
                        PrimaryRateName = staffrates.Name;
                    }
                }

                return PrimaryRateName;
            }
        }

        [NotMapped]
        public decimal PrimaryRateValue
        {
            get
            {
                // new decimal() is 0. It is returned when there is no default rate, its Rate or
                // Variations is null, or no variation qualifies.
                decimal PrimaryRateValue = new decimal();
                if (StaffRates != null && StaffRates.Count > 0)
                {
                    StaffRate staffrates = StaffRates.Where(a => a.IsDefault).FirstOrDefault();
                    if (staffrates != null && staffrates.Rate != null && staffrates.Rate.Variations != null)
                    {
                        // The current primary rate is the latest-ending, non-deleted variation
                        // that covers today and is not tied to a rate group, stage or project,
                        // where 0 means none. When no such variation exists, the value is 0.
                        RateVariation variation = staffrates.Rate.Variations.Where(x => !x.IsDeleted && x.RateGroupId == 0 && x.StageId == 0 && x.ProjectId == 0 && UserToday.IsBetween(x.Start, x.End)).OrderByDescending(x => x.End).FirstOrDefault();

                        // For example, if two qualifying variations both hold today, the one whose
                        // End is later is chosen.
                        if (variation != null)
                        {
                            PrimaryRateValue = variation.Value;
                        }
                    }
                }

                return PrimaryRateValue;
            }
        }

        [NotMapped]
        public long PrimaryRateId
        {
            get
            {
                // This gives the RateId of the first IsDefault StaffRate, or 0 when there is none.
                long PrimaryRateId = 0;
                if (StaffRates != null && StaffRates.Count > 0)
                {
                    StaffRate staffrates = StaffRates.Where(a => a.IsDefault).FirstOrDefault();
                    if (staffrates != null)
                    {
                        PrimaryRateId = staffrates.RateId;
                    }
                }

                return PrimaryRateId;
            }
        }

        [NotMapped]
        public string SecurityLevelDisplay
        {
            get
            {
                return SecurityLevel != null ? SecurityLevel.Name : "";
            }
        }

        [NotMapped]
        public long BaseSecurityLevel
        {
            get
            {
                // When SecurityLevel is not loaded or not set, this returns 0.
                return SecurityLevel != null ? SecurityLevel.BaseAccessLevel : 0;
            }
        }

        [NotMapped]
        public string ReportsToDisplay
        {
            get
            {
                return ReportsTo != null ? ReportsTo.Name : "";
            }
        }

        [NotMapped]
        public string ReportsToEmailDisplay
        {
            get
            {
                return ReportsTo != null ? ReportsTo.Email : "";
            }
        }

        #endregion

        /// <summary>
        /// Entity Framework does not load this list, and the constructor does not set it, so it
        /// stays null until code assigns it.
        /// </summary>
        [NotMapped]
        public virtual IList<Invoice> ContactInvoices { get; set; }

        /// <summary>
        /// The result is true when any StaffRate links rateId, whether or not it is the default.
        /// Null or empty StaffRates give false.
        /// </summary>
        public bool HasRate(long rateId)
        {
            bool hasRate = false;
            if (StaffRates != null && StaffRates.Count > 0)
            {
                hasRate = StaffRates.Any(r => r.RateId == rateId);
            }

            return hasRate;
        }

        /// <summary>
        /// A contact with no default rate has PrimaryRateId 0, so this is true for rateId 0.
        /// </summary>
        public bool HasPrimaryRate(long rateId)
        {
            return PrimaryRateId == rateId;
        }

        public long? PublicHolidayCalendarId { get; set; }
        public virtual PublicHolidayCalendar PublicHolidayCalendar { get; set; }

        public DateTime? DateOfBirth { get; set; }
        public GenderOptions? Gender { get; set; }
        public MaritalStatusOptions? MaritalStatus { get; set; }
        public string EmergencyContactName { get; set; }
        public string EmergencyContactPhone { get; set; }

        /// <summary>
        /// PrivateEmail is not among the addresses HasEmails checks.
        /// </summary>
        [StringLength(100, ErrorMessageResourceName = nameof(Strings.XYZCannotBeLongerThanABCCharacters), ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        [Display(Name = "PrivateEmail", ResourceType = typeof(Strings))]
        public string PrivateEmail { get; set; }
        /// <summary>
        /// Unlike PrivateEmail, the emergency contact fields carry no length attributes.
        /// </summary>
        public string EmergencyContactEmail { get; set; }
        public string EmergencyContactRelationship { get; set; }

        public string AccountStrategy { get; set; }

        #region contact merge

        /// <summary>
        /// These are plain nullable ids with no navigation properties attached.
        /// </summary>
        public long? MergeContactFrom { get; set; }
        public long? MergeContactTo { get; set; }

        #endregion

        public virtual ICollection<InvoiceActivityAudit> InvoiceActivityAudits { get; set; }
        public virtual ICollection<InvoiceActivityAuditContact> InvoiceActivityAuditContacts { get; set; }

        public DateTime? LastAccessedInboxAssistant { get; set; }
        public DateTime? LastPreloadedInboxAssistant { get; set; }
    }
}
