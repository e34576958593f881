/*
 * Read-only lookup of BillStatus values: all of them, one by id, or the default.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IBillStatusRepository
    {
        List<BillStatus> GetAll();

        BillStatus GetById(long id);

        BillStatus GetDefault();
    }
}
