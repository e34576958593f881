/*
 * Shared constants: action kinds, project relation kinds, contact kinds with short aliases,
 * storage context names and timeline template codes.
 */
namespace Bralario.Infrastructure.Models
{
    /// <summary>
    /// No explicit values, so by declaration order Create is 0, Edit is 1 and Delete is 2.
    /// </summary>
    public enum ActionType
    {
        Create,
        Edit,
        Delete
    }

    /// <summary>
    /// Values are explicit, so reordering members keeps their numbers; changing a number changes
    /// how any persisted value maps back.
    /// </summary>
    public enum ProjectRelationType
    {
        Contact = 0,
        ReportNode1 = 10,
        TranNode1 = 20,
        ReportNode2 = 30,
        TranNode2 = 40
    }
    
    /// <summary>
    /// Each alias shares its number with an original, for example Employee and ContactEmployee are
    /// both 10. Converting 10 to text may therefore yield either name, and SubOffice and Personnel
    /// have no alias.
    /// </summary>
    public enum ContactTypeEnum
    {
        Top = 0,
        ContactEmployee = 10,
        ContactCompany = 20,
        ContactIndivisual = 21,
        ContactContractor = 25,
        ContactVolunteer = 26,
        SubOffice = 30,
        Personnel = 31,
        // Short names of the same stored values.
        NotSet = Top,
        Employee = ContactEmployee,
        Organisation = ContactCompany,
        Individual = ContactIndivisual,
        Contractor = ContactContractor,
        Volunteer = ContactVolunteer,
    }

    /// <summary>
    /// Lower-case string constants naming storage contexts. Being const, they are copied into
    /// callers at build time, so changing one needs the callers rebuilt.
    /// </summary>
    public static class StorageContextType
    {
        public const string Organisation = "organisation";
        public const string Contact = "contact";
        public const string Project = "project";
        public const string Document = "document";
        public const string Template = "template";
        public const string WordTemplate = "wordtemplate";
        public const string SaveInvoiceData = "saveinvoicedata";
        public const string WordTemplateMigrations = "wordtemplatemigrations";
        public const string NoteAttachment = "noteattachment";
        public const string ImportContacts = "importcontacts";
        public const string DataExports = "dataexports";
        public const string BulkApiRequests = "bulkapirequests";
        public const string BlobCache = "blobcache";
    }

    /// <summary>
    /// Codes grouped by tens with related entries between them, for example NewOrg 30 and NewBill
    /// 31. NoteFollowUp 140 is the largest.
    /// </summary>
    public enum TimelineTemplate
    {
        General = 10,
        Account = 20,
        NewOrg = 30,
        NewBill = 31,
        Staff = 40,
        NewProject = 45,
        NewContact = 46,
        Document = 50,
        Portal = 60,
        Project = 70,
        NewProjectCotact = 75,
        RemoveProjectcontact = 76,
        NewPersonnel = 100,
        NewStaffRemuneration = 120,
        NewStaffNote = 130,
        NewOrganisationNote = 135,
        NoteFollowUp = 140
    }
}
