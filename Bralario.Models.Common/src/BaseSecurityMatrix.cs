namespace Bralario.Models.Common
{
    /// <summary>
    /// Base of the permission matrix worked out for one user in one organisation. The permissions
    /// themselves, each marked with SecurityMatrixDisplayConfigAttribute, live on the derived
    /// class.
    /// </summary>
    public abstract class BaseSecurityMatrix
    {
    }
}
