/*
 * Reads contact types, either all of them or one by an int id, with no organisation id.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IContactTypeRepository
    {
        List<ContactType> All();
        ContactType GetById(int id);
    }
}
