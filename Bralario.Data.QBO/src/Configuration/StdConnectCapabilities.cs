/*
 * Holds the settings that shape how contacts, customers, invoice lines and payments are prepared:
 * one length limit plus a set of on/off switches. Every value is set through the constructor and
 * can still be changed afterwards through its setter.
 */
namespace Bralario.Data.QBO.Configuration
{
    public class StdConnectCapabilities
    {
        /// <summary>
        /// Only invoiceTotalExTaxInsteadOfUnitPrice is optional and defaults to false, while the
        /// six values before it must be passed in this order.
        /// </summary>
        public StdConnectCapabilities(int contactAllowedLength, bool checkCombinedFirstNameLastNameLength, bool includeUniqueIdInName, 
            bool customerCardIdAllowNumbersOnly, bool customerAndLinesNotAllowSpecialCharacters, bool checkExistPaymentOutOfInvoice, bool invoiceTotalExTaxInsteadOfUnitPrice = false)
        {
            ContactAllowedLength = contactAllowedLength;
            CheckCombinedFirstNameLastNameLength = checkCombinedFirstNameLastNameLength;
            IncludeUniqueIdInName = includeUniqueIdInName;
            CustomerCardIdAllowNumbersOnly = customerCardIdAllowNumbersOnly;
            CustomerAndLinesNotAllowSpecialCharacters = customerAndLinesNotAllowSpecialCharacters;
            CheckExistPaymentOutOfInvoice = checkExistPaymentOutOfInvoice;
            InvoiceTotalExTaxInsteadOfUnitPrice = invoiceTotalExTaxInsteadOfUnitPrice;
        }

        public int ContactAllowedLength { get; set; }

        /// <summary>
        /// Integer division rounds down, so a ContactAllowedLength of 35 gives 17 and 1 gives 0;
        /// being virtual, a subclass may derive it another way.
        /// </summary>
        public virtual int HalfContactAllowedLength => ContactAllowedLength / 2;

        public bool CheckCombinedFirstNameLastNameLength { get; set; }

        public bool IncludeUniqueIdInName { get; set; }

        public bool CustomerCardIdAllowNumbersOnly { get; set; }

        public bool CustomerAndLinesNotAllowSpecialCharacters { get; set; }

        public bool CheckExistPaymentOutOfInvoice { get; set; }

        public bool InvoiceTotalExTaxInsteadOfUnitPrice { get; set; }
    }
}
