namespace Bralario.Models
{
    /// <summary>
    /// An address as the web forms send and receive it. A null Id means a new address.
    /// </summary>
    public class AddressJson
    {
        public long? Id { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }
}
