namespace Bralario.Models.Outlook
{
    /// <summary>
    /// Helper to record if the location has already expired.
    /// </summary>
    public class SelectedLocationWithExpiryDateJson : SelectedLocationJson
    {
        /// <summary>
        /// Number of days since the stored location's expiry date.
        /// </summary>
        public int DaysSinceExpiryDate { get; set; }
    }
}
