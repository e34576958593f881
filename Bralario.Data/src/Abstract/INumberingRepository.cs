/*
 * Declares the per-organisation numbering rules contract: onboarding steps, creating and editing
 * Numbering rules, lookups by type, prefix or office, and number generation. Rules are identified
 * by a long id and grouped by a type string. Number generation comes in two forms. String getters
 * are keyed by type or rule id, and NumberingResult getters take a rule id, a long number and a
 * date.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface INumberingRepository
    {
        /// <summary>
        /// The onboarding members all take only organisationId.
        /// </summary>
        void Onboard( long organisationId );
        void OnboardMigrations(long organisationId);
        void OnboardMigrationInternalProjectNumbering(long organisationId);
        void OnboardMigrationInternalInvoiceNumbering(long organisationId);
        void OnboardMigrationInternalCreditNumbering(long organisationId);
        void AddRulesForOnbording( long organisationId, IList<Numbering> list );
        Numbering GetById(long organisationId, long id);
        Numbering CreateNumberRule(long organisationId, Numbering numbering);
        string GetBillNumber(long organisationId, string type);
        /// <summary>
        /// GetCreditNumber is overloaded. This form returns a string from a rule id, while the
        /// later form returns a NumberingResult from a rule id, number and date.
        /// </summary>
        string GetCreditNumber(long organisationId, long ruleId);
        string GetStaffDefaultPreview(long organisationId, long id);
        Numbering GetOfficeNumberingRule(long organisationId, long officeId, string type);
        Numbering GetDefaultRule(long organisationId, string type );
        Numbering GetFirstRule(long organisationId, string type);
        NumberingResult GetInvoiceNumber(long organisationId, long id, long number, System.DateTime date);
        /// <summary>
        /// Unlike the invoice and credit variants, this takes an isTemplate flag.
        /// </summary>
        NumberingResult GetProjectNumber(long organisationId, long id, long number, System.DateTime date, bool isTemplate);
        NumberingResult GetCreditNumber(long organisationId, long id, long number, System.DateTime date);
        string GetNextNumber(long organisationId, string type, string prefix);
        IList<ListItem> GetItems(long organisationId, string type);
        IList<ListItemIdDescription> GetItemsAsIdDescription(long organisationId, string type);
        IList<Numbering> GetAllNumberRules(long organisationId, string type );
        IList<Numbering> GetNumberRules(long organisationId, string type );
        bool IsLastActive(long organisationId, long id, string type);
        /// <summary>
        /// complementaryType is optional.
        /// </summary>
        bool IsUnique(long organisationId, long id, string prefix, string type, string complementaryType = "");
        string GetPONumber(long organisationId, string type);
        string GetCommunicationNumber(long organisationId, string type);
        Numbering UpdateNumberRule(Numbering numbering);
        void DeleteNumberRule(long organisationId, long id);
        /// <summary>
        /// SetAsNotActive and SetAsActive take only the organisation and rule id.
        /// </summary>
        void SetAsNotActive(long organisationId, long id);
        void SetAsActive(long organisationId, long id);
        IPagingList<Numbering> GetPaged(long organisationId, string type, FilterCriteria criteria);
        void RestoreRequiredDefaultNumbering(long organisationId);
        /// <summary>
        /// Looks up by a type and a prefix string, a pair IsUnique also takes.
        /// </summary>
        Numbering GetRuleByTypeAndPrefix(long organisationId, string numberingType, string prefix);
    }
}
