namespace Bralario.Models.Abstract.Connect
{
    /// <summary>
    /// A user's stored session with an accounting service (tokens, company). Each provider keeps
    /// its own shape and reads it back by its own type; the connect layer only passes it on.
    /// </summary>
    public interface IConnectSessionProfile
    {
    }
}
