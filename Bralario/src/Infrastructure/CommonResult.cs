/*
 * Carries a success flag and an optional message, built through static factories. The generic
 * subclass adds an Item payload.
 */
namespace Bralario.Infrastructure
{
    public class CommonResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }

        public static CommonResult Ok()
        {
            return new CommonResult
            {
                IsSuccess = true
            };
        }

        public static CommonResult Ok(string message)
        {
            return new CommonResult
            {
                IsSuccess = true,
                Message =  message 
            };
        }

        /// <summary>
        /// A call with only a message string binds to Ok(string), not to this overload, so braces
        /// in a plain message are left as they are. With arguments, the format must match them or
        /// string.Format throws FormatException.
        /// </summary>
        public static CommonResult Ok(string format, params object[] args)
        {
            return Ok(string.Format(format, args));
        }


        public static CommonResult Fail()
        {
            return new CommonResult
            {
                IsSuccess = false
            };
        }

        public static CommonResult Fail(string error)
        {
            return new CommonResult
            {
                IsSuccess = false,
                Message = error
            };
        }

        /// <summary>
        /// Same binding rule as the Ok overloads: a lone string goes to Fail(string) unformatted.
        /// </summary>
        public static CommonResult Fail(string format, params object[] args)
        {
            return Fail(string.Format(format, args));
        }

    }


    public class CommonResult<T> :CommonResult
    {
        public T Item { get; set; }

        /// <summary>
        /// The message is optional and stays null when omitted.
        /// </summary>
        public static CommonResult<T> Success(T obj, string successMessage=null)
        {
            CommonResult<T> result = new CommonResult<T>();
            result.IsSuccess = true;
            result.Message = successMessage;
            result.Item = obj;

            return result;

        }

        /// <summary>
        /// Item is left at default(T). The inherited Fail methods return a plain CommonResult, not
        /// a CommonResult&lt;T&gt;.
        /// </summary>
        public static CommonResult<T> Failed(string errorMessage)
        {
            CommonResult<T> result = new CommonResult<T>();
            result.IsSuccess = false;
            result.Message = errorMessage;

            return result;
        }

    }
}
