/*
 * Reads industries through the database unit of work: the active ones, the default one, or a page
 * chosen by filter criteria.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
	public class IndustryService : IIndustryService
	{
		private IDatabaseUnitOfWork _unitOfWork;

		public IndustryService(IDatabaseUnitOfWork unitOfWork)
		{
			_unitOfWork = unitOfWork;
		}

		public IList<Industry> FindActive()
		{
			// The filtered GetAll result is copied into a new List, so callers get an IList they
			// can change without touching the source.
			return new List<Industry>(_unitOfWork.Industries.GetAll().Where(i => i.IsActive == true));
		}

		public Industry FindDefault()
		{
			return _unitOfWork.Industries.FindDefault();
		}

		public IPagingList<Industry> GetPaged(FilterCriteria criteria)
		{
			return _unitOfWork.Industries.GetPaged(criteria);
		}
	}
}
