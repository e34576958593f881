namespace Bralario.Models
{
    /// <summary>
    /// class to represent a Contact on an imported spreasheet
    /// </summary>
    public class ContactRow
    {
        /// <summary>
        /// Error holds the message for a spreadsheet row that failed to import.
        /// </summary>
        public long Id { get; set; }

        public string Name { get; set; }

        public string CardId { get; set; }

        public string Error { get; set; }
    }
}
