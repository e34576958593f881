/*
 * Declares per-organisation settings access: reading and saving the Configuration, the lock date,
 * wizard reset, numbering rule lists for invoices, credits and projects, and producing the next
 * number for a type and prefix.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IConfigurationService
    {
        void Update(Configuration configuration);
        DateTime UpdateLockDate(long organisationId, DateTime date);
        Configuration GetByOrganisationId(long organisationId);
        void ResetGettingStartedWizard(long organisationId);
        IList<Numbering> GetInvoiceNumberRules(long organisationId);
        IList<Numbering> GetCreditNumberRules(long organisationId);
        IList<Numbering> GetProjectNumberRules(long organisationId);
        String GetNextNumber(long organisationId, String type, String prefix);
        void setAgedDebtor(Invoice invoice);
    }
}
