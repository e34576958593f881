/*
 * Contract for updating storage usage, sending near-full notices, and checking a total size for an
 * organisation.
 */
namespace Bralario.Business.Admin.Abstract
{
    public interface IUsageService
    {
        void UpdateStorageUsage();
        void SendStorageNearFullNotification();
        bool IsStorageBeExceeded(long OrganisationId, long totalSize);
    }
}
