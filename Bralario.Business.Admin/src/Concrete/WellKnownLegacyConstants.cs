/*
 * Named integer parent-type codes gathered in one static class, so callers refer to them by name
 * instead of bare numbers.
 */
namespace Bralario.Business.Admin.Concrete
{
    public static class WellKnownLegacyConstants
    {
        /// <summary>
        /// ParentTypeAll takes 0; every other code starts at 1 or above.
        /// </summary>
        public const int ParentTypeAll = 0;
        public const int ParentTypeContact = 1;  
        public const int ParentTypePersonnel = 2;
        public const int ParentTypeProject = 3;
        public const int ParentTypeContract = 4;
        public const int ParentTypeNote = 5;
        public const int ParentTypeReport = 6;
        public const int ParentTypeTimesheet = 7;
        public const int ParentTypeChecklist = 8;
        public const int ParentTypeDocumentTransmittal = 9;
        public const int ParentTypeExpense = 10;
        public const int ParentTypeInvoice = 11;
        public const int ParentTypeStaff = 12;
        public const int ParentTypeMessageRecipient = 13;
        public const int ParentTypeSubProject = 14;
        public const int ParentTypeDispute = 15;
        public const int ParentTypeUser = 16;
        public const int ParentTypeApprovals = 17;
        public const int ParentTypeMeetingAttendee = 18;
        /// <summary>
        /// Codes skip numbers from here on (19, 21 to 28, 31 to 33, 36 to 39), so the values are
        /// not a dense range and cannot serve as array indexes.
        /// </summary>
        public const int ParentTypeProjectTemplate = 20;
        public const int ParentTypeUsersRecipientsAttendee = 29;
        public const int ParentTypeProjectProposal = 30;
        public const int ParentTypeProjectsAndSubProjects = 34;
        public const int ParentTypeProjectSubProjects = 35;
        public const int ParentTypeEarnedValuation = 40;
        public const int ParentTypeCalendar = 41;

        /// <summary>
        /// These are const fields, so the compiler copies their values into calling assemblies;
        /// changing one means rebuilding every caller.
        /// </summary>
        public const int ParentTypeOffice = 100;
        public const int ParentTypeWebLink = 300;
        public const int ParentTypeContractCSA = 410;
        public const int ParentTypeContractNotice = 420;
        public const int ParentTypeContractNACCW = 427;
        public const int ParentTypeDirectory = 500;
        public const int ParentTypeNotesDirectory = 505;
        public const int ParentTypeDocumentTransmittalOther = 901;
        /// <summary>
        /// Listed after 901 although its value is 600, so declaration order does not follow numeric
        /// order.
        /// </summary>
        public const int ParentTypeDocument = 600;
    }
}
