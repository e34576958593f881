/*
 * Declares reads of transaction types as TypeItem values: all of them, implemented only, or one by
 * id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransactionTypesService
    {
        IList<TypeItem> GetAll();
        IList<TypeItem> GetImplementedTypes();
        TypeItem GetById(long id);
    }
}
