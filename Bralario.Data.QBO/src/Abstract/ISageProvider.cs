namespace Bralario.Data.QBO.Abstract
{
    /// <summary>
    /// The standard connect contract as SageProvider serves it (through the request broker), so
    /// that the container can resolve it by name.
    /// </summary>
    public interface ISageProvider : IStdConnectProvider
    {
    }
}
