/*
 * Declares read-only lookups of FeeType records: all of them, one by id, a default one and a
 * non-billed one. None of these takes an organisation id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IFeeTypesRepository
    {
        IList<FeeType> GetAll();
        FeeType GetNonBilledFeeType();
        FeeType GetById(long id);
        FeeType GetDefault();
    }
}
