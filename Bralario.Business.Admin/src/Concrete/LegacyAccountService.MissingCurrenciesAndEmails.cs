/*
 * Checks a legacy account's currencies against the system currency list before import, and swaps
 * email addresses for fake ones outside the live environment. ValidateAndAddMissingCurrencies
 * throws one exception that lists every unsupported code. Otherwise it creates the organisation
 * currencies that legacy projects reference but the imported list lacks. prepareEmail uses the
 * shared _fakedEmails map, so a repeated address always gets the same fake.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Models.Admin;
using Bralario.Models.Legacy;
using Bralario.Models.Projects;


namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        #region Private methods

        private void ValidateAndAddMissingCurrencies(AccountConnection connection, List<Bralario.Models.Legacy.Currency> import,
            List<SystemCurrency> systemCurrencies, long organisationId, List<Models.Currency> organisationCurrencies)
        {
            // Imported currencies whose code matches no system currency. These are only reported,
            // never created.
            var missingImports = import.Where(ic => !systemCurrencies.Any(sc => sc.Code == ic.Code)).ToList();

            // Projects whose currency id is absent from the imported list. Their codes still need
            // an organisation currency.
            var projectsNotSupported = _legacyUnitOfWork.Projects.FindAll(connection)
                .Where(p => !import.Any(i => i.Id == p.CurrencyId)).Select(p=>new {p.ProjectNumber,p.Title,p.CurrencyId,p.CurrencyCode}).ToList();

            // Such a project can only be handled if its code exists in the system list, because a
            // new currency copies its description and symbol from there.
            var missingCurrencyFromProjects = projectsNotSupported.Where(pc => !systemCurrencies.Any(sc => sc.Code == pc.CurrencyCode)).ToList();

            var errorText = new StringBuilder();
            if (missingImports.Count > 0)
            {
                errorText.AppendLine("Following currency codes are not supported by V5:");
                foreach (var item in missingImports)
                {
                    errorText.Append(item.Code + ",");
                }
            }
            if (missingCurrencyFromProjects.Count > 0)
            {
                errorText.AppendLine("Following currency codes used in projects are not supported by V5:");
                foreach (var missingCurrency in missingCurrencyFromProjects)
                {
                    errorText.AppendLine("Project " + missingCurrency.Title + "- " + missingCurrency.ProjectNumber +
                                         " has the non supported currency code " + missingCurrency.CurrencyCode + ".");
                }
            }

            // Both checks run before anything is thrown, so a single exception reports unsupported
            // imports and projects together.
            if (!string.IsNullOrEmpty(errorText.ToString()))
            {
                throw new Exception(errorText.ToString());
            }

            if (projectsNotSupported.Count > 0)
            {
                foreach (var missingCurrency in projectsNotSupported)
                {
                    // Not null here, since the throw above already rejected any project code
                    // missing from the system list.
                    var systemCurrency = systemCurrencies.Where(c => c.Code == missingCurrency.CurrencyCode).FirstOrDefault();
                    //we need to create missing currencies
                    var orgCurrency = organisationCurrencies.Where(c => c.Code == missingCurrency.CurrencyCode).FirstOrDefault();
                    if (orgCurrency == null)
                    {
                        var currency = new Models.Currency()
                        {
                            OrganisationId = organisationId,
                            Code = systemCurrency.Code,
                            Description = systemCurrency.Currency,
                            IsActive = false, // we cannot activate until we are sure that the rate is correct for the organisation.
                            IsDefault = false,
                            Symbol = systemCurrency.Symbol,
                            Rate = 1
                        };
                        _unitOfWork.Currency.Create(organisationId, currency);
                        _unitOfWork.SaveChanges();
                        // Adding the new currency to the caller's list lets later projects with
                        // the same code find it. Three projects sharing one code create one
                        // currency.
                        organisationCurrencies.Add(currency);
                    }

                }
            }
        }

        private void migrateDrawingRegisterPrefixes(AccountConnection connection, long organisationId)
        {
        }

        private string prepareEmail(string email)
        {
            var result = email;
            // Any setting value other than "live", including a missing one, causes replacement.
            // Null or empty emails are returned unchanged.
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] != "live" && !string.IsNullOrEmpty(email))
            {
                if (!_fakedEmails.ContainsKey(email))
                {
                    // The number comes from the map's size, so the first distinct address becomes
                    // fake-1, the second fake-2, and repeats reuse their entry.
                    _fakedEmails.Add(email, "fake-" + (_fakedEmails.Count + 1).ToString() + "@mailtest.example");
                }
                return _fakedEmails[email];
            }
            return result;
        }


        #endregion

    }
}
