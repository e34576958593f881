/*
 * Holds a customer's contact details and card fields for form validation and for saving through
 * UpdateCustomer. The card fields are Required, and the masked values from a read satisfy them.
 * Validate also needs a token or a payment method id.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Data.StripeGateway.Entities
{
    public class Customer : IValidatableObject
    {
        public string Id { get; set; }

        /// <summary>
        /// Account balance in currency units, derived from Stripe's balance in cents.
        /// </summary>
        public decimal Amount { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Description { get; set; }

        [Required(ErrorMessage = "Required")]
        [RegularExpression(@"^[^,<>\s@]+@([^\s,@\.\[\]]+\.)*[^\s,@\.\[\]]+\.[^\s,@\.\[\]]+$", ErrorMessage = "Email is not valid")]
        public string Email { get; set; }

        public string CardName { get; set; }

        
        [Required(ErrorMessage = "Required")]
        public string CardNumber { get; set; }
        
        
        [Required(ErrorMessage = "Required")]
        public string CardExpirationYear { get; set; }
        
        [Required(ErrorMessage = "Required")]
        public string CardExpirationMonth { get; set; }

        [Required(ErrorMessage = "Required")]
        public string CardCvc { get; set; }

        public string TokenID { get; set; }

        public string PaymentMethodId { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Blank or whitespace values count as missing, and the error is attached to both
            // members.
            if (string.IsNullOrWhiteSpace(TokenID) && string.IsNullOrWhiteSpace(PaymentMethodId))
            {
                yield return new ValidationResult("Required", new[] { nameof(TokenID), nameof(PaymentMethodId) });
            }
        }
    }
}
