/*
 * Manages an organisation's tax rules and their dated tax lines. Reads, paging and both tax
 * calculations go straight to the TaxRules and TaxLines repositories on the shared unit of work.
 * Create and update methods validate first, call the repository, then SaveChanges, so a
 * ValidationException stops the call before anything is saved. Deleting a rule first checks that
 * it exists and is not in use. CreateTaxExemptRule builds a zero-rate rule and saves it through
 * Create, so it gets the same rule checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class TaxService : ITaxService
    {
        /// <summary>
        /// One unit of work serves every call, and each write ends with SaveChanges on it.
        /// </summary>
        readonly IDatabaseUnitOfWork _db;

        public TaxService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IPagingList<TaxRule> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _db.TaxRules.GetPagedSummary(organisationId, criteria);
        }

        public TaxRule Create(long organisationId, TaxRule taxRule)
        {
            // An inactive rule cannot stay the default, so the flag is cleared before validation
            // and saving.
            if (!taxRule.IsActive)
            {
                taxRule.IsDefault = false;
            }

            validate(taxRule);

            var result = _db.TaxRules.Create(organisationId, taxRule);
            _db.SaveChanges();

            return result;
        }

        public TaxRule Update(long organisationId, TaxRule taxRule)
        {
            if (!taxRule.IsActive)
            {
                taxRule.IsDefault = false;
            }

            validate(taxRule);

            var result = _db.TaxRules.Update(taxRule);
            _db.SaveChanges();

            return result;
        }

        public TaxRule GetbyId(long organisationId, long id)
        {
            return _db.TaxRules.GetById(organisationId, id);
        }

        public TaxRule Delete(long organisationId, long id)
        {
            // The rule is loaded first so that a missing id fails with RecordNotFound, and so that
            // the removed rule can be returned once it is deleted.
            var taxRule = _db.TaxRules.GetById(organisationId, id);
            if (taxRule == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            
            // The not-found check runs before the in-use check, so a bad id never reaches IsUsed.
            if (_db.TaxRules.IsUsed(organisationId, id))
                throw new ValidationException( string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.Tax));

            _db.TaxRules.Delete(organisationId, id);
            _db.SaveChanges();

            return taxRule;
        }

        public TaxLine CreateTaxLine(long organisationId, TaxLine taxLine)
        {
            // Lines get only the field, range and date checks in validate, with no uniqueness
            // query as rules have.
            validate(taxLine);
            
            var result = _db.TaxLines.Create(organisationId, taxLine);
            _db.SaveChanges();

            return result;
        }

        public TaxLine UpdateTaxLine(long organisationId, TaxLine taxLine)
        {
            validate(taxLine);
            
            var result = _db.TaxLines.Update(organisationId, taxLine);
            _db.SaveChanges();

            return result;
        }
        
        public void DeleteTaxLine(long organisationId, long id)
        {
            // Unlike Delete for rules, this makes no existence or usage check before removing the
            // line.
            _db.TaxLines.Delete(organisationId, id);
            _db.SaveChanges();
        }
 
        /// <summary>
        /// Uses the repository's All query, while GetAll below calls the repository's GetAll, so
        /// the two can return different sets.
        /// </summary>
        public IList<TaxRule> FindAll(long organisationId)
        {
            return _db.TaxRules.All(organisationId);
        }

        public IList<TaxRule> GetAll(long organisationId)
        {
            return _db.TaxRules.GetAll(organisationId);
        }

        public IList<ListItem> FindAllToListItems(long organisationId)
        {
            var result = new List<ListItem>();
            // Each rule's long Id is cast to int for ListItem.Value, and its Description becomes
            // the display text.
            foreach (var item in _db.TaxRules.All(organisationId))
            {
                result.Add(new ListItem()
                {
                    Value = (int)item.Id,
                    Text = item.Description
                });
            }

            return result;
        }

        /// <summary>
        /// Calculates the tax from the given tax rule based on the given pre-tax value.
        /// </summary>
        /// <param name="organisationId">The organisation identifier.</param>
        /// <param name="taxRuleID">The tax rule identifier.</param>
        /// <param name="date">The calculation date which is used to determine which tax lines are in effect.</param>
        /// <param name="valueExTax">The value of the base transaction on which to calculate the tax.</param>
        /// <returns>A <see cref="TaxCalculation"/></returns>
        public TaxCalculation CalculateFromValueExTax(long organisationId, long taxRuleID, DateTime date, decimal valueExTax)
        {
            return _db.TaxRules.CalculateFromValueExTax(organisationId, taxRuleID, date, valueExTax);
        }

        /// <summary>
        /// This mirrors CalculateFromValueExTax but starts from a tax-inclusive amount, and the
        /// repository does all the work.
        /// </summary>
        public TaxCalculation CalculateFromValueIncTax(long organisationId, long taxRuleID, DateTime date, decimal valueIncTax)
        {
            return _db.TaxRules.CalculateFromValueIncTax(organisationId, taxRuleID, date,  valueIncTax);
        }

        public TaxRule CreateTaxExemptRule(long organisationId)
        {
            // The exempt rule holds a single zero-rate line starting in 2000 with no To date, so
            // it applies to any later calculation date.
            var tr = new TaxRule() {OrganisationId = organisationId};
            tr.Code = Strings.TaxCodeFree;
            tr.Description = Strings.TaxFree;
            tr.IsActive = true;
            tr.TaxLines = new List<TaxLine>()
            {
                new TaxLine()
                {
                    OrganisationId = organisationId,
                    From = new DateTime(2000, 01, 01),
                    Method = TaxLine.MethodIds.MethodDirectBillingAdvice,
                    Rate = 0.0m,
                    Code = Strings.TaxCodeFree,
                    Description = Strings.TaxExempt,
                    Sequence = 0
                }
            };

            // Only the rule passes through validate here, so the built line is never checked by
            // validate(TaxLine). A second call for the same organisation fails the uniqueness
            // check if a rule with this code or description already exists.
            return Create(organisationId, tr);

        }

        /// <summary>
        /// Required fields are checked before the uniqueness query, so a blank Code or Description
        /// fails without a database round trip.
        /// </summary>
        void validate(TaxRule taxRule)
        {
            if (String.IsNullOrEmpty(taxRule.Description))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Description));
            }
            if (String.IsNullOrEmpty(taxRule.Code))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Code));
            }
            // The check uses the rule's own OrganisationId and Id together with Code and
            // Description, not the organisationId argument of the caller.
            if (!_db.TaxRules.IsUnique(taxRule.OrganisationId, taxRule.Id, taxRule.Code, taxRule.Description))
            {
                throw new ValidationException(string.Format(Strings.XYZMustBeUnique, Strings.TaxRule));
            }
        }

        void validate(TaxLine taxLine)
        {
            if (String.IsNullOrEmpty(taxLine.Description))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Description));
            }
            if (String.IsNullOrEmpty(taxLine.Code))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Code));
            }
            // For the min/max band method, Min must be at least zero and Max must be at least Min.
            // For example, Min 10 with Max 5 fails on Maximum.
            if (taxLine.Method == TaxLine.MethodIds.MethodMinMaxBand)
            {
                if (taxLine.Min < 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Minimum));
                }
                if (taxLine.Max < taxLine.Min || taxLine.Max < 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZIsNotValid, Strings.Maximum));
                }
            }
            else if (taxLine.Method == TaxLine.MethodIds.MethodBillPercentage)
            {
                if (taxLine.Rate < 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Rate));
                }
            }
            
            // A null To leaves the line open-ended. Only the date parts are compared, so a To time
            // earlier on the same day as From still passes.
            if (taxLine.To != null)
            {
                if (taxLine.From.Date > taxLine.To.Value.Date)
                {
                    throw new ValidationException(Strings.ToDateCannotBeBeforeFromDate);
                }
            }
        }
    }
}
