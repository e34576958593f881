namespace Bralario.Models.Lists
{
    /// <summary>
    /// The accounting package a contact or connection is linked to, as stored in RemoteProviderId.
    /// </summary>
    public enum RemoteProviderType
    {
        Xero = 1,
        MYOB = 2,
        QBO = 3
    }
}
