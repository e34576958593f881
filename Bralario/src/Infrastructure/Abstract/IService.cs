namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// Marks a service interface; T is the service's own interface.
    /// </summary>
    public interface IService<T>
    {
    }
}
