/*
 * Data holder for a payment message whose only logic is a formatted view of TotalAmount; the
 * constructor starts ErrorMessage and AdvertURL empty.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class SubscriptionPayment
    {
        public SubscriptionPayment()
        {
            ErrorMessage = string.Empty;
            AdvertURL = string.Empty;
        }

        public string Url { get; set; }
        public string ErrorMessage { get; set; }
        public string OrganisationName { get; set; }
        public string ExpiryDateString { get; set; }
        public string Currency { get; set; }
        public string Symbol { get; set; }
        public string AdvertURL { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Uses the current culture's currency format and ignores the Currency and Symbol
        /// properties; under en-US, 1234.5 becomes $1,234.50.
        /// </summary>
        public string TotalAmountDisplay
        {
            get
            {
                return string.Format("{0:C}", TotalAmount);
            }
        }
        public string OwnerEmail { get; set; }
        public string OwnerName { get; set; }
    }
}
