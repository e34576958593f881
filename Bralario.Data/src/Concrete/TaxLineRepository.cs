/*
 * Reads and changes tax lines through the injected context, and every query filters by
 * organisation as well as id. Delete, Create and Update only stage changes on the context and none
 * saves them, so the caller must save afterwards for the changes to persist.
 */
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{

    public class TaxLineRepository : ITaxLineRepository
    {
        IPracticeDbContext _context;

      
        public TaxLineRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public IList<TaxLine> All(long organisationId)
        {
            return _context.TaxLines.Where(i => i.OrganisationId == organisationId).OrderBy(i => i.Rate).ToList();
        }

        public TaxLine GetById(long organisationId, long Id)
        {
            return _context.TaxLines.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();
        }

        public TaxLine Delete(long organisationId, long Id)
        {
            TaxLine savedRec = _context.TaxLines.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == Id).FirstOrDefault();
           
            if (savedRec != null)
            {
                // The count is taken before Remove, so 1 means this is the rule's last line, and
                // the rule is then marked inactive rather than left active with no lines.
                if (savedRec.TaxRule.TaxLines.Count() == 1) 
                    savedRec.TaxRule.IsActive = false;

                _context.TaxLines.Remove(savedRec);
            }

            // Returns null when no matching line exists, unlike Create and Update, which throw.
            return savedRec;
        }

        public TaxLine Create(long organisationId, TaxLine taxLine)
        {

            // Include loads the rule's existing lines in the same query so that Max below sees
            // them; an unknown rule, or one belonging to another organisation, throws.
            var taxRule = _context.TaxRules.Where(r => r.OrganisationId == organisationId && r.Id == taxLine.TaxRuleId)
                .Include("TaxLines").FirstOrDefault();
            if (taxRule == null)
                throw new ValidationException(Strings.RecordNotFound);

            long nextSequence;
            // A new line goes after the highest existing sequence: for lines numbered 1, 2 and 5
            // it gets 6, and a rule with no lines starts at 1.
            if (taxRule.TaxLines.Any()) nextSequence = taxRule.TaxLines.Max(l => l.Sequence) + 1; else nextSequence = 1;

            taxLine.TaxRule = taxRule;
            taxLine.Sequence = nextSequence;

            taxLine.OrganisationId = organisationId;
            
            _context.TaxLines.Add(taxLine);
            return taxLine;
        }


        public TaxLine Update(long organisationId, TaxLine taxLine)
        {
            TaxLine savedTaxline = _context.TaxLines.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == taxLine.Id);

            if (savedTaxline == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            // Only these fields are copied, so Id, TaxRule, Sequence and OrganisationId keep their
            // stored values and a line cannot be moved or reordered here.
            savedTaxline.Code = taxLine.Code;
            savedTaxline.Description = taxLine.Description;
            savedTaxline.PreSubTotal = taxLine.PreSubTotal;
            savedTaxline.Min = taxLine.Min;
            savedTaxline.IsActive = taxLine.IsActive;
            savedTaxline.Rate = taxLine.Rate;
            savedTaxline.Max = taxLine.Max;
            savedTaxline.Value = taxLine.Value;

            savedTaxline.From = taxLine.From;
            savedTaxline.To = taxLine.To;

            return savedTaxline;
        }

    }
}
