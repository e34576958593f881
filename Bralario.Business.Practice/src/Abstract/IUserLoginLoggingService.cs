/*
 * Declares recording the current user's access to a slug and reading the last access date.
 */
using System;

namespace Bralario.Business.Practice.Abstract
{
    public interface IUserLoginLoggingService
    {
        void TrackForCurrentUser(string slug);

        /// <summary>
        /// The nullable return lets the method report no date.
        /// </summary>
        DateTime? LastAccessDate(string slug, string username);
    }
}
