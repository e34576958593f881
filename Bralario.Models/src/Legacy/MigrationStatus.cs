namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The migration flag of one subscription, read straight from the Subscriptions table while a
    /// migration runs so that a cancellation is seen.
    /// </summary>
    public class MigrationStatus
    {
        public bool IsMigrating { get; set; }
    }
}
