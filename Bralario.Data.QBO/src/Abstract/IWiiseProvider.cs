namespace Bralario.Data.QBO.Abstract
{
    /// <summary>
    /// The standard connect contract as WiiseProvider serves it, so that the container can
    /// resolve it by name.
    /// </summary>
    public interface IWiiseProvider : IStdConnectProvider
    {
    }
}
