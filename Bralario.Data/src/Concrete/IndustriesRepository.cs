/*
 * Wraps the context's Industries set with single-row lookups, a filtered paged query, sorted lists
 * and a seeding step. Every query reads from the same injected context. Onboard stages a fixed set
 * of eight industries, and FindDefault depends on the Id 1 row from that set.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class IndustriesRepository : IIndustriesRepository
    {
        IPracticeDbContext _context;
        public IndustriesRepository(IPracticeDbContext context)
        {
            _context = context;
        }
        public IDbSet<Industry> Data
        {
            get
            {
                return _context.Industries;
            }
        }

        /// <summary>
        /// Returns null when no row has the given id.
        /// </summary>
        public Industry GetById(long id)
        {
            return _context.Industries.Where(i => i.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Id 1 is the "General" row that Onboard seeds, so this returns null until that row
        /// exists.
        /// </summary>
        public Industry FindDefault()
        {
            return _context.Industries.Where(i => i.Id == 1).FirstOrDefault();
        }

        public IPagingList<Industry> GetPaged(FilterCriteria criteria)
        {
            var data = _context.Industries.AsQueryable();
            // A null, empty or whitespace-only search skips the name filter, so every row is
            // paged.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                data = data.Where(x => x.Name.Contains(criteria.Search));
            }
            // Descending Id order is applied before ToPagingList, so the largest Ids come first on
            // the first page.
            data = data.OrderByDescending(x => x.Id);
            return data.ToPagingList(criteria, true);
        }

        public List<Industry> GetAll()
        {
            return _context.Industries.OrderBy(i => i.Name).ToList();
        }
                
        
        /// <summary>
        /// With activeOnly set to false, inactive industries are included too; items are sorted by
        /// their text after projection.
        /// </summary>
        public IList<ListItem> GetItems(bool activeOnly = true)
        {
            var data = this.Data.AsQueryable();
            if (activeOnly)
            {
                data = data.Where(x => x.IsActive);
            }
            return data.Select(x => new ListItem() { Value = x.Id, Text = x.Name }).OrderBy(item => item.Text).ToList();
        }

        public void Onboard()
        {
            var onbDataList = new List<Industry>();
            onbDataList.Add(new Industry { Id = 1, Name = "General", IsActive = true });
            onbDataList.Add(new Industry { Id = 2, Name = "Architect", IsActive = true });
            onbDataList.Add(new Industry { Id = 3, Name = "Engineer", IsActive = true });
            onbDataList.Add(new Industry { Id = 4, Name = "Construction", IsActive = true });
            onbDataList.Add(new Industry { Id = 5, Name = "Environmental", IsActive = true });
            onbDataList.Add(new Industry { Id = 6, Name = "Urban", IsActive = true });
            onbDataList.Add(new Industry { Id = 7, Name = "Project Management", IsActive = true });
            onbDataList.Add(new Industry { Id = 8, Name = "Survey", IsActive = true });

            // All current rows load in one query, so each seed check below is an in-memory lookup
            // rather than a query per item.
            var currentDataList = _context.Industries.ToList();
            foreach (var item in onbDataList)
            {
                Industry foundItem = currentDataList.Where(c => c.Id == item.Id).FirstOrDefault();
                // Only missing Ids are staged. An existing row with Id 3 keeps its current name
                // even if it no longer reads "Engineer", and nothing in this method saves the
                // staged rows.
                if (foundItem == null)
                {
                    _context.Industries.AddOrUpdate(i => i.Id, item);
                }
            }
        }
    }
}
