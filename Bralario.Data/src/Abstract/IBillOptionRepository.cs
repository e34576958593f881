/*
 * Read-only lookup of BillOption values: all of them, one by id, or the default.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IBillOptionRepository
    {
        List<BillOption> GetAll();

        BillOption GetById(long id);

        BillOption GetDefault();
    }
}
