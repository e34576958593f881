/*
 * Read-only lookup contract for AddressType values: the full list, one by id, or the default.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IAddressTypeRepository
    {
        List<AddressType> GetAll();

        AddressType GetById(long id);

        AddressType GetDefault();
    }
}
