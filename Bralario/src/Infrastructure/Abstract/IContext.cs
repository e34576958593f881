namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// A storage or data context that acts for the current user.
    /// </summary>
    public interface IContext
    {
        ICurrentUser CurrentUser { get; set; }
    }
}
