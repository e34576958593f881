/*
 * Describes one validation error by a single settable Message.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectValidationError
    {
        string Message { get; set; }
    }
}
