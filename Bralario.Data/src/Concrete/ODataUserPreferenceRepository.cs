/*
 * Stores and reads the OData export preferences of each contact within an organisation, through
 * the database context passed to the constructor. Create inserts a row and saves at once. Update
 * finds the stored row by organisation and contact, copies the caller's date and flags onto it and
 * saves. Delete only marks a row for removal without saving. Both getters return a new
 * ODataUserPreference built from the stored row, so editing what they return changes nothing in
 * the database until it is passed back to Update.
 */
using System.Collections.Generic;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Linq;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class ODataUserPreferenceRepository : IODataUserPreferenceRepository
    {
        /// <summary>
        /// Used by every method here, but only Create and Update call SaveChanges on it, so a
        /// removal made by Delete is written the next time this context is saved.
        /// </summary>
        private IPracticeDbContext _context;
 
        public ODataUserPreferenceRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        public ODataUserPreference Create(ODataUserPreference odataPreferences)
        {
            // Saving straight after Add writes the insert at once, unlike Delete, which leaves
            // saving to a later call.
            var result = _context.ODataUserPreferences.Add(odataPreferences);
            _context.SaveChanges();

            return result;
        }

        public ODataUserPreference Update(ODataUserPreference odataPreferences)
        {
            // Matches on organisation and contact, not on Id, so the caller's Id plays no part in
            // the lookup; SingleOrDefault throws InvalidOperationException if more than one row
            // shares that pair.
            var modifiedPreferences = _context.ODataUserPreferences.SingleOrDefault<ODataUserPreference>(x => x.OrganisationId == odataPreferences.OrganisationId && x.ContactId == odataPreferences.ContactId);
            if (modifiedPreferences == null)
            {
                // No row exists for this organisation and contact: nothing is created, and the
                // caller gets KeyNotFoundException with the localised not-found message.
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            // Only the export date and the include flags are copied; the stored row keeps its own
            // Id, OrganisationId and ContactId.
            modifiedPreferences.ExportDate = odataPreferences.ExportDate;
            modifiedPreferences.ProjectIncludeProposal = odataPreferences.ProjectIncludeProposal;
            modifiedPreferences.ProjectIncludeActive = odataPreferences.ProjectIncludeActive;
            modifiedPreferences.ProjectIncludeOnHold = odataPreferences.ProjectIncludeOnHold;
            modifiedPreferences.ProjectIncludePendingInvoice = odataPreferences.ProjectIncludePendingInvoice;
            modifiedPreferences.ProjectIncludeComplete = odataPreferences.ProjectIncludeComplete;
            modifiedPreferences.ProjectIncludeUnsuccessful = odataPreferences.ProjectIncludeUnsuccessful;
            modifiedPreferences.TransactionIncludeProposal = odataPreferences.TransactionIncludeProposal;
            modifiedPreferences.TransactionIncludeActive = odataPreferences.TransactionIncludeActive;
            modifiedPreferences.TransactionIncludeOnHold = odataPreferences.TransactionIncludeOnHold;
            modifiedPreferences.TransactionIncludePendingInvoice = odataPreferences.TransactionIncludePendingInvoice;
            modifiedPreferences.TransactionIncludeComplete = odataPreferences.TransactionIncludeComplete;
            modifiedPreferences.TransactionIncludeUnsuccessful = odataPreferences.TransactionIncludeUnsuccessful;
            modifiedPreferences.IncludeCreditNotes = odataPreferences.IncludeCreditNotes;
            modifiedPreferences.IncludeWriteOffCredits = odataPreferences.IncludeWriteOffCredits;
            modifiedPreferences.IncludeCancelledInvoices = odataPreferences.IncludeCancelledInvoices;

            _context.SaveChanges();
            // Returns the caller's object, not the tracked row, so its Id is whatever the caller
            // set, for example 0 if it was never set, even when the stored row has a different Id.
            return odataPreferences;
        }

        public void Delete(long organisationId, long id)
        {
            // SingleOrDefault throws if several rows match; when none matches, the method returns
            // without doing anything.
            var odataUserPreferenceItem = _context.ODataUserPreferences.SingleOrDefault<ODataUserPreference>(x => x.OrganisationId == organisationId && x.Id == id);

            if (odataUserPreferenceItem != null)
            {
                // Only marks the row as removed on the context; it leaves the database when the
                // context is next saved.
                _context.ODataUserPreferences.Remove(odataUserPreferenceItem);
            }
        }

        public ODataUserPreference GetbyId(long organisationId, long id)
        {
            // The organisation filter makes an Id that belongs to another organisation behave like
            // a missing one, and FirstOrDefault then yields null.
            var theOdataUserPreference = _context.ODataUserPreferences.AsQueryable().Where<ODataUserPreference>(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
            if (theOdataUserPreference != null)
            {
                // A new object is built field by field, so the caller holds a copy that is not the
                // context's tracked entity; a field added to the model has to be added here, in
                // GetbyContactId and in Update to survive a read and write round trip.
                return new ODataUserPreference()
                {
                    Id = theOdataUserPreference.Id,
                    OrganisationId = theOdataUserPreference.OrganisationId,
                    ContactId = theOdataUserPreference.ContactId,
                    ExportDate = theOdataUserPreference.ExportDate,
                    ProjectIncludeProposal = theOdataUserPreference.ProjectIncludeProposal,
                    ProjectIncludeActive = theOdataUserPreference.ProjectIncludeActive,
                    ProjectIncludeOnHold = theOdataUserPreference.ProjectIncludeOnHold,
                    ProjectIncludePendingInvoice = theOdataUserPreference.ProjectIncludePendingInvoice,
                    ProjectIncludeComplete = theOdataUserPreference.ProjectIncludeComplete,
                    ProjectIncludeUnsuccessful = theOdataUserPreference.ProjectIncludeUnsuccessful,
                    TransactionIncludeProposal = theOdataUserPreference.TransactionIncludeProposal,
                    TransactionIncludeActive = theOdataUserPreference.TransactionIncludeActive,
                    TransactionIncludeOnHold = theOdataUserPreference.TransactionIncludeOnHold,
                    TransactionIncludePendingInvoice = theOdataUserPreference.TransactionIncludePendingInvoice,
                    TransactionIncludeComplete = theOdataUserPreference.TransactionIncludeComplete,
                    TransactionIncludeUnsuccessful = theOdataUserPreference.TransactionIncludeUnsuccessful,
                    IncludeCreditNotes = theOdataUserPreference.IncludeCreditNotes,
                    IncludeWriteOffCredits = theOdataUserPreference.IncludeWriteOffCredits,
                    IncludeCancelledInvoices = theOdataUserPreference.IncludeCancelledInvoices,
                };
            }
            // Returns null rather than throwing when nothing matches, unlike Update.
            return null;
        }

        public ODataUserPreference GetbyContactId(long organisationId, long contactId)
        {
            // Uses the same organisation and contact key as Update; if several rows share it,
            // FirstOrDefault picks one here, while Update would throw on the same data.
            var theOdataUserPreference = _context.ODataUserPreferences.AsQueryable().Where<ODataUserPreference>(i => i.OrganisationId == organisationId && i.ContactId == contactId).FirstOrDefault();
            if (theOdataUserPreference != null)
            {
                // Same field-by-field copy as GetbyId, so edits to the result do not reach the
                // context.
                return new ODataUserPreference()
                {
                    Id = theOdataUserPreference.Id,
                    OrganisationId = theOdataUserPreference.OrganisationId,
                    ContactId = theOdataUserPreference.ContactId,
                    ExportDate = theOdataUserPreference.ExportDate,
                    ProjectIncludeProposal = theOdataUserPreference.ProjectIncludeProposal,
                    ProjectIncludeActive = theOdataUserPreference.ProjectIncludeActive,
                    ProjectIncludeOnHold = theOdataUserPreference.ProjectIncludeOnHold,
                    ProjectIncludePendingInvoice = theOdataUserPreference.ProjectIncludePendingInvoice,
                    ProjectIncludeComplete = theOdataUserPreference.ProjectIncludeComplete,
                    ProjectIncludeUnsuccessful = theOdataUserPreference.ProjectIncludeUnsuccessful,
                    TransactionIncludeProposal = theOdataUserPreference.TransactionIncludeProposal,
                    TransactionIncludeActive = theOdataUserPreference.TransactionIncludeActive,
                    TransactionIncludeOnHold = theOdataUserPreference.TransactionIncludeOnHold,
                    TransactionIncludePendingInvoice = theOdataUserPreference.TransactionIncludePendingInvoice,
                    TransactionIncludeComplete = theOdataUserPreference.TransactionIncludeComplete,
                    TransactionIncludeUnsuccessful = theOdataUserPreference.TransactionIncludeUnsuccessful,
                    IncludeCreditNotes = theOdataUserPreference.IncludeCreditNotes,
                    IncludeWriteOffCredits = theOdataUserPreference.IncludeWriteOffCredits,
                    IncludeCancelledInvoices = theOdataUserPreference.IncludeCancelledInvoices,
                };
            }
            return null;
        }

    }
}
