/*
 * Mirrors an embedded COM invoice type enumeration so that its values can be passed to the Sage
 * objects.
 */
using System.Runtime.InteropServices;

namespace SageDataObject260
{
    [TypeIdentifier("d5443b09-fa00-4b51-a1b2-8c900f82416d", "SageDataObject260.InvoiceType")]
    public enum InvoiceType
    {
        /// <summary>
        /// Values follow declaration order, so sdoProductInvoice is 0 and sdoPopProforma is 12;
        /// reordering changes them.
        /// </summary>
        sdoProductInvoice,
        sdoSopInvoice,
        sdoServiceInvoice,
        sdoProductCredit,
        sdoServiceCredit,
        sdoProductProforma,
        sdoProductQuotation,
        sdoServiceProforma,
        sdoServiceQuotation,
        sdoSopQuote,
        sdoPopQuote,
        sdoSopProforma,
        sdoPopProforma,
    }
}
