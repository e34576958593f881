using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// A notification row of the Notifications table storage (partition = user name). Distinct
    /// from the database notification, Bralario.Models.Notifications.Notification. Organisation is
    /// not stored: readers set it from OrganisationId.
    /// </summary>
    public class Notification
    {
        public string Id { get; set; }

        /// <summary>
        /// The table partition the row is in (the user name), from its Id.
        /// </summary>
        public string PartitionKey
        {
            get { return TableKey.Parse(Id).PartitionKey; }
        }
        public string Username { get; set; }
        public long OrganisationId { get; set; }
        public Organisation Organisation { get; set; }

        /// <summary>
        /// Sets the organisation the notification belongs to, and its id.
        /// </summary>
        public void SetOrganisation(Organisation organisation)
        {
            Organisation = organisation;
            if (organisation != null)
            {
                OrganisationId = organisation.Id;
            }
        }
    }
}
