/*
 * Returns the legacy TaxRate models as a List for the AccountConnection passed with each call.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
    public interface ILegacyTaxRatesRepository
    {
        List<TaxRate> FindAll(AccountConnection connection);

    }
}
