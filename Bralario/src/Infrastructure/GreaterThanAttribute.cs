/*
 * Validation attribute that requires the decorated value to be strictly greater than the value of
 * the property named by FirstProperty, compared through IComparable. Before comparing, IsValid
 * lets zero through in two cases: when the display name ends in 4, or when SecondProperty is set
 * and both the decorated value and that property are zero. Errors use the localized InvalidRange
 * format, filled with the display name and the compared property's name.
 */
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Bralario.Infrastructure
{
    public class GreaterThanAttribute : ValidationAttribute
    {
        public GreaterThanAttribute(string firstProperty, string secondProperty) :
            base(Strings.InvalidRange)
        {
            FirstProperty = firstProperty;
            SecondProperty = secondProperty;
        }

        /// <summary>
        /// With SecondProperty left empty, the both-zero exemption in IsValid is switched off.
        /// </summary>
        public GreaterThanAttribute(string firstProperty) :
            base(Strings.InvalidRange)
        {
            FirstProperty = firstProperty;
            SecondProperty = "";
        }

        public string FirstProperty { get; set; }
        public string SecondProperty { get; set; }

        public string FormatErrorMessage(string name, string otherName)
        {
            return string.Format(ErrorMessageString, name, otherName);
        }

        protected override ValidationResult IsValid(object firstValue,
           ValidationContext validationContext)
        {
            // Cast the first value as a comparable object.
            var firstComparable = firstValue as IComparable;

            // Get the second value through reflection
            // and cast it as a comparable object.
            var secondComparable = GetSecondComparable(validationContext);

            // Convert.ToInt32 is reached only for display names ending in 4, and for those the
            // value must be numeric.
            if (validationContext.DisplayName.EndsWith("4") && Convert.ToInt32(firstValue) == 0) { return ValidationResult.Success; }

            //Bu değerlerin ikisi Sıfır girilmişse bu kriterleri istemiyor şartını sağlıyor

            if (SecondProperty != "")
            {
                var property = validationContext.ObjectType.GetProperty(SecondProperty);
                object propertyValue = property.GetValue(validationContext.ObjectInstance, null);

                // Both values must be convertible to Int32 here.
                if (Convert.ToInt32(firstValue) == 0 && Convert.ToInt32(propertyValue) == 0)
                    return ValidationResult.Success;
            }


            // Compare the values.
            if (firstComparable != null && secondComparable != null)
            {
                // A result below 1 means less than or equal. With a compared value of 10, a value
                // of 9 or 10 fails and 11 passes. Both values must be the same comparable type,
                // and a null on either side skips the check and passes.
                if (firstComparable.CompareTo(secondComparable) < 1)
                {
                    object instance = validationContext.ObjectInstance;
                    Type type = instance.GetType();
                    PropertyInfo propertyInfo = type.GetProperty(FirstProperty);
                    string badProperty = propertyInfo.Name;


                    return new ValidationResult(FormatErrorMessage(validationContext.DisplayName, badProperty));
                }
            }

            return ValidationResult.Success;
        }

        /// <summary>
        /// Reads the property named by FirstProperty from the validated object. A missing property
        /// or a value that is not IComparable returns null, which makes IsValid pass.
        /// </summary>
        protected IComparable GetSecondComparable(ValidationContext validationContext)
        {
            // Get the info for the comparison property.
            var property = validationContext.ObjectType.GetProperty(FirstProperty);

            if (property != null)
            {
                // Get the value of the comparison property.
                object value = property.GetValue(
                   validationContext.ObjectInstance, null);

                // Cast the second value as a comparable object.
                return value as IComparable;
            }

            return null;
        }
    }
}
