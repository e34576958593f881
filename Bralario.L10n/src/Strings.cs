/*
 * Returns localized text through read-only static string properties, and each one looks up its
 * text with ResourceManager.GetString using a fixed key and the shared resourceCulture value. The
 * properties store nothing themselves. Every read is a new lookup, so the result follows whatever
 * resourceCulture and the resource data hold at that moment. Each key literal in this part of the
 * class is spelled exactly like its property name. Only that convention ties the C# member to the
 * resource entry. Callers get the raw resource text: filling placeholders, joining messages split
 * into several parts, and handling a missing entry all happen outside these getters.
 */
namespace Bralario.L10n {
    public partial class Strings {
        
        /// <summary>
        /// There is no setter. The returned text changes only when the resource data changes or
        /// when resourceCulture points elsewhere before the next read.
        /// </summary>
        public static string OwnerEmailHelpText {
            get {
                // The string literal, not the property name, decides which entry is read. Renaming
                // the property leaves this lookup working. Editing the literal without renaming
                // the matching resource entry makes it miss.
                return ResourceManager.GetString("OwnerEmailHelpText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter only supplies wording for this requirement. It checks no acceptance flag, so
        /// whatever enforces the rule does so in the calling code.
        /// </summary>
        public static string OwnerMustAcceptTAndC {
            get {
                // resourceCulture is read inside a static getter, so it must itself be static
                // state shared by every property here. With the standard System.Resources manager,
                // passing null means the calling thread's CurrentUICulture is used.
                return ResourceManager.GetString("OwnerMustAcceptTAndC", resourceCulture);
            }
        }
        
        /// <summary>
        /// Despite the layout-sounding name, this is only a lookup key. The getter returns resource
        /// text, never a numeric padding value.
        /// </summary>
        public static string Padding {
            get {
                return ResourceManager.GetString("Padding", resourceCulture);
            }
        }
        
        /// <summary>
        /// Page2, Page3 and Page4 are three independent keys. The digit is just a character in each
        /// literal, and no getter derives one from another or counts pages.
        /// </summary>
        public static string Page2 {
            get {
                // With the standard manager, a culture such as fr-CA is tried first, then its
                // parent fr, then the neutral resources. The first entry found is returned, so a
                // missing regional translation falls back instead of failing.
                return ResourceManager.GetString("Page2", resourceCulture);
            }
        }
        
        public static string Page3 {
            get {
                return ResourceManager.GetString("Page3", resourceCulture);
            }
        }
        
        public static string Page4 {
            get {
                return ResourceManager.GetString("Page4", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike its neighbours, this key starts with a lowercase letter, and the literal must
        /// keep that casing. Under a case-sensitive lookup, "PageLowerCase" would not find this
        /// entry.
        /// </summary>
        public static string pageLowerCase {
            get {
                return ResourceManager.GetString("pageLowerCase", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paid, PaidBy and PaidDate are separate entries. A translation supplied for one does not
        /// cover the others, and each read performs its own lookup.
        /// </summary>
        public static string Paid {
            get {
                return ResourceManager.GetString("Paid", resourceCulture);
            }
        }
        
        public static string PaidBy {
            get {
                return ResourceManager.GetString("PaidBy", resourceCulture);
            }
        }
        
        /// <summary>
        /// No date value is attached here. If the label is shown next to a date, the caller formats
        /// that date and places it beside the returned text.
        /// </summary>
        public static string PaidDate {
            get {
                return ResourceManager.GetString("PaidDate", resourceCulture);
            }
        }
        
        public static string PaidWithCreditCard {
            get {
                return ResourceManager.GetString("PaidWithCreditCard", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled PandL exactly as written. It is unrelated to PLAmount further down,
        /// and the two entries are resolved independently even though the names look alike.
        /// </summary>
        public static string PandL {
            get {
                return ResourceManager.GetString("PandL", resourceCulture);
            }
        }
        
        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        public static string Parental {
            get {
                return ResourceManager.GetString("Parental", resourceCulture);
            }
        }
        
        /// <summary>
        /// ParentContact, ParentContactCardId and ParentContactName share a prefix only in their
        /// naming. The lookup treats each full literal as its own key, with no prefix search or
        /// grouping.
        /// </summary>
        public static string ParentContact {
            get {
                return ResourceManager.GetString("ParentContact", resourceCulture);
            }
        }
        
        public static string ParentContactCardId {
            get {
                return ResourceManager.GetString("ParentContactCardId", resourceCulture);
            }
        }
        
        public static string ParentContactName {
            get {
                return ResourceManager.GetString("ParentContactName", resourceCulture);
            }
        }
        
        public static string ParentFolder {
            get {
                return ResourceManager.GetString("ParentFolder", resourceCulture);
            }
        }
        
        public static string ParentInvoice {
            get {
                return ResourceManager.GetString("ParentInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        /// With the standard System.Resources manager, a key with no entry anywhere in the culture
        /// fallback chain yields null rather than throwing. Code that concatenates or measures this
        /// text should therefore be ready for null.
        /// </summary>
        public static string ParentItem {
            get {
                return ResourceManager.GetString("ParentItem", resourceCulture);
            }
        }
        
        /// <summary>
        /// This returns the message text as-is. If the wording is meant to mention the item or
        /// stage involved, the caller has to insert that detail.
        /// </summary>
        public static string ParentStageForItemNotFound {
            get {
                return ResourceManager.GetString("ParentStageForItemNotFound", resourceCulture);
            }
        }
        
        public static string Parking {
            get {
                return ResourceManager.GetString("Parking", resourceCulture);
            }
        }
        
        /// <summary>
        /// The 10 is only part of the key text. This getter does no arithmetic, and any figure the
        /// user sees comes from the resource entry itself.
        /// </summary>
        public static string Parking10Percent {
            get {
                return ResourceManager.GetString("Parking10Percent", resourceCulture);
            }
        }
        
        public static string PartiallyPaid {
            get {
                return ResourceManager.GetString("PartiallyPaid", resourceCulture);
            }
        }
        
        public static string PartTime {
            get {
                return ResourceManager.GetString("PartTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a label lookup only. No credential value passes through this property, and it
        /// depends on nothing but the key and resourceCulture.
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        /// PasswordError and PasswordRequirements supply wording only. Editing their text changes
        /// what users read, not which passwords the calling code accepts or rejects.
        /// </summary>
        public static string PasswordError {
            get {
                return ResourceManager.GetString("PasswordError", resourceCulture);
            }
        }
        
        public static string PasswordRequirements {
            get {
                return ResourceManager.GetString("PasswordRequirements", resourceCulture);
            }
        }
        
        /// <summary>
        /// Inside this class an unqualified Path binds to this string property before any type of
        /// the same name. Code in this partial class that needs System.IO.Path must write the type
        /// out in full.
        /// </summary>
        public static string Path {
            get {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }
        
        public static string PatternTypesTooltipText {
            get {
                return ResourceManager.GetString("PatternTypesTooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Pause and Paused are separate keys. A caller switching between an action label and a
        /// state label must choose the right property, because nothing here maps one onto the
        /// other.
        /// </summary>
        public static string Pause {
            get {
                return ResourceManager.GetString("Pause", resourceCulture);
            }
        }
        
        public static string Paused {
            get {
                return ResourceManager.GetString("Paused", resourceCulture);
            }
        }
        
        /// <summary>
        /// PayInvoice, PayNow and the payment keys below are plain text lookups. None of these
        /// getters starts or records a payment.
        /// </summary>
        public static string PayInvoice {
            get {
                return ResourceManager.GetString("PayInvoice", resourceCulture);
            }
        }
        
        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key keeps its underscores, unlike PaymentAmountMustBeGreaterThanZero just below,
        /// and the resource entry must match that exact spelling. The comparison against the amount
        /// owing is made elsewhere.
        /// </summary>
        public static string Payment_Amount_Cannot_Be_Greater_Than_Owing {
            get {
                return ResourceManager.GetString("Payment_Amount_Cannot_Be_Greater_Than_Owing", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter never sees an amount. For an entered amount of 0, the calling check decides
        /// to show this text, and this property only returns the wording.
        /// </summary>
        public static string PaymentAmountMustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("PaymentAmountMustBeGreaterThanZero", resourceCulture);
            }
        }
        
        public static string PaymentApplication {
            get {
                return ResourceManager.GetString("PaymentApplication", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only subject text is returned. No message is composed or sent here, and any project or
        /// number the subject should carry is added by the caller.
        /// </summary>
        public static string PaymentApplicationEmailSubject {
            get {
                return ResourceManager.GetString("PaymentApplicationEmailSubject", resourceCulture);
            }
        }
        
        /// <summary>
        /// No timestamp is supplied by this getter. When shown with a send time, the caller formats
        /// that time and places it around the returned text.
        /// </summary>
        public static string PaymentApplicationLastSent {
            get {
                return ResourceManager.GetString("PaymentApplicationLastSent", resourceCulture);
            }
        }
        
        /// <summary>
        /// PaymentApplicationNumber and PaymentApplicationNumbers are distinct keys. The getters
        /// apply no plural rule, so a caller choosing between them picks the property itself, for
        /// example Numbers for a list of 3.
        /// </summary>
        public static string PaymentApplicationNumber {
            get {
                return ResourceManager.GetString("PaymentApplicationNumber", resourceCulture);
            }
        }
        
        public static string PaymentApplicationNumbers {
            get {
                return ResourceManager.GetString("PaymentApplicationNumbers", resourceCulture);
            }
        }
        
        public static string PaymentApplicationSend {
            get {
                return ResourceManager.GetString("PaymentApplicationSend", resourceCulture);
            }
        }
        
        public static string PaymentApplicationSummaryDescription {
            get {
                return ResourceManager.GetString("PaymentApplicationSummaryDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// PaymentApplicationTemplate and PaymentApplicationTemplateType are independent entries.
        /// Fetching one never implies anything about the other's text or presence.
        /// </summary>
        public static string PaymentApplicationTemplate {
            get {
                return ResourceManager.GetString("PaymentApplicationTemplate", resourceCulture);
            }
        }
        
        public static string PaymentApplicationTemplateType {
            get {
                return ResourceManager.GetString("PaymentApplicationTemplateType", resourceCulture);
            }
        }
        
        public static string PaymentCardHistory {
            get {
                return ResourceManager.GetString("PaymentCardHistory", resourceCulture);
            }
        }
        
        public static string PaymentComplete {
            get {
                return ResourceManager.GetString("PaymentComplete", resourceCulture);
            }
        }
        
        public static string PaymentDate {
            get {
                return ResourceManager.GetString("PaymentDate", resourceCulture);
            }
        }
        
        public static string PaymentDays {
            get {
                return ResourceManager.GetString("PaymentDays", resourceCulture);
            }
        }
        
        public static string PaymentDescription {
            get {
                return ResourceManager.GetString("PaymentDescription", resourceCulture);
            }
        }
        
        public static string PaymentDetails {
            get {
                return ResourceManager.GetString("PaymentDetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// PaymentFailed, PaymentFailedRetry and PaymentFailedWithError are three separate
        /// messages. Which one appears is decided by the caller, not by any state read here.
        /// </summary>
        public static string PaymentFailed {
            get {
                return ResourceManager.GetString("PaymentFailed", resourceCulture);
            }
        }
        
        public static string PaymentFailedRetry {
            get {
                return ResourceManager.GetString("PaymentFailedRetry", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WithError variant comes back as raw text like the others. Any error detail has to be
        /// merged in by the caller, for instance through string.Format if the entry holds a
        /// placeholder.
        /// </summary>
        public static string PaymentFailedWithError {
            get {
                return ResourceManager.GetString("PaymentFailedWithError", resourceCulture);
            }
        }
        
        public static string PaymentHistory {
            get {
                return ResourceManager.GetString("PaymentHistory", resourceCulture);
            }
        }
        
        public static string PaymentNote {
            get {
                return ResourceManager.GetString("PaymentNote", resourceCulture);
            }
        }
        
        public static string Payments {
            get {
                return ResourceManager.GetString("Payments", resourceCulture);
            }
        }
        
        public static string PaymentScheme {
            get {
                return ResourceManager.GetString("PaymentScheme", resourceCulture);
            }
        }
        
        public static string PaymentsIncTax {
            get {
                return ResourceManager.GetString("PaymentsIncTax", resourceCulture);
            }
        }
        
        /// <summary>
        /// Success and failure texts are not paired by any code here. Each is a lone lookup, so
        /// displaying the right one depends entirely on the outcome the caller already knows.
        /// </summary>
        public static string PaymentSuccessful {
            get {
                return ResourceManager.GetString("PaymentSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        /// PaymentTerm and PaymentTerms, like PaymentType and PaymentTypes below, are singular and
        /// plural keys kept as separate entries. Translators may word each differently.
        /// </summary>
        public static string PaymentTerm {
            get {
                return ResourceManager.GetString("PaymentTerm", resourceCulture);
            }
        }
        
        public static string PaymentTerms {
            get {
                return ResourceManager.GetString("PaymentTerms", resourceCulture);
            }
        }
        
        public static string PaymentType {
            get {
                return ResourceManager.GetString("PaymentType", resourceCulture);
            }
        }
        
        public static string PaymentTypes {
            get {
                return ResourceManager.GetString("PaymentTypes", resourceCulture);
            }
        }
        
        public static string PayNow {
            get {
                return ResourceManager.GetString("PayNow", resourceCulture);
            }
        }
        
        public static string PayPal {
            get {
                return ResourceManager.GetString("PayPal", resourceCulture);
            }
        }
        
        /// <summary>
        /// PayRatePerHour and PayRatePerHourHelp form a label-and-help pair only by name. The
        /// getters do not link them, and a missing help entry leaves the label lookup unaffected.
        /// </summary>
        public static string PayRatePerHour {
            get {
                return ResourceManager.GetString("PayRatePerHour", resourceCulture);
            }
        }
        
        public static string PayRatePerHourHelp {
            get {
                return ResourceManager.GetString("PayRatePerHourHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// PCEquipment and PCEquipment15Percent are separate keys. As with Parking10Percent, the 15
        /// is key text only and is never parsed or applied as a rate here.
        /// </summary>
        public static string PCEquipment {
            get {
                return ResourceManager.GetString("PCEquipment", resourceCulture);
            }
        }
        
        public static string PCEquipment15Percent {
            get {
                return ResourceManager.GetString("PCEquipment15Percent", resourceCulture);
            }
        }
        
        /// <summary>
        /// PctOfContract here and PercentOfContract further down are different literals with
        /// separate entries. Switching a caller from one to the other can change the text shown.
        /// </summary>
        public static string PctOfContract {
            get {
                return ResourceManager.GetString("PctOfContract", resourceCulture);
            }
        }
        
        public static string PedestrianModeling {
            get {
                return ResourceManager.GetString("PedestrianModeling", resourceCulture);
            }
        }
        
        public static string Penalties {
            get {
                return ResourceManager.GetString("Penalties", resourceCulture);
            }
        }
        
        public static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is status wording only. No verification state is read, so whether an account is
        /// pending is decided before this property is consulted.
        /// </summary>
        public static string PendingEmailVerification {
            get {
                return ResourceManager.GetString("PendingEmailVerification", resourceCulture);
            }
        }
        
        public static string PendingInvoice {
            get {
                return ResourceManager.GetString("PendingInvoice", resourceCulture);
            }
        }
        
        public static string PendingResponse {
            get {
                return ResourceManager.GetString("PendingResponse", resourceCulture);
            }
        }
        
        public static string People {
            get {
                return ResourceManager.GetString("People", resourceCulture);
            }
        }
        
        /// <summary>
        /// Percent and PercentWord are distinct keys. A caller wanting one form cannot get it from
        /// the other property, and both resolve under the same resourceCulture.
        /// </summary>
        public static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns a label, not a calculation. Nothing here computes a percentage of a
        /// subtotal, so the figure beside it is produced by the caller.
        /// </summary>
        public static string PercentAfterSubTotal {
            get {
                return ResourceManager.GetString("PercentAfterSubTotal", resourceCulture);
            }
        }
        
        public static string PercentBudgetRemaining {
            get {
                return ResourceManager.GetString("PercentBudgetRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        /// PercentBudgetUsed and PercentBudgetRemaining are independent lookups. Their text does
        /// not have to add up or mirror each other, because each comes straight from its own entry.
        /// </summary>
        public static string PercentBudgetUsed {
            get {
                return ResourceManager.GetString("PercentBudgetUsed", resourceCulture);
            }
        }
        
        public static string PercentComplete {
            get {
                return ResourceManager.GetString("PercentComplete", resourceCulture);
            }
        }
        
        public static string PercentOfContract {
            get {
                return ResourceManager.GetString("PercentOfContract", resourceCulture);
            }
        }
        
        public static string PercentOfTotal {
            get {
                return ResourceManager.GetString("PercentOfTotal", resourceCulture);
            }
        }
        
        public static string PercentToDate {
            get {
                return ResourceManager.GetString("PercentToDate", resourceCulture);
            }
        }

        /// <summary>
        /// The key uses the spelling Utilisation exactly as written, and the resource entry's name
        /// must match it character for character.
        /// </summary>
        public static string PercentUtilisation {
            get {
                return ResourceManager.GetString("PercentUtilisation", resourceCulture);
            }
        }
        
        public static string PercentWord {
            get {
                return ResourceManager.GetString("PercentWord", resourceCulture);
            }
        }
        
        public static string PerDiemsDailyRate {
            get {
                return ResourceManager.GetString("PerDiemsDailyRate", resourceCulture);
            }
        }
        
        public static string Performance {
            get {
                return ResourceManager.GetString("Performance", resourceCulture);
            }
        }
        
        public static string PerformanceReviews {
            get {
                return ResourceManager.GetString("PerformanceReviews", resourceCulture);
            }
        }
        
        public static string PermissionDenied {
            get {
                return ResourceManager.GetString("PermissionDenied", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is looked up under this long compound key. A single differing character between
        /// the literal and the resource name makes the lookup miss.
        /// </summary>
        public static string PerOfficeFileSyncDetails {
            get {
                return ResourceManager.GetString("PerOfficeFileSyncDetails", resourceCulture);
            }
        }
        
        public static string Personal {
            get {
                return ResourceManager.GetString("Personal", resourceCulture);
            }
        }
        
        public static string PersonalCareer {
            get {
                return ResourceManager.GetString("PersonalCareer", resourceCulture);
            }
        }
        
        public static string PersonalDetails {
            get {
                return ResourceManager.GetString("PersonalDetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// "Personel" in this key and "Personnel" in the keys below are different strings to the
        /// lookup. This literal must stay identical to its resource entry's name.
        /// </summary>
        public static string PersonelExportCustomField {
            get {
                return ResourceManager.GetString("PersonelExportCustomField", resourceCulture);
            }
        }
        
        public static string Personnel {
            get {
                return ResourceManager.GetString("Personnel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Personnel_Activities and Personnel_Todos use underscores, whereas PersonnelAndOffices
        /// and PersonnelId do not. Each literal keeps its own separator style, and the resource
        /// names must follow suit.
        /// </summary>
        public static string Personnel_Activities {
            get {
                return ResourceManager.GetString("Personnel_Activities", resourceCulture);
            }
        }
        
        public static string Personnel_Todos {
            get {
                return ResourceManager.GetString("Personnel_Todos", resourceCulture);
            }
        }
        
        public static string PersonnelAndOffices {
            get {
                return ResourceManager.GetString("PersonnelAndOffices", resourceCulture);
            }
        }
        
        /// <summary>
        /// This and the two PersonnelType messages below are validation wording only. The getters
        /// inspect no contact, company or parent link, so the rules they describe are enforced by
        /// the calling code.
        /// </summary>
        public static string PersonnelContactCannotHaveMultipleCompanies {
            get {
                return ResourceManager.GetString("PersonnelContactCannotHaveMultipleCompanies", resourceCulture);
            }
        }
        
        public static string PersonnelId {
            get {
                return ResourceManager.GetString("PersonnelId", resourceCulture);
            }
        }
        
        public static string PersonnelName {
            get {
                return ResourceManager.GetString("PersonnelName", resourceCulture);
            }
        }
        
        public static string PersonnelTypeContactMustHaveAParentContact {
            get {
                return ResourceManager.GetString("PersonnelTypeContactMustHaveAParentContact", resourceCulture);
            }
        }
        
        public static string PersonnelTypeContactMustHaveCompanyName {
            get {
                return ResourceManager.GetString("PersonnelTypeContactMustHaveCompanyName", resourceCulture);
            }
        }
        
        public static string PersonTitle {
            get {
                return ResourceManager.GetString("PersonTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The XYZ in the key is only part of the key text. The getter inserts no title value, so
        /// any substitution into the returned string is done by the caller.
        /// </summary>
        public static string PersonTitleXYZDoesNotExistInSynergy {
            get {
                return ResourceManager.GetString("PersonTitleXYZDoesNotExistInSynergy", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label lookup with no per-staff computation. Any division by staff count happens
        /// wherever the label's number is produced.
        /// </summary>
        public static string PerStaff {
            get {
                return ResourceManager.GetString("PerStaff", resourceCulture);
            }
        }
        
        public static string Phase {
            get {
                return ResourceManager.GetString("Phase", resourceCulture);
            }
        }
        
        public static string PhaseDescription {
            get {
                return ResourceManager.GetString("PhaseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// PhaseFooter and PhaseHeader are separate entries. Placing one above content and the
        /// other below is the caller's layout decision, since no ordering is encoded here.
        /// </summary>
        public static string PhaseFooter {
            get {
                return ResourceManager.GetString("PhaseFooter", resourceCulture);
            }
        }
        
        public static string PhaseHeader {
            get {
                return ResourceManager.GetString("PhaseHeader", resourceCulture);
            }
        }
        
        public static string PhaseName {
            get {
                return ResourceManager.GetString("PhaseName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Two variants of the uniqueness message exist, and this one has no scope qualifier.
        /// Neither getter compares phase names, so the duplicate check and the choice of message
        /// both happen in the caller.
        /// </summary>
        public static string PhaseNameMustBeUnique {
            get {
                return ResourceManager.GetString("PhaseNameMustBeUnique", resourceCulture);
            }
        }
        
        /// <summary>
        /// This one carries the WithinWorkBreakdown qualifier. Its entry is looked up independently
        /// of PhaseNameMustBeUnique, so editing one text leaves the other as it was.
        /// </summary>
        public static string PhaseNameMustBeUniqueWithinWorkBreakdown {
            get {
                return ResourceManager.GetString("PhaseNameMustBeUniqueWithinWorkBreakdown", resourceCulture);
            }
        }
        
        public static string Phases {
            get {
                return ResourceManager.GetString("Phases", resourceCulture);
            }
        }
        
        /// <summary>
        /// The message text is returned whether or not phases are actually enabled. No setting is
        /// read here.
        /// </summary>
        public static string PhasesNotEnabled {
            get {
                return ResourceManager.GetString("PhasesNotEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Phone has no digit, while Phone2 through Phone6 carry theirs inside the key. Every key
        /// is a fixed literal, so a loop over numbers cannot reach these getters without mapping
        /// each number to its property.
        /// </summary>
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        public static string Phone2 {
            get {
                return ResourceManager.GetString("Phone2", resourceCulture);
            }
        }
        
        public static string Phone3 {
            get {
                return ResourceManager.GetString("Phone3", resourceCulture);
            }
        }
        
        public static string Phone4 {
            get {
                return ResourceManager.GetString("Phone4", resourceCulture);
            }
        }
        
        public static string Phone5 {
            get {
                return ResourceManager.GetString("Phone5", resourceCulture);
            }
        }
        
        /// <summary>
        /// Phone6 is the highest numbered phone key in this run. Each numbered key is a separate
        /// entry, so a translation added for Phone6 does nothing for Phone5.
        /// </summary>
        public static string Phone6 {
            get {
                return ResourceManager.GetString("Phone6", resourceCulture);
            }
        }
        
        public static string PhoneCall {
            get {
                return ResourceManager.GetString("PhoneCall", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled exactly as in the literal. Keeping the property, the literal and the
        /// resource name aligned is what lets this lookup succeed.
        /// </summary>
        public static string PhoneExtention {
            get {
                return ResourceManager.GetString("PhoneExtention", resourceCulture);
            }
        }
        
        /// <summary>
        /// The maximum length itself is unknown here. The getter returns only the message, and any
        /// limit it refers to is checked and, if needed, inserted by the caller.
        /// </summary>
        public static string PhoneNumberGreaterThanMaxLength {
            get {
                return ResourceManager.GetString("PhoneNumberGreaterThanMaxLength", resourceCulture);
            }
        }
        
        public static string Phones {
            get {
                return ResourceManager.GetString("Phones", resourceCulture);
            }
        }
        
        public static string PhonesAndSocial {
            get {
                return ResourceManager.GetString("PhonesAndSocial", resourceCulture);
            }
        }
        
        /// <summary>
        /// Pim_Authenticate_Body_1, Body_2 and Pim_Authenticate_Header are three lookups. Showing
        /// them together takes three reads, and the caller decides their order on screen.
        /// </summary>
        public static string Pim_Authenticate_Body_1 {
            get {
                return ResourceManager.GetString("Pim_Authenticate_Body_1", resourceCulture);
            }
        }
        
        public static string Pim_Authenticate_Body_2 {
            get {
                return ResourceManager.GetString("Pim_Authenticate_Body_2", resourceCulture);
            }
        }
        
        public static string Pim_Authenticate_Header {
            get {
                return ResourceManager.GetString("Pim_Authenticate_Header", resourceCulture);
            }
        }
        
        /// <summary>
        /// Suffixes such as _Body, _Body_Txt and _Header are parts of the literal keys. _Body and
        /// _Body_Txt are different keys, so the suffix must be copied exactly for each entry.
        /// </summary>
        public static string Pim_Place_Holder_Block_Sp_For_Uw_Body_Txt {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_Block_Sp_For_Uw_Body_Txt", resourceCulture);
            }
        }
        
        public static string Pim_Place_Holder_Block_Uw_For_Wfs_Body {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_Block_Uw_For_Wfs_Body", resourceCulture);
            }
        }
        
        public static string Pim_Place_Holder_Block_Wfs_For_Sp_Body_Txt {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_Block_Wfs_For_Sp_Body_Txt", resourceCulture);
            }
        }
        
        public static string Pim_Place_Holder_Block_Wfs_For_Uw_Body {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_Block_Wfs_For_Uw_Body", resourceCulture);
            }
        }
        
        /// <summary>
        /// The No_Dc pair and the No_Em pair below each have a _Body and a _Header key. All four
        /// are independent, and one missing entry does not affect the other three.
        /// </summary>
        public static string Pim_Place_Holder_No_Dc_Body {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_No_Dc_Body", resourceCulture);
            }
        }
        
        public static string Pim_Place_Holder_No_Dc_Header {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_No_Dc_Header", resourceCulture);
            }
        }
        
        public static string Pim_Place_Holder_No_Em_Body {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_No_Em_Body", resourceCulture);
            }
        }
        
        public static string Pim_Place_Holder_No_Em_Header {
            get {
                return ResourceManager.GetString("Pim_Place_Holder_No_Em_Header", resourceCulture);
            }
        }
        
        /// <summary>
        /// Pim_Uw_Body_1 to Pim_Uw_Body_3 and Pim_Uw_Header are four separate reads. If
        /// resourceCulture changes between them, the parts can come from different cultures.
        /// </summary>
        public static string Pim_Uw_Body_1 {
            get {
                return ResourceManager.GetString("Pim_Uw_Body_1", resourceCulture);
            }
        }
        
        public static string Pim_Uw_Body_2 {
            get {
                return ResourceManager.GetString("Pim_Uw_Body_2", resourceCulture);
            }
        }
        
        public static string Pim_Uw_Body_3 {
            get {
                return ResourceManager.GetString("Pim_Uw_Body_3", resourceCulture);
            }
        }
        
        public static string Pim_Uw_Header {
            get {
                return ResourceManager.GetString("Pim_Uw_Header", resourceCulture);
            }
        }
        
        public static string Pinned {
            get {
                return ResourceManager.GetString("Pinned", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only wording is returned. The getter neither pins nor lists any report.
        /// </summary>
        public static string PinYourMostUsedReports {
            get {
                return ResourceManager.GetString("PinYourMostUsedReports", resourceCulture);
            }
        }
        
        /// <summary>
        /// PLAmount is spelled with no "and", unlike PandL above. The two keys are unrelated to the
        /// lookup, and each needs its own entry.
        /// </summary>
        public static string PLAmount {
            get {
                return ResourceManager.GetString("PLAmount", resourceCulture);
            }
        }
        
        public static string Plan {
            get {
                return ResourceManager.GetString("Plan", resourceCulture);
            }
        }
        
        public static string PlanAndDocumentPrinting {
            get {
                return ResourceManager.GetString("PlanAndDocumentPrinting", resourceCulture);
            }
        }
        
        public static string Planned {
            get {
                return ResourceManager.GetString("Planned", resourceCulture);
            }
        }
        
        public static string PlannedDuration {
            get {
                return ResourceManager.GetString("PlannedDuration", resourceCulture);
            }
        }
        
        public static string PlannedEndDate {
            get {
                return ResourceManager.GetString("PlannedEndDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// PlannedValue and PlannedValuePercentage are label lookups only. No planned value or
        /// percentage is calculated here, so the numbers shown next to them come from elsewhere.
        /// </summary>
        public static string PlannedValue {
            get {
                return ResourceManager.GetString("PlannedValue", resourceCulture);
            }
        }
        
        public static string PlannedValuePercentage {
            get {
                return ResourceManager.GetString("PlannedValuePercentage", resourceCulture);
            }
        }
        
        public static string Planner {
            get {
                return ResourceManager.GetString("Planner", resourceCulture);
            }
        }
        
        public static string Planning {
            get {
                return ResourceManager.GetString("Planning", resourceCulture);
            }
        }
        
        /// <summary>
        /// Planning_Board uses an underscore, while PlanningAppeal and the PlanningBoard tooltip
        /// keys below do not. The resource names must reproduce each style exactly.
        /// </summary>
        public static string Planning_Board {
            get {
                return ResourceManager.GetString("Planning_Board", resourceCulture);
            }
        }
        
        /// <summary>
        /// The timeout message is split into Line1 and Line2, which are fetched by two separate
        /// reads. A caller showing both joins them itself, and a null from either one must be
        /// handled on its own.
        /// </summary>
        public static string Planning_Board_API_Timeout_Line1 {
            get {
                return ResourceManager.GetString("Planning_Board_API_Timeout_Line1", resourceCulture);
            }
        }
        
        public static string Planning_Board_API_Timeout_Line2 {
            get {
                return ResourceManager.GetString("Planning_Board_API_Timeout_Line2", resourceCulture);
            }
        }
        
        public static string PlanningAppeal {
            get {
                return ResourceManager.GetString("PlanningAppeal", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two PlanningBoardWeeklyCell tooltip keys differ only in their middle words. Each is
        /// a separate entry, and neither getter looks at any cell or mode state.
        /// </summary>
        public static string PlanningBoardWeeklyCellTogglePlanningModeTooltip {
            get {
                return ResourceManager.GetString("PlanningBoardWeeklyCellTogglePlanningModeTooltip", resourceCulture);
            }
        }
        
        public static string PlanningBoardWeeklyCellToggleScaleLevelTooltip {
            get {
                return ResourceManager.GetString("PlanningBoardWeeklyCellToggleScaleLevelTooltip", resourceCulture);
            }
        }
        
        public static string PlanningConsultant {
            get {
                return ResourceManager.GetString("PlanningConsultant", resourceCulture);
            }
        }
        
        public static string PlanningStrategic {
            get {
                return ResourceManager.GetString("PlanningStrategic", resourceCulture);
            }
        }
        
        /// <summary>
        /// Please_Remove_A_Filter_And_Try_Again and Please_Renew_Your_Subscription_To_Continue use
        /// underscores, whereas the PleaseAttach keys below do not. These are distinct literal
        /// styles that the resource names must match.
        /// </summary>
        public static string Please_Remove_A_Filter_And_Try_Again {
            get {
                return ResourceManager.GetString("Please_Remove_A_Filter_And_Try_Again", resourceCulture);
            }
        }
        
        public static string Please_Renew_Your_Subscription_To_Continue {
            get {
                return ResourceManager.GetString("Please_Renew_Your_Subscription_To_Continue", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter only returns the prompt text. Whether a file is attached is checked by the
        /// caller before it chooses to show this message.
        /// </summary>
        public static string PleaseAttachTheFileToBeAddedToSubmittal {
            get {
                return ResourceManager.GetString("PleaseAttachTheFileToBeAddedToSubmittal", resourceCulture);
            }
        }
        
        public static string PleaseAttachTheFileToBeCheckedInAndTryAgain {
            get {
                return ResourceManager.GetString("PleaseAttachTheFileToBeCheckedInAndTryAgain", resourceCulture);
            }
        }
        
        public static string PleaseContactYourAdministrator {
            get {
                return ResourceManager.GetString("PleaseContactYourAdministrator", resourceCulture);
            }
        }
        
        public static string PleaseEnterYourChosenDefaultEmailBelow {
            get {
                return ResourceManager.GetString("PleaseEnterYourChosenDefaultEmailBelow", resourceCulture);
            }
        }
        
        public static string PleaseMakeSureProjectNumberMatchTheCurrentProject {
            get {
                return ResourceManager.GetString("PleaseMakeSureProjectNumberMatchTheCurrentProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// PleaseWait, PleaseWaitAMoment, PleaseWaitOpeningSampleData and
        /// PleaseWaitWhileStaffCostsAreLoaded are four separate entries. Picking a more specific
        /// one changes only the text, never any loading behaviour.
        /// </summary>
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        public static string PleaseWaitAMoment {
            get {
                return ResourceManager.GetString("PleaseWaitAMoment", resourceCulture);
            }
        }
        
        public static string PleaseWaitOpeningSampleData {
            get {
                return ResourceManager.GetString("PleaseWaitOpeningSampleData", resourceCulture);
            }
        }
        
        public static string PleaseWaitWhileStaffCostsAreLoaded {
            get {
                return ResourceManager.GetString("PleaseWaitWhileStaffCostsAreLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        /// PO_Already_Send_Tooltip and PO_Not_Send_Tooltip below are alternative tooltips. Neither
        /// getter checks whether anything was sent, so the caller picks one from its own state.
        /// </summary>
        public static string PO_Already_Send_Tooltip {
            get {
                return ResourceManager.GetString("PO_Already_Send_Tooltip", resourceCulture);
            }
        }
        
        public static string PO_Attention {
            get {
                return ResourceManager.GetString("PO_Attention", resourceCulture);
            }
        }
        
        public static string PO_Date {
            get {
                return ResourceManager.GetString("PO_Date", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key opens a run of six PO_No_*_Error_Message keys: Attention, Contact, Date, Item,
        /// Payment and Prefix. Each has its own entry, and none of these getters validates
        /// anything.
        /// </summary>
        public static string PO_No_Attention_Error_Message {
            get {
                return ResourceManager.GetString("PO_No_Attention_Error_Message", resourceCulture);
            }
        }
        
        public static string PO_No_Contact_Error_Message {
            get {
                return ResourceManager.GetString("PO_No_Contact_Error_Message", resourceCulture);
            }
        }
        
        public static string PO_No_Date_Error_Message {
            get {
                return ResourceManager.GetString("PO_No_Date_Error_Message", resourceCulture);
            }
        }
        
        public static string PO_No_Item_Error_Message {
            get {
                return ResourceManager.GetString("PO_No_Item_Error_Message", resourceCulture);
            }
        }
        
        public static string PO_No_Payment_Error_Message {
            get {
                return ResourceManager.GetString("PO_No_Payment_Error_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Prefix message is looked up like the other five. Which of the six appears depends
        /// entirely on the check the caller performs.
        /// </summary>
        public static string PO_No_Prefix_Error_Message {
            get {
                return ResourceManager.GetString("PO_No_Prefix_Error_Message", resourceCulture);
            }
        }
        
        public static string PO_Not_Send_Tooltip {
            get {
                return ResourceManager.GetString("PO_Not_Send_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// PO_Replace_Warning1 and PO_Replace_Warning2 are two separate lookups. A caller showing
        /// the full warning combines them itself, in whatever order it chooses.
        /// </summary>
        public static string PO_Replace_Warning1 {
            get {
                return ResourceManager.GetString("PO_Replace_Warning1", resourceCulture);
            }
        }
        
        public static string PO_Replace_Warning2 {
            get {
                return ResourceManager.GetString("PO_Replace_Warning2", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is POHash exactly as written. Whatever symbol or wording the user sees is
        /// resource data, not something this getter adds.
        /// </summary>
        public static string POHash {
            get {
                return ResourceManager.GetString("POHash", resourceCulture);
            }
        }
        
        public static string Policy {
            get {
                return ResourceManager.GetString("Policy", resourceCulture);
            }
        }
        
        public static string PolicyName {
            get {
                return ResourceManager.GetString("PolicyName", resourceCulture);
            }
        }
        
        public static string PolicyType {
            get {
                return ResourceManager.GetString("PolicyType", resourceCulture);
            }
        }
        
        /// <summary>
        /// PONumber follows a different naming style from the PO_ keys above, with no underscore.
        /// The lookup does not group them, so each literal resolves on its own.
        /// </summary>
        public static string PONumber {
            get {
                return ResourceManager.GetString("PONumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// This starts a long family of PopoverConfig keys. Each getter is independent, and new
        /// text needs both a property and a resource entry with the same literal name.
        /// </summary>
        public static string PopoverConfigAddressFormat {
            get {
                return ResourceManager.GetString("PopoverConfigAddressFormat", resourceCulture);
            }
        }
        
        public static string PopoverConfigAgedDebtors {
            get {
                return ResourceManager.GetString("PopoverConfigAgedDebtors", resourceCulture);
            }
        }
        
        public static string PopoverConfigAgedWIP {
            get {
                return ResourceManager.GetString("PopoverConfigAgedWIP", resourceCulture);
            }
        }
        
        public static string PopoverConfigApiUsage {
            get {
                return ResourceManager.GetString("PopoverConfigApiUsage", resourceCulture);
            }
        }
        
        /// <summary>
        /// PopoverConfigApiUsageForTransactions and PopoverConfigApiUsage above are distinct keys.
        /// The longer one is not found by prefix from the shorter, so each needs its own entry.
        /// </summary>
        public static string PopoverConfigApiUsageForTransactions {
            get {
                return ResourceManager.GetString("PopoverConfigApiUsageForTransactions", resourceCulture);
            }
        }
        
        public static string PopoverConfigAvailabilityApprovals {
            get {
                return ResourceManager.GetString("PopoverConfigAvailabilityApprovals", resourceCulture);
            }
        }
        
        public static string PopoverConfigContactUniqueId {
            get {
                return ResourceManager.GetString("PopoverConfigContactUniqueId", resourceCulture);
            }
        }
        
        public static string PopoverConfigCreditNoteNumbers {
            get {
                return ResourceManager.GetString("PopoverConfigCreditNoteNumbers", resourceCulture);
            }
        }
        
        public static string PopoverConfigEarnedValueLiability {
            get {
                return ResourceManager.GetString("PopoverConfigEarnedValueLiability", resourceCulture);
            }
        }
        
        public static string PopoverConfigEVMProgressReporting {
            get {
                return ResourceManager.GetString("PopoverConfigEVMProgressReporting", resourceCulture);
            }
        }
        
        public static string PopoverConfigGettingStarted {
            get {
                return ResourceManager.GetString("PopoverConfigGettingStarted", resourceCulture);
            }
        }
        
        public static string PopoverConfigInvoiceNumbers {
            get {
                return ResourceManager.GetString("PopoverConfigInvoiceNumbers", resourceCulture);
            }
        }
        
        public static string PopoverConfigOrganisationLogo {
            get {
                return ResourceManager.GetString("PopoverConfigOrganisationLogo", resourceCulture);
            }
        }
        
        public static string PopoverConfigOrganisationName {
            get {
                return ResourceManager.GetString("PopoverConfigOrganisationName", resourceCulture);
            }
        }
        
        public static string PopoverConfigPrivacySettings {
            get {
                return ResourceManager.GetString("PopoverConfigPrivacySettings", resourceCulture);
            }
        }
        
        public static string PopoverConfigProjectNumbers {
            get {
                return ResourceManager.GetString("PopoverConfigProjectNumbers", resourceCulture);
            }
        }
        
        public static string PopoverConfigProjectSettings {
            get {
                return ResourceManager.GetString("PopoverConfigProjectSettings", resourceCulture);
            }
        }
        
        public static string PopoverConfigRegionTimezone {
            get {
                return ResourceManager.GetString("PopoverConfigRegionTimezone", resourceCulture);
            }
        }
        
        public static string PopoverConfigReportLogo {
            get {
                return ResourceManager.GetString("PopoverConfigReportLogo", resourceCulture);
            }
        }
        
        public static string PopoverConfigStaffUniqueId {
            get {
                return ResourceManager.GetString("PopoverConfigStaffUniqueId", resourceCulture);
            }
        }
        
        public static string PopoverConfigTradingAs {
            get {
                return ResourceManager.GetString("PopoverConfigTradingAs", resourceCulture);
            }
        }
        
        /// <summary>
        /// PopoverConfigTransactionsAndInvoiceLockDate and PopoverConfigTransactionsLockDate are
        /// separate entries. No lock date is read or applied by either getter.
        /// </summary>
        public static string PopoverConfigTransactionsAndInvoiceLockDate {
            get {
                return ResourceManager.GetString("PopoverConfigTransactionsAndInvoiceLockDate", resourceCulture);
            }
        }
        
        public static string PopoverConfigTransactionsLockDate {
            get {
                return ResourceManager.GetString("PopoverConfigTransactionsLockDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three PopoverContactLists keys are plain text lookups. They hold no list data, and
        /// their wording is independent of the lists it describes.
        /// </summary>
        public static string PopoverContactListsContactStatus {
            get {
                return ResourceManager.GetString("PopoverContactListsContactStatus", resourceCulture);
            }
        }
        
        public static string PopoverContactListsRoles {
            get {
                return ResourceManager.GetString("PopoverContactListsRoles", resourceCulture);
            }
        }
        
        public static string PopoverContactListsSalutations {
            get {
                return ResourceManager.GetString("PopoverContactListsSalutations", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three PopoverFinancial keys for overtimes, rates and tax return text only. No rate
        /// or tax figure is computed or read here.
        /// </summary>
        public static string PopoverFinancialOvertimes {
            get {
                return ResourceManager.GetString("PopoverFinancialOvertimes", resourceCulture);
            }
        }
        
        public static string PopoverFinancialRates {
            get {
                return ResourceManager.GetString("PopoverFinancialRates", resourceCulture);
            }
        }
        
        public static string PopoverFinancialTax {
            get {
                return ResourceManager.GetString("PopoverFinancialTax", resourceCulture);
            }
        }
        
        /// <summary>
        /// PopoverNumberCustomPrefix and PopoverNumberFormatField supply explanatory text. No
        /// number formatting is done, and any sample format shown comes from the entry itself.
        /// </summary>
        public static string PopoverNumberCustomPrefix {
            get {
                return ResourceManager.GetString("PopoverNumberCustomPrefix", resourceCulture);
            }
        }
        
        public static string PopoverNumberFormatField {
            get {
                return ResourceManager.GetString("PopoverNumberFormatField", resourceCulture);
            }
        }
        
        public static string PopoverOrganisationConfig {
            get {
                return ResourceManager.GetString("PopoverOrganisationConfig", resourceCulture);
            }
        }
        
        /// <summary>
        /// PopoverOrganisationDetails is the last getter in this part of the class. Like the rest,
        /// it resolves its key under resourceCulture every time it is read.
        /// </summary>
        public static string PopoverOrganisationDetails {
            get {
                return ResourceManager.GetString("PopoverOrganisationDetails", resourceCulture);
            }
        }
    }
}
