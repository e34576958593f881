/*
 * Validates and saves an organisation's configuration, reads numbering rules and next numbers, and
 * labels invoices with an aged-debtor range and color. ConfigurationService does all storage
 * through the injected IDatabaseUnitOfWork: reads go straight to its repositories, and each write
 * calls SaveChanges after the repository update. Update rejects bad aged WIP and aged debtor
 * thresholds and bad card and staff ID formats before it stores anything. setAgedDebtor buckets an
 * invoice's age by the configured debtor thresholds and stores the result in ApplicationDataCache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public class ConfigurationService : IConfigurationService
    {
        private IDatabaseUnitOfWork _db;

        public ConfigurationService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public void Update(Configuration configuration)
        {
            List<int?> agedWips = new List<int?> { configuration.AgedWipTo1, configuration.AgedWipTo2, configuration.AgedWipTo3, configuration.AgedWipTo4 };
            List<int?> agedDebtors = new List<int?> { configuration.AgedDebtorTo1, configuration.AgedDebtorTo2, configuration.AgedDebtorTo3, configuration.AgedDebtorTo4 };

            // Walks the four thresholds in adjacent pairs, so zeros may only trail: {30,60,0,0}
            // passes, {30,0,60,0} fails on the zero-then-60 pair, and {60,30,0,0} fails because 60
            // > 30. A nonzero value followed by zero is exempt from the order check, and equal
            // neighbours pass.
            for (var i = 2; i >= 0; i--)
            {
                // Making sure the settings are in correct order from descending to ascending
                if (agedWips[i] == 0 && agedWips[i + 1] != 0)
                {
                    throw new ValidationException("Invalid Aged WIP range");
                }

                if (!(agedWips[i] != 0 && agedWips[i + 1] == 0) && agedWips[i] > agedWips[i + 1])
                {
                    throw new ValidationException("Invalid Aged WIP Range");
                }
            }

            for (var i = 2; i >= 0; i--)
            {
                // Making sure the settings are in correct order from descending to ascending
                if (agedDebtors[i] == 0 && agedDebtors[i + 1] != 0)
                {
                    throw new ValidationException("Invalid Aged Debtor range");
                }

                if (!(agedDebtors[i] != 0 && agedDebtors[i + 1] == 0) && agedDebtors[i] > agedDebtors[i + 1])
                {
                    throw new ValidationException("Invalid Aged Debtor Range");
                }
            }

            // Null padding and prefix become empty strings so the Length checks below and the
            // stored values never see null.
            configuration.CardIdPadding = configuration.CardIdPadding == null ? "" : configuration.CardIdPadding;
            configuration.CardIdPrefix = configuration.CardIdPrefix == null ? "" : configuration.CardIdPrefix;
            // The start value's text plus the prefix must fit the padded length, e.g. prefix "C"
            // and start 1000 need 5 characters, so a length of 4 throws.
            if (configuration.CardIdStart.ToString().Length + configuration.CardIdPrefix.Length > configuration.CardIdPaddingLength)
            {
                throw new ValidationException(Strings.SpecifiedAutoFillLengthInsufficient);
            }

            // At least four characters must remain after the prefix, e.g. length 6 with prefix
            // "AB" passes but prefix "ABC" throws.
            if (configuration.CardIdPaddingLength - configuration.CardIdPrefix.Length < 4)
            {
                throw new ValidationException(Strings.StaffIdAndCardIdMinLenght);
            }

            configuration.StaffIdPadding = configuration.StaffIdPadding == null ? "" : configuration.StaffIdPadding;
            configuration.StaffIdPrefix = configuration.StaffIdPrefix == null ? "" : configuration.StaffIdPrefix;
            if (configuration.StaffIdStart.ToString().Length + configuration.StaffIdPrefix.Length > configuration.StaffIdPaddingLength)
            {
                throw new ValidationException(Strings.SpecifiedAutoFillLengthInsufficient);
            }

            if (configuration.StaffIdPaddingLength - configuration.StaffIdPrefix.Length < 4)
            {
                throw new ValidationException(Strings.StaffIdAndCardIdMinLenght);
            }

            // Only reached when every check above passed, so a rejected configuration is never
            // written.
            _db.Organisations.UpdateConfiguration(configuration);
            _db.SaveChanges();
        }

        public DateTime UpdateLockDate(long organisationId, DateTime date)
        {
            _db.Organisations.UpdateLockDate(organisationId, date);
            _db.SaveChanges();
            // Returns the date that was passed in, not a value read back from the store.
            return date;
        }

        public Configuration GetByOrganisationId(long organisationId)
        {
            return _db.Organisations.GetConfigurationById(organisationId);
        }

        public void ResetGettingStartedWizard(long organisationId)
        {
            var configuration = GetByOrganisationId(organisationId);
            // Stores false in the flag on the loaded configuration and saves the whole
            // configuration again.
            configuration.ResetGettingStartedWizard = false;
            _db.Organisations.UpdateConfiguration(configuration);
            _db.SaveChanges();
        }

        public IList<Numbering> GetInvoiceNumberRules(long organisationId)
        {
            return _db.Numberings.GetNumberRules(organisationId, "Invoice");
        }

        public IList<Numbering> GetCreditNumberRules(long organisationId)
        {
            return _db.Numberings.GetNumberRules(organisationId, "Credit");
        }
        public IList<Numbering> GetProjectNumberRules(long organisationId)
        {
            return _db.Numberings.GetNumberRules(organisationId, "Project");
        }
        public string GetNextNumber(long organisationId, string type, string prefix)
        {
            return _db.Numberings.GetNextNumber(organisationId, type, prefix);
        }

        public void setAgedDebtor(Invoice invoice)
        {
            var calculatedValues = ApplicationDataCache.GetOrAdd($"configuration_ranges_{invoice.Id}", () =>
            {
                var configuration = this.GetByOrganisationId(invoice.OrganisationId);
                // The 0 and int.MaxValue bounds let index i-1 always name a lower bound. The five
                // colors line up with the gaps between them.
                List<int?> agedDebtors = new List<int?> { 0, configuration.AgedDebtorTo1, configuration.AgedDebtorTo2, configuration.AgedDebtorTo3, configuration.AgedDebtorTo4, int.MaxValue };
                List<string> agedDebtorsColors = new List<string> { configuration.AgedDebtorColor1, configuration.AgedDebtorColor2, configuration.AgedDebtorColor3, configuration.AgedDebtorColor4, configuration.AgedDebtorColorGreaterThan };

                var date = configuration.AgedDebtorDueDate ? invoice.DueDate : invoice.Date;
                // Age in whole days from the due date or the invoice date, rounded to the nearest
                // day. A future date gives a negative count, which falls into the first range.
                var days = Convert.ToInt32((DateTime.Now - date).TotalDays);

                // With thresholds 30,60,0,0: 45 days gives "30-60" and Color2. 75 days reaches the
                // zero at i=3 and gives "60+" with color index 1, which is Color2. When no zero
                // stops the loop earlier, the last step gives "To4+" with
                // AgedDebtorColorGreaterThan.
                for (int i = 1; i < agedDebtors.Count; i++)
                {
                    if (i == agedDebtors.Count - 1)
                    {
                        invoice.AgedDebtor = agedDebtors[i - 1].ToString() + "+";
                        invoice.AgedDebtorColor = agedDebtorsColors[i - 1];
                        break;
                    }
                    else if (days < agedDebtors[i])
                    {
                        invoice.AgedDebtor = agedDebtors[i - 1].ToString() + "-" + agedDebtors[i].ToString();
                        invoice.AgedDebtorColor = agedDebtorsColors[i - 1];
                        break;
                    }
                    else if (agedDebtors[i] == 0)
                    {
                        invoice.AgedDebtor = agedDebtors[i - 1].ToString() + "+";
                        invoice.AgedDebtorColor = agedDebtorsColors[Math.Max(i - 2, 0)];
                        break;
                    }
                }
                return new AgedDebtor { range = invoice.AgedDebtor, color = invoice.AgedDebtorColor };
            });
            invoice.AgedDebtor = calculatedValues.range;
            invoice.AgedDebtorColor = calculatedValues.color;
        }
    }
}
