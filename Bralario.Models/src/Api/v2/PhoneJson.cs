namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// Phone numbers and social handles as the web forms send and receive them; the names match
    /// Phones, which they are copied to and from by name.
    /// </summary>
    public class PhoneJson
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
