/*
 * Gives repositories a helper that runs data-annotation validation on an entity and throws one
 * ValidationException whose message lists every error, one per line.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace Bralario.Data.Concrete
{
    public abstract class BaseRepository<T>
    {
        protected void validateWithException(T entity)
        {
            var results = new List<ValidationResult>();
            var context = new ValidationContext(entity, null, null);
            // Without validateAllProperties set to true, only Required attributes on properties
            // are checked, along with class-level validation.
            Validator.TryValidateObject(entity, context, results);
            if (results.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (ValidationResult valresult in results)
                    sb.AppendLine(valresult.ErrorMessage);

                throw new ValidationException(sb.ToString());
            }

        }
    }
}
