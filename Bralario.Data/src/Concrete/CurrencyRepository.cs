/*
 * Keeps each organisation's currencies in the practice database context: it seeds a first currency
 * on onboarding, lists and pages them, and moves the default flag among them as records are
 * created, edited and deleted. Every query filters on the organisation id except FindById.
 * Onboard, Create, Edit, Delete and Update only change entities tracked by the context and none of
 * them saves, so saving is left to the code that owns the context. Edit reuses GetAll to clear
 * other defaults, and Create, Edit and Delete share the rule that only an active currency is
 * picked as the new default.
 */
namespace Bralario.Data.Concrete
{
    using System;
    using System.Linq;
    using System.Globalization;
    using System.Collections.Generic;
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Models;
    using Bralario.L10n;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Models;
    using Bralario.Infrastructure.Concrete;

    public class CurrencyRepository : ICurrencyRepository
    {
        /// <summary>
        /// Injected context; every method reads and stages changes through it, so they share its
        /// change tracking.
        /// </summary>
        IPracticeDbContext _context;

        public CurrencyRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Seeds a currency only when the organisation has none, so repeat calls add nothing more.
        /// </summary>
        public void Onboard(long organisationId, string cultureId)
        {
            TraceLogger.LogTrace("OnBoarding - CurrencyRepository.Onboard - step 1");

            if (_context.Currency.Where(x => x.OrganisationId == organisationId).ToList().Count == 0)
            {
                RegionInfo regionInfo;

                try
                {
                    // RegionInfo needs a culture or region name tied to a country; a neutral
                    // culture such as "en", an unknown id or null throws, and any failure falls
                    // back to the US region.
                    regionInfo = new RegionInfo(cultureId);
                }
                catch
                {
                    regionInfo = new RegionInfo("en-US");
                }

                // The seeded currency is the base one, with rate 1, default and active; for
                // "en-GB" this gives code GBP and symbol £.
                Currency currency = new Currency()
                {
                    OrganisationId = organisationId,
                    Description = regionInfo.CurrencyEnglishName,
                    Code = regionInfo.ISOCurrencySymbol,
                    Symbol = regionInfo.CurrencySymbol,
                    Rate = 1,
                    IsDefault = true,
                    IsActive = true
                };

                _context.Currency.Add(currency);
            }
            TraceLogger.LogTrace("OnBoarding - CurrencyRepository.Onboard - step 2");
        }

        /// <summary>
        /// Pages all of the organisation's currencies in descending description order, with no
        /// search or active filter.
        /// </summary>
        public IPagingList<Currency> GetAllPages(long organisationId, FilterCriteria criteria)
        {
            return _context.Currency.AsQueryable()
                .Where(c => c.OrganisationId == organisationId)
                .OrderByDescending(f => f.Description)
                .ToPagingList(criteria);
        }

        /// <summary>
        /// Same order as GetAllPages but unpaged; Edit uses it to clear every other default.
        /// </summary>
        public IList<Currency> GetAll(long organisationId)
        {
            return _context.Currency.AsQueryable()
                .Where(f => f.OrganisationId == organisationId)
                .OrderByDescending(f => f.Description)
                .ToList();
        }

        public IPagingList<Currency> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.Currency.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (string.IsNullOrWhiteSpace(criteria.Search) == false)
            {
                // Search matches anywhere in the code, not in the description.
                query = query.Where(x => x.Code.Contains(criteria.Search));
            }

            // A missing ActiveId counts as 1: null or 1 keeps active currencies, 0 keeps inactive
            // ones, and any other value, such as 2, applies no active filter.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            query = query.OrderBy(x => x.Code);

            return query.ToPagingList((PagingCriteria)criteria);
        }

        public Currency FindById(long id)
        {
            return _context.Currency.Find(id);
        }

        /// <summary>
        /// Returns the flagged default, else any currency of the organisation (active or not, in no
        /// set order), else null when it has none.
        /// </summary>
        public Currency Default(long organisationId)
        {
            var currency = _context.Currency
               .Where(f => f.OrganisationId == organisationId && f.IsDefault == true)
               .FirstOrDefault();

            if (currency == null)
            {
                currency = _context.Currency
               .Where(f => f.OrganisationId == organisationId)
               .FirstOrDefault();
            }
            return currency;
        }

        public Currency Create(long organisationId, Currency currency)
        {
            // Only an active currency can become default; when it does, every existing default of
            // the organisation is cleared first so the new record is the only one flagged.
            if (currency.IsDefault && currency.IsActive)
            {
                _context.Currency
                    .Where(t => t.OrganisationId == organisationId && t.IsDefault == true)
                    .ToList()
                    .ForEach(t => t.IsDefault = false);
            }
            else
            {
                // An inactive currency is forced to non-default even if the caller asked for
                // default.
                currency.IsDefault = false;
            }

            // The organisation id always comes from the parameter, overriding whatever the caller
            // set.
            currency.OrganisationId = organisationId;

            _context.Currency.Add(currency);
            return currency;
        }

        public Currency Edit(long organisationId, Currency currency)
        {
            // Matching on both organisation and id makes a currency of another organisation throw
            // as not found.
            Currency currencyEdit = _context.Currency.Where(x => x.OrganisationId == organisationId && x.Id == currency.Id).FirstOrDefault();
            if (currencyEdit == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            bool previousIsDefault = currencyEdit.IsDefault;

            currencyEdit.Description = currency.Description;
            currencyEdit.IsActive = currency.IsActive;
            currencyEdit.Rate = currency.Rate;
            currencyEdit.Symbol = currency.Symbol;
            currencyEdit.Code = currency.Code;

            // Unsetting the current default hands it to the first active other currency by code;
            // with none active the organisation is left without a default. Example: turning off
            // default on USD while EUR and GBP are active makes EUR the default. A request for
            // default on an inactive currency, or for non-default on one that was not default,
            // runs neither branch and keeps the stored flag.
            if (currency.IsDefault == false && previousIsDefault)
            {
                List<Currency> others = _context.Currency
                   .Where(t => t.OrganisationId == organisationId && t.Id != currency.Id).ToList();

                others.ForEach(t => t.IsDefault = false);
                Currency firstActiveCurrency = others
                   .Where(t => t.IsActive == true)
                   .OrderBy(x => x.Code)
                   .FirstOrDefault();

                if (firstActiveCurrency != null)
                {
                    firstActiveCurrency.IsDefault = true;
                }
                currencyEdit.IsDefault = false;
            }
            else if (currency.IsDefault && currency.IsActive)
            {
                // Reached only for an active currency asked to be default; GetAll includes this
                // record too, so its flag is cleared with the rest and set again below.
                IList<Currency> others = this.GetAll(organisationId);

                foreach (Currency currencyOther in others)
                {
                    if (currencyOther.IsDefault)
                    {
                        currencyOther.IsDefault = false;
                    }
                }
                currencyEdit.IsDefault = true;
            }

            return currencyEdit;
        }

        /// <summary>
        /// Returns the removed currency, or null when the id does not belong to the organisation.
        /// </summary>
        public Currency Delete(long organisationId, long currencyId)
        {
            Currency currency = _context.Currency.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == currencyId);
            if (currency != null)
            {
                _context.Currency.Remove(currency);

                if (currency.IsDefault)
                {
                    // The Id filter keeps the removed record out, so the default goes to the first
                    // active remaining currency by code, as in Edit; with no active one left there
                    // is no default.
                    List<Currency> others = _context.Currency
                        .Where(t => t.OrganisationId == organisationId && t.Id != currencyId)
                        .ToList();

                    others.ForEach(t => t.IsDefault = false);
                    Currency firstActiveCurrency = others
                        .OrderBy(x => x.Code)
                        .Where(t => t.IsActive == true)
                        .FirstOrDefault();

                    if (firstActiveCurrency != null)
                    {
                        firstActiveCurrency.IsDefault = true;
                    }
                }
            }

            return currency;
        }

        /// <summary>
        /// Lists every currency of the organisation, active or not, ordered by code, with the id
        /// narrowed to int for the list value.
        /// </summary>
        public IList<ListItem> GetActiveItems(long organisationId)
        {
            return _context.Currency
            .Where(c => c.OrganisationId == organisationId)
            .OrderBy(c => c.Code)
            .Select(c => new ListItem() { Value = (int)c.Id, Text = c.Code })
            .ToList();
        }

        /// <summary>
        /// Returns a new, untracked copy, so changes to it are not staged; the copy carries no
        /// OrganisationId or Description.
        /// </summary>
        public Currency GetByCode(long organisationId, string code)
        {
            Currency currency = _context.Currency.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Code == code)
                .FirstOrDefault();

            if (currency != null)
            {
                return new Currency()
                {
                    Id = currency.Id,
                    IsActive = currency.IsActive,
                    Code = currency.Code,
                    Symbol = currency.Symbol,
                    Rate = currency.Rate,
                    IsDefault = currency.IsDefault
                };
            }
            return null;
        }

        /// <summary>
        /// True when no other currency of the organisation has this code; id keeps the edited
        /// record from clashing with itself.
        /// </summary>
        public bool IsUnique(long organisationId, long id, string code)
        {
            return _context.Currency
                .AsQueryable()
                .Where(r => r.OrganisationId == organisationId && r.Id != id && r.Code == code)
                .FirstOrDefault() == null;
        }

        /// <summary>
        /// A currency counts as used while any invoice or project of the organisation refers to it.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            var usedByInvoice = _context.Invoices.AsQueryable().Where(s => s.OrganisationId == organisationId && s.CurrencyId == id).FirstOrDefault() != null;
            var usedByProject = _context.Projects.AsQueryable().Where(s => s.OrganisationId == organisationId && s.CurrencyId == id).FirstOrDefault() != null;

            if (usedByInvoice || usedByProject) { return true; }

            return false;
        }
        /// <summary>
        /// Changes only the active flag and the updater on the stored record; unlike Edit it leaves
        /// the default flag alone, so it can deactivate the default currency.
        /// </summary>
        public Currency Update(long organisationId, Currency currency)
        {
            Currency currencyEdit = _context.Currency.Where(x => x.OrganisationId == organisationId && x.Id == currency.Id).FirstOrDefault();

            if (currencyEdit == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            currencyEdit.IsActive = currency.IsActive;
            currencyEdit.UpdatedBy = currency.UpdatedBy;
            currencyEdit.UpdatedBy = currency.UpdatedBy;

            return currencyEdit;
        }
    }
}
