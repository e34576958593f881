/*
 * Entity Framework repository for system currencies that returns them either as an unexecuted
 * query or as a single lookup by code.
 */
using System.Linq;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class SystemCurrencyRepository : EfRepository<IPracticeDbContext, SystemCurrency>, ISystemCurrencyRepository
    {
        private IPracticeDbContext _db;
        public SystemCurrencyRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork) : base(db)
        {
            _db = db;
        }

        public IQueryable<SystemCurrency> GetAll()
        {
            return _db.SystemCurrencies;
        }

        public SystemCurrency GetByCode(string code)
        {
            // Returns null when no currency has this code; if several match, the first one the
            // query yields is returned.
            return _db.SystemCurrencies.FirstOrDefault(x => x.Code == code);
        }
    }
}
