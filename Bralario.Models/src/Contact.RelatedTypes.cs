/*
 * Holds the contact-related data shapes: a spreadsheet import row, form and paging inputs,
 * organisation and personnel view models, and Entity Framework entities for roles, salutations and
 * personnel history. ImportContactRow is where data actually flows: its ExcelColumn-tagged
 * properties carry spreadsheet cells, and CopyToContact then writes the row's values and
 * deep-copied addresses onto a Contact. ExcelColumnAttribute turns each resource key into a
 * localized column header when the attribute is instantiated. ContactOrganisation builds logo URLs
 * from WellKnownConfig.BlobUri or, when there is no logo, from an avatar service keyed by the
 * organisation's initials. The remaining types carry no behaviour beyond constructor defaults,
 * validation attributes and index declarations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.L10n;
using Bralario.Models.Common;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using StringExtensions = Bralario.Infrastructure.StringExtensions;

namespace Bralario.Models
{
    /// <summary>
    /// Flat row describing one contact as a team member, with skills, qualifications, reporting
    /// line, primary rate, daily hours and timezone.
    /// </summary>
    public class ContactTeamBuilder
    {
        /// <summary>
        /// Both lists start empty, so callers can add to Skills and Qualifications right away on a
        /// new instance.
        /// </summary>
        public ContactTeamBuilder(){
            this.Skills=new List<Tag>();
            this.Qualifications=new List<Qualifications>();
        }
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public List<Tag> Skills { get; set; }
        public List<Qualifications> Qualifications { get; set; }
        public long? ReportsToId { get; set; }
        public string PrimaryRateName { get; set; }
        public long PrimaryRateId { get; set; }
        public decimal HoursPerDay { get; set; }
        public string TimezoneId { get; set; }

    }
    public class ContactType
    {        
        public int Id { get; set; }
        public string Name { get; set; }

        // Ids of the ContactTypes rows (ContactTypeEnum) under the names callers use.
        public const long Company = (long)ContactTypeEnum.ContactCompany;
        public const long Individual = (long)ContactTypeEnum.ContactIndivisual;
        public const long Personnel = (long)ContactTypeEnum.Personnel;
    }

    /// <summary>
    /// Tags an import property with its spreadsheet header, stored as the localized text rather
    /// than as the resource key.
    /// </summary>
    public class ExcelColumnAttribute : Attribute
    {
        public string ColumnName { get; set; }

        /// <summary>
        /// The lookup runs when reflection instantiates the attribute, so the header follows the
        /// current UI culture at that moment; ResourceManager.GetString returns null for a key it
        /// cannot find, leaving ColumnName null.
        /// </summary>
        public ExcelColumnAttribute(string columnNameResxKey)
        {
            ColumnName = Bralario.L10n.Strings.ResourceManager.GetString(columnNameResxKey);
        }
    }

    /// <summary>
    /// Carries one spreadsheet row of a contact import; untagged properties are filled by other
    /// code rather than read from a column.
    /// </summary>
    public class ImportContactRow : ImportRow
    {
        /// <summary>
        /// RoleIds starts empty so that resolved role ids can be appended without a null check.
        /// </summary>
        public ImportContactRow()
        {
            RoleIds = new List<long>();
        }

        // static fields


        [ExcelColumn("ImportContactColumn_CompanyName")]
        public string CompanyName { get; set; }

        [ExcelColumn("ImportContactColumn_PersonTitle")]
        public string PersonTitle { get; set; }

        /// <summary>
        /// Has no ExcelColumn, so it stays null unless other code resolves PersonTitle into an id.
        /// </summary>
        public long? SalutationId { get; set; }

        [ExcelColumn("ImportContactColumn_PersonFirstname")]
        public string PersonFirstName { get; set; }

        [ExcelColumn("ImportContactColumn_PersonLastName")]
        public string PersonLastName { get; set; }

        [ExcelColumn("ImportContactColumn_UniqueID")]
        public string UniqueId { get; set; }

        [ExcelColumn("ImportContactColumn_Type")]
        public string ContactTypeName { get; set; }
        /// <summary>
        /// Resolved id paired with ContactTypeName; CopyToContact branches on this value and never
        /// on the name text.
        /// </summary>
        public long ContactTypeId { get; set; }

        [ExcelColumn("ImportContactColumn_Roles")]
        public string Roles { get; set; }
        /// <summary>
        /// Resolved ids for the text in Roles; CopyToContact does not copy them onto the Contact.
        /// </summary>
        public List<long> RoleIds { get; set; }

        [ExcelColumn("ImportContactColumn_Status")]
        public string Status { get; set; }
        public long StatusId { get; set; }

        [ExcelColumn("ImportContactColumn_ACN")]
        public string TaxReg { get; set; }

        [ExcelColumn("ImportContactColumn_ABN")]
        public string ABN { get; set; }

        [ExcelColumn("ImportContactColumn_Website")]
        public string Website { get; set; }

        [ExcelColumn("ImportContactColumn_JobTitle")]
        public string JobTitle { get; set; }

        public Phones Phones { get; set; }

        [ExcelColumn("ImportContactColumn_Emaildomain")]
        public string EmailDomain { get; set; }

        [ExcelColumn("ImportContactColumn_Email1")]
        public string Email1 { get; set; }

        [ExcelColumn("ImportContactColumn_Email2")]
        public string Email2 { get; set; }

        [ExcelColumn("ImportContactColumn_Email3")]
        public string Email3 { get; set; }

        [ExcelColumn("ImportContactColumn_Email4")]
        public string Email4 { get; set; }

        [ExcelColumn("ImportContactColumn_Tags")]
        public string Tags { get; set; }


        /// <summary>
        /// Unlike the string columns above, these columns are typed, so whatever fills them from
        /// the sheet must convert the cell text to int, bool or long.
        /// </summary>
        [ExcelColumn("ImportContactColumn_WorkflowType")]
        public int WorkflowType { get; set; }
        [ExcelColumn("ImportContactColumn_RecordNestingLevel")]
        public int RecordNestingLevel { get; set; }
        [ExcelColumn("ImportContactColumn_IsCustomer")]
        public bool IsCustomer { get; set; }
        [ExcelColumn("ImportContactColumn_IsSupplier")]
        public bool IsSupplier { get; set; }

        [ExcelColumn("ImportContactColumn_ExternalId")]
        public string ExternalId { get; set; }

        [ExcelColumn("ImportContactColumn_ConnectSettingsId")]
        public long ConnectSettingsId { get; set; }

        // end static fields
        
        


        // dynamically filled
        public bool IsDuplicateInSuccessRecords { get; set; }
        /// <summary>
        /// Text explaining the duplicate, kept with the two flags so the reason can be reported for
        /// this row.
        /// </summary>
        public string IsDuplicateErrorMessage { get; set; }
        public bool IsDuplicateInReadyToImport { get; set; }
        /// <summary>
        /// Each of these four must be non-null before CopyToContact runs, because CopyAddress reads
        /// the source's fields without a null check.
        /// </summary>
        public ContactAddress StreetAddress { get; set; }
        public ContactAddress PostalAddress { get; set; }
        public ContactAddress BillingAddress { get; set; }
        public ContactAddress OtherAddress { get; set; }
        public string AccountCode { get; set; }

        /// <summary>
        /// Overwrites the target's fields with this row's values, nulls included, and returns the
        /// same instance so the call can be chained or used inline.
        /// </summary>
        public Contact CopyToContact(Contact contactToCopyTo)
        {
            // Company rows take their name from CompanyName and clear Position; for example, a row
            // whose ContactTypeId equals Contact.Company with CompanyName "Acme" gives Name "Acme"
            // and Position null.
            if (ContactTypeId == Contact.Company)
            {
                contactToCopyTo.Name = CompanyName;
                contactToCopyTo.Position = null;
            }
            else
            {
                // Any type other than company keeps the job title as Position.
                contactToCopyTo.Position = JobTitle;

                if (!string.IsNullOrWhiteSpace(contactToCopyTo.Name))
                    contactToCopyTo.Name = PersonFirstName + " " + PersonLastName;
            }

            // These assignments run for every type, so a company contact still receives the person
            // first and last names from the row.
            contactToCopyTo.SalutationId = SalutationId;
            contactToCopyTo.FirstName = PersonFirstName;
            contactToCopyTo.LastName = PersonLastName;
            contactToCopyTo.CardId = UniqueId;
            ContactTypeId = ContactTypeId;
            contactToCopyTo.StatusId = StatusId;
            contactToCopyTo.ACN = TaxReg;
            contactToCopyTo.ABN = ABN;
            contactToCopyTo.Website = Website;
            contactToCopyTo.EmailDomain = EmailDomain;
            contactToCopyTo.Phones = Phones;
            contactToCopyTo.Email = Email1;
            contactToCopyTo.Email2 = Email2;
            contactToCopyTo.Email3 = Email3;
            contactToCopyTo.Email4 = Email4;
            contactToCopyTo.Tags = Tags;
            contactToCopyTo.ContactTypeId = ContactTypeId;
            contactToCopyTo.ParentContactId = ParentId;

            // Replaces the whole address collection with fresh copies in a fixed order (street,
            // postal, billing, other), so the Contact never shares ContactAddress instances with
            // the import row.
            contactToCopyTo.ContactAddress = new List<ContactAddress>
            {
                CopyAddress(StreetAddress),
                CopyAddress(PostalAddress),
                CopyAddress(BillingAddress),
                CopyAddress(OtherAddress)
            };

            contactToCopyTo.AccountCode = this.AccountCode;

            return contactToCopyTo;
        }

        /// <summary>
        /// Creates a new ContactAddress and a new Address instead of reusing the source objects;
        /// the Id and ContactId are kept so the copy still refers to the same records.
        /// </summary>
        private static ContactAddress CopyAddress(ContactAddress source)
        {
            var a = new ContactAddress();
            a.ContactAddressTypeId = source.ContactAddressTypeId;
            a.ContactId = source.ContactId;
            a.Id = source.Id;
            // Address is always non-null on the copy; when the source has none, the copy gets an
            // empty Address with default field values.
            a.Address = new Address();
            if (source.Address != null)
            {
                a.Address.Address1 = source.Address.Address1;
                a.Address.Address2 = source.Address.Address2;
                a.Address.AddressTypeId = source.Address.AddressTypeId;
                a.Address.Country = source.Address.Country;
                a.Address.State = source.Address.State;
                a.Address.Country = source.Address.Country;
                a.Address.ZipCode = source.Address.ZipCode;
                a.Address.Town = source.Address.Town;
            }
            return a;
        }

    }

    /// <summary>
    /// Holds only the ids a queued contact-merge job needs, namely the queue entry, the two
    /// contacts and their organisation, and no contact data.
    /// </summary>
    public class MergeContactJobData
    {
        public long UserJobQueueId { get; set; }
        public long DestinationContactId { get; set; }
        public long SourceContactId { get; set; }
        public long OrganisationId { get; set; }
    }

    public class CompanyDElete
    {
    }

    public class ContactInput
    {
        /// <summary>
        /// New inputs default to company mode with empty categories, both addresses and phones
        /// allocated, so a form can bind to nested fields without null checks.
        /// </summary>
        public ContactInput()
        {
            IsCompany = true;
            CategoryIds = new List<long>();
            PostalAddress = new Address();
            StreetAddress = new Address();
            Phones = new Phones();
        }

        //Property to support Edit a Company page
        public long Id { get; set; }
        public long RelationId { get; set; }
        public long OrganisationId { get; set; }
        public long? UserProfileId { get; set; }
        public bool IsCompany { get; set; }
        public string Name { get; set; }
        public string CardId { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Validation requires LastName whether or not IsCompany is set.
        /// </summary>
        [Required]
        public string LastName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Example: IsCompany false with FirstName "Ana" and LastName "Li" gives "Ana", because
        /// only FirstName is used; with the constructor default of true, Name is returned.
        /// </summary>
        public string DisplayName { get { return IsCompany ? Name : FirstName; } }
        public bool IsActive { get; set; }

        public IEnumerable<long> CategoryIds { get; set; }
        
        public Phones Phones { get; set; }


        // properties for address able
        public Address PostalAddress { get; set; }
        public Address StreetAddress { get; set; }
    }
    
    public class ContactLegacyCriteria : PagingCriteria
    {
        public long ContactId { get; set; }
        /// <summary>
        /// The filter id is labelled with the "Roles" resource string in the UI.
        /// </summary>
        [Display(Name = "Roles", ResourceType = typeof(Strings))]
        public long? CategoryId { get; set; }
        public string Search { get; set; }
    }

    public class ContactOrganisation
    {
        /// <summary>
        /// New organisations start active and public until the caller changes these.
        /// </summary>
        public ContactOrganisation()
        {
            IsActive = true;
            Public = true;
        }

        public long Id { get; set; }
        public bool Public { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "Name")]
        [StringLength(50, ErrorMessage = "The {0} must be at least {2} characters long.")]
        public string OrganisationName { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "TradingAs", ResourceType = typeof(Strings))]
        public string TrandingAs { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "Company_Slug", ResourceType = typeof(Strings))]
        [StringLength(20, ErrorMessage = "The {0} must be at least {2} characters long.")]
        [RegularExpression("^[0-9a-zA-Z]+$", ErrorMessage = "Characters or numbers only")]
        public string OrganisationSlug { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "Industry")]
        public long? IndustryId { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "Product")]
        public long? ProductTypeId { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "Currency")]
        public long CurrencyId { get; set; }

        /// <summary>
        /// True for three specific ProductTypeId values; a null ProductTypeId matches none of them
        /// and gives false.
        /// </summary>
        public bool IsTrial
        {
            get
            {
                return ProductTypeId == 450 ||
                       ProductTypeId == 350 ||
                       ProductTypeId == 550;
            }
        }

        /// <summary>
        /// Computed on every read from OrganisationName; the avatar URLs below embed this value.
        /// </summary>
        public string Initals
        {
            get
            {
                return this.OrganisationName.ToInitials();
            }
        }

        /// <summary>
        /// Checks one of the three values that IsTrial accepts, so IsOnTrial true always implies
        /// IsTrial true.
        /// </summary>
        public bool IsOnTrial
        {
            get
            {
                return ProductTypeId == 350;
            }
        }
        public bool IsActive { get; set; }

        /// <summary>
        /// Both the id and the country text are required by validation, and both show under the
        /// same "Country" label.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [Display(Name = "Country")]
        public long? CountryId { get; set; }

        [Required(ErrorMessage = "Required")]
        [Display(Name = "Country")]
        public string Country { get; set; }

        public string TimezoneId { get; set; }

        public bool HasLogo { get; set; }
        public string Logo { get; set; }

        /// <summary>
        /// Without a logo this returns the avatar-service image at size 80 built from Initals; with
        /// one it returns the blob URL. The three sibling properties differ only in the avatar size
        /// (36, 40, 30), so for a stored logo all four return the same URL.
        /// </summary>
        public string LogoUrl
        {
            get
            {
                if (!HasLogo)
                    return string.Format("https://avatars.example/img/80/{0}.jpg", Initals);
                return GetLogoUrl(HasLogo, Logo);
            }
        }

        public string LogoMidUrl
        {
            get
            {
                if (!HasLogo)
                    return string.Format("https://avatars.example/img/36/{0}.jpg", Initals);
                return GetLogoUrl(HasLogo, Logo);
            }
        }

        public string Logo40Url
        {
            get
            {
                if (!HasLogo)
                    return string.Format("https://avatars.example/img/40/{0}.jpg", Initals);
                return GetLogoUrl(HasLogo, Logo);
            }
        }

        public string LogoSmallUrl
        {
            get
            {
                if (!HasLogo)
                    return string.Format("https://avatars.example/img/30/{0}.jpg", Initals);
                return GetLogoUrl(HasLogo, Logo);
            }
        }

        /// <summary>
        /// Static form of Logo40Url for callers that only have the raw values; the initials come
        /// from the name passed in rather than from OrganisationName.
        /// </summary>
        public static string GetLogo40Url(bool hasLogo, string logo, string name)
        {
            return hasLogo ?
                WellKnownConfig.BlobUri + "contactlogo/" + logo : 
                string.Format("https://avatars.example/img/40/{0}.jpg", name.ToInitials());
        }

        /// <summary>
        /// Appends the stored logo name under the "contactlogo/" path of WellKnownConfig.BlobUri;
        /// returns an empty string when hasLogo is false, so callers wanting a fallback image must
        /// check HasLogo first, as the properties above do.
        /// </summary>
        public static string GetLogoUrl(bool hasLogo, string logo)
        {
            return hasLogo ? WellKnownConfig.BlobUri + "contactlogo/" + logo :
                string.Empty;
        }
    }

    /// <summary>
    /// PersonnelBase plus the slug and the id and name of the company the person belongs to.
    /// </summary>
    public class Personnel : PersonnelBase
    {
        public string Slug { get; set; }
        public long CompanyId { get; set; }
        public string CompanyName { get; set; }
    }

    public abstract class PersonnelBase
    {
        /// <summary>
        /// Address and Phones are created up front so that forms and views can bind to nested
        /// fields; IsActive defaults to true.
        /// </summary>
        public PersonnelBase()
        {
            Address = new Address();
            Phones = new Phones();
            IsActive = true;
        }

        public long Id { get; set; }

        [Required]
        [Display(Name = "FirstName", ResourceType = typeof(Strings))]
        [StringLength(50, ErrorMessage = "The {0} must be at least {2} characters long.")]
        public string FirstName { get; set; }

        [Display(Name = "LastName", ResourceType = typeof(Strings))]
        public string LastName { get; set; }

        [Required]
        [DataType(DataType.EmailAddress)]
        [EmailAddress]
        [Display(Name = "Email", ResourceType = typeof(Strings))]
        public string Email { get; set; }

        [DataType(DataType.Url)]
        [Url]
        [Display(Name = "Website", ResourceType = typeof(Strings))]
        public string Website { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Strings))]
        public string Salutation { get; set; }
        public long? SalutationId { get; set; }
        
        [Display(Name = "FormalTitle", ResourceType = typeof(Strings))]
        public string FormalTitle { get; set; }

        [Display(Name = "CardId", ResourceType = typeof(Strings))]
        public string CardId { get; set; }

        public Phones Phones { get; set; }

        public virtual Address Address { get; set; }
        public bool IsActive { get; set; }
        public DateTime DateCreated { get; set; }

        [Display(Name = "EmploymentDate", ResourceType = typeof(Strings))]
        public DateTime? DateEmployment { get; set; }
        [Display(Name = "TerminationDate", ResourceType = typeof(Strings))]
        public DateTime? DateTermination { get; set; }

        public string Mobile { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// Concatenation treats a null part as empty, so FirstName "Ana" with no LastName gives
        /// "Ana " with a trailing space; Email is used only when both names are blank or null.
        /// </summary>
        public virtual string FullName
        {
            get
            {
                return !string.IsNullOrWhiteSpace(FirstName) || !string.IsNullOrWhiteSpace(LastName) ? FirstName + " " + LastName : Email;
            }
        }
    }

    /// <summary>
    /// Paging criteria for listing the staff of one contact, optionally narrowed by level and by
    /// search text.
    /// </summary>
    public class ContactStaffCriteria : PagingCriteria
    {        
        public long ContactId { get; set; }
        public long? LevelId { get; set; }
        public string Search { get; set; }
    }

    public class PersonnelHistory : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// The composite index IX_PersonnelHistory_1 orders its columns as OrganisationId,
        /// ContactId and then Id, so lookups that filter by organisation and then by contact can
        /// use it.
        /// </summary>
        [Index("IX_PersonnelHistory_1", Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        [Index("IX_PersonnelHistory_1", Order = 3)]
        public long Id { get; set; }

        [Index("IX_PersonnelHistory_1", Order = 2)]
        public long ContactId { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// Column limits of 200 and 100 characters are enforced by the schema that these MaxLength
        /// attributes generate.
        /// </summary>
        [MaxLength(200)]
        public string OriginalContactName { get; set; }
        public DateTime LeftDate { get; set; }
        [MaxLength(200)]
        public string Note { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }

    public class PortalAccessLevel
    {
        public long Id { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The highest level (ProjectContact.PortalAccessLevel 2): manages the project's portal.
        /// </summary>
        public const int Admin = 2;
    }

    /// <summary>
    /// Flat, denormalised record pairing the session fields (login, sequence, user) with a
    /// contact's display and contact details; it has no navigation properties.
    /// </summary>
    public class RecentContactSummary
    {
        //Session entities
        //======================================================
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long SynergyLoginId { get; set; }
        public long Sequence { get; set; }
        public string UserName { get; set; }

        //Contact Entities
        //======================================================
        public long ContactId { get; set; }
        public long ContactTypeId { get; set; }
        public string Name { get; set; }
        public string ParentContactName { get; set; }
        public string Roles { get; set; }
        public string Mobile { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string SkypeName { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string Position { get; set; }
    }

    public class Role : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Role's composite index puts OrganisationId first and the identity key Id second, which
        /// is the reverse of how the attribute appears on the class.
        /// </summary>
        [Index("IX_Role_1", Order = 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Index("IX_Role_1", Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        [Display(Name = "Name", ResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Name { get; set; }

        public bool IsActive { get; set; }
        public bool IsDefault { get; set; } // Default carried out job description

        public bool IsStaff { get; set; } // Used in facility

        public bool IsContact { get; set; } // is a non company generic job title when the company types are added.

        public bool IsStaffDefault { get; set; } // For Timesheet staff selection.

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }


        /// <summary>
        /// Virtual navigation collections let Entity Framework proxies load the linked contact
        /// roles and project contacts on first access.
        /// </summary>
        public virtual ICollection<ContactRole> ContactRoles { get; set; }
        public virtual ICollection<ProjectContact> ProjectContacts { get; set; }
    }

    /// <summary>   Salutation entity. </summary>
    public class Salutation : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Salutation's index IX_Salutation_1 leads with OrganisationId and then Id, matching
        /// lookups of the salutations that belong to one organisation.
        /// </summary>
        [Index("IX_Salutation_1", Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        [Index("IX_Salutation_1", Order = 2)]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Name { get; set; }
        public bool IsActive { get; set; }
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual ICollection<Contact> Contacts { get; set; }
    }
}
