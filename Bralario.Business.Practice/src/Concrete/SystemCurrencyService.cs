/*
 * Serves system currency lookups by passing each call to the injected repository; the only work
 * done here is copying the full set into a list.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class SystemCurrencyService : ISystemCurrencyService
    {
        private readonly ISystemCurrencyRepository repository;

        public SystemCurrencyService(ISystemCurrencyRepository repository)
        {
            this.repository = repository;
        }

        public IList<SystemCurrency> GetAll()
        {
            // ToList runs the repository query now, so callers get a list they can index and
            // count.
            return this.repository.GetAll().ToList();
        }

        public SystemCurrency GetByCode(string code)
        {
            // Whatever the repository returns for the code, including null, comes back unchanged.
            return this.repository.GetByCode(code);
        }
    }
}
