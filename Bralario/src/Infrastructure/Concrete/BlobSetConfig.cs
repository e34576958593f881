using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Configuration for the blob set,
    /// IsPrivate = control if anyone can have anonymous access to this blob container
    /// IsSharedAccess - for read only - allow temporary access to anyone with the code
    /// SharedAccessExpiryMinutes - when will the share access code expired
    /// </summary>
    public class BlobSetConfig
    {
        #region Constructor
        /// <summary>
        /// Parameterless form leaves ContainerName null, and its setter is private.
        /// </summary>
        public BlobSetConfig()
        {
        }

        public BlobSetConfig(string containerName, bool isPrivate = true)
        {
            // The name is lower-cased and padded here, so BlobSet and BlobContext always see the
            // normalized form.
            ContainerName = containerName.ToLower().PadContainerName();
            IsPrivate = isPrivate;
        }
        #endregion

        #region C
        public string ContainerName { get; private set; }
        public bool IsPrivate { get; set; }
        public bool IsSharedAccess { get; set; }
        public double SharedAccessExpiryMinutes { get; set; }
        #endregion

        #region Static methods
        public static BlobSetConfig CreateForPublic(string containerName)
        {
            return new BlobSetConfig(containerName, false);
        }
        /// <summary>
        /// Shared-access configs stay private; the default expiry is 30 * 4 = 120 minutes.
        /// </summary>
        public static BlobSetConfig CreateForSharedAccess(string containerName, double expiryMins = 30 * 4)
        {
            return new BlobSetConfig(containerName)
            {
                IsSharedAccess = true,
                SharedAccessExpiryMinutes = expiryMins
            };
        }
        #endregion
    }
}
