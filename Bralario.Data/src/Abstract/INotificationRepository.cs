using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Notifications read in segments; nextId continues from the previous segment.
    /// </summary>
    public interface INotificationRepository
    {
        void Add(Notification notification);

        /// <summary>
        /// Gets a list of notifications per page for users
        /// </summary>
        ISegmentedList<Notification> Get(string username, string nextId, int limit);

        /// <summary>
        /// Removes every notification for the user.
        /// </summary>
        void DeleteAll(string userName );
    }
}
