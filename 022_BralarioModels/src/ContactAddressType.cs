namespace Bralario.Models
{
    /// <summary>
    /// Lookup row pairing a contact address type id with its name.
    /// </summary>
    public class ContactAddressType
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
