/*
 * A success flag with an optional message, created through Ok or Fail.
 */
namespace Bralario.Infrastructure.Models
{
    public class Result
    {
        public bool Success { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Message stays null when none is given.
        /// </summary>
        public static Result Ok(string message = null)
        {
            return new Result()
            {
                Success = true,
                Message = message
            };
        }

        /// <summary>
        /// Always marks failure, and stores the message as passed, null included.
        /// </summary>
        public static Result Fail(string message)
        {
            return new Result()
            {
                Success = false,
                Message = message
            };
        }
    }
}
