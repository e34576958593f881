/*
 * Keeps one session details string per organisation id, user name and remote provider id.
 * AddOrUpdate writes the string, and Get and Delete find it by the same three-part key.
 */
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IConnectSessionDetailsRepository
    {
        ConnectSessionDetails Get(long organisationId, string userName, long remoteProviderId);
        ConnectSessionDetails AddOrUpdate(long organisationId, string userName, long remoteProviderId, string sessionDetails);
        ConnectSessionDetails Delete(long organisationId, string userName, long remoteProviderId);
    }
}
