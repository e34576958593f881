/*
 * Exposes numbering-rule lookups and a restore operation by passing each call straight to the
 * Numberings repository of the injected database unit of work. It adds no validation, caching or
 * transformation of its own, so every result, and every exception, is whatever that repository
 * returns or throws.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class NumberingService : INumberingService
    {
        private IDatabaseUnitOfWork unitOfWork;

        public NumberingService(IDatabaseUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }
		
		/// <summary>
		/// Every method takes the organisation id first and forwards it unchanged, so callers set
		/// the organisation scope of each lookup and restore.
		/// </summary>
		public Numbering GetbyId(long organisationId, long id)
        {
            return unitOfWork.Numberings.GetById(organisationId, id);
        }

        public Numbering Default(long organisationId, string type)
        {
            return unitOfWork.Numberings.GetDefaultRule(organisationId, type);
        }

        public IList<Numbering> GetAllByType(long organisationId, string type)
        {
            return unitOfWork.Numberings.GetAllNumberRules(organisationId, type);
        }

        public IList<Numbering> GetActiveByType(long organisationId, string type)
        {
            return unitOfWork.Numberings.GetNumberRules(organisationId, type);
        }

        public void RestoreDefaultNumbering(long organisationId)
        {
            unitOfWork.Numberings.RestoreRequiredDefaultNumbering(organisationId);
        }
    }
}
