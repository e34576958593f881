/*
 * Declares fee type lookups: all types, one by id, and two single named types; none of them takes
 * an organisation id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFeeTypesService
    {
        IList<FeeType> GetAll();
        FeeType GetNonBilledFeeType();
        FeeType GetById(long id);
        FeeType GetDefault();
    }
}
