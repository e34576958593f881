/*
 * Validation attribute that fails unless the decorated DateTime is strictly later than the
 * DateTime in another property of the same object. That property is named in the constructor and
 * read by reflection.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Infrastructure
{
    public sealed class DateGreaterThanAttribute : ValidationAttribute
    {
        private string _basePropertyName;

        public DateGreaterThanAttribute(string basePropertyName)
        {
            _basePropertyName = basePropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            //Get PropertyInfo Object(Reflection)
            var basePropertyInfo = validationContext.ObjectType.GetProperty(_basePropertyName);

            //Get value of base property (StartDate)
            var startDate = (DateTime)basePropertyInfo.GetValue(validationContext.ObjectInstance, null);

            var endDate = (DateTime)value;

            // Equal dates fail too, and the message is built from ErrorMessage and the member's
            // display name.
            if (endDate <= startDate)
            {
                var errorMessage = FormatErrorMessage(validationContext.DisplayName);

                return new ValidationResult(errorMessage);
            }

            return ValidationResult.Success;

        }
    }
}
