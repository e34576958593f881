namespace Bralario.Models
{
    /// <summary>
    /// A staff member's phone numbers and social handles as the automated test forms send them;
    /// the names match Phones, which they are copied onto by name.
    /// </summary>
    public class AutoTestPhoneJson
    {
        public string Mobile { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Phone4 { get; set; }
        public string Phone5 { get; set; }
        public string Phone6 { get; set; }
        public string SkypeName { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
    }
}
