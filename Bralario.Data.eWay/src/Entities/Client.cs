namespace Bralario.Data.eWay.Entities
{
    /// <summary>
    /// A customer stored at the card gateway, with the card held against it. ManagedCustomerID 0
    /// means the gateway holds no customer yet.
    /// </summary>
    public class Client
    {
        public long ManagedCustomerID { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Country { get; set; }
        public string CCNameOnCard { get; set; }
        public string CCNumber { get; set; }
        public string CCExpiryMonth { get; set; }
        public string CCExpiryYear { get; set; }
    }
}
