/*
 * Copies one legacy account's data into the new organisation `organisationId`: contact audits,
 * forecasts, forecast settings on projects, offices, and the reports and Word templates left in
 * organisations from earlier migrations with the same slug. Most methods pass a legacy source to
 * `migrateMissingRows` with a delegate that creates the new record and writes its new id into the
 * `KeyTranslation` it returns. Legacy foreign keys are resolved through key translation lists
 * loaded once per method, such as "contacts", "projectdetails" and "projectnumber". A missing
 * translation throws, so those tables have to be migrated before these methods run.
 * `updateForecastConfiguration` instead walks projects that already exist in the new organisation
 * through `migrateRows`.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Builds one new contact audit per legacy audit row. The contact it belongs to is found
        /// through the "contacts" translations. Unlike forecasts and offices, the new audit's id is
        /// kept in `KeyStringValue`.
        /// </summary>
        private void migrateContactAudits(AccountConnection connection, long organisationId)
        {
            var source = _legacyUnitOfWork.ContactAudits();
            // Loaded once, before the rows are walked, so each delegate call searches this
            // in-memory list instead of querying per row.
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();

            migrateMissingRows(source, connection, "contactaudits",
                delegate (Item item, KeyTranslation key)
                {
                    // The legacy contact id is read from `item.ProjectId`. The first translation
                    // whose `LegacyId` matches supplies the new contact id in `KeylongValue`.
                    var contactId = contactKeys.Where(b => b.LegacyId == item.ProjectId).FirstOrDefault();
                    if (contactId == null)
                    {
                        // Throwing here means no audit is created for a contact that was never
                        // translated.
                        throw new Exception(string.Format("Contact Audit: Contact not found -> {0}", item.ProjectId));
                    }
                    // `item.CreatedBy` is passed for both user arguments, and `item.CreatedUTC`
                    // carries the original creation time.
                    var audit = _tableUnitOfWork.ContactAudits.AddForMigration(organisationId, contactId.KeylongValue, 
                        item.CreatedBy, item.CreatedBy, item.Description, item.CreatedUTC);
                    // `audit.Id` is a string, so it goes into `KeyStringValue` and `KeylongValue`
                    // is left as it was.
                    key.KeyStringValue = audit.Id;
                    return key;
                }, () => { }, true, true);
        }

        /// <summary>
        /// Moves active Word templates that have a `LastVersionBy` value, and copies active
        /// reports, from each earlier organisation with this slug into `organisationId`. Each
        /// source is marked inactive once it has been handled, so a repeat run skips it.
        /// </summary>
        private void importReportsAndWordTemplates(AccountConnection connection, long organisationId)
        {
            // The unit of work is reset and opened to all organisations before any read, because
            // the queries below cross from the previous organisations into the new one.
            _unitOfWork.Reset();
            _unitOfWork.ForceAllowAllOrganisations = true;
            _unitOfWork.LegacyImportSwitchOffAccessRestrictions();
            // Set once here and never cleared in this method, so it covers every save made below.
            _unitOfWork.SuppressTimestampUpdate = true;

            // These are the organisations created by earlier migrations of the same slug. Each one
            // goes through the template step and then the report step.
            var previousAccounts = _unitOfWork.Organisations.GetPreviousMigrationsBySlug(connection.Slug);
            previousAccounts.ForEach(previousOrganisation =>
           {
                // Import Word Templates
                _unitOfWork.WordTemplates.GetAll(previousOrganisation.Id).Where(w => w.Active == true && String.IsNullOrEmpty(w.LastVersionBy) == false).ToList().ForEach(o =>
                {
                        // Move the blobs to the new organisation and set the old to inactive
                        if (documentTemplateMigrator.MoveTemplateToOrganisation(o.OrganisationId, organisationId, o.Id) == true)
                       {
                           // A template is deactivated only when the move returns true. A template
                           // whose move fails stays active and is tried again on the next run.
                           o.Active = false;
                            _unitOfWork.SaveChanges();
                       }
                });

                // Only active reports are copied. Each copied report is set inactive further down,
                // so this filter keeps it from being copied a second time.
                var reports = _unitOfWork.Reports.All(previousOrganisation.Id).Where(w => w.IsActive == true).ToList();
               // The new organisation's staff and security levels are loaded once per previous
               // organisation. Names and access levels are matched against these lists, not by id.
               var staff = _unitOfWork.Staff.All(organisationId).ToList();
               var securityLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();

               // Import reports
               reports.ForEach(r =>
               {
                   // Create receives an initialiser that copies the old report's fields onto `n`.
                   // Ids that pointed into the old organisation are re-mapped instead of copied.
                   _unitOfWork.Reports.Create(organisationId, n =>
                   {
                       n.CreatedBy = r.CreatedBy;
                       n.CreatedDate = r.CreatedDate;
                       n.UpdatedBy = r.UpdatedBy;
                       n.UpdatedDate = r.UpdatedDate;
                       n.CurrentDesign = r.CurrentDesign;
                       n.Description = r.Description;
                       n.FilterDisplay = r.FilterDisplay;
                       n.IsActive = r.IsActive;
                       n.IsShared = r.IsShared;
                       n.IsStarred = r.IsStarred;
                       n.Tables = r.Tables;
                       // The old security level is read from the report's own organisation. The
                       // first new level with the same `BaseAccessLevel` replaces it; for example,
                       // an old level with `BaseAccessLevel` 3 maps to the first new level that
                       // also has 3. If either lookup fails, `SecurityLevelId` keeps the value
                       // that Create gave it.
                       var security = _unitOfWork.SecurityLevels.GetById(r.OrganisationId, r.SecurityLevelId);
                       if (security != null)
                       {
                           var matchingSecurity = securityLevels.Where(s => s.BaseAccessLevel == security.BaseAccessLevel).FirstOrDefault();
                           if (matchingSecurity != null)
                           {
                               n.SecurityLevelId = matchingSecurity.Id;
                           }
                       }
                       n.Tags = r.Tags;
                       n.Title = r.Title;
                       // The shares are rebuilt rather than reused, because their contact and
                       // security level ids belong to the old organisation.
                       n.ReportShares = new List<ReportShare>();
                       if (r.ReportShares != null)
                       {
                           r.ReportShares.ToList().ForEach(share =>
                           {
                               long? newContactId = null;
                               long? newSecurityLevelId = null;
                               // A contact id of null or 0 means the share has no contact.
                               // Otherwise the old staff member is matched to the first new staff
                               // member with exactly the same `Name`. With no match, `ContactId`
                               // stays null and the share is still added.
                               if (share.ContactId != null && share.ContactId != 0)
                               {
                                   var oldStaff = _unitOfWork.Staff.GetById(previousOrganisation.Id, (long)share.ContactId);
                                   if (oldStaff != null)
                                   {
                                       var matchingStaff = staff.Where(s => s.Name == oldStaff.Name).FirstOrDefault();
                                       if (matchingStaff != null)
                                       {
                                           newContactId = matchingStaff.Id;
                                       }
                                   }
                               }
                               if (share.BaseSecurityLevelId != null && share.BaseSecurityLevelId != 0)
                               {
                                   // `BaseSecurityLevelId` is compared directly with
                                   // `BaseAccessLevel`. It is also copied unchanged onto the new
                                   // share, while `SecurityLevelId` receives the new
                                   // organisation's id, or null when no level matches.
                                   var matchingSecurity = securityLevels.Where(s => s.BaseAccessLevel == (long)share.BaseSecurityLevelId).FirstOrDefault();
                                   if (matchingSecurity != null)
                                   {
                                       newSecurityLevelId = matchingSecurity.Id;
                                   }
                               }
                               n.ReportShares.Add(
                               new ReportShare
                               {
                                   BaseSecurityLevelId = share.BaseSecurityLevelId,
                                   ContactId = newContactId,
                                   CreatedBy = share.CreatedBy,
                                   CreatedDate = share.CreatedDate,
                                   IsReadOnly = share.IsReadOnly,
                                   OrganisationId = organisationId,
                                   Report = n,
                                   SecurityLevelId = newSecurityLevelId,
                                   UpdatedBy = share.UpdatedBy,
                                   UpdatedDate = share.UpdatedDate
                               });
                           });
                       }
                       n.StarredReports = new List<StarredReport>();
                        // Add layouts to reports
                        if (n.ReportLayouts != null)
                       {
                           // A layout is added only when Create has already supplied a
                           // `ReportLayouts` collection. The copied `CurrentDesign` becomes that
                           // layout's design.
                           n.ReportLayouts.Add(new ReportLayout { OrganisationId = organisationId, Design = r.CurrentDesign, Report = n });
                       }
                        // Add star to reports
                        if (r.StarredReports != null)
                       {
                           r.StarredReports.ToList().ForEach(star =>
                           {
                               // Stars are matched to staff by name in the same way as shares.
                               // Unlike shares, a star whose staff member cannot be matched is
                               // dropped instead of being kept with a null contact.
                               var oldStaff = _unitOfWork.Staff.GetById(previousOrganisation.Id, star.ContactId);
                               if (oldStaff != null)
                               {
                                   var matchingStaff = staff.Where(s => s.Name == oldStaff.Name).FirstOrDefault();
                                   if (matchingStaff != null)
                                   {
                                       n.StarredReports.Add(new StarredReport
                                       {
                                           ContactId = matchingStaff.Id,
                                           CreatedBy = star.CreatedBy,
                                           CreatedDate = star.CreatedDate,
                                           OrganisationId = organisationId,
                                           Report = n,
                                           UpdatedBy = star.UpdatedBy,
                                           UpdatedDate = star.UpdatedDate
                                       });
                                   }
                               }
                           });
                       }
                   });
                   // Deactivating the source after the copy keeps the `IsActive` filter above from
                   // picking this report up again. The save runs once per report.
                   r.IsActive = false;
                   _unitOfWork.SaveChanges();
               });

           });
        }
        /// <summary>
        /// Migrates legacy forecasts only for subscriptions whose `ProductTypeId` is 500 or 550.
        /// Any other product returns without changes. Each forecast is tied to the new stage found
        /// through the "projectdetails" translations, and to that stage's project.
        /// </summary>
        private void migrateForecast(AccountConnection connection, long organisationId, long subscriptionId)
        {
            var subscription = _unitOfWork.Subscriptions.GetById(subscriptionId);
            if (subscription.ProductTypeId != 500 && subscription.ProductTypeId != 550)
            {
                return;
            }

            // `FindAll` reads the forecasts from the legacy source through the account connection.
            var source = _legacyUnitOfWork.Forecasts.FindAll(connection);
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            var stageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId).ToList();

            migrateMissingRows(source, connection, "forecasts",
                delegate (Bralario.Models.Legacy.Forecast item, KeyTranslation key)
                {
                    var forecast = _unitOfWork.Forecasts.Create(organisationId, created =>
                    {
                        // get legacy stageId and projectId
                        long stageId = 0;
                        // The first translation for the legacy `StageId` gives the new stage id,
                        // and a missing translation aborts this forecast with an error. For
                        // example, `StageId` 42 becomes the `KeylongValue` of the entry with
                        // `LegacyId` 42.
                        var stageKey = stageKeys.Where(b => b.LegacyId == item.StageId).FirstOrDefault();
                        if (stageKey == null)
                            throw new Exception(string.Format("Forecast: Stage not found -> {0} > {1}", item.Id, item.StageId));

                        stageId = stageKey.KeylongValue;
                        var stage = _unitOfWork.Stages.GetByIdNoIncludes(organisationId, stageId);
                        if (stage == null)
                            throw new Exception(Bralario.L10n.Strings.RecordNotFound);

                        // The project is taken from the stage's `ProjectId`, not from the legacy
                        // row, so the forecast's project always matches its stage.
                        var project = _unitOfWork.Projects.GetByIdNoIncludes(organisationId, stage.ProjectId);
                        if (project == null)
                            throw new Exception(Bralario.L10n.Strings.RecordNotFound);

                        // Every migrated forecast starts active, and its amounts, dates and audit
                        // fields are copied as they are.
                        created.IsActive = true;
                        created.Amount = item.Amount;
                        created.Date = item.Date;
                        created.ProjectId = project.Id;
                        created.StageId = stageId;
                        created.CreatedDate = item.CreatedUTC;
                        created.CreatedBy = item.CreatedBy;
                        created.UpdatedDate = item.UpdatedUTC;
                        created.UpdatedBy = item.UpdatedBy;
                    });

                    // Timestamp updates are suppressed only for this save and switched back on
                    // afterwards, so later saves on the shared unit of work behave normally.
                    _unitOfWork.SuppressTimestampUpdate = true;
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;

                    // The save runs before this line, and the forecast's `Id` is then recorded as
                    // the long key for this legacy row.
                    key.KeylongValue = forecast.Id;
                    return key;
                }, () => { }, true, true);
        }

        /// <summary>
        /// Applies forecast configuration to every project in the organisation except those
        /// numbered "&lt;office&gt;" or "internal". Each project is updated and saved on its own,
        /// and each pass is timed.
        /// </summary>
        private void updateForecastConfiguration(AccountConnection connection, long organisationId)
        {
            var source = _unitOfWork.Projects.All(organisationId).Where(p => p.Number != "<office>" && p.Number != "internal").ToList();

            migrateRows(source, connection, "Updating stages with forecast configuration", project =>
            {
                // The measurement starts before the update and stops after the save, so the
                // recorded time includes both.
                var measure = new MeasureDuration(string.Format("Updating project {0} stages with forecast configuration", project.Id), false);
                
                _unitOfWork.SuppressTimestampUpdate = true;
                // Timestamp updates are suppressed around this project's update and save, then
                // switched back on.
                _unitOfWork.Forecasts.UpdateProjectAndStageForMigration(organisationId, project.Id);
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                measure.Stop();

            }, () => { }, false, 100);
        }

        /// <summary>
        /// Migrates only the legacy offices whose ids appear in `connection.MultiOfficeIds`. Each
        /// office needs a project, an invoice and a credit numbering rule id, and it throws if any
        /// of them resolves to 0. The first legacy office overwrites the organisation's existing
        /// default office, and every other office is created new.
        /// </summary>
        private void migrateOffices(AccountConnection connection, long organisationId)
        {
            var multiOfficeList = connection.MultiOfficeIds.ConvertToListOfLong();
            var source = _legacyUnitOfWork.Offices().Where(o => multiOfficeList.Contains(o.Id)).ToList();
            // `firstOfficeId` decides which legacy office updates the default office and which
            // ones always look up their own prefixes.
            var firstOfficeId = _legacyUnitOfWork.FirstOfficeId;

            var projectNumberingKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectnumber", organisationId).ToList();

            migrateMissingRows(source, connection, "office",
            delegate (Bralario.Models.Admin.Legacy.Office item, KeyTranslation key)
            {
                var office = new Bralario.Models.Office();
                var defaultProjectNumbering = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Project");
                var invoiceNumbering = new Numbering();
                var creditNumbering = new Numbering();
                long projectNumberingRuleId = 0;
                long invoiceNumberingRuleId = 0;
                long creditNumberingRuleId = 0;
                // A prefix id of 0 or 1 uses the organisation's default project rule. Any other id
                // is translated through "projectnumber"; for example, `ProjectPrefixId` 7 resolves
                // to the `KeylongValue` of the entry with `LegacyId` 7.
                if (item.ProjectPrefixId == 1 || item.ProjectPrefixId == 0)
                {
                    if (defaultProjectNumbering != null)
                    {
                        projectNumberingRuleId = defaultProjectNumbering.Id;
                    }
                }
                else
                {
                    var projectNumberKey = projectNumberingKeys.Where(s => s.LegacyId == item.ProjectPrefixId).FirstOrDefault();
                    if (projectNumberKey != null)
                    {
                        projectNumberingRuleId = projectNumberKey.KeylongValue;
                    }
                }
                // 0 is the "not found" value for every branch above, including a missing default
                // rule.
                if (projectNumberingRuleId == 0)
                {
                    throw new Exception(string.Format("Failed to lookup project numbering rule {0}", item.Id));
                }

                // Lookup next invoice number
                if (item.Id == firstOfficeId || item.UseDefaultInvoicePrefix == false)
                {
                    // The first office, and any office that does not use the default prefix, looks
                    // up the invoice rule that matches its own `InvoiceNumberPrefix`. The first
                    // office does this even when its `UseDefaultInvoicePrefix` is true. All other
                    // offices share the default invoice rule.
                    invoiceNumbering = _unitOfWork.Numberings.GetRuleByTypeAndPrefix(organisationId, "Invoice", item.InvoiceNumberPrefix);
                    if (invoiceNumbering != null)
                    {
                        invoiceNumberingRuleId = invoiceNumbering.Id;
                    }
                }
                else
                {
                    invoiceNumbering = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Invoice");
                    if (invoiceNumbering != null)
                    {
                        invoiceNumberingRuleId = invoiceNumbering.Id;
                    }
                }
                if (invoiceNumberingRuleId == 0)
                {
                    throw new Exception(string.Format("Failed to lookup invoice numbering rule {0}", item.Id));
                }

                // Lookup next credit number
                if (item.Id == firstOfficeId || item.UseDefaultCreditPrefix == false)
                {
                    // The credit rule is chosen with the same first-office and default-prefix test
                    // used for invoices, this time using `CreditNumberPrefix`.
                    creditNumbering = _unitOfWork.Numberings.GetRuleByTypeAndPrefix(organisationId, "Credit", item.CreditNumberPrefix);
                    if (creditNumbering != null)
                    {
                        creditNumberingRuleId = creditNumbering.Id;
                    }
                }
                else
                {
                    creditNumbering = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Credit");
                    if (creditNumbering != null)
                    {
                        creditNumberingRuleId = creditNumbering.Id;
                    }
                }
                if (creditNumberingRuleId == 0)
                {
                    throw new Exception(string.Format("Failed to lookup credit numbering rule {0}", item.Id));
                }

                if (item.Id == firstOfficeId)
                {
                    // The first legacy office does not add an office. Its fields, including the
                    // address, phones and all three numbering rules, are written onto the existing
                    // default office.
                    var defaultOffice = _unitOfWork.Offices.GetDefaultOffice(organisationId);
                    office = _unitOfWork.Offices.Update(defaultOffice.Id, updated =>
                    {
                        updated.Name = item.Name;
                        updated.ABN = item.ABN;
                        updated.ACN = item.ACN;
                        updated.Address.Address1 = item.Address1;
                        updated.Address.Address2 = item.Address2;
                        updated.Address.Town = item.Town;
                        updated.Address.State = item.State;
                        updated.Address.ZipCode = item.Postcode;
                        updated.Phones.Phone = item.Phone;
                        updated.Phones.Phone2 = item.Work;
                        updated.Phones.Phone3 = item.Other;
                        // The email goes through `prepareEmail` in both branches, so updated and
                        // created offices store it the same way.
                        updated.Email = prepareEmail(item.Email);
                        updated.Website = item.Website;
                        updated.ProjectNumberingId = projectNumberingRuleId;
                        updated.InvoiceNumberingId = invoiceNumberingRuleId;
                        updated.CreditNumberingId = creditNumberingRuleId;
                    });
                }
                else
                {
                    // Every other office is created with a new `Address` and `Phones` built from
                    // the legacy row, together with the three rule ids resolved above.
                    office = _unitOfWork.Offices.Create(new Bralario.Models.Office
                    {
                        Name = item.Name,
                        OrganisationId = organisationId,
                        ABN = item.ABN,
                        ACN = item.ACN,
                        Address = new Address
                        {
                            Address1 = item.Address1,
                            Address2 = item.Address2,
                            Town = item.Town,
                            State = item.State,
                            ZipCode = item.Postcode
                        },
                        Phones = new Bralario.Infrastructure.Models.Phones
                        {
                            Phone = item.Phone,
                            Phone2 = item.Work,
                            Phone3 = item.Other
                        },
                        Email = prepareEmail(item.Email),
                        Website = item.Website,
                        ProjectNumberingId = projectNumberingRuleId,
                        InvoiceNumberingId = invoiceNumberingRuleId,
                        CreditNumberingId = creditNumberingRuleId
                    });
                }

                // The save runs before `office.Id` is read into the translation. Both Update and
                // Create assign `office`, so this covers both branches.
                _unitOfWork.SaveChanges();
                key.KeylongValue = office.Id;
                return key;
            }, null, false, true);
        }
    }
}
