/*
 * Wraps an error reply as an outer object holding a code and message.
 */
namespace Bralario.Data.QBO.Entities.Wiise
{
    public class ErrorObject
    {
        public Error Error { get; set; }
    }

    public class Error
    {
        public string Code { get; set; }

        public string Message { get; set; }
    }


}
