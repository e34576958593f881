/*
 * Stores and reads price lines through an Entity Framework context, where each line belongs to one
 * product and billing currency pair. Create and Copy mark every stored line of the pair inactive
 * and add the new line as the active one. Delete leaves the pair with no active line, and
 * SetLatestToActive turns the line with the newest effective date back on. Only
 * AddDefaultPriceLines, which seeds an empty table, calls SaveChanges, so the caller must save the
 * context for other edits to persist. The paged and single summaries project lines into
 * PriceLineSummary, then count all lines of the same pair with a further query.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;
using Unity;

namespace Bralario.Data.Concrete {
    /// <summary>
    /// Methods that edit lines go through the base class's Context. Seeding, paging, summaries and
    /// GetActivePriceLine use the _context field instead.
    /// </summary>
    public class PriceLineRepository :
        EfRepository<IPracticeDbContext, PriceLine>, IPriceLineRepository {
        IPracticeDbContext _context;
        /// <summary>
        /// Passes the context to the base class and keeps the same reference in _context for the
        /// methods that read it directly.
        /// </summary>
        public PriceLineRepository(IPracticeDbContext context) : base(context)
        {
            _context = context;
        }
        /// <summary>
        /// Loads the whole table, ordered by billing currency id ascending and then newest
        /// effective date first. A currency's lines therefore sit together, with the latest on top.
        /// </summary>
        public IList<PriceLine> GetAllPriceLines()
        {
            return Context.PriceLines.OrderBy(c => c.BillingCurrencyId).ThenByDescending(e => e.EffectiveDate).ToList();
        }

        /// <summary>
        /// Adds item as the active line for its product and currency, after switching every stored
        /// line of that pair to inactive. item.IsActive is overwritten to true whatever the caller
        /// set, and nothing is saved here.
        /// </summary>
        public PriceLine Create(PriceLine item)
        {
            // The query runs when the foreach enumerates it. The entities it yields are tracked,
            // so setting IsActive on them is recorded as a change for the next save.
            var PriceLines = Context.PriceLines.Where(a => a.ProductId == item.ProductId && a.BillingCurrencyId == item.BillingCurrencyId);
            foreach (var x in PriceLines) {
                x.IsActive = false;
            }
            item.IsActive = true;
            return Context.PriceLines.Add(item);
        }
        /// <summary>
        /// Removes the line with this id and turns every line of its product and currency inactive,
        /// so the pair has no active line until one is reactivated, for example by
        /// SetLatestToActive. An unknown id does nothing, while SingleOrDefault throws if more than
        /// one line had the id.
        /// </summary>
        public void Delete(long id) {
            PriceLine entity = Context.PriceLines.SingleOrDefault(x => x.Id == id);
            if (entity == null) return;
            Context.PriceLines.Remove(entity);
            // The pair comes from the removed entity, whose ProductId and BillingCurrencyId are
            // still readable after Remove.
            var PriceLines = Context.PriceLines.Where(a => a.ProductId == entity.ProductId && a.BillingCurrencyId == entity.BillingCurrencyId).ToList();
            foreach ( var priceLine in PriceLines) {
             priceLine.IsActive = false;
            }
        }
        /// <summary>
        /// Marks the line with the latest EffectiveDate for the pair as active and leaves the
        /// others as they are. If the pair has no lines, nothing changes. With a tie on
        /// EffectiveDate, the query does not fix which line is chosen.
        /// </summary>
        public void SetLatestToActive(long productId, long CurrencyId)
        {
            var PriceLine = Context.PriceLines.Where(a => a.ProductId == productId && a.BillingCurrencyId == CurrencyId).OrderByDescending(o => o.EffectiveDate).FirstOrDefault();
            if (PriceLine != null)
            {
                PriceLine.IsActive = true;
            }
        }
        /// <summary>
        /// Returns null when no line has the id.
        /// </summary>
        public PriceLine GetPriceLine(long id)
        {
            return Context.PriceLines.Where(a => a.Id == id).FirstOrDefault();
        }
        /// <summary>
        /// Copies IsActive, the storage fields, Staff and the seven staff price break pairs from
        /// item onto the tracked entity with the same Id. ProductId, BillingCurrencyId and
        /// EffectiveDate keep their stored values. Unlike Create, setting IsActive true here does
        /// not deactivate the pair's other lines. A missing Id throws KeyNotFoundException with the
        /// localized RecordNotFound text.
        /// </summary>
        public void Update(PriceLine item)
        { 
            PriceLine entity = Context.PriceLines.SingleOrDefault(x => x.Id == item.Id);
            if (entity == null) throw new KeyNotFoundException(Strings.RecordNotFound);
            entity.IsActive = item.IsActive;
            entity.Staff = item.Staff;
            entity.Storage = item.Storage;
            entity.Storage100Gig = item.Storage100Gig;
            entity.Storage1TB = item.Storage1TB;          
            entity.FreeStoragePerUser = item.FreeStoragePerUser;
            entity.StaffPriceBreak1 = item.StaffPriceBreak1;
            entity.StaffPriceBreak1At = item.StaffPriceBreak1At;
            entity.StaffPriceBreak2 = item.StaffPriceBreak2;
            entity.StaffPriceBreak2At = item.StaffPriceBreak2At;
            entity.StaffPriceBreak3 = item.StaffPriceBreak3;
            entity.StaffPriceBreak3At = item.StaffPriceBreak3At;
            entity.StaffPriceBreak4 = item.StaffPriceBreak4;
            entity.StaffPriceBreak4At = item.StaffPriceBreak4At;
            entity.StaffPriceBreak5 = item.StaffPriceBreak5;
            entity.StaffPriceBreak5At = item.StaffPriceBreak5At;
            entity.StaffPriceBreak6 = item.StaffPriceBreak6;
            entity.StaffPriceBreak6At = item.StaffPriceBreak6At;
            entity.StaffPriceBreak7 = item.StaffPriceBreak7;
            entity.StaffPriceBreak7At = item.StaffPriceBreak7At;
        }
        /// <summary>
        /// Looks up the stored line whose Id matches item.Id and adds a new active line for its
        /// pair, taking prices and EffectiveDate from item. Every stored line of that pair, the
        /// original included, becomes inactive. Product and currency come from the stored original,
        /// so values for them in item are ignored. An unknown Id throws KeyNotFoundException.
        /// </summary>
        public PriceLine Copy(PriceLine item)
        {
            PriceLine original = Context.PriceLines.SingleOrDefault(x => x.Id == item.Id);
            if (original == null) throw new KeyNotFoundException(Strings.RecordNotFound);
            var PriceLines = Context.PriceLines.Where(a => a.ProductId == original.ProductId && a.BillingCurrencyId == original.BillingCurrencyId).ToList();
            foreach (var x in PriceLines)
            {
                x.IsActive = false;
                // Update looks x up again by its Id and finds the same tracked line. It writes x's
                // own values back onto it, so IsActive stays false.
                Update(x);
            }
            PriceLine p = new PriceLine
            {
                BillingCurrencyId = original.BillingCurrencyId,
                ProductId = original.ProductId,
                Staff = item.Staff,
                Storage = item.Storage,
                Storage100Gig = item.Storage100Gig,
                Storage1TB = item.Storage1TB,               
                FreeStoragePerUser = item.FreeStoragePerUser,
                EffectiveDate = item.EffectiveDate,
                StaffPriceBreak1 = item.StaffPriceBreak1,
                StaffPriceBreak1At = item.StaffPriceBreak1At,
                StaffPriceBreak2 = item.StaffPriceBreak2,
                StaffPriceBreak2At = item.StaffPriceBreak2At,
                StaffPriceBreak3 = item.StaffPriceBreak3,
                StaffPriceBreak3At = item.StaffPriceBreak3At,
                StaffPriceBreak4 = item.StaffPriceBreak4,
                StaffPriceBreak4At = item.StaffPriceBreak4At,
                StaffPriceBreak5 = item.StaffPriceBreak5,
                StaffPriceBreak5At = item.StaffPriceBreak5At,
                StaffPriceBreak6 = item.StaffPriceBreak6,
                StaffPriceBreak6At = item.StaffPriceBreak6At,
                StaffPriceBreak7 = item.StaffPriceBreak7,
                StaffPriceBreak7At = item.StaffPriceBreak7At,
                IsActive = true
            };
            // The returned entity is the one added to the set; it reaches the database only when
            // the caller saves.
            return Context.PriceLines.Add(p);
        }
        /// <summary>
        /// Returns true only when no line, active or not, exists for the product and currency pair.
        /// </summary>
        public bool IsUnique(long productId, long currencyId)
        {
            if (Context.PriceLines.Where(a => a.ProductId == productId && a.BillingCurrencyId == currencyId).Count() != 0) return false;
            return true;
        }

   
        /// <summary>
        /// Builds six active seed lines for billing currency id 1, one per product id from 300 to
        /// 550 in steps of 50. All share one effective date and a FreeStoragePerUser of 1, and
        /// products 350, 450 and 550 get zero staff and storage prices. Only AddDefaultPriceLines
        /// calls it.
        /// </summary>
        static List<PriceLine> GetPriceLineForAustralia() {
            List<PriceLine> priceLines = new List<PriceLine>();
            long currencyId = 1;
            PriceLine p = new PriceLine();
            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 300;
            p.Staff = 10.0m;
            p.Storage = 3.0m;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 350;
            p.Staff = 0;
            p.Storage = 0;            
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 400;
            p.Staff = 20.0m;
            p.Storage = 3.0m;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 450;
            p.Staff = 0;
            p.Storage = 0;        
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 500;
            p.Staff = 20.0m;
            p.Storage = 3.0m;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 550;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            return priceLines;  
        }
        /// <summary>
        /// Same six product ids and layout as the seed method above, for billing currency id 2,
        /// with its own staff prices.
        /// </summary>
        static List<PriceLine> GetPriceLineForNewZealand() {
            List<PriceLine> priceLines = new List<PriceLine>();
            long currencyId = 2;
            PriceLine p = new PriceLine();
            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 300;
            p.Staff = 9.0m;
            p.Storage = 3.0m;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 350;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 400;
            p.Staff = 18.0m;
            p.Storage = 3.0m;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 450;
            p.Staff = 0;
            p.Storage = 0;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 500;
            p.Staff = 37.0m;
            p.Storage = 3.0m;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 550;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            return priceLines;  
        }

        /// <summary>
        /// Same six product ids and layout, for billing currency id 3.
        /// </summary>
        static List<PriceLine> GetPriceLineForUSA() {
            List<PriceLine> priceLines = new List<PriceLine>();
            long currencyId = 3;
            PriceLine p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 300;
            p.Staff = 11.0m;
            p.Storage = 3.0m;           
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 350;
            p.Staff = 0;
            p.Storage = 0;            
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 400;
            p.Staff = 22.0m;
            p.Storage = 3.0m;            
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 450;
            p.Staff = 0;
            p.Storage = 0;            
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 500;
            p.Staff = 33.0m;
            p.Storage = 3.0m;           
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 550;
            p.Staff = 0;
            p.Storage = 0;            
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            return priceLines;  
        }
        /// <summary>
        /// Same six product ids and layout, for billing currency id 4.
        /// </summary>
        static List<PriceLine> GetPriceLineForUK() {
            List<PriceLine> priceLines = new List<PriceLine>();
            long currencyId = 4;
            PriceLine p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 300;
            p.Staff = 4.0m;
            p.Storage = 3.0m;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 350;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 400;
            p.Staff = 8.0m;
            p.Storage = 3.0m;           
            p.FreeStoragePerUser = 1;
            p.IsActive = true;          
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 450;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 500;
            p.Staff = 16.0m;
            p.Storage = 3.0m;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 550;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            return priceLines;  
        }
        /// <summary>
        /// Same six product ids and layout, for billing currency id 5, where the storage price is
        /// 2.0 instead of 3.0.
        /// </summary>
        static List<PriceLine> GetPriceLineForEURO() {
            List<PriceLine> priceLines = new List<PriceLine>();
            long currencyId = 5;
            PriceLine p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 300;
            p.Staff = 5.0m;
            p.Storage = 2.0m;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 350;
            p.Staff = 0;
            p.Storage = 0;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;            
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 400;
            p.Staff = 14.0m;
            p.Storage = 2.0m;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 450;
            p.Staff = 0;
            p.Storage = 0;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 500;
            p.Staff = 25.0m;
            p.Storage = 2.0m;          
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            p = new PriceLine();
            p.BillingCurrencyId = currencyId;
            p.ProductId = 550;
            p.Staff = 0;
            p.Storage = 0;         
            p.FreeStoragePerUser = 1;
            p.IsActive = true;
            p.EffectiveDate = new DateTime(2013, 01, 01);
            priceLines.Add(p);

            return priceLines;  
        }
        
        /// <summary>
        /// Seeds the table with thirty lines from the five seed methods, six per currency, but only
        /// when the table is empty. Any existing line makes it return without change. Unlike the
        /// other writing methods, it saves the context itself.
        /// </summary>
        public void AddDefaultPriceLines() {
            if (_context.PriceLines.Any() == true) return;
            var currentPriceLines = _context.PriceLines.ToList();

            List<PriceLine> newPriceLines = new List<PriceLine>();

            newPriceLines.AddRange(GetPriceLineForAustralia());
            newPriceLines.AddRange(GetPriceLineForNewZealand());
            newPriceLines.AddRange(GetPriceLineForUSA());
            newPriceLines.AddRange(GetPriceLineForUK());
            newPriceLines.AddRange(GetPriceLineForEURO());

            // Ids are assigned in list order starting at 1. The first group gets 1 to 6, the
            // second 7 to 12 and the fifth 25 to 30.
            long counter = 0;

            foreach (PriceLine val in newPriceLines) {
                    val.Id = ++counter;
                    // AddOrUpdate matches on Id, so a row that already has the Id is updated
                    // rather than duplicated.
                    _context.PriceLines.AddOrUpdate(x => x.Id, val);
            }
            _context.SaveChanges();
        }

        /// <summary>
        /// Returns one page of summaries, one per product and currency pair, built from that pair's
        /// active line with the newest EffectiveDate. Criteria filters combine with AND. The
        /// ProductIds and CurrencyIds lists must not be null and apply only when they hold at least
        /// one entry; BillingCurrencyId and ProductId apply when set. For example, ProductIds {300,
        /// 400} with BillingCurrencyId 2 leaves at most two rows.
        /// </summary>
        public IPagingList<PriceLineSummary> GetPagedPriceLines(PriceLineCriteria criteria) {
            // Grouping follows the IsActive filter, so a pair whose lines are all inactive has no
            // row. When a pair has several active lines, only the one with the newest effective
            // date appears.
            var query = _context.PriceLines.AsQueryable().Where(a => a.IsActive == true).GroupBy(prl => new { prl.BillingCurrencyId, prl.ProductId }, (key, g) => g.OrderByDescending(e => e.EffectiveDate).FirstOrDefault());

            if (criteria.ProductIds.Count >= 1) {
                query = query.Where(p => criteria.ProductIds.Contains(p.ProductId));
            }
            if (criteria.CurrencyIds.Count >= 1) {
                query = query.Where(c => criteria.CurrencyIds.Contains(c.BillingCurrencyId));
            }

            if (criteria.BillingCurrencyId != null) {
                query = query.Where(p => p.BillingCurrencyId == criteria.BillingCurrencyId.Value);
            }
            if (criteria.ProductId != null) {
                query = query.Where(x => x.ProductId == criteria.ProductId);
            }

            // Sorting by product and then currency before paging gives the pages a fixed order
            // across requests.
            query = query.OrderBy(x => x.ProductId).ThenBy(x => x.BillingCurrencyId);
            // MaxStaff, MinStaff, MinStorage and MaxStorage are set to zero, and of the staff
            // price breaks only the first two are copied. PriceLineCount starts at zero and is
            // filled in after paging.
            var q = query.Select(r => new PriceLineSummary {
                Id = r.Id,
                Active = r.IsActive,
                CurrentStaffValue = r.Staff,
                CurrentStorageValue = r.Storage,

                CurrentStorage100GbValue=r.Storage100Gig,
                CurrentStorage1TbValue=r.Storage1TB,
                EffectiveDate=r.EffectiveDate,

                MaxStaff = 0,
                MinStaff = 0,
                MinStorage = 0,
                MaxStorage = 0,
                ProductId = r.ProductId,
                BillingCurrencyId = r.BillingCurrencyId,
                PriceLineCount = 0,


                CurrentStaffPriceBreak1=r.StaffPriceBreak1,
                CurrentStaffPriceBreak1At=r.StaffPriceBreak1At,
                CurrentStaffPriceBreak2=r.StaffPriceBreak2,
                CurrentStaffPriceBreak2At=r.StaffPriceBreak2At,
                FreeStoragePerUser=r.FreeStoragePerUser  
                
            });

            var ds = q.ToPagingList(criteria);
            // Counts every line of each pair on the page, active or not, with one query per row.
            // Only the items on the current page are counted.
            foreach (var activePriceLine in ds.Items) {
                var  priceLines = _context.PriceLines.Where(v => v.ProductId == activePriceLine.ProductId && v.BillingCurrencyId == activePriceLine.BillingCurrencyId).ToList();
                activePriceLine.PriceLineCount = priceLines.Count();
            }
            return ds;
        }
        /// <summary>
        /// Builds a summary for the line with this id whether or not it is active, and returns null
        /// if the id is unknown. PriceLineVariations receives every line of the same pair with the
        /// highest Id first, and PriceLineCount receives their number. FreeStoragePerUser and the
        /// price breaks are not copied in this projection.
        /// </summary>
        public PriceLineSummary GetPriceLineSummary(long id)
        {
            var query = _context.PriceLines.AsQueryable().Where(a => a.Id == id);

            var q = query.Select(r => new PriceLineSummary
            {
                Id = r.Id,
                Active = r.IsActive,
                CurrentStaffValue = r.Staff,
                CurrentStorageValue = r.Storage,
             
                CurrentStorage100GbValue = r.Storage100Gig,
                CurrentStorage1TbValue = r.Storage1TB,
                EffectiveDate = r.EffectiveDate,
                MaxStaff = 0,
                MinStaff = 0,
                MinStorage = 0,
                MaxStorage = 0,
                ProductId = r.ProductId,
                BillingCurrencyId = r.BillingCurrencyId,
                PriceLineCount = 0
            });

            var priceline = q.FirstOrDefault();
            if (priceline == null) return null;

            var  priceLines = _context.PriceLines.Where(v => v.ProductId == priceline.ProductId && v.BillingCurrencyId == priceline.BillingCurrencyId).ToList();
            priceline.PriceLineCount = priceLines.Count();
            priceline.PriceLineVariations = new List<PriceLine>();
            priceline.PriceLineVariations = priceLines.OrderByDescending(x => x.Id).ToList();

            return priceline;
        }
        /// <summary>
        /// Returns an active line for the pair, or null when none is active. The query has no
        /// ordering, so if the pair has more than one active line, which one comes back is not
        /// fixed.
        /// </summary>
        public PriceLine GetActivePriceLine(long productId ,long billingCurrencyId) {
            return _context.PriceLines.Where(a => a.ProductId == productId && a.BillingCurrencyId == billingCurrencyId && a.IsActive == true).FirstOrDefault();
        }
    }
}
