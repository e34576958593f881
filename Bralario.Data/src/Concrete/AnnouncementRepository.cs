/*
 * Stores announcements in an Azure table through the base table-storage repository, exposing add,
 * list, fetch, update and delete by id. Add writes the model through the base class, then reads
 * back an Id for it before returning it.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Concrete
{
    using EntityFramework.DynamicFilters;
    using Microsoft.WindowsAzure.Storage.Table;
    using Bralario.Models;

    public class AnnouncementRepository : TableStorageRepository<Announcement>, IAnnouncementRepository
    {
        public AnnouncementRepository(CloudTable table) : base(table) { }

        public Announcement Add(Announcement model)
        {
            base.Add(model);
            // The Id copied onto the model comes from the first entity that Query("all") yields
            // after the write. If that query returns nothing, the model keeps whatever Id it
            // already had.
            var created = Query("all").FirstOrDefault();
            if (created != null)
            {
                model.Id = created.Id;
            }

            return model;
        }

        public IList<Announcement> All()
        {
            return Query("all").ToList();
        }

        public void Delete(string id)
        {
            var model = FindByUniqueId(id);
            base.Remove(model);
        }

        public Announcement GetById(string id)
        {
            return base.FindByUniqueId(id);
        }

        public void Update(Announcement model)
        {
            base.Set(model);
        }
    }
}
