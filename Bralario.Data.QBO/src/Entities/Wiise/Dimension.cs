namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// One dimension code and value pair. GeneralLedgerEntry carries a list of these.
    /// </summary>
    public class Dimension
    {
        /// <summary>
        /// The code for the dimension.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The display name for the dimension.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The code for the dimension value.
        /// </summary>
        public string ValueCode { get; set; }

        /// <summary>
        /// The display name for the dimension value.
        /// </summary>
        public string ValuedDisplayName { get; set; }
    }
}
