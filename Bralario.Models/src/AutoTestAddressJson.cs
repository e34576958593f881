namespace Bralario.Models
{
    /// <summary>
    /// One of a staff member's addresses as the automated test forms send it; the names match
    /// Address, which it is copied onto by name.
    /// </summary>
    public class AutoTestAddressJson
    {
        public long Id { get; set; }
        public long AddressTypeId { get; set; }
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
