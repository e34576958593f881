/*
 * Reads contact address types (all of them, one by id, or the default one) with no organisation id
 * on any call.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IContactAddressTypeRepository
    {
        List<ContactAddressType> GetAll();
        ContactAddressType GetById(long id);
        ContactAddressType GetDefault();
    }
}
