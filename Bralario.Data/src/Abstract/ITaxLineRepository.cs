/*
 * Declares the data-access contract for tax lines, in which every read and write takes an
 * organisation id as its scope.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for tax lines, scoped by organisation.
    /// </summary>
    public interface ITaxLineRepository
    {
        IList<TaxLine> All(long organisationId);
        TaxLine GetById(long organisationId, long Id);
        TaxLine Create(long organisationId, TaxLine taxLine);
        TaxLine Update(long organisationId, TaxLine taxLine);
        /// <summary>
        /// Delete returns a TaxLine instead of nothing, and its contents are set by the
        /// implementation.
        /// </summary>
        TaxLine Delete(long organisationId, long Id);
    }
}
