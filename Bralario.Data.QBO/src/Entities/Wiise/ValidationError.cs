/*
 * Holds one message string; a default instance has a null Message.
 */
namespace Bralario.Data.QBO.Entities.Wiise
{
    public struct ValidationError
    {
        public string Message;
    }
}
