/*
 * Fetches, creates and removes sent-notification log entries keyed by username on the shared
 * context; changes are only staged there until it is saved.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System;
using System.Linq;

namespace Bralario.Data.Concrete
{
	public class SentNotificationLogRepository : ISentNotificationLogRepository
	{
        private IPracticeDbContext _db;

        public SentNotificationLogRepository(IPracticeDbContext db)
        {
            _db = db;
        }

        public SentNotificationLog Get(string username)
        {
            // First log for the username, or null when there is none.
            return _db.SentNotificationLogs.Where(eachLog => eachLog.Username == username)
                                           .FirstOrDefault();
        }

        public SentNotificationLog Create(string username, Action<SentNotificationLog> created)
        {
            var log = _db.SentNotificationLogs.Create();
            // Username is set before the callback runs, so the callback, which may be null, can
            // overwrite it.
            log.Username = username;
            created?.Invoke(log);

            _db.SentNotificationLogs.Add(log);
            return log;
		}

        public void Remove(string username)
        {
            // A missing log is ignored, and only the first match is removed.
            var log = Get(username);

            if (log != null)
            {
                _db.SentNotificationLogs.Remove(log);
            }
        }
    }
}
