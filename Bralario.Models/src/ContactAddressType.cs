namespace Bralario.Models
{
    /// <summary>
    /// Lookup row pairing a contact address type id with its name.
    /// </summary>
    public class ContactAddressType
    {
        public long Id { get; set; }
        public string Name { get; set; }

        // Ids of the ContactAddressTypes rows, and the names some callers give them.
        public const long Home = 10;
        public const long Work = 20;
        public const long Postal = 30;
        public const long Other = 40;
        public const long Residential = Home;
        public const long Service = Work;
        public const long Legal = Other;
    }
}
