namespace Bralario.Business.Practice.Concrete.Connect
{
    /// <summary>
    /// Invoice sources of sync settings stored before the connect options list (Bralario.Data's
    /// ConnectOptionsRepository) offered only "export all" and "include by invoice prefix":
    /// GetSyncSettings turns each attach-only source into its base source with prefix filtering.
    /// The list offers none of these ids, so only settings naming them are rewritten.
    /// </summary>
    public enum InvoiceSource
    {
        Saas = 1001,
        SaasAttachOnly = 1002,
        Bullhorn = 1003,
        BullhornAttachOnly = 1004,
        Rcrm = 1005,
        RcrmAttachOnly = 1006
    }
}
