/*
 * Copies legacy project contacts, numbering rules and overtime rates into the current store for
 * one organisation. Each copy goes through migrateMissingRows with a callback that builds the new
 * row, saves, writes the new Id onto the key translation it was handed, and returns that key.
 * Project contacts look up legacy project, contact, personnel and role ids in key translations for
 * those tables, so those tables must already be migrated. updateNumberingRules runs on migrated
 * data and sets each rule's StartFrom to one past the highest number already used under it, then
 * calls OnboardMigrations.
 */
using System;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Maps each legacy project contact's ids to new ids. If no project, contact, personnel or
        /// role translation is found, the row throws an exception.
        /// </summary>
        private void migrateProjectContacts(AccountConnection connection, long organisationId)
        {
            var projectContactsList = _legacyUnitOfWork.ProjectContacts.FindAll(connection);
            // The translation lists are loaded once and materialised, so the per-row lookups below
            // search memory instead of querying again for every row.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();
            var personnelKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("personnel", organisationId).ToList();
            var roleKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("categories", organisationId).ToList();
            migrateMissingRows(projectContactsList, connection, "projectcontacts", (item, key) =>
            {
                // Rows flagged IsContact reuse the contact's own translation as the personnel.
                // Other rows look up PersonnelID among the "personnel" translations.
                KeyTranslation personnelKey = null;
                var contactKey = contactKeys.Where(b => b.LegacyId == item.ContactID).FirstOrDefault();
                if (item.IsContact)
                {
                    personnelKey = contactKey;
                }
                else
                {
                    personnelKey = personnelKeys.Where(b => b.LegacyId == item.PersonnelID).FirstOrDefault();
                }
                /* handle some special cases */
                if (null == personnelKey && item.PersonnelIsCompany && item.PersonnelIsPerson && !item.IsContact)
                {
                    personnelKey = contactKey;
                }
                else if (null == personnelKey && item.IsBrokenPersonnel)
                {
                    personnelKey = contactKey;
                }
                if (null == personnelKey)
                {
                    // A last fallback for rows with RefName "Manager" or a personnel name equal to
                    // the contact's name.
                    if (item.RefName == "Manager" || item.PersonnelNameSameAsContact)
                    {
                        personnelKey = contactKey;
                    }
                }
                var roleKey = roleKeys.Where(b => b.LegacyId == item.RoleID).FirstOrDefault();
                var projectKey = projectKeys.Where(b => b.LegacyId == item.ProjectID).FirstOrDefault();
                // The checks run in the order project, contact, personnel, role, so a row missing
                // several translations reports only the first one. A personnel key that fell back
                // to a null contactKey is reported as a missing contact.
                if (null == projectKey)
                {
                    throw new Exception(String.Format("Project Contact: Project not found -> {0}", item.ProjectID));
                }
                if (null == contactKey)
                {
                    throw new Exception(String.Format("Project Contact: Contact not found -> {0}", item.ContactID));
                }
                if (null == personnelKey)
                {
                    throw new Exception(String.Format("Project Contact: Personnel not found -> {0}", item.PersonnelID));
                }
                if (null == roleKey)
                {
                    throw new Exception(String.Format("Project Contact: Role not found -> {0}", item.RoleID));
                }
                 
                // Create receives the organisation and the new project id, and the callback fills
                // in the remaining links and flags. The legacy audit fields are copied onto the
                // returned entity afterwards.
                var newProjectContact = _unitOfWork.ProjectContacts.Create(organisationId,
                                                                            projectKey.KeylongValue, (pc) =>
                                                                            {
                                                                                pc.ContactId = contactKey.KeylongValue;
                                                                                pc.PersonnelContactId = personnelKey.KeylongValue;
                                                                                pc.ContactRoleId = roleKey.KeylongValue;
                                                                                pc.IsInvoice = item.Invoice;
                                                                                pc.IsPrimary = item.Primary;
                                                                                pc.IsActive = item.Active;
                                                                            });
                newProjectContact.CreatedDate = item.CreatedUTC;
                newProjectContact.CreatedBy = item.CreatedBy;
                newProjectContact.UpdatedDate = item.UpdatedUTC;
                newProjectContact.UpdatedBy = item.UpdatedBy;
                // Saving before reading Id ensures the new row's identifier has been assigned when
                // it is stored in the translation key.
                _unitOfWork.SaveChanges();
                key.KeylongValue = newProjectContact.Id;
                return key;
            }, () => { }, false, true);
        }

        private void migrateProjectNumbers(AccountConnection connection, long organisationId)
        {
            var projectnumbers = _legacyUnitOfWork.ProjectNumbers();
            migrateMissingRows(projectnumbers, connection, "projectnumber", (item, key) =>
            {
                // Project rules always start at 1 here. updateNumberingRules later replaces
                // StartFrom using the projects that point at each rule.
                var numbering = new Numbering
                {
                    IsActive = item.IsActive,
                    IsDefault = item.IsDefault,
                    Format = item.Format,
                    Prefix = item.Prefix,
                    StartFrom = 1,
                    OrganisationId = organisationId,
                    NumberingType = "Project"
                };
                var newProjectNumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, numbering);
                _unitOfWork.SaveChanges();
                key.KeylongValue = newProjectNumber.Id;
                return key;
            });
        }

        private void migrateInvoiceAndCreditNumbers(AccountConnection connection, long organisationId)
        {
            var invoiceNumbers = _legacyUnitOfWork.InvoiceNumbers();
            migrateMissingRows(invoiceNumbers, connection, "invoicenumber", (item, key) =>
            {
                // StartFrom is clamped to at least 1: a legacy value of 0 or -5 becomes 1, while
                // 250 stays 250.
                var numbering = new Numbering
                {
                    IsActive = item.IsActive,
                    IsDefault = item.IsDefault,
                    Format = item.Format,
                    Prefix = item.Prefix,
                    StartFrom = (item.StartFrom < 1) ? 1 : item.StartFrom,
                    OrganisationId = organisationId,
                    NumberingType = "Invoice"
                };
                var newProjectNumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, numbering);
                _unitOfWork.SaveChanges();
                key.KeylongValue = newProjectNumber.Id;
                return key;
            });

            // The same variable is reused for the credit number rows.
            invoiceNumbers = _legacyUnitOfWork.CreditNumbers();
            migrateMissingRows(invoiceNumbers, connection, "creditnumber", (item, key) =>
            {
                // Credit rules are always created active and default, whatever the legacy flags
                // say. Their StartFrom is clamped like the invoice rules.
                var numbering = new Numbering
                {
                    IsActive = true,
                    IsDefault = true,
                    Format = item.Format,
                    Prefix = item.Prefix,
                    StartFrom = (item.StartFrom < 1) ? 1 : item.StartFrom,
                    OrganisationId = organisationId,
                    NumberingType = "Credit"
                };
                // A null or empty legacy prefix becomes "C".
                if (string.IsNullOrEmpty(numbering.Prefix))
                {
                    numbering.Prefix = "C";
                }
                var newProjectNumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, numbering);
                _unitOfWork.SaveChanges();
                key.KeylongValue = newProjectNumber.Id;
                return key;
            });
        }

        private void updateNumberingRules(long organisationId)
        {
            // Reset runs first, and SuppressAPITasks stays true on the shared unit of work after
            // this method returns.
            _unitOfWork.Reset();
            _unitOfWork.SuppressAPITasks = true;

            /* deal with invoices */
            var invoices = _unitOfWork.Invoices.GetAllForExport(organisationId).ToList();
            var allInvoiceNumbers = _unitOfWork.Numberings.GetNumberRules(organisationId, "Invoice").ToList();
            allInvoiceNumbers.ForEach(rule =>
                {
                    // If no invoice uses the rule, FirstOrDefault yields 0 and StartFrom becomes
                    // 1. Otherwise StartFrom is the highest number plus one: invoices numbered 3,
                    // 7 and 12 give 13.
                    long maxValue = invoices.Where(i => i.NumberingId == rule.Id).Select(i => i.Number).OrderByDescending(i => i).FirstOrDefault();
                    rule.StartFrom = maxValue;
                    if (rule.StartFrom < 1)
                    {
                        rule.StartFrom = 1;
                    } else
                    {
                        rule.StartFrom++;
                    }
                    _unitOfWork.Numberings.UpdateNumberRule(rule);
                });
            var allCreditNumbers = _unitOfWork.Numberings.GetNumberRules(organisationId, "Credit").ToList();
            allCreditNumbers.ForEach(rule =>
            {
                // Credit rules search the same invoice list by NumberingId, so credit notes are
                // expected to be among the invoices returned for export.
                long maxValue = invoices.Where(i => i.NumberingId == rule.Id).Select(i => i.Number).OrderByDescending(i => i).FirstOrDefault();
                rule.StartFrom = maxValue;
                if (rule.StartFrom < 1)
                {
                    rule.StartFrom = 1;
                } else
                {
                    rule.StartFrom++;
                }
                _unitOfWork.Numberings.UpdateNumberRule(rule);
            });


            /* deal with projects */
            var projects = _unitOfWork.Projects.All(organisationId).ToList();
            var allProjectNumbers = _unitOfWork.Numberings.GetNumberRules(organisationId, "Project").ToList();
            allProjectNumbers.ForEach(rule =>
            {
                // Projects are ranked by PrefixNumber. The same rule applies: 0 when no project
                // uses the rule, giving 1, otherwise the maximum plus one.
                long maxValue = projects.Where(i => i.NumberingId == rule.Id).Select(i => i.PrefixNumber).ToList().OrderByDescending(i => i).FirstOrDefault();
                rule.StartFrom = maxValue;
                if (rule.StartFrom < 1)
                {
                    rule.StartFrom = 1;
                } else
                {
                    rule.StartFrom++;
                }
                _unitOfWork.Numberings.UpdateNumberRule(rule);
            });

            // The rule updates are saved before OnboardMigrations runs, and anything that call
            // changes is saved by the second SaveChanges.
            _unitOfWork.SaveChanges();
            _unitOfWork.Numberings.OnboardMigrations(organisationId);
            _unitOfWork.SaveChanges();
        }

        private void migrateOvertimeRates(AccountConnection connection, long organisationId)
        {
            var rates = _legacyUnitOfWork.OvertimeRates();
            migrateMissingRows(rates, connection, "overtime", (item, key) =>
            {
                // The legacy row with Id 100000000 becomes the default rate, with its rate and
                // cost factors forced to 1. Every other row copies Rate and Cost as they are, and
                // no row outside this match is marked default.
                var newRate = _unitOfWork.Overtimes.Create(organisationId, (newItem) =>
                {
                    newItem.IsDefault = item.Id == 100000000;
                    newItem.IsActive = item.IsActive;
                    newItem.Name = item.Name;
                    newItem.RateFactor = (item.Id == 100000000) ? 1 : item.Rate;
                    newItem.CostFactor = (item.Id == 100000000) ? 1 : item.Cost;
                });
                // Saved per row so newRate.Id is set before it is recorded on the key.
                _unitOfWork.SaveChanges();
                key.KeylongValue = newRate.Id;
                return key;
            });
        }
    }
}
