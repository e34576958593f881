/*
 * Validation attribute for a nullable end date. The value passes when it is null or not earlier
 * than the DateTime held in the named start property, which is read by reflection.
 */
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Infrastructure
{
    public sealed class EndDateGreaterThanAttribute : ValidationAttribute
    {
        private string _basePropertyName;

        public EndDateGreaterThanAttribute(string basePropertyName)
        {
            _basePropertyName = basePropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            //Get PropertyInfo Object(Reflection)
            var basePropertyInfo = validationContext.ObjectType.GetProperty(_basePropertyName);

            //Get value of base property (StartDate)
            var startDate = (DateTime)basePropertyInfo.GetValue(validationContext.ObjectInstance, null);

            var endDate = (DateTime?)value;

            // Only a strictly earlier date fails, so an end equal to the start passes, unlike
            // DateGreaterThanAttribute.
            if (endDate != null && endDate < startDate)
            {
                // The text always comes from the localized resource strings, so any ErrorMessage
                // set on the attribute plays no part here.
                var errorMessage = string.Format(Strings.XYZCannotBeLesserThanABC, Strings.EndDate, Strings.StartDate);
                return new ValidationResult(errorMessage);
            }

            return ValidationResult.Success;

        }
    }
}
