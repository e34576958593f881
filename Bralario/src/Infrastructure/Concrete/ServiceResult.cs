using System.Collections.Generic;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Represents a result of invoking a client method to update the server.
    /// </summary>
    public class ServiceResult
    {
        /// <summary>
        /// Gets the collection of errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public IEnumerable<string> Errors { get; private set; }
        /// <summary>
        /// Returns true if operation has succeeded.
        /// </summary>
        public bool Success { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceResult"/> class.
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        public ServiceResult(bool success)
        {
            Success = success;
            Errors = new string[] { };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceResult"/> class
        /// </summary>
        /// <param name="errors">The errors.</param>
        public ServiceResult(params string[] errors)
        {
            // A null error array becomes an empty one, so Errors is never null.
            if (errors == null)
            {
                errors = new string[] { };
            }
            // Any result built from errors is failed, even when the error list is empty.
            Success = false;
            Errors = errors;
        }

        /// <summary>
        /// Shortcut method for creating a new instance of ServiceResult with errors.
        /// </summary>
        /// <param name="errors">The errors.</param>
        public static ServiceResult Failed(params string[] errors)
        {
            return new ServiceResult(errors);
        }
        /// <summary>
        /// Shortcut method for creating a new instance of ServiceResult without errors.
        /// </summary>
        public static ServiceResult Succeeded()
        {
            return new ServiceResult(true);
        }

    }
}
