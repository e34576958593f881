/*
 * Looks up SynergyConfiguration entries by key. The context goes to the EfRepository base, and
 * GetKeyValue reads it back through Context.
 */
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete.Connect
{
    public class SynergyConfigurationRepository : EfRepository<IPracticeDbContext, SynergyConfiguration>, ISynergyConfigurationRepository
    {
        private IPracticeDbContext _db;
        private DatabaseUnitOfWork _unitOfWork;

        public SynergyConfigurationRepository(IPracticeDbContext context, DatabaseUnitOfWork unitOfWork) : base(context)
        {
            this._db = context;
            this._unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns the first matching entry's Value. Null can mean a missing key or a stored null
        /// Value, and callers cannot tell these apart.
        /// </summary>
        public string GetKeyValue(string key)
        {
            var result = Context.SynergyConfiguration.Where(a => a.Key == key).FirstOrDefault();
            if (result == null)
                return null;
            return result.Value;
        }
    }
}
