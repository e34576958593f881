/*
 * Returns the legacy TaxRule models as a List for the AccountConnection passed with each call.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
    public interface ILegacyTaxRulesRepository
    {
        List<TaxRule> FindAll(AccountConnection connection);

    }
}
