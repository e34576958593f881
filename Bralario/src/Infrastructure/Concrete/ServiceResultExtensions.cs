using System.Collections.Generic;
using System.Data.Entity.Validation;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Represents a services's result extension.
    /// </summary>
    public static class ServiceResultExtensions
    {
        /// <summary>
        /// Returns a service result that is as a result of a failed DB validation
        /// </summary>
        public static ServiceResult ToFailedResult(this DbEntityValidationException dbEntityValidationException)
        {
            var errorMessages = new List<string>();
            foreach (var eve in dbEntityValidationException.EntityValidationErrors)
            {
                foreach (var ve in eve.ValidationErrors)
                {
                    errorMessages.Add(ve.ErrorMessage);
                }
            }

            return ServiceResult.Failed(errorMessages.ToArray());

        }
    }
}
