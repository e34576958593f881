namespace Bralario.Models
{
    /// <summary>
    /// Lookup row pairing an address type id with its display name.
    /// </summary>
    public class AddressType
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
