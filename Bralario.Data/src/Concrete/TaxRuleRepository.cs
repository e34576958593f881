/*
 * Stores per-organisation tax rules, each with dated tax lines, and calculates tax with them
 * through an Entity Framework style context. Every write here only stages changes on the context.
 * Onboard seeds rules for the organisation's country. The CRUD methods clear other rules'
 * IsDefault when one becomes default, and promote another active rule when the default is unset or
 * deleted. The calculation methods load a rule from the database or from a per-instance cache.
 * They keep the active lines whose date range covers the transaction date, apply them in Sequence
 * order and return ex-tax, inc-tax and tax amounts. Create, Update and Delete clear that cache so
 * the next cached lookup reloads.
 */
namespace Bralario.Data.Concrete
{
    using Bralario.Data.Abstract;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Infrastructure.Concrete;
    using Bralario.Models;
    using Bralario.L10n;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Data.Entity;

    public class TaxRuleRepository : ITaxRuleRepository
    {
        /// <summary>
        /// Context shared by every method; this repository only adds, removes or edits tracked
        /// entities and never calls SaveChanges itself.
        /// </summary>
        private IPracticeDbContext _context;
        /// <summary>
        /// Rules with their tax lines, loaded once by Cache and reused until Create, Update or
        /// Delete sets it back to null.
        /// </summary>
        private List<TaxRule> _cache;

        public TaxRuleRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Loads the rules on the first call only; later calls return the same list whatever
        /// organisationId is passed, so a different organisation's rules are not fetched until the
        /// cache is cleared.
        /// </summary>
        public List<TaxRule> Cache(long organisationId)
        {
            if (_cache == null)
            {
                // TaxLines are included eagerly so the calculation methods can read them from the
                // cached list without further queries.
                _cache = _context.TaxRules
                    .AsQueryable()
                    .Where(c => c.OrganisationId == organisationId)
                    .Include(r => r.TaxLines).ToList();
            }
            return _cache;
        }

        #region Onboard

        /// <summary>
        /// Seeds starter rules for a new organisation: a free rule always, plus rules that depend
        /// on the country, all added to the context in one pass at the end.
        /// </summary>
        public void Onboard(long organisationId, string country)
        {
            TraceLogger.LogTrace("OnBoarding - TaxRuleRepository.Onboard - step 1");

            var lines = new List<TaxRule>();
            // The free rule's only line uses the DirectBillingAdvice method, which the calculation
            // methods short-circuit to zero tax when that line is current and active.
            var f = new TaxRule()
            {
				OrganisationId = organisationId,
                Code = Strings.TaxCodeFree,
                Description = Strings.TaxFree,
                IsActive = true,
                TaxLines = new List<TaxLine>()
                {
                    new TaxLine()
                    {
						OrganisationId = organisationId,
                        From = new DateTime(2000, 1, 1),
                        Method = TaxLine.MethodIds.MethodDirectBillingAdvice,
                        Rate = 0m,
                        Code = Strings.TaxCodeFree,
                        Description = Strings.TaxExempt,
                        Sequence = 0
                    }
                }
            };

            lines.Add(f);

            // Normalises the country before the WellKnownConstants checks; a null country throws
            // here.
            country = country.ToLower().Trim();

            if (WellKnownConstants.CountryIsAustralia(country))
            {
                // A single GST rule at a 10 rate becomes the organisation's default, so the free
                // rule stays non-default.
                var gst = new TaxRule()
                {
					OrganisationId = organisationId,
                    Code = Strings.TaxCodeGST,
                    Description = Strings.TaxApplicable,
                    IsActive = true,
                    IsDefault = true,
                    TaxLines = new List<TaxLine>()
                    {
                        new TaxLine()
                        {
							OrganisationId = organisationId,
                            From = new DateTime(2000, 7, 1),
                            Rate = 10.0m, // 10%
                            Code = Strings.TaxCodeGST,
                            Description = Strings.AustralianGST,
                            Sequence = 0
                        }
                    }
                };

                lines.Add(gst);
            }
            else if (WellKnownConstants.CountryIsNewZealand(country))
            {
                // Three GST lines cover successive, non-overlapping periods at 10, 12.5 and 15,
                // with Sequence 0 to 2; the last has no To date, so it applies to every later
                // date.
                var gst = new TaxRule()
                {
					OrganisationId = organisationId,
                    Code = Strings.TaxCodeGST,
                    Description = Strings.TaxApplicable,
                    IsActive = true,
                    IsDefault = true,
                    TaxLines = new List<TaxLine>()
                    {
                        new TaxLine()
                        {
							OrganisationId = organisationId,
                            From = new DateTime(1986, 10, 1),
                            To = new DateTime(1989, 6, 30),
                            Rate = 10,  // 10%
                            Code = Strings.TaxCodeGST,
                            Description = Strings.NewZealandGST,
                            Sequence = 0,
                        },
                        new TaxLine()
                        {
							OrganisationId = organisationId,
                            From = new DateTime(1989, 7, 1),
                            To = new DateTime(2010, 9, 30),
                            Rate = 12.5m, // 12.5%
                            Code = Strings.TaxCodeGST,
                            Description = Strings.NewZealandGST,
                            Sequence = 1,
                        },
                        new TaxLine()
                        {
							OrganisationId = organisationId,
                            From = new DateTime(2010, 10, 1),
                            Rate = 15, // 15%
                            Code = Strings.TaxCodeGST,
                            Description = Strings.NewZealandGST,
                            Sequence = 2,
                        }
                    }
                };

                lines.Add(gst);
            }
            else if (WellKnownConstants.CountryIsUnitedKingdom(country))
            {
                // UK 0% Zero-rated rule 

                var zero = new TaxRule()
                {
					OrganisationId = organisationId,
                    Code = Strings.TaxCodeZero,
                    Description = Strings.TaxZero,
                    IsActive = true,
                    IsDefault = false,
                    TaxLines = new List<TaxLine>()
                    {
                        new TaxLine()
                        {
							// Zero-rated rule, active but not default.
							OrganisationId = organisationId,
                            From = new DateTime(2000, 1, 1),
                            Rate = 0m, // 0%
                            Code = Strings.TaxCodeZero,
                            Description = Strings.TaxZero,
                            Sequence = 0
                        }
                    }
                };

                lines.Add(zero);

                // UK 20% VAT

                var vat = new TaxRule()
                {
					OrganisationId = organisationId,
                    Code = Strings.TaxCodeGST,
                    Description = Strings.TaxApplicable,
                    IsActive = true,
                    IsDefault = true,
                    TaxLines = new List<TaxLine>()
                    {
                        new TaxLine()
                        {
							// The VAT rule is the default and has two lines: 17.5 up to its To
							// date and 20 from the next day with no end, so any date matches at
							// most one of them.
							OrganisationId = organisationId,
                            From = new DateTime(2000, 1, 1),
                            To = new DateTime(2011, 1, 3),
                            Rate = 17.5m, // 17.5%
                            Code = Strings.TaxCodeGST,
                            Description = Strings.TaxApplicable,
                            Sequence = 0
                        },
                        new TaxLine()
                        {
							OrganisationId = organisationId,
                            From = new DateTime(2011, 1, 4),
                            Rate = 20m, // 20%
                            Code = Strings.TaxCodeGST,
                            Description = Strings.TaxApplicable,
                            Sequence = 1
                        }
                    }
                };

                lines.Add(vat);

                // UK 5% Reduced Rate 

                var reduced = new TaxRule()
                {
					OrganisationId = organisationId,
                    Code = Strings.TaxCodeReduced,
                    Description = Strings.TaxReduced,
                    IsActive = true,
                    IsDefault = false,
                    TaxLines = new List<TaxLine>()
                    {
                        new TaxLine()
                        {
							// Reduced-rate rule at 5, active but not default.
							OrganisationId = organisationId,
                            From = new DateTime(2000, 1, 1),
                            Rate = 5m, // 5%
                            Code = Strings.TaxCodeReduced,
                            Description = Strings.TaxReduced,
                            Sequence = 0
                        }
                    }
                };

                lines.Add(reduced);
            }
            else
            {
                // Countries not matched above get only the free rule, so it is made the default.
                f.IsDefault = true;
            }

            // Only stages the rules and their lines; persistence depends on the caller saving the
            // context.
            lines.ForEach(t => { _context.TaxRules.Add(t); });

            TraceLogger.LogTrace("OnBoarding - TaxRuleRepository.Onboard - step 2");
        }
        #endregion

        #region CRUD

        /// <summary>
        /// Returns the organisation's rules with their lines, unordered, straight from the context
        /// without touching the cache.
        /// </summary>
        public IList<TaxRule> All(long organisationId)
        {
            return _context.TaxRules.AsQueryable().Where(c => c.OrganisationId == organisationId).Include(r => r.TaxLines).ToList();
        }
        /// <summary>
        /// Same filter as All but sorted by Description and without including TaxLines.
        /// </summary>
        public IList<TaxRule> GetAll(long organisationId)
        {
            return _context.TaxRules.Where(c => c.OrganisationId == organisationId).OrderBy(c => c.Description).ToList();
        }

        /// <summary>
        /// Paged list of the organisation's rules with lines, sorted by Code; a null criteria
        /// applies no filters.
        /// </summary>
        public IPagingList<TaxRule> GetPagedSummary(long organisationId, FilterCriteria criteria)
        {
            var result = _context.TaxRules.AsQueryable().Where(c => c.OrganisationId == organisationId).Include(r => r.TaxLines);

            if (criteria != null)
            {
                // A missing ActiveId is treated as Active, so only active rules are shown unless
                // InActive or another value is passed; any other value applies no active filter.
                if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
                {
                    result = result.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
                {
                    result = result.Where(x => x.IsActive == false);
                }

                if (criteria.Search != null)
                {
                    // The search text matches as a substring of either Code or Description.
                    result = result.Where(d => d.Code.Contains(criteria.Search) || d.Description.Contains(criteria.Search));
                }
            }

            result = result.OrderBy(x => x.Code);

            // Paging uses the same criteria object, so a null criteria is passed through to
            // ToPagingList.
            return result.ToPagingList(criteria: criteria);
        }

        public TaxRule GetById(long organisationId, long Id)
        {
            // Reads fresh from the context with lines, returning null when the id does not belong
            // to the organisation.
            return _context.TaxRules.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id).Include(r => r.TaxLines).FirstOrDefault();
        }

        public TaxRule GetByIdCached(long organisationId, long Id)
        {
            // Filters the cached list by organisation and id, so it returns null if the cache was
            // filled for a different organisation.
            return Cache(organisationId).Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the default rule, falling back to an active rule, or null when the organisation
        /// has neither.
        /// </summary>
        public TaxRule GetDefault(long organisationId)
        {
            TaxRule result = _context.TaxRules
                .Where(t => t.OrganisationId == organisationId && t.IsDefault)
                .Include(r => r.TaxLines)
                .FirstOrDefault();

            if (result == null)
            {
                // With no default set, the first active rule the query returns is used; no
                // ordering is applied.
                result = _context.TaxRules
                .Where(t => t.OrganisationId == organisationId && t.IsActive == true)
                .Include(r => r.TaxLines)
                .FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Forces the organisation onto the new rule and, when the rule is default, clears
        /// IsDefault on the existing defaults before staging it.
        /// </summary>
        public TaxRule Create(long organisationId, TaxRule taxRule)
        {
            // The new rule would otherwise be absent from later cached lookups.
            _cache = null;

            taxRule.OrganisationId = organisationId;

            if (taxRule.IsDefault)
            {
                _context.TaxRules.Where(t => t.OrganisationId == taxRule.OrganisationId && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }

            _context.TaxRules.Add(taxRule);

            return taxRule;
        }

        /// <summary>
        /// Finds the stored rule by the incoming OrganisationId and Id and copies Code,
        /// Description, IsDefault changes and IsActive onto it; its tax lines are not touched.
        /// </summary>
        public TaxRule Update(TaxRule taxRule)
        {
            _cache = null;

            TaxRule original = _context.TaxRules.SingleOrDefault(x => x.OrganisationId == taxRule.OrganisationId && x.Id == taxRule.Id);

            if (original == null)
            {
                // Thrown when no rule matches both the organisation and the id, including a
                // mismatched OrganisationId.
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            original.Code = taxRule.Code;
            original.Description = taxRule.Description;

            // Unsetting the default clears IsDefault on every other rule in the organisation, then
            // promotes the first active one returned; if none is active, the organisation is left
            // with no default.
            if (!taxRule.IsDefault && original.IsDefault)
            {
                original.IsDefault = false;

                var rules = _context.TaxRules.Where(t => t.OrganisationId == taxRule.OrganisationId && t.Id != taxRule.Id).ToList();
                rules.ForEach(t => t.IsDefault = false);

                // IsActive is still the stored value here, because the incoming IsActive is copied
                // only after this block.
                TaxRule rule = rules.Where(t => t.IsActive).FirstOrDefault();
                if (rule != null)
                {
                    rule.IsDefault = true;
                }
            }
            else if (taxRule.IsDefault && !original.IsDefault)
            {
                // Making this rule default clears IsDefault on every other default rule in the
                // same organisation.
                original.IsDefault = true;
                _context.TaxRules.Where(t => t.OrganisationId == taxRule.OrganisationId
                    && t.Id != taxRule.Id && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }

            // Copied after the default handling, so deactivating a default rule in the same call
            // leaves it default unless IsDefault was also unset.
            original.IsActive = taxRule.IsActive;

            return original;
        }
        #endregion

        /// <summary>
        /// Removes the rule's lines, then the rule, and hands the default to another active rule if
        /// the deleted one held it.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            _cache = null;
            // Lines are removed explicitly before their rule; this runs even when no rule with
            // that id is found.
            foreach (var existingItem in _context.TaxLines.Where(x => x.OrganisationId == organisationId && x.TaxRuleId == id).ToList())
            {
                _context.TaxLines.Remove(existingItem);
            }

            TaxRule taxRule = _context.TaxRules.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (taxRule != null)
            {
                _context.TaxRules.Remove(taxRule);

                // Same promotion as in Update: every other rule loses IsDefault and the first
                // active one returned gains it.
                if (taxRule.IsDefault)
                {
                    var rules = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.Id != id).ToList();
                    rules.ForEach(t => t.IsDefault = false);

                    TaxRule rule = rules.Where(t => t.IsActive).FirstOrDefault();
                    if (rule != null)
                    {
                        rule.IsDefault = true;
                    }
                }
            }
        }

        #region Utils

        /// <summary>
        /// True only when no other rule in the organisation has the same Code or the same
        /// Description; pass the rule's own id when editing so it is not compared with itself.
        /// </summary>
        public bool IsUnique(long organisationId, long id, string code, string description)
        {
            return _context.TaxRules.AsQueryable().FirstOrDefault(t => t.OrganisationId == organisationId && t.Id != id && (t.Code == code || t.Description == description)) == null;
        }

        /// <summary>
        /// A rule counts as used if any transaction or stage in the organisation refers to it;
        /// stages are queried only when no transaction does.
        /// </summary>
        public bool IsUsed(long organisationId, long id)
        {
            if (_context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TaxRuleId == id).Count() > 0)
            {
                return true;
            }

            if (_context.Stages.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TaxRuleId == id).Count() > 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Calculations

        /// <summary>
        /// Calculate the Tax value to apply on a specific ValueExTax amount.
        /// </summary>
        /// <param name="taxRuleId">The tax rule to apply.</param>
        /// <param name="date">The date of the transaction.</param>
        /// <param name="valueExTax">The value to apply the tax rule against.</param>
        /// <returns>The tax calculation object with corresponding values.</returns>
        public TaxCalculation CalculateFromValueExTax(long organisationId, long taxRuleId, DateTime date, decimal valueExTax)
        {
            // TaxRuleID is always set; the other values stay at their defaults when the rule is
            // not found.
            TaxCalculation result = new TaxCalculation()
            {
                TaxRuleID = taxRuleId
            };

            // Rounds the input to the current culture's currency digits; with 2 digits, 100.125
            // becomes 100.13 under MidpointRounding.AwayFromZero.
            int decimals = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalDigits;

            valueExTax = Math.Round(valueExTax, decimals, MidpointRounding.AwayFromZero);

            // Reads the rule through the per-instance cache, not a fresh query.
            TaxRule taxRule = GetByIdCached(organisationId, taxRuleId);

            if (taxRule != null)
            {
                result.TaxRule = taxRule.Code;
                result.ValueExTax = valueExTax;
                result.ValueIncTax = 0;
                // This negative starting value is overwritten on both return paths below.
                result.ValueTax = result.ValueIncTax - result.ValueExTax;

                decimal val = valueExTax;
                decimal precalctotal = valueExTax;

                decimal totalTax = 0;
                // A current, active DirectBillingAdvice line makes the whole rule tax-free:
                // ValueIncTax equals the rounded input and ValueTax is 0.
                if (taxRule.TaxLines.Where(x => x.Method == TaxLine.MethodIds.MethodDirectBillingAdvice && x.IsCurrent && x.IsActive).Any())
                {
                    result.ValueIncTax = valueExTax;
                    result.ValueTax = totalTax;

                    return result;
                }

                // Only active lines whose date range covers the transaction date are applied, in
                // ascending Sequence.
                foreach (var tl in taxRule.TaxLines.Where(t => isInRange(t, date) && t.IsActive).OrderBy(t => t.Sequence).ToList())
                {
                    switch (tl.Method)
                    {
                        case TaxLine.MethodIds.MethodBillPercentage:
                            // PreSubTotal lines tax the running total including earlier percentage
                            // tax. For example, at 100 with RateAsPercent 0.1 then 0.05 on
                            // PreSubTotal, the taxes are 10 and 0.05 × 110 = 5.5, giving 15.5.
                            var lineTax = tl.RateAsPercent * (tl.PreSubTotal ? precalctotal : val);
                            precalctotal += lineTax;
                            totalTax += lineTax;
                            break;

                        case TaxLine.MethodIds.MethodMinMaxBand:
                            // A band adds its fixed Value when the ex-tax amount falls within Min
                            // and Max, both inclusive.
                            if (val >= tl.Min && val <= tl.Max)
                            {
                                totalTax += tl.Value;
                            }
                            break;
                        case TaxLine.MethodIds.MethodDirectBillingAdvice:
                            // A matching DirectBillingAdvice line discards the tax from lines with
                            // a lower Sequence; lines after it still add tax.
                            val = valueExTax;
                            totalTax = 0;
                            break;
                    }
                }

                // val is never changed from valueExTax in this loop, so this leaves totalTax as
                // the summed line tax.
                totalTax = (val + totalTax) - valueExTax;

                // Rounds the tax according to the rule's rounding settings; the input amount was
                // already rounded to currency digits above.
                totalTax = applyRounding(totalTax, taxRule);

                result.ValueIncTax = valueExTax + totalTax;
                result.ValueTax = totalTax;
            }

            return result;
        }

        /// <summary>
        /// Calculate the Tax value to apply on a specific ValueIncTax amount.
        /// </summary>
        /// <param name="taxRuleId">The tax rule to apply.</param>
        /// <param name="date">The date of the transaction.</param>
        /// <param name="valueIncTax">The value to apply the tax rule against.</param>
        /// <returns>The tax calculation object with corresponding values.</returns>
        public TaxCalculation CalculateFromValueIncTax(long organisationId, long taxRuleId, DateTime date, decimal valueIncTax)
        {
            // Returns only TaxRuleID when the rule is not found for the organisation.
            TaxCalculation result = new TaxCalculation()
            {
                TaxRuleID = taxRuleId
            };

            // Unlike the other calculations, this one queries the context directly instead of
            // using the cache.
            TaxRule taxRule = GetById(organisationId, taxRuleId);

            if (taxRule != null)
            {
                result.TaxRule = taxRule.Code;

                result.ValueIncTax = valueIncTax;

                decimal totalTax = 0;
                // No rounding is applied to the input or to the result in this direction.
                decimal val = valueIncTax;
                decimal row = valueIncTax;
                decimal taxval = 0;

                // A current, active DirectBillingAdvice line means no tax: ValueExTax equals
                // ValueIncTax.
                if (taxRule.TaxLines.Where(x => x.Method == TaxLine.MethodIds.MethodDirectBillingAdvice && x.IsCurrent && x.IsActive).Any())
                {
                    result.ValueExTax = result.ValueIncTax - totalTax;
                    result.ValueTax = totalTax;
                    return result;
                }

                // In this loop totalTax collects a combined rate rather than an amount, and taxval
                // collects fixed band amounts.
                foreach (var tl in taxRule.TaxLines.Where(t => isInRange(t, date) && t.IsActive).OrderBy(t => t.Sequence).ToList())
                {
                    switch (tl.Method)
                    {
                        case TaxLine.MethodIds.MethodBillPercentage:
                            if (tl.PreSubTotal)
                            {
                                // Compounds the rate on top of the earlier ones: with 0.1 then
                                // 0.05 on PreSubTotal, 1.05 × 1.1 − 1 = 0.155.
                                totalTax = (tl.RateAsPercent + 1)* (totalTax + 1) - 1;
                            }
                            else
                            {
                                // Rates without PreSubTotal simply add: 0.1 and 0.05 give 0.15.
                                totalTax += tl.RateAsPercent;
                            }
                            break;

                        case TaxLine.MethodIds.MethodMinMaxBand:
                            // The band test uses the inc-tax amount minus the band's own Value. At
                            // 110 with Value 5, 105 is checked against Min and Max.
                            if ((row - tl.Value) >= tl.Min && (row - tl.Value) <= tl.Max)
                            {
                                taxval += tl.Value;
                            }
                            break;
                        case TaxLine.MethodIds.MethodDirectBillingAdvice:
                            // Resets the rate collected from earlier lines; band amounts already
                            // in taxval are kept.
                            val = valueIncTax;
                            totalTax = 0;
                            break;
                    }
                }

                // Strips the fixed amounts and then divides by 1 plus the rate. At 115 with rate
                // 0.15 and no bands, val = 100 and the tax is 15.
                if (totalTax > 0 || taxval > 0)
                {
                    val = (row - taxval) / (1 + totalTax);
                    totalTax = row - val;
                }

                // With no rate and no band amount, totalTax stays 0, so ValueExTax equals
                // ValueIncTax.
                result.ValueExTax = result.ValueIncTax - totalTax;
                result.ValueTax = totalTax;
            }
            return result;
        }

        /// <summary>
        /// Calculate the Tax value to apply on a specific ValueExTax amount.
        /// </summary>
        /// <param name="taxRuleId">The tax rule to apply.</param>
        /// <param name="date">The date of the transaction.</param>
        /// <param name="valueExTax">The value to apply the tax rule against.</param>
        /// <returns>The tax calculation object with corresponding values.</returns>
        public TaxCalculation CalculateFromValueExTaxCached(long organisationId, long taxRuleId, DateTime date, decimal valueExTax)
        {
            // Computes the same values as CalculateFromValueExTax, including its rounding and its
            // cached rule lookup.
            TaxCalculation result = new TaxCalculation()
            {
                TaxRuleID = taxRuleId
            };

            // Rounds the input to the current culture's currency digits, with midpoints rounded
            // away from zero.
            int decimals = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalDigits;

            valueExTax = Math.Round(valueExTax, decimals, MidpointRounding.AwayFromZero);
            
            TaxRule taxRule = GetByIdCached(organisationId, taxRuleId);

            if (taxRule != null)
            {
                result.TaxRule = taxRule.Code;
                result.ValueExTax = valueExTax;
                result.ValueIncTax = 0;
                result.ValueTax = result.ValueIncTax - result.ValueExTax;

                decimal val = valueExTax;
                decimal precalctotal = valueExTax;

                decimal totalTax = 0;

                // A current, active DirectBillingAdvice line returns the rounded input as
                // ValueIncTax with zero tax.
                if (taxRule.TaxLines.Where(x => x.Method == TaxLine.MethodIds.MethodDirectBillingAdvice && x.IsCurrent && x.IsActive).Any())
                {
                    result.ValueIncTax = valueExTax;
                    result.ValueTax = totalTax;

                    return result;
                }

                // Applies active lines covering the date, in Sequence order, as in the uncached
                // version.
                foreach (var tl in taxRule.TaxLines.Where(t => isInRange(t, date) && t.IsActive).OrderBy(t => t.Sequence).ToList())
                {
                    switch (tl.Method)
                    {
                        case TaxLine.MethodIds.MethodBillPercentage:
                            // Uses the running total for PreSubTotal lines and the plain ex-tax
                            // amount otherwise.
                            var lineTax = tl.RateAsPercent * (tl.PreSubTotal ? precalctotal : val);
                            precalctotal += lineTax;
                            totalTax += lineTax;
                            break;

                        case TaxLine.MethodIds.MethodMinMaxBand:
                            if (val >= tl.Min && val <= tl.Max)
                            {
                                totalTax += tl.Value;
                            }
                            break;
                        case TaxLine.MethodIds.MethodDirectBillingAdvice:
                            // Discards tax from lines with a lower Sequence, as in
                            // CalculateFromValueExTax.
                            val = valueExTax;
                            totalTax = 0;
                            break;
                    }
                }

                // Leaves totalTax as the summed line tax, because val still equals valueExTax.
                totalTax = (val + totalTax) - valueExTax;

                // The rule's rounding settings decide the final tax amount.
                totalTax = applyRounding(totalTax, taxRule);

                result.ValueIncTax = valueExTax + totalTax;
                result.ValueTax = totalTax;
            }

            return result;
        }

        /// <summary>
        /// Calculate the Tax value to apply on a specific ValueIncTax amount.
        /// </summary>
        /// <param name="taxRuleId">The tax rule to apply.</param>
        /// <param name="date">The date of the transaction.</param>
        /// <param name="valueIncTax">The value to apply the tax rule against.</param>
        /// <returns>The tax calculation object with corresponding values.</returns>
        public TaxCalculation CalculateFromValueIncTaxCached(long organisationId, long taxRuleId, DateTime date, decimal valueIncTax)
        {
            // Same reverse calculation as CalculateFromValueIncTax, but the rule comes from the
            // per-instance cache.
            TaxCalculation result = new TaxCalculation()
            {
                TaxRuleID = taxRuleId
            };

            TaxRule taxRule = GetByIdCached(organisationId, taxRuleId);

            if (taxRule != null)
            {
                result.TaxRule = taxRule.Code;

                result.ValueIncTax = valueIncTax;

                decimal totalTax = 0;
                decimal val = valueIncTax;
                decimal row = valueIncTax;
                decimal taxval = 0;

                // A current, active DirectBillingAdvice line means zero tax and ValueExTax equal
                // to the input.
                if (taxRule.TaxLines.Where(x => x.Method == TaxLine.MethodIds.MethodDirectBillingAdvice && x.IsCurrent && x.IsActive).Any())
                {
                    result.ValueExTax = result.ValueIncTax - totalTax;
                    result.ValueTax = totalTax;
                    return result;
                }

                // totalTax gathers a combined rate and taxval gathers fixed band amounts, from
                // active lines covering the date.
                foreach (var tl in taxRule.TaxLines.Where(t => isInRange(t, date) && t.IsActive).OrderBy(t => t.Sequence).ToList())
                {
                    switch (tl.Method)
                    {
                        case TaxLine.MethodIds.MethodBillPercentage:
                            if (tl.PreSubTotal)
                            {
                                // Compounds this rate onto the rate gathered so far.
                                totalTax = (tl.RateAsPercent + 1) * (totalTax + 1) - 1;
                            }
                            else
                            {
                                totalTax += tl.RateAsPercent;
                            }
                            break;

                        case TaxLine.MethodIds.MethodMinMaxBand:
                            // Tests the inc-tax amount minus the band Value against the inclusive
                            // Min and Max.
                            if ((row - tl.Value) >= tl.Min && (row - tl.Value) <= tl.Max)
                            {
                                taxval += tl.Value;
                            }
                            break;
                        case TaxLine.MethodIds.MethodDirectBillingAdvice:
                            val = valueIncTax;
                            totalTax = 0;
                            break;
                    }
                }

                // Strips the band amounts, then divides by 1 plus the rate to get the ex-tax
                // value; the tax is the difference.
                if (totalTax > 0 || taxval > 0)
                {
                    val = (row - taxval) / (1 + totalTax);
                    totalTax = row - val;
                }

                result.ValueExTax = result.ValueIncTax - totalTax;
                result.ValueTax = totalTax;
            }
            return result;
        }
        #endregion

        #region Private Utils

        /// <summary>
        /// Compares calendar dates only, ignoring time of day; From and To are both inclusive, and
        /// a line with no To applies to every date on or after From.
        /// </summary>
        private bool isInRange(TaxLine line, DateTime date)
        {
            if (!line.To.HasValue)
            {
                if (date.Date >= line.From.Date)
                {
                    return true;
                }
            }
            else if (date.Date >= line.From.Date)
            {
                if (date.Date <= line.To.Value.Date)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rounds the tax to the rule's RoundingUnit, then may add one unit according to
        /// RoundingPrecision and RoundingAbove.
        /// </summary>
        private decimal applyRounding(decimal value, TaxRule taxRule)
        {
            var result = value;

            long decimals = 0;

            if (taxRule.RoundingUnit == 0)
            {
                // A zero unit means rounding to whole units, with factor 1.
                decimals = 0;
            }
            else
            {
                // The unit gives the number of decimals: 0.01 gives log10(100) = 2. Units that are
                // not powers of ten truncate, so 0.05 gives log10(20) ≈ 1.3, cast to 1.
                decimals = (long)(Math.Log10((double)(1 / taxRule.RoundingUnit)));
            }

            double factor = Math.Pow(10, decimals);

            // Half-up rounding done in double: at 2 decimals, 15.504 becomes floor((15.504 +
            // 0.005) × 100) / 100 = 15.50.
            result = (decimal)(Math.Floor((((double)value + 0.5 / factor)) * factor) / factor);

            // The leftover from rounding, 0.004 in that example, is compared with
            // RoundingPrecision; when it reaches it and RoundingAbove is set, one unit (0.01) is
            // added.
            if (value - result >= taxRule.RoundingPrecision)
            {
                if (taxRule.RoundingAbove)
                {
                    result += (decimal)(1 / factor);
                }
            }
            else if (taxRule.RoundingBelow)
            {
                result += (decimal)(1L / (10L ^ decimals));
            }

            return result;
        }
        #endregion

        #region Onboard Migrations

        /// <summary>
        /// Adds one active, non-default rule with a single 2.427 rate line and no end date; like
        /// Onboard, it only stages the rule on the context and leaves the cache as it is.
        /// </summary>
        public void OnboardMigrationsFromUnitedKingdom(long organisationId)
        {
            var lines = new List<TaxRule>();

            var hmrcRule = new TaxRule()
            {
                OrganisationId = organisationId,
                Code = "HMRC",
                Description = "HMRC Advised for Example House - Sampletown",
                IsActive = true,
                IsDefault = false,
                TaxLines = new List<TaxLine>()
                {
                    new TaxLine()
                    {
                        OrganisationId = organisationId,
                        From = new DateTime(2000, 1, 1),
                        Rate = 2.427m, // 2.427%
                        Code = "HMRC",
                        Description = "HMRC Advised for Example House - Sampletown",
                        Sequence = 0
                    }
                }
            };

            lines.Add(hmrcRule);

            lines.ForEach(t => { _context.TaxRules.Add(t); });
        }

        #endregion
    }
}
