namespace Bralario.Models
{
    /// <summary>
    /// Lookup row pairing an address type id with its display name.
    /// </summary>
    public class AddressType
    {
        public long Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The address type every stored address carries (the only AddressTypes row in use),
        /// under the names callers give it.
        /// </summary>
        public const long Common = 10;
        public const long Contact = Common;
        public const long Default = Common;
        public const long DomesticAddress = Common;
    }
}
