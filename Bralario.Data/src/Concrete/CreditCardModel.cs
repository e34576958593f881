/*
 * Carries payment card details, with data annotations giving each field its display label and
 * validation rule; the constructor starts every text field empty and defaults the vendor to Visa
 * Card.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Data.Concrete
{
    public class CreditCardModel
    {
        public CreditCardModel()
        {
            this.CardName = string.Empty;
            this.CardNumber = string.Empty;
            this.ExpiryMonth = string.Empty;
            this.ExpiryYear = string.Empty;
            this.CVN = string.Empty;
            this.CardVendor = "Visa Card";
        }

        [Required]
        [DisplayName("Type")]
        public string CardVendor { get; set; }

        [Required]
        [DisplayName("Name")]
        public string CardName { get; set; }

        [Required]
        [DisplayName("Credit Card Number")]
        public string CardNumber { get; set; }

        /// <summary>
        /// Month must lie in 1 to 12 and year in 1 to 99, so the year is held as a two-digit value.
        /// </summary>
        [DisplayName("Expiry Month")]
        [Range(1, 12)]
        public string ExpiryMonth { get; set; }

        [DisplayName("Expiry Year")]
        [Range(1, 99)]
        public string ExpiryYear { get; set; }

        /// <summary>
        /// Accepts digits only, unlike CardNumber, which carries no format rule beyond being
        /// required.
        /// </summary>
        [RegularExpression(@"([0-9]+)", ErrorMessage = "Please enter numerics only.")]
        [DisplayName("CVN / CVV")]
        public string CVN { get; set; }
    }
}
