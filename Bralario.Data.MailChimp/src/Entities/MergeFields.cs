/*
 * Holds the custom merge fields sent and received for a member, all strings.
 */
namespace Bralario.Data.MailChimp.Entities
{
    /// <summary>
    /// AddEmailToList copies each of these with null turned into an empty string, except SIGNUP.
    /// </summary>
    public class MergeFields
    {
        public string FNAME { get; set; }
        public string LNAME { get; set; }
        /// <summary>
        /// SIGNUP is set to "App" only when AddEmailToList creates a new member and is never copied
        /// from the caller's input.
        /// </summary>
        public string SIGNUP { get; set; }
        public string JOBTITLE { get; set; }
        public string PCONTACT { get; set; }
        public string INDUSTRY { get; set; }
        public string STATUS { get; set; }
        public string GENDER { get; set; }
        public string SUBURBTOWN { get; set; }
        public string STATE { get; set; }
        public string POSTCODE { get; set; }
        public string COUNTRY { get; set; }
        public string PLAN { get; set; }
        public string AADDON { get; set; }
        public string NOOFSTAFF { get; set; }
        public string SYNNEWS { get; set; }
        public string TAGS { get; set; }
    }
}
