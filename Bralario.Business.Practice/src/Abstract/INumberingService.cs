/*
 * Declares lookups of numbering rules filtered by a string type. It also declares a reset of an
 * organisation's rules that returns nothing.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Numbering rules of an organisation, by type.
    /// </summary>
    public interface INumberingService
    {
        Numbering GetbyId(long organisationId, long id);
        /// <summary>
        /// Default returns a single rule for the given type.
        /// </summary>
        Numbering Default(long organisationId, string type);
        IList<Numbering> GetAllByType(long organisationId, string type);
        IList<Numbering> GetActiveByType(long organisationId, string type);
        void RestoreDefaultNumbering(long organisationId);
    }
}
