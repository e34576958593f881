/*
 * Declares reads of transaction statuses as TypeItem values: all of them, only implemented ones,
 * or one by id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransactionStatusService
    {
        IList<TypeItem> GetAll();
        IList<TypeItem> GetAllImplementedTypes();
        TypeItem GetById(long id);
    }
}
