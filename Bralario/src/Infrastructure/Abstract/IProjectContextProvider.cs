/*
 * Settable project scope: the project ids, a long QueryRatesForLastMonths value and a cache-reset
 * flag.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Abstract
{
    public interface IProjectContextProvider
    {
        List<long> ProjectIds { get; set; }
        long QueryRatesForLastMonths { get; set; }
        bool AlwaysResetCache { get; set; }
    }
}
