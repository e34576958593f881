/*
 * Declares sample model objects for one organisation: a transmittal, a proposal, invoices, a
 * single invoice, a credit, a project, a contact, a staff member, notes and rate variations.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ISampleDataRepository
    {
        Transmittal GetSampleTransmittal(long organisationId);
        Proposal GetSampleProposal(long organisationId);
        List<Invoice> GetSampleInvoices(long organisationId);
        Invoice GetSampleInvoice(long organisationId);
        /// <summary>
        /// The credit is returned typed as Invoice, and the sample staff member as Contact.
        /// </summary>
        Invoice GetSampleCredit(long organisationId);
        /// <summary>
        /// Callers that pass this argument by name must spell it organistionId.
        /// </summary>
        Project GetSampleProject(long organistionId);
        Contact GetSampleContact(long organisationId);
        Contact GetSampleStaff(long organisationId);
        List<Note> GetSampleNotes(long organisationId);
        List<RateVariation> GetSampleRateVariations(long organisationId);
    }  
}
