namespace Bralario.Data.QBO.Configuration
{
    /// <summary>
    /// The accounting services, by the id their connect settings and session rows are stored
    /// under (1 Xero and 2 MYOB as their providers store them, 5 Wiise and 6 Business Central as
    /// WiiseProvider stores them).
    /// </summary>
    public enum StdConnectProvider
    {
        QuickBooksOnline = 3,
        Sage = 4
    }
}
