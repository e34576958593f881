/*
 * Gathers the numeric ids, enum values, alias names and lookup tables the rest of the program uses
 * to read and label stored codes. Many entries are aliases: two names sharing one number, written
 * as a reference to another member or as a repeated literal, so comparing against any of them
 * matches the same stored value. The const fields are compiled into every caller, so changing one
 * needs the callers rebuilt. The static dictionaries and lists are built once when the class is
 * first used. A repeated key in any of them makes that initialisation throw, and the whole class
 * then fails with TypeInitializationException.
 */
namespace Bralario.Infrastructure
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Fixed ids, names and lists shared by every part. Ids held in database columns are long
    /// constants, so they compare with the column without a cast; the rest are enums, whose names
    /// are also queue and status names.
    /// </summary>
    public static class WellKnownConstants
    {
        #region Keys

        /// <summary>
        /// Claim value of users signed in through the directory; compared in lower case.
        /// </summary>
        public const string AD_LOGIN_PROVIDER = "azuread";

        /// <summary>
        /// Owin environment key set when the request came through the token service.
        /// </summary>
        public const string STS_KEY = "synergy.sts";

        /// <summary>
        /// Prefix of the per office file instruction queue keys.
        /// </summary>
        public const string IO_QUEUE_KEY = "io_queue_";

        /// <summary>
        /// Long constants like the other stored ids, so they compare with a long column value
        /// directly. The three are distinct and have no aliases.
        /// </summary>
        public const long CommunicationStatusDraft = 1;
        public const long CommunicationStatusPending = 2;
        public const long CommunicationStatusResponded = 3;

        #endregion

        #region Countries

        /// <summary>
        /// The country checks take a country name or its two or three letter code in any case,
        /// e.g. "Australia", "au" or "AUS".
        /// </summary>
        public static bool CountryIsAustralia(this string country)
        {
            // Every check hands its names to CountryIs, which trims and lower-cases the input, so
            // " AUS " matches. The listed names must therefore be written in lower case.
            return CountryIs(country, "australia", "au", "aus");
        }

        public static bool CountryIsNewZealand(this string country)
        {
            return CountryIs(country, "new zealand", "nz", "nzl");
        }

        public static bool CountryIsUnitedKingdom(this string country)
        {
            // Besides the codes, "great britain" and "england" count as the United Kingdom; any
            // name not listed, such as "wales", does not.
            return CountryIs(country, "united kingdom", "uk", "gb", "gbr", "great britain", "england");
        }

        public static bool CountryIsAmerica(this string country)
        {
            // "us" and "usa" match, but "u.s.a." does not, since only surrounding spaces and case
            // are normalised.
            return CountryIs(country, "united states", "united states of america", "america", "usa", "us");
        }

        private static bool CountryIs(string country, params string[] names)
        {
            // Null, empty and whitespace-only input is never a match.
            if (string.IsNullOrWhiteSpace(country))
            {
                return false;
            }
            // Contains on the array uses ordinal string equality, so the input must equal a listed
            // name exactly once trimmed and lower-cased.
            return names.Contains(country.Trim().ToLowerInvariant());
        }

        /// <summary>
        /// European countries by English region name, true for members of the European Union
        /// (billed in euro) and false for the rest of Europe. The United Kingdom is billed on its
        /// own and is not listed.
        /// </summary>
        public static readonly Dictionary<string, bool> EuropeanCountries = new Dictionary<string, bool>
        {
            { "Austria", true }, { "Belgium", true }, { "Bulgaria", true }, { "Croatia", true },
            { "Cyprus", true }, { "Czechia", true }, { "Czech Republic", true }, { "Denmark", true },
            { "Estonia", true }, { "Finland", true }, { "France", true }, { "Germany", true },
            { "Greece", true }, { "Hungary", true }, { "Ireland", true }, { "Italy", true },
            { "Latvia", true }, { "Lithuania", true }, { "Luxembourg", true }, { "Malta", true },
            { "Netherlands", true }, { "Poland", true }, { "Portugal", true }, { "Romania", true },
            { "Slovakia", true }, { "Slovenia", true }, { "Spain", true }, { "Sweden", true },
            { "Albania", false }, { "Andorra", false }, { "Bosnia & Herzegovina", false }, { "Iceland", false },
            { "Liechtenstein", false }, { "Moldova", false }, { "Monaco", false }, { "Montenegro", false },
            { "North Macedonia", false }, { "Norway", false }, { "San Marino", false }, { "Serbia", false },
            { "Switzerland", false }, { "Ukraine", false }
        };

        /// <summary>
        /// Explicit numbers from 1, so the default value 0 of a BillingCurrencies variable is none
        /// of the four names.
        /// </summary>
        public enum BillingCurrencies
        {
            AudCurrency = 1,
            USDollar = 2,
            EuroAus = 3,
            EuroUsa = 4
        }

        #endregion

        #region Queues

        /// <summary>
        /// Each member's name is the name of its queue.
        /// </summary>
        public enum JobQueueType
        {
            /// <summary>
            /// Members have no explicit numbers, so each takes its position from 0 in the order
            /// written. Code that uses the names as queue names is unaffected by reordering.
            /// Anything that stores the numbers would see them shift if a member is inserted.
            /// </summary>
            AccountPasswordReset,
            ApiPost,
            AppApproved,
            AppRequestApproval,
            ApplicationApproved,
            /// <summary>
            /// Names are used exactly as written, case and underscores included, so
            /// COPY_DOCUMENT_TEMPLATES and PREVIEW_QUEUE name their queues in that form.
            /// </summary>
            COPY_DOCUMENT_TEMPLATES,
            CommunicationNotification,
            ConnectQueue,
            Data,
            DocumentConvert,
            DocumentExternalBulkShare,
            DocumentExternalShare,
            DocumentInternalBulkShare,
            DocumentInternalShare,
            EmailNotificationForExternalShareSet,
            EmailNotificationForExternalSharingOfDocument,
            EmailNotificationForInternalShareSet,
            EmailNotificationForNewSubmittal,
            EmailNotificationForPortalInvitation,
            EmailNotificationForProjectContactInvitationRequest,
            EmailNotificationForSubmittalAccept,
            EmailNotificationForSubmittalDeclne,
            EmailNotificationForSubmittalEdit,
            EmailNotificationInternalSharingOfDocument,
            EmailTestTemplate,
            EmailVerification_NewUser,
            EmailVerification_ToFirstProfile,
            ExtractDocumentPreviewImage,
            FileNotification,
            ForgotPassword,
            FreeTrialExpiringSoon,
            GeneralApiTasks,
            GenericTableMessage,
            ImportProjectProvision,
            ImportsQueue,
            InvoiceShare,
            InvoiceShareAsPdf,
            JobTypeFinancesAsync,
            MessageSent,
            Migration,
            NewUserCreated,
            Note,
            NoteNotification,
            OnBoarding,
            OrganisationCreated,
            OutlookItem,
            PREVIEW_QUEUE,
            PasswordForgot,
            PortalInvitation,
            PraTemplateDocumentMove,
            PracticeInvoiceShareWithPdfAttachment,
            PracticeInvoiceSharingNotification,
            PracticeQueue,
            PracticeSendEmail,
            ProjectContactInvitation,
            ProjectOfficeUpdated,
            ProjectStatistics,
            QueueForOutlookAttachmentApifyQueue,
            QuickShare,
            REGENERATE_DOCUMENT_IMAGES_QUEUE,
            RateRecalculate,
            RebuildStats,
            RecalcStageQueue,
            RecalculateForecastForOrganisation,
            RecalculateResourcing,
            ReportsQueue,
            RequestCheckInDocument,
            RequestCheckInFile,
            ResourcingCalculationQueue,
            ResourcingRecalculation,
            RfiApprovalDeclined,
            RfiApproved,
            RfiCreate,
            RfiDocumentSend,
            Security_Message,
            SharepointCreateFolderQueue,
            StaffInvitation,
            StaffTemplate,
            Statistics,
            StatisticsApi,
            StorageUsageWarningEmail,
            SubscriptionCreditCardExpired,
            SubscriptionCreditCardExpiringSoon,
            TemplateConvert,
            Transmittal,
            TransmittalEvents,
            TransmittalOrganisationItemQueue,
            TrialExpiringSoon,
            /// <summary>
            /// UnearnedIncomceOpeningBalanceQueue and the next member are two separate members, and
            /// so two separate queue names.
            /// </summary>
            UnearnedIncomceOpeningBalanceQueue,
            UnearnedIncomeOpeningBalance,
            UnitySynergyExec,
            UpdateStats,
            UsageStorageNearFull,
            UserApproval,
            createTransmittalPDF
        }

        /// <summary>
        /// The queues the email queue service reads: the message types it knows how to send.
        /// </summary>
        public static readonly List<JobQueueType> EmailQueueTypes = new List<JobQueueType>
        {
            JobQueueType.StaffInvitation,
            JobQueueType.OrganisationCreated,
            JobQueueType.SubscriptionCreditCardExpiringSoon,
            JobQueueType.DocumentExternalShare,
            JobQueueType.DocumentInternalShare,
            JobQueueType.PortalInvitation,
            JobQueueType.StaffTemplate,
            JobQueueType.FreeTrialExpiringSoon,
            JobQueueType.NewUserCreated,
            JobQueueType.PasswordForgot,
            JobQueueType.AccountPasswordReset,
            JobQueueType.DocumentInternalBulkShare,
            JobQueueType.DocumentExternalBulkShare,
            JobQueueType.RequestCheckInDocument,
            JobQueueType.MessageSent,
            JobQueueType.UserApproval,
            JobQueueType.ApplicationApproved,
            JobQueueType.QuickShare,
            JobQueueType.RfiApproved,
            JobQueueType.RfiCreate,
            JobQueueType.RfiApprovalDeclined,
            JobQueueType.RfiDocumentSend,
            JobQueueType.ProjectContactInvitation,
            JobQueueType.InvoiceShare,
            JobQueueType.InvoiceShareAsPdf,
            JobQueueType.GenericTableMessage,
            JobQueueType.StorageUsageWarningEmail
        };

        /// <summary>
        /// The queues the document convert service reads: the message types it converts.
        /// </summary>
        public static readonly List<JobQueueType> DocumentConvertQueueTypes = new List<JobQueueType>
        {
            JobQueueType.DocumentConvert,
            JobQueueType.TemplateConvert
        };

        public enum JobImageQueueType
        {
            GENERATE_THUMBNAILS = 1,
            /// <summary>
            /// An alias of GENERATE_THUMBNAILS with the same value 1. Either name matches a stored
            /// 1, but Enum.ToString for 1 is not guaranteed to give a particular one of the two.
            /// </summary>
            GenerateThumbnails = GENERATE_THUMBNAILS,
            ROTATE_IMAGE = 2
        }

        public enum UserQueueJobStatus
        {
            /// <summary>
            /// Every status has its own number: Complete (5), Completed (6) and Done (7) are
            /// different values, so a check for one does not match the others. NotStarted is 0, the
            /// default of an unset value.
            /// </summary>
            NotStarted = 0,
            Pending = 1,
            Queued = 2,
            InProgress = 3,
            Indefinite = 4,
            Complete = 5,
            Completed = 6,
            Done = 7,
            Closed = 8,
            Error = 9
        }

        public enum UserQueueJobTypes
        {
            /// <summary>
            /// Explicit numbers from 1, so 0 has no name here.
            /// </summary>
            Download = 1,
            FileOperation = 2,
            UnearnedIncomeOpeningBalance = 3,
            UpdateProjectPlannedAllocations = 4
        }

        public static class UnearnedIncomceOpeningBalanceQueue
        {
            /// <summary>
            /// Implicit numbers from 0: REQUESTED is the default and ERROR is 3. The enclosing
            /// class shares its name with a JobQueueType member without clashing, since enum
            /// members are scoped to their enum.
            /// </summary>
            public enum IntialisedOpeningBalanceStateStatus
            {
                REQUESTED,
                INPROGRESS,
                GENERATED,
                ERROR
            }
        }

        public enum BulkApiRequestMessageType
        {
        }

        public enum OnBoardingStatus
        {
            /// <summary>
            /// Completed is 0 and FINISHED is 1, so unlike the aliases elsewhere these two names
            /// are different values.
            /// </summary>
            Completed,
            FINISHED
        }

        public enum OutlookMailAutotestTypes
        {
        }

        #endregion

        #region Resourcing

        /// <summary>
        /// What asked for a resourcing recalculation; sent as its number in recalculation urls.
        /// </summary>
        public enum ResourcingRecalculationSource
        {
            /// <summary>
            /// None is 0 and every later member counts up from it in order: NotSet is 1,
            /// AttributeAssociationChanged is 2, and so on. Because the number travels in urls,
            /// inserting a member in the middle changes the number of every member after it.
            /// </summary>
            None = 0,
            NotSet,
            AttributeAssociationChanged,
            AutomaticStaffChange,
            Budget,
            BudgetChanged,
            ContactRelated,
            DataSyncronised,
            EditTask,
            Estimate,
            FixProjects,
            Forecasting,
            ForecastingCreateFirstStage,
            ForecastingDateUpdate,
            ForecastingStageDateUpdate,
            ImportStaff,
            ManualRefresh,
            Organisation,
            ProjectChanged,
            ProposalTemplateApplication,
            RecalculateResourcingJob,
            ResourcingChanged,
            ResourcingFromBudget,
            Stage,
            StageRateVariation,
            StageStartDate,
            StageUpdated,
            TemplateApplication,
            UnknownListUpdate,
            UserAccess
        }

        public enum BulkResourceStaffType
        {
            /// <summary>
            /// Explicit 1 and 2, so a value of 0 is neither choice.
            /// </summary>
            SelectAllTeamStaff = 1,
            SelectFromAddAndCustomiseTeam = 2
        }

        public enum ElasticChildType
        {
            Resourcing = 1,
            Time = 2
        }

        public enum DependencyType
        {
            Stage = 1
        }

        #endregion

        #region Subscriptions and products

        /// <summary>
        /// Subscription events; the id and the name are both stored in the purchase history.
        /// </summary>
        public enum SubscriptionStatus
        {
            /// <summary>
            /// The numbers run from 1 to 15 in the order written. Near-synonyms are separate
            /// values, not aliases: a history row holding 14 (Cancel) does not equal Cancelled
            /// (15), nor 6 (UpGrade) Upgraded (7).
            /// </summary>
            Started = 1,
            Active = 2,
            Trial = 3,
            Renewed = 4,
            Modified = 5,
            UpGrade = 6,
            Upgraded = 7,
            Downgraded = 8,
            UpgradeOrDowngrade = 9,
            Reactivated = 10,
            Paid = 11,
            Expired = 12,
            ExpiredWithPaidPurchaseHistory = 13,
            Cancel = 14,
            Cancelled = 15
        }

        /// <summary>
        /// Ids of the subscription product types; 300 is Professional and 350 its trial, as in
        /// WellKnownData.ProductIDToProductName.
        /// </summary>
        public static class ProductType
        {
            /// <summary>
            /// The ids are not declared in numeric order: Business (400) and its trial (450) come
            /// after the flat-price ids.
            /// </summary>
            public const long BASIC = 100;
            public const long STANDARD = 200;
            public const long Professional = 300;
            public const long TRIAL = 350;
            public const long Solo = 600;
            public const long Contractor = 700;
            public const long Confirmed = 800;
            public const long FlatPrice = 900;
            public const long ProfessionalFlatPrice = 1000;
            /// <summary>
            /// An alias, not a separate id: ProfessionalTrial is TRIAL, 350.
            /// </summary>
            public const long ProfessionalTrial = TRIAL;
            public const long Business = 400;
            public const long BusinessTrial = 450;
            public const long Enterprise = 500;
            public const long EnterpriseTrial = 550;
            public const long Ed = 1100;
            public const long ProCloud = 1200;
        }

        /// <summary>
        /// Ids of the billed products.
        /// </summary>
        public enum Products
        {
            /// <summary>
            /// Explicit ids from 1; the three Professional members are three distinct products.
            /// </summary>
            HandyHelper = 1,
            ProfessionalOld = 2,
            ProfessionalNew = 3,
            ProfessionalUnlimited = 4,
            WorldwideWollongong = 5,
            WorldwideWollongongNew = 6
        }

        public static class AppApprovals
        {
            public enum AppType
            {
                /// <summary>
                /// Public is 1 and Private 2, so a default AppType of 0 is neither.
                /// </summary>
                Public = 1,
                Private = 2
            }
        }

        public enum AllowedSecurity
        {
        }

        #endregion

        #region Contacts, staff and security

        /// <summary>
        /// Contact type ids as contacts store them (the values of Models.ContactTypeEnum).
        /// </summary>
        public enum ContactType
        {
            /// <summary>
            /// Written as literals, so nothing ties these numbers to Models.ContactTypeEnum if
            /// either one changes. Person is 21, next to Company at 20.
            /// </summary>
            Staff = 10,
            Company = 20,
            Person = 21,
            Office = 30
        }

        /// <summary>
        /// Keyed by Models.ContactTypeEnum values cast to long. The L10n.Strings texts are read
        /// once when this class initialises and kept for the life of the process; "Person",
        /// "Contractor" and "Volunteer" are fixed English. Two members of equal value here would
        /// make the initialiser throw.
        /// </summary>
        public static readonly Dictionary<long, string> ContactTypes = new Dictionary<long, string>
        {
            { (long)Models.ContactTypeEnum.ContactEmployee, L10n.Strings.Staff },
            { (long)Models.ContactTypeEnum.ContactCompany, L10n.Strings.Company },
            { (long)Models.ContactTypeEnum.ContactIndivisual, "Person" },
            { (long)Models.ContactTypeEnum.ContactContractor, "Contractor" },
            { (long)Models.ContactTypeEnum.ContactVolunteer, "Volunteer" },
            { (long)Models.ContactTypeEnum.SubOffice, L10n.Strings.Office },
            { (long)Models.ContactTypeEnum.Personnel, L10n.Strings.Personnel }
        };

        public enum StaffType
        {
            /// <summary>
            /// Explicit ids 1 to 4, which StaffTypes labels.
            /// </summary>
            EmployeeAnnualPackageWithBaseRate = 1,
            EmployeeAnnualPackageNoBaseRate = 2,
            ContractorHourlyWithBaseRate = 3,
            ContractorHourlyNoBaseRate = 4
        }

        /// <summary>
        /// Keys are the StaffType values as long. AllowedStaffTypesForImporting is assigned this
        /// same instance, not a copy, so a change through either name shows through both. That
        /// field must stay declared after this one, because static fields initialise in textual
        /// order and an earlier declaration would read null.
        /// </summary>
        public static readonly Dictionary<long, string> StaffTypes = new Dictionary<long, string>
        {
            { (long)StaffType.EmployeeAnnualPackageWithBaseRate, "Annual package with base rate" },
            { (long)StaffType.EmployeeAnnualPackageNoBaseRate, "Annual package" },
            { (long)StaffType.ContractorHourlyWithBaseRate, "Hourly with base rate" },
            { (long)StaffType.ContractorHourlyNoBaseRate, L10n.Strings.SetCost }
        };

        /// <summary>
        /// The staff types an import may name, by id; the import matches the names.
        /// </summary>
        public static readonly Dictionary<long, string> AllowedStaffTypesForImporting = StaffTypes;

        /// <summary>
        /// Its own literal ids 1 to 4 with their own texts; nothing links them to StaffType.
        /// </summary>
        public static readonly Dictionary<long, string> StaffCalculateBy = new Dictionary<long, string>
        {
            { 1L, "Annual package" },
            { 2L, "Hourly cost" },
            { 3L, "Hourly cost with base rate" },
            { 4L, "Set cost" }
        };

        public enum SecurityLevel
        {
            /// <summary>
            /// The only named level; 100 is a literal.
            /// </summary>
            ADMIN_USER = 100
        }

        public enum SystemType
        {
            AddressTypePrimary = 1
        }

        /// <summary>
        /// What a tag is attached to (Tags.ParentTypeId); the same numbers as the entity types of
        /// notifications and followers (note 7, feed item 11, to-do 12).
        /// </summary>
        public enum TagParentType
        {
            /// <summary>
            /// Explicit and not contiguous (there is no 4, 6 or 8). TagType, WellKnownObjectTypes
            /// and ParentObjectType take their values from these members, so changing a number here
            /// changes those too.
            /// </summary>
            Staff = 1,
            Project = 2,
            Contact = 3,
            Document = 5,
            Note = 7,
            Task = 9,
            Reports = 10,
            FeedItem = 11,
            ToDo = 12,
            Rates = 20,
            Stage = 21,
            Communication = 22
        }

        public enum TagType
        {
            /// <summary>
            /// Each member copies a TagParentType value, so TagType.Projects equals
            /// TagParentType.Project (2) and the two stay in step.
            /// </summary>
            Staff = TagParentType.Staff,
            Projects = TagParentType.Project,
            Contact = TagParentType.Contact,
            Document = TagParentType.Document
        }

        public enum WellKnownObjectTypes
        {
            /// <summary>
            /// Reports takes its value from TagParentType.Reports, so it is 10. Transmittal (14) is
            /// a literal with no TagParentType counterpart.
            /// </summary>
            Reports = TagParentType.Reports,
            Transmittal = 14
        }

        /// <summary>
        /// The object a user job belongs to (UserJobQueue.ParentObjectType).
        /// </summary>
        public enum ParentObjectType
        {
            /// <summary>
            /// Both members refer back: ParentObjectType.Reports is WellKnownObjectTypes.Reports,
            /// which is TagParentType.Reports, so all three are 10.
            /// </summary>
            Reports = WellKnownObjectTypes.Reports,
            Transmittal = WellKnownObjectTypes.Transmittal
        }

        /// <summary>
        /// Object types used as filter entity types; FilterEntityNames names each.
        /// </summary>
        public enum ObjectTypes
        {
            /// <summary>
            /// 100 is the key FilterEntityNames labels "Active" through
            /// (int)ObjectTypes.ActiveStatusModel.
            /// </summary>
            ActiveStatusModel = 100
        }

        public enum GenderOptions
        {
        }

        public enum MaritalStatusOptions
        {
        }

        #endregion

        #region Documents, notes and tasks

        public enum DocumentType
        {
            /// <summary>
            /// Explicit ids 1 to 4; 0 is none of them.
            /// </summary>
            External = 1,
            Internal = 2,
            InternalCarousel = 3,
            InternalCarouselDevice = 4
        }

        /// <summary>
        /// The fields documents may be ordered by.
        /// </summary>
        public static readonly List<string> DocumentOrderByFields = new List<string>
        {
            "Name", "Title", "Extension", "Size", "CreatedDate", "UpdatedDate", "Version"
        };

        public enum DocumentMetadataMatchingStatuses
        {
        }

        /// <summary>
        /// What a note is linked to.
        /// </summary>
        public enum NoteTypes
        {
            /// <summary>
            /// Notes is capitalised while the rest start in lower case. Enum.Parse without
            /// ignoreCase needs the exact spelling, so "Project" does not parse. The numbers run
            /// from 1 to 8.
            /// </summary>
            Notes = 1,
            project = 2,
            stage = 3,
            task = 4,
            staff = 5,
            contact = 6,
            invoice = 7,
            portal = 8
        }

        public enum NoteType
        {
        }

        public static class TaskItemType
        {
            /// <summary>
            /// 0, the default of an int, so a task item whose type was never set reads as
            /// DefaultType.
            /// </summary>
            public const int DefaultType = 0;
        }

        /// <summary>
        /// Task type ids (Task.Type).
        /// </summary>
        public static class TaskType
        {
            /// <summary>
            /// int constants; the Types dictionary takes them as long keys through the implicit
            /// int-to-long conversion.
            /// </summary>
            public const int Task = 1;
            public const int Milestone = 2;
            public const int Event = 3;
            public const int Resource = 4;

            /// <summary>
            /// Keys 0 to 4, with 0 labelled "Default" through TaskItemType. A type outside these,
            /// e.g. 5, is not in the table, and the indexer throws KeyNotFoundException for it.
            /// </summary>
            public static readonly Dictionary<long, string> Types = new Dictionary<long, string>
            {
                { TaskItemType.DefaultType, "Default" },
                { Task, "Task" },
                { Milestone, "Milestone" },
                { Event, "Event" },
                { Resource, "Resource" }
            };
        }

        public enum TransmittalStatus
        {
            /// <summary>
            /// Draft is 1 and Final 2, so 0 is neither.
            /// </summary>
            Draft = 1,
            Final = 2
        }

        public static class HotmailboxScanning
        {
            public enum States
            {
            }
        }

        public enum InboxAssistantFillingReasonType
        {
        }

        public enum InboxAssistantMessageType
        {
        }

        public enum InboxAssistantEmailStatuses
        {
        }

        public enum InboxAssistantFilingProgress
        {
        }

        public enum InboxAssistantGrouping
        {
        }

        public enum WorkspaceType
        {
        }

        #endregion

        #region Filters and reports

        public enum AnnouncementFilters
        {
            /// <summary>
            /// All is 0, so an unset filter value is All.
            /// </summary>
            All = 0,
            Read = 1,
            Unread = 2
        }

        public enum NotificationFilters
        {
            /// <summary>
            /// Same numbers as AnnouncementFilters but a separate type, so moving a value between
            /// the two needs a cast.
            /// </summary>
            All = 0,
            Read = 1,
            Unread = 2
        }

        public enum FilterType
        {
            Checkbox = 1
        }

        /// <summary>
        /// The name of each filter entity type; a FilterOption built for an entity type takes its
        /// name from here.
        /// </summary>
        public static readonly Dictionary<int, string> FilterEntityNames = new Dictionary<int, string>
        {
            { 5, "Project Manager" },
            { 8, "Project" },
            { 9, "Project Status" },
            { 16, "Project Type" },
            { 23, "Show Inactive" },
            { 25, "Active" },
            { 27, "Invoice Type" },
            { 28, "Is Owing" },
            { 29, "Project" },
            { 30, "Client" },
            { 31, "Assigned To" },
            { 32, "Office" },
            { 33, "Account Manager" },
            { 34, "Date Written Off" },
            { 35, "Invoice Debt" },
            { 36, "Project Manager" },
            { 37, "Related Contact" },
            { 38, "Custom Field" },
            { 39, "Timeband" },
            { 40, "Office" },
            { 41, "Category" },
            { 42, "KPI Type" },
            { 43, "Output Format" },
            { 44, "Output" },
            { 45, "Report Type" },
            { 46, "Popular" },
            { 47, "Favourite" },
            { 48, "Report Tags" },
            { 49, "Data Period (From)" },
            { 51, "Data Period (To)" },
            { Constants.FilterOptionNames.Overtime.Active, "Active" },
            { (int)ProjectFilterTypes.PersonStaff, "Staff" },
            { (int)ProjectFilterTypes.PersonZone, "Zone" },
            { (int)ProjectFilterTypes.PersonRole, "Role" },
            { (int)ProjectFilterTypes.PersonDepartment, "Department" },
            { (int)ProjectFilterTypes.ProjectName, "Project" },
            { (int)ProjectFilterTypes.ProjectOffice, "Project Office" },
            { (int)ProjectFilterTypes.ProjectDepartment, "Project Department" },
            { (int)ProjectFilterTypes.ProjectPartner, "Partner" },
            { (int)ProjectFilterTypes.ProjectStatus, "Project Status" },
            { (int)ProjectFilterTypes.ProjectType, "Project Type" },
            { (int)ProjectFilterTypes.ProjectTagged, "Tagged" },
            { (int)ProjectFilterTypes.ProjectContract, "Contract" },
            { (int)ProjectFilterTypes.ProjectDate, "Date" },
            { (int)ProjectFilterTypes.ContactOffice, "Office" },
            { (int)ProjectFilterTypes.ContactCurrency, "Currency" },
            { (int)ProjectFilterTypes.ProductService, "Product / Service" },
            { (int)ObjectTypes.ActiveStatusModel, "Active" }
        };

        public enum ReportPaperSize
        {
            /// <summary>
            /// Landscape_Unscaled is 0, and so the size of an unset value.
            /// </summary>
            Landscape_Unscaled = 0,
            A3 = 1
        }

        #endregion

        #region Projects and stages

        /// <summary>
        /// Keyed by EProjectStatusType values cast to long. The L10n.Strings labels are read once
        /// when the class initialises.
        /// </summary>
        public static readonly Dictionary<long, string> ProjectStatusTypes = new Dictionary<long, string>
        {
            { (long)EProjectStatusType.Stage, L10n.Strings.Proposal },
            { (long)EProjectStatusType.Job, L10n.Strings.Active },
            { (long)EProjectStatusType.WorkinProgressIncomplete, L10n.Strings.PendingInvoice },
            { (long)EProjectStatusType.OnHold, L10n.Strings.OnHold },
            { (long)EProjectStatusType.CompleteAndPaid, L10n.Strings.Complete },
            { (long)EProjectStatusType.Dropped, L10n.Strings.Unsuccessful }
        };

        /// <summary>
        /// Project and stage status type ids, under the names the parts use for them: 10 proposal
        /// (opportunity, estimate, bid), 15 informal project, 20 in progress, 30 pending invoice,
        /// 40 suspended (on hold), 50 complete, 55 invoiced, 60 unsuccessful (cancelled, lost,
        /// closed), 70 archived. Submitted and CompleteOrUnsuccessful are list filters, never
        /// stored.
        /// </summary>
        public enum StatusType
        {
            /// <summary>
            /// Many names share each number: OPPORTUNITY, Proposal, Estimating, Estimate, Bid and
            /// Ideas are all 10. Parsing any of them gives 10, but Enum.ToString of 10 is not
            /// guaranteed to give a particular one of the six.
            /// </summary>
            OPPORTUNITY = 10,
            Proposal = 10,
            Estimating = 10,
            Estimate = 10,
            Bid = 10,
            Ideas = 10,
            InformalProject = 15,
            InProgress = 20,
            Current = 20,
            PendingInvoice = 30,
            Suspended = 40,
            OnHold = 40,
            Complete = 50,
            Completed = 50,
            Invoiced = 55,
            Unsuccessful = 60,
            Cancelled = 60,
            Lost = 60,
            Closed = 60,
            Archived = 70,
            /// <summary>
            /// Disbursement and recoverable item stages charged at a fixed fee.
            /// </summary>
            FixedFeeItem = 80,
            /// <summary>
            /// Negative, so they can never equal any of the positive status ids above.
            /// </summary>
            Submitted = -1,
            CompleteOrUnsuccessful = -2
        }

        /// <summary>
        /// Ids of the stage fee types.
        /// </summary>
        public enum StageFeeType
        {
            /// <summary>
            /// Explicit ids. Margin and LumpSum below are aliases of 40 and 50, not new ids.
            /// </summary>
            TimeBasedFee = 20,
            ProfitTypeFee = 40,
            FixedFee = 50,
            BudgetOnly = 60,
            CreditOffset = 70,
            Margin = ProfitTypeFee,
            LumpSum = FixedFee
        }

        public static class FeeType
        {
            /// <summary>
            /// WriteOff (30) falls between StageFeeType's 20 and 40; NoFee and NonBillable both
            /// alias it.
            /// </summary>
            public const long WriteOff = 30;
            /// <summary>
            /// Fees charged on the stage itself, outside the phase budget.
            /// </summary>
            public const long OnStage = 80;
            /// <summary>
            /// No fee: the write-off stages, which are not billed.
            /// </summary>
            public const long NoFee = WriteOff;
            public const long NonBillable = WriteOff;
            /// <summary>
            /// The lump-sum fee of a project.
            /// </summary>
            public const long FixedTotal = 50;
            public const long Unprofitable = 90;
            public const long UnallocatedCosts = 95;
            public const long DisbursementOrSale = 85;
            /// <summary>
            /// Stages that hold unearned income; transactions moved onto them are written off.
            /// </summary>
            public const long UnearnedIncome = 75;
        }

        /// <summary>
        /// The keys 20 to 70 mix StageFeeType ids with FeeType.WriteOff (30). Margin and LumpSum
        /// need no entries of their own, because they share 40 and 50. The other FeeType ids, such
        /// as 80 or 95, have no label here.
        /// </summary>
        public static readonly Dictionary<long, string> FeeTypes = new Dictionary<long, string>
        {
            { (long)StageFeeType.TimeBasedFee, "Time based fee" },
            { FeeType.WriteOff, L10n.Strings.WriteOff },
            { (long)StageFeeType.ProfitTypeFee, "Profit type fee" },
            { (long)StageFeeType.FixedFee, "Fixed fee" },
            { (long)StageFeeType.BudgetOnly, "Budget only" },
            { (long)StageFeeType.CreditOffset, "Credit offset" }
        };

        public enum ExchangeRateType
        {
            /// <summary>
            /// None is 0, and so the default.
            /// </summary>
            None = 0,
            Fixed = 1,
            Variable = 2,
            Current = 3,
            AtSpecificDate = 4
        }

        #endregion

        #region Rates, transactions and invoices

        /// <summary>
        /// Ids of the rate types (see RateTypes for the finer names of the same ids).
        /// </summary>
        public enum RateType
        {
            /// <summary>
            /// DirectResource is an alias of Time (1) and Fee an alias of LumpSum (50), so the enum
            /// has four distinct values.
            /// </summary>
            Time = 1,
            DirectResource = Time,
            DisbursementOrUnitRate = 2,
            LumpSum = 50,
            Fee = LumpSum,
            FixedContingency = 51
        }

        /// <summary>
        /// Inside this class the bare name RateTypes means this field, so the keys are written
        /// Infrastructure.RateTypes to reach the type of that name in the namespace. The last two
        /// keys come from RateType cast to long.
        /// </summary>
        public static readonly Dictionary<long, string> RateTypes = new Dictionary<long, string>
        {
            { Infrastructure.RateTypes.Chargeout, L10n.Strings.Time },
            { Infrastructure.RateTypes.StandardQuantity, "Unit rate" },
            { Infrastructure.RateTypes.Payout, "Payout" },
            { Infrastructure.RateTypes.CashExpense, "Cash expense" },
            { Infrastructure.RateTypes.FlatRateTravelExpense, "Flat rate travel" },
            { Infrastructure.RateTypes.BillExpense, "Bill expense" },
            { Infrastructure.RateTypes.BillCharge, "Bill charge" },
            { Infrastructure.RateTypes.SupplierItemExpense, "Supplier item" },
            { Infrastructure.RateTypes.BillRecovery, "Bill recovery" },
            { Infrastructure.RateTypes.OfficeExpense, "Office expense" },
            { Infrastructure.RateTypes.StandardCost, "Standard cost" },
            { (long)RateType.LumpSum, "Lump sum" },
            { (long)RateType.FixedContingency, "Contingency" }
        };

        public enum RateGroupAdjustmentMethod
        {
            /// <summary>
            /// Increase is 1 and Reduce 2; 0 is neither.
            /// </summary>
            Increase = 1,
            Reduce = 2
        }

        /// <summary>
        /// The unit of each transaction type: hours for time, units for the rest.
        /// </summary>
        public static readonly Dictionary<long, string> TransactionRateUnits = new Dictionary<long, string>
        {
            { TransactionType.Time, "Hours" },
            { TransactionType.Cash, "Units" },
            { TransactionType.Travel, "Units" },
            { TransactionType.OfficeExpense, "Units" },
            { TransactionType.Bill, "Units" },
            { TransactionType.Balance, "Units" },
            { TransactionType.UnearnedIncome, "Units" },
            { TransactionType.InvoiceWriteOff, "Units" }
        };

        /// <summary>
        /// Transaction status ids: 20 is approved and not yet billed (work in progress), 30 locked,
        /// 55 on a draft invoice, 60 billed and 50 written off (not for invoice).
        /// </summary>
        public static class TransactionStatus
        {
            public const long New = 5;
            public const long ReadyForApproval = 10;
            public const long Queried = 12;
            public const long Rejected = 15;
            public const long Edited = 17;
            /// <summary>
            /// Written, AwaitingApproval, Saved and WIP below all alias this 20, so any of those
            /// names compares equal to a stored 20.
            /// </summary>
            public const long Approved = 20;
            /// <summary>
            /// Written and approved but not yet on an invoice: the approved status.
            /// </summary>
            public const long Written = Approved;
            /// <summary>
            /// Locked against changes, e.g. when the period is closed.
            /// </summary>
            public const long Complete = 30;
            /// <summary>
            /// Actioned and WrittenOff below alias this 50.
            /// </summary>
            public const long CompleteAndWrittenOff = 50;
            public const long DraftInvoice = 55;
            public const long Billed = 60;
            public const long FinalTransactionForProject = 65;
            public const long Failed = 90;

            // Other names of the same statuses.
            public const long Draft = New;
            /// <summary>
            /// The aliases are constant expressions of the members above, so they follow if one of
            /// those numbers changes.
            /// </summary>
            public const long ApprovalPending = ReadyForApproval;
            public const long AwaitingApproval = Approved;
            public const long Saved = Approved;
            public const long Actioned = CompleteAndWrittenOff;
            public const long Invoiced = Billed;
            public const long WIP = Approved;
            /// <summary>
            /// Locked is Complete (30), not CompleteAndWrittenOff (50).
            /// </summary>
            public const long Locked = Complete;
            public const long WrittenOff = CompleteAndWrittenOff;

            /// <summary>
            /// The statuses the accounts import writes: saved (20), not for invoice (50) and
            /// invoiced (60).
            /// </summary>
            public enum KnownTransactionStatus
            {
                /// <summary>
                /// These are literals, equal to Approved (20), CompleteAndWrittenOff (50) and
                /// Billed (60) but not tied to them.
                /// </summary>
                Saved = 20,
                NotForInvoice = 50,
                Invoiced = 60
            }
        }

        /// <summary>
        /// Only the distinct statuses are keys; aliases share them. Failed (90) has no label, so
        /// the indexer throws KeyNotFoundException for it.
        /// </summary>
        public static readonly Dictionary<long, string> TransactionStatuses = new Dictionary<long, string>
        {
            { TransactionStatus.New, "New" },
            { TransactionStatus.ReadyForApproval, "Ready for approval" },
            { TransactionStatus.Queried, "Queried" },
            { TransactionStatus.Rejected, "Rejected" },
            { TransactionStatus.Edited, "Edited" },
            { TransactionStatus.Approved, L10n.Strings.Approved },
            { TransactionStatus.CompleteAndWrittenOff, L10n.Strings.WrittenOff },
            { TransactionStatus.Complete, "Locked" },
            { TransactionStatus.DraftInvoice, "Draft invoice" },
            { TransactionStatus.Billed, "Billed" },
            { TransactionStatus.FinalTransactionForProject, "Final" }
        };

        /// <summary>
        /// Status ids of invoiced and cancelled transaction values.
        /// </summary>
        public static class Status
        {
            /// <summary>
            /// An alias of TransactionStatus.Billed, 60. Cancelled (70) has no counterpart among
            /// the transaction statuses.
            /// </summary>
            public const long Invoiced = TransactionStatus.Billed;
            public const long Cancelled = 70;
        }

        /// <summary>
        /// Transaction type ids as transactions store them.
        /// </summary>
        public static class TransactionType
        {
            /// <summary>
            /// Explicit ids; WriteOff below is an alias of InvoiceWriteOff (900).
            /// </summary>
            public const long Time = 100;
            public const long Cash = 200;
            public const long Travel = 300;
            public const long OfficeExpense = 400;
            public const long Bill = 500;
            /// <summary>
            /// Pre-bill balance.
            /// </summary>
            public const long Balance = 700;
            public const long UnearnedIncome = 750;
            /// <summary>
            /// Write-off entries, linked to the invoice that wrote the work off.
            /// </summary>
            public const long InvoiceWriteOff = 900;
            /// <summary>
            /// As an alias it shares 900, so it needs no label of its own in TransactionTypes.
            /// </summary>
            public const long WriteOff = InvoiceWriteOff;
            /// <summary>
            /// Expenses charged straight on an invoice.
            /// </summary>
            public const long Invoice = 600;
            /// <summary>
            /// The markup an invoice adds to its transactions.
            /// </summary>
            public const long InvoicedMarkupTransaction = 800;
            /// <summary>
            /// Expenses that are not billed to the client.
            /// </summary>
            public const long Unbillable = 0;
        }

        /// <summary>
        /// Labels eight types. Invoice (600), InvoicedMarkupTransaction (800) and Unbillable (0)
        /// have none, so the indexer throws KeyNotFoundException for them.
        /// </summary>
        public static readonly Dictionary<long, string> TransactionTypes = new Dictionary<long, string>
        {
            { TransactionType.Time, L10n.Strings.Time },
            { TransactionType.Cash, "Cash" },
            { TransactionType.Travel, "Travel" },
            { TransactionType.OfficeExpense, "Office expense" },
            { TransactionType.Bill, "Bill" },
            { TransactionType.Balance, "Pre-bill" },
            { TransactionType.UnearnedIncome, "Unearned income" },
            { TransactionType.InvoiceWriteOff, L10n.Strings.WriteOff }
        };

        public enum TransactionSelectionType
        {
        }

        /// <summary>
        /// 0 maps to an empty string, so a row with no approval state shows nothing rather than
        /// failing the lookup. Ids 1 to 3 use the same L10n.Strings labels as the leave statuses.
        /// </summary>
        public static readonly Dictionary<long, string> ApprovalStatuses = new Dictionary<long, string>
        {
            { 0L, "" },
            { 1L, L10n.Strings.Pending },
            { 2L, L10n.Strings.Approved },
            { 3L, L10n.Strings.Declined }
        };

        public enum TimesheetApprovalOptions
        {
        }

        /// <summary>
        /// Invoice status names by the status text held on the invoice.
        /// </summary>
        public static readonly Dictionary<string, string> InvoiceStatuses = new Dictionary<string, string>
        {
            { "DRAFT", L10n.Strings.Draft },
            { "OWING", L10n.Strings.Owing },
            { "PAID", L10n.Strings.Paid },
            { "WRITTENOFF", L10n.Strings.WrittenOff },
            { "CREDITED", L10n.Strings.Credited },
            { "CANCELLED", L10n.Strings.Cancelled }
        };

        /// <summary>
        /// Invoice type names by the type letter held on the invoice.
        /// </summary>
        public static readonly Dictionary<string, string> InvoiceTypes = new Dictionary<string, string>
        {
            { "I", "Invoice" },
            { "W", L10n.Strings.WriteOff },
            { "C", L10n.Strings.Credit },
            { "D", L10n.Strings.Cancel },
            { "R", L10n.Strings.Reversal }
        };

        /// <summary>
        /// Term type ids 1 to 4 with fixed English descriptions, not taken from L10n.Strings.
        /// </summary>
        public static readonly Dictionary<long, string> InvoiceTermTypeDescriptions = new Dictionary<long, string>
        {
            { 1L, "Days after the invoice date" },
            { 2L, "Days after the end of the invoice month" },
            { 3L, "Day of the month after the invoice" },
            { 4L, "Day of the current month" }
        };

        /// <summary>
        /// Bill status ids 1 to 5; "Exported" is the only label not taken from L10n.Strings.
        /// </summary>
        public static readonly Dictionary<long, string> BillStatuses = new Dictionary<long, string>
        {
            { 1L, L10n.Strings.Draft },
            { 2L, L10n.Strings.Approved },
            { 3L, L10n.Strings.Paid },
            { 4L, L10n.Strings.Cancelled },
            { 5L, "Exported" }
        };

        public enum DefaultEmailStatuses
        {
            /// <summary>
            /// DoesNotExist is 0, and so the default.
            /// </summary>
            DoesNotExist = 0,
            NotValidated = 1,
            Validated = 2
        }

        public enum DefaultEmailOfficeOptions
        {
        }

        #endregion

        #region Leave

        public enum LeaveStatuses
        {
            /// <summary>
            /// Explicit ids 1 to 5, which LeaveRequestStatus.Statuses labels.
            /// </summary>
            Pending = 1,
            Approved = 2,
            Declined = 3,
            Cancelled = 4,
            Requested = 5
        }

        public static class LeaveRequestStatus
        {
            /// <summary>
            /// Nested in a static class, so callers write LeaveRequestStatus.Statuses. The keys are
            /// the LeaveStatuses values as long.
            /// </summary>
            public static readonly Dictionary<long, string> Statuses = new Dictionary<long, string>
            {
                { (long)LeaveStatuses.Pending, L10n.Strings.Pending },
                { (long)LeaveStatuses.Approved, L10n.Strings.Approved },
                { (long)LeaveStatuses.Declined, L10n.Strings.Declined },
                { (long)LeaveStatuses.Cancelled, L10n.Strings.Cancelled },
                { (long)LeaveStatuses.Requested, L10n.Strings.Requested }
            };
        }

        public enum LeaveLineTypeOptions
        {
        }

        public enum LeaveAccrualFrequencyOptions
        {
            /// <summary>
            /// The only named frequency, 1.
            /// </summary>
            Yearly = 1
        }

        public enum LeaveAccrualDayOptions
        {
        }

        public enum LeaveAccrualDayOfWeekOptions
        {
        }

        public enum LeaveAccrualAnnuallyOptions
        {
        }

        public enum LeaveAccrualMonthOptions
        {
            /// <summary>
            /// January is 1 and the rest count up from it, so December is 12. A member cast to int
            /// therefore equals DateTime.Month for that month.
            /// </summary>
            January = 1,
            February,
            March,
            April,
            May,
            June,
            July,
            August,
            September,
            October,
            November,
            December
        }

        public enum LeaveCarryoverOptions
        {
            /// <summary>
            /// No is 0, and so the default.
            /// </summary>
            No = 0,
            Yes = 1
        }

        public enum LeaveFirstAccrualOptions
        {
        }

        public enum CarryoverDateOptions
        {
            /// <summary>
            /// The only named option, 1.
            /// </summary>
            OnTheDate = 1
        }

        #endregion
    }
}
