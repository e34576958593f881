/*
 * Contract for Announcement records keyed by string ids: lookup, add, update, delete, and an
 * unfiltered listing of all of them.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IAnnouncementRepository
    {
        Announcement GetById(string id);

        Announcement Add(Announcement model);

        void Delete(string id);

        void Update(Announcement model);

        IList<Announcement> All();
    }
}
