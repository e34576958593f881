/*
 * Stores an organisation's invoice payment terms through an Entity Framework context and manages
 * which term is the default. Every query filters by organisation id, so data from other
 * organisations is never read or changed. Update and Delete fetch the record through GetById, and
 * Update calls IsUsed before it lets the day count change. When a term becomes default, the other
 * defaults are cleared; when the default is unset or deleted, the first active remaining term is
 * promoted. The methods only add, change or remove tracked entities and never save, so the caller
 * must commit the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
  public class InvoiceTermRepository : EfRepository<IPracticeDbContext, InvoiceTerm>, IInvoiceTermRepository
  {
    #region Constructors
    public InvoiceTermRepository(IPracticeDbContext context) : base(context)
    {

    }
    #endregion

    #region Public Non Static Methods
    /// <summary>
    /// Seeds seven standard terms keyed by day count, with cash on delivery stored as 1 day; only
    /// the 30-day entry passes true as the fourth argument. Entities are only added to the context,
    /// not saved.
    /// </summary>
    public void Onboard(long organisationId, long industryId, string country) {
      TraceLogger.LogTrace("OnBoarding - InvoiceTermRepository.Onboard - step 1");
      var records = new List<InvoiceTerm> {
              new InvoiceTerm(organisationId, 7, Strings.InvoiceTerms7Days, false,true),
              new InvoiceTerm(organisationId, 14, Strings.InvoiceTerms14Days, false,true),
              new InvoiceTerm(organisationId, 21, Strings.InvoiceTerms21Days, false,true),
              new InvoiceTerm(organisationId, 30, Strings.InvoiceTerms30Days, true,true),
              new InvoiceTerm(organisationId, 60, Strings.InvoiceTerms60Days, false,true),
              new InvoiceTerm(organisationId, 90, Strings.InvoiceTerms90Days, false,true),
              new InvoiceTerm(organisationId, 1, Strings.InvoiceTermsCOD, false,true)
      };
      records.ForEach(c => Context.InvoiceTerms.Add(c));
      TraceLogger.LogTrace("OnBoarding - InvoiceTermRepository.Onboard - step 2");
    }

    public InvoiceTerm Create( InvoiceTerm term )
		{
      // Clears the organisation's existing defaults before adding, so the new term ends up as the
      // only default; ToList loads the entities so the flag changes are tracked.
      if( term.IsDefault ) {
        Context.InvoiceTerms.Where( t => t.OrganisationId == term.OrganisationId && t.IsDefault == true ).ToList().ForEach( t => t.IsDefault = false );
      }
			return Context.InvoiceTerms.Add( term );
		}


		public InvoiceTerm Update( InvoiceTerm term )
		{
			var current = this.GetById( term.OrganisationId, term.Id );
			if( current == null )
			{
				throw new KeyNotFoundException( Strings.RecordNotFound );
			}

			// The day count is locked once any invoice references this term, but the description
			// and flags can still be edited.
			if( this.IsUsed( term.OrganisationId, term.Id ) && term.Term != current.Term )
			{
				throw new Exception( string.Format( Strings.XYZCannotBeEditedAsItHasBeenUsedOnAn, Strings.Term, Strings.Invoice ) );
			}

      current.Term = term.Term;
      current.Description = term.Description;
      // Unsetting the default clears the flag on every other term and promotes the first active
      // one the query returns; if no other term is active, the organisation is left with no
      // default.
      if( !term.IsDefault && current.IsDefault ) {
        current.IsDefault = false;
        var terms = Context.InvoiceTerms.Where( t => t.OrganisationId == term.OrganisationId && t.Id != term.Id ).ToList();
        terms.ForEach( t => t.IsDefault = false );
        var firstTerm = terms.Where( t => t.IsActive ).FirstOrDefault();
        if( firstTerm != null ) {
          firstTerm.IsDefault = true;
        }
      } else if( term.IsDefault && !current.IsDefault ) {
        // Making this term default demotes whichever other terms currently hold the flag.
        current.IsDefault = true;
        Context.InvoiceTerms.Where( t => t.OrganisationId == term.OrganisationId && t.Id != term.Id && t.IsDefault == true).ToList().ForEach( t => t.IsDefault = false );
      }
      current.IsActive = term.IsActive;

			return current;
		}


    public InvoiceTerm GetById(long organisationId, long id ) {
      return Context.InvoiceTerms.Where( i => i.OrganisationId == organisationId && i.Id == id ).FirstOrDefault();
    }


    public void Delete( long organisationId, long id )
		{
			var current = this.GetById( organisationId, id );
			if( current == null )
			{
				throw new KeyNotFoundException( Strings.RecordNotFound );
			}

      // Deleting the default passes the flag on in the same way as Update, before the record is
      // removed.
      if( current.IsDefault ) {
        var terms = Context.InvoiceTerms.Where( t => t.OrganisationId == organisationId && t.Id != id ).ToList();
        terms.ForEach( t => t.IsDefault = false );
        var firstTerm = terms.Where( t => t.IsActive ).FirstOrDefault();
        if( firstTerm != null ) {
          firstTerm.IsDefault = true;
        }
      }
			Context.InvoiceTerms.Remove( current );
		}


    public IPagingList<InvoiceTerm> GetPaged( long organisationId, FilterCriteria criteria )
    {
      var list = Context.InvoiceTerms.AsQueryable().Where( c => c.OrganisationId == organisationId );

      if( !string.IsNullOrWhiteSpace( criteria.Search ) )
      {
        list = list.Where( x => x.Description.Contains( criteria.Search ) );
      }

      // A null ActiveId counts as 1 and returns only active terms, while 0 returns only inactive
      // ones; any other value, such as 2, applies no filter and returns both.
      if( criteria.ActiveId.GetValueOrDefault(1) == 1 ) {
        list = list.Where( x => x.IsActive == true ); 
      } else if( criteria.ActiveId.GetValueOrDefault(1) == 0 ) {
        list = list.Where( x => x.IsActive == false ); 
      } 

      list = list.OrderBy( x => x.Term);

      return list.ToPagingList( criteria, true );
    }
    #endregion


    #region Public Non Static Methods
    public IList<InvoiceTerm> All( long organisationId ) {
      return Context.InvoiceTerms.Where( i => i.OrganisationId == organisationId ).OrderBy( i => i.Term ).ToList();
    }


    public bool HasAnyActive( long organisationId ) {
      return this.Query().Any( x => x.OrganisationId == organisationId && x.IsActive == true );
    }


    public IList<ListItem> GetActiveItems( long organisationId ) {
      // ToList runs before Select so that string.Format runs in memory; a 30-day term gets the
      // text "30 - " followed by its description.
      return this.Query().Where( x => x.OrganisationId == organisationId ).Where( x => x.IsActive == true ).ToList().Select( x => new ListItem {
        Value = x.Term,
        Text = string.Format( "{0} - {1}", x.Term, x.Description )
      } ).ToList();
    }


    public InvoiceTerm GetDefault( long organisationId ) {
      return Context.InvoiceTerms.Where( i => i.OrganisationId == organisationId && i.IsDefault == true ).FirstOrDefault();
    }


    public bool IsUnique( long organisationId, long id, long term )
    {
      // Excludes the term's own id, so an edit that keeps its day count still counts as unique.
      return Context.InvoiceTerms.AsQueryable().Where( r => r.OrganisationId == organisationId && r.Id != id && r.Term == term ).FirstOrDefault() == null;
    }


    public bool IsUsed(long organisationId, long id)
		{
			// Returns true as soon as any invoice in the organisation references this term id.
			if (Context.Invoices.AsQueryable().Where(t => t.OrganisationId == organisationId && t.InvoiceTermId == id).FirstOrDefault() != null)
				return true;


			return false;
		}
    #endregion
  }
}
