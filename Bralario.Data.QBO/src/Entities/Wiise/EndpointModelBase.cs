namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// Base class for models that are expected to be retrieved directly from an endpoint and saved to an endpoint.
    /// </summary>
    public abstract class EndpointModelBase : ModelBase
    {
        /// <summary>
        /// Protected, so only derived models can be constructed.
        /// </summary>
        protected EndpointModelBase()
        {
        }
    }
}
