/*
 * Copies legacy transmittals for one organisation into new feed items and transmittals.
 * migrateTransmittals loads the legacy transmittal rows, their lookup tables and the key maps
 * once, bundles them into a TransmittalMigrationState, filters the rows, and hands the rest to
 * migrateMissingRows with a per-row callback. For each row, the callback resolves a creator
 * (mapped legacy staff, then the project manager, then an admin), builds the feed item's subject
 * and message text, gathers project contact ids, and calls CreateTransmittal to persist
 * everything. MapLegacyTransmittalToFeedItem writes the method description onto the legacy row,
 * and MapLegacyTransmittalToTransmittal reads it back, so the feed item must be mapped first.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using LegacyTransmittal = Bralario.Models.Legacy.Transmittal;
using Transmittal = Bralario.Models.Transmittal;
using ProjectContact = Bralario.Models.ProjectContact;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        private void migrateTransmittals(AccountConnection connection, long organisationId)
        {
            // Every lookup below is loaded in full once, so the per-row callback filters these
            // in-memory lists by id instead of querying the legacy source again.
            var transmittals = _legacyUnitOfWork.Transmittals.GetAllTransmittals(connection);

            var transmittalDrawings = _legacyUnitOfWork.Transmittals.GetTransmittalDrawings(connection);
            var drawingRegisters = _legacyUnitOfWork.Transmittals.GetDrawingRegisters(connection);
            var drawingRegisterVersions = _legacyUnitOfWork.Transmittals.GetDrawingRegisterVersions(connection);
            var transmittalContacts = _legacyUnitOfWork.Transmittals.GetTransmittalContacts(connection);
            var transmittalEmployees = _legacyUnitOfWork.Transmittals.GetTransmittalEmployees(connection);
            var transmittalMethods = _legacyUnitOfWork.Transmittals.GetTransmittalMethods(connection);
            var transmittalReasons = _legacyUnitOfWork.Transmittals.GetTransmittalReasons(connection);

            var staff = _legacyUnitOfWork.Employees();

            // Key maps pair a LegacyId with its new KeylongValue for one table and organisation;
            // staff and project contact ids are translated through them later.
            var staffKeyMap = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToList();
            var projectContactKeyMap = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectcontacts", organisationId).ToList();
            var ContactKeyMap = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();

            // PageSize 0 is passed to fetch the reason list, and the one with Code "U" becomes the
            // TransmittalReasonId of every migrated transmittal; the legacy ReasonId only reaches
            // the message text.
            TransmittalReason defaultReason = _unitOfWork.TransmittalReasons
                .GetPaged(organisationId, new FilterCriteria() { Page = 1, PageSize = 0 })
                .Items.Where(eachReason => eachReason.Code == "U").FirstOrDefault();

            var state = new TransmittalMigrationState(
                transmittals,
                transmittalDrawings,
                drawingRegisters,
                drawingRegisterVersions,
                transmittalContacts,
                transmittalEmployees,
                transmittalMethods,
                transmittalReasons,
                projectContactKeyMap,
                ContactKeyMap,
                staff,
                staffKeyMap,
                defaultReason
            );

            // Rows with StatusId 1000000000, or with a zero SystemNumber or TransmittalNumber, are
            // left out and never reach the callback.
            var unmigratedTransmittals = transmittals.Where(eachTx => eachTx.StatusId != 1000000000 && eachTx.SystemNumber != 0 && eachTx.TransmittalNumber != 0).ToList();

            // The callback gets one legacy row and its key translation and returns the key; a key
            // returned without KeylongValue set marks a row that produced nothing.
            migrateMissingRows(unmigratedTransmittals, connection, "transmittals", (item, key) =>
            {

                // Translates the legacy ProjectId into the new project id, which every project
                // contact and feed lookup below is scoped to.
                KeyTranslation projectIdMap = _legacyUnitOfWork.KeyTransations.Get(item.ProjectId.ToString(), "projects", organisationId);

                // Falls back from the mapped legacy creator to the project manager and then to an
                // admin, so this is 0 only when all three are missing.
                long createdByStaffId = GetCreatedByStaffId(organisationId, projectIdMap.KeylongValue, item, state);

                var feedItem = MapLegacyTransmittalToFeedItem(organisationId, connection, item, state, createdByStaffId);
                // A null feed item means no creator id could be found; the row is skipped before
                // any project contact is created.
                if (feedItem == null)
                {
                    return key;
                }
                // Must run after the feed item mapping, which is where legacyTransmittal.Method
                // gets filled in.
                Transmittal transmittal = MapLegacyTransmittalToTransmittal(organisationId, connection, item, state);

                //get all project contacts for tx

                var projectContactsInTx = GetContactsPartOfTx(organisationId, connection, item, state);

                // The creator is ensured a project contact with manager portal access and is
                // always added to the recipients; createdByStaffId is nonzero here because of the
                // null check above.
                long projectContactForCreator = GetProjectContactForCreator(organisationId, connection, item, state, projectIdMap.KeylongValue, createdByStaffId);

                projectContactsInTx.Add(projectContactForCreator);

                var txEmployees = GetTransmittalEmployees(item, state);

                var employees = GetEmployeesPartofTx(organisationId, txEmployees, state);

                // May create project contacts for employees who are not yet on the project.
                var projectContactForTxEmployees = GetProjectContactsForTxEmployees(organisationId, projectIdMap.KeylongValue, txEmployees, state);

                projectContactsInTx.AddRange(projectContactForTxEmployees.Select(x => x.Id));


                // Distinct drops ids that arrive through more than one route, e.g. a creator who
                // is also listed as a transmittal contact is added once.
                var createdFeedItem = CreateTransmittal(organisationId, projectIdMap.KeylongValue, feedItem, projectContactsInTx.Distinct().ToList(), transmittal);

                // The new feed item's id is stored as the translated key for this legacy
                // transmittal.
                key.KeylongValue = (int)createdFeedItem.Id;

                return key;
            }, () => { }, errorOnCreateFailure: false, logErrors: true);
        }

        /// <summary>
        /// Resolves the creator in priority order: legacy CreatedBy mapped through the employee key
        /// map, else the first project manager's ContactId, else the first active admin; the result
        /// can still be 0.
        /// </summary>
        private long GetCreatedByStaffId(long organisationId, long projectId, LegacyTransmittal legacyTransmittal, TransmittalMigrationState state)
        {
            long createdByStaffId;
            if ((createdByStaffId = GetCreatedByLegacyStaffId(legacyTransmittal, state)) == 0)
            {
                //make PM the creator
                var pmId = GetProjectManagerId(organisationId, projectId);

                if (pmId != 0)
                {
                    createdByStaffId = pmId;
                }
                else
                { //make SystemAdmin the creator
                    createdByStaffId = GetSystemAdminId(organisationId);
                }
            }

            return createdByStaffId;
        }

        /// <summary>
        /// CreatedBy is matched against the staff OperatorId, but the staff row's Id, not the
        /// operator id, is what gets looked up in the employee key map; 0 stays when there is no
        /// key map match.
        /// </summary>
        private long GetCreatedByLegacyStaffId(LegacyTransmittal legacyTransmittal, TransmittalMigrationState state)
        {
            long createdByStaffId = 0;
            state.Staff.Where(x => x.OperatorId == legacyTransmittal.CreatedBy).IfFirstExistsThen(stf =>
            {
                var employeeMatch = state.StaffKeyMap.Where(b => b.LegacyId == stf.Id).FirstOrDefault();
                if (employeeMatch != null)
                {
                    createdByStaffId = employeeMatch.KeylongValue;
                }
            });
            return createdByStaffId;
        }

        /// <summary>
        /// Returns the ContactId of the first manager on the project, or 0 when the project has
        /// none.
        /// </summary>
        private long GetProjectManagerId(long organisationId, long projectId)
        {
            var managerContact = _unitOfWork.ProjectContacts.GetManagers(organisationId, projectId).FirstOrDefault();

            if (managerContact == null)
            {
                return 0;
            }

            return managerContact.ContactId;
        }

        /// <summary>
        /// Searches active staff at the organisation's admin security level, skipping the staff
        /// member named "Synergy Admin", and returns the first one's Id or 0.
        /// </summary>
        private long GetSystemAdminId(long organisationId)
        {
            var adminSecurityLevel = _unitOfWork.SecurityLevels.GetAdminSecurityLevel(organisationId);

            var criteria = new StaffCriteria()
            {
                OrganisationId = organisationId,
                MinimalData = true,
                ActiveId = 1,
                SecurityLevelId = adminSecurityLevel.Id
            };

            var systemAdmin = _unitOfWork.Staff.GetAll(criteria).Where(s => s.Name != "Synergy Admin").FirstOrDefault();

            if (systemAdmin == null)
                return 0;

            return systemAdmin.Id;
        }

        /// <summary>
        /// Builds an inactive "Transmittal" feed item whose subject carries the legacy numbers and
        /// whose message lists the reason, dates, external id, method and drawings; it returns null
        /// when createdByContactId is 0.
        /// </summary>
        private FeedItem MapLegacyTransmittalToFeedItem(long organisationId, AccountConnection connection, LegacyTransmittal legacyTransmittal, TransmittalMigrationState state, long createdByContactId)
        {
            //Transmittals are zero filled in Synergy if the zero fill parameter is on
            bool isTransmittalProjectFillZeros = false;
            // Only the string length of these max values is used, as the pad width; the default
            // "9999" gives four digits.
            string transmittalProjectMaxNumber = "9999"; //Default number - 4 zeros
            bool isTransmittalSystemFillZeros = false;
            string transmittalSystemMaxNumber = "9999"; //Default number - 4 zeros

            // The flag is true only when the parameter's dValue is "Y", in any letter case;
            // otherwise it stays false and no padding is applied.
            connection.SynergyParameter("TRANSMITTAL_SYSTEM_FILL_ZEROS", row =>
            {
                isTransmittalSystemFillZeros = row.StringValue("dValue").ToUpper() == "Y";
            });

            if (isTransmittalSystemFillZeros)
            {
                connection.SynergyParameter("TRANSMITTAL_SYSTEM_NUMBER_MAX", row =>
                {
                    transmittalSystemMaxNumber = row.StringValue("dValue");
                });
            }

            connection.SynergyParameter("TRANSMITTAL_PROJECT_FILL_ZEROS", row =>
            {
                isTransmittalProjectFillZeros = row.StringValue("dValue").ToUpper() == "Y";
            });

            if (isTransmittalProjectFillZeros)
            {
                connection.SynergyParameter("TRANSMITTAL_SYSTEM_NUMBER_MAX", row =>
                {
                    transmittalProjectMaxNumber = row.StringValue("dValue");
                });
            }
            var feedItem = new FeedItem { Type = "Transmittal", OrganisationId = organisationId };

            //Set Tx number as subject
            var systemNumber = legacyTransmittal.SystemNumber.ToString();
            var projectNumber = legacyTransmittal.TransmittalNumber.ToString();

            if (isTransmittalSystemFillZeros)
            {
                // PadLeft never truncates, so with width 4 a system number of 42 becomes "0042"
                // while 123456 stays as is.
                systemNumber = systemNumber.PadLeft(transmittalSystemMaxNumber.Length, '0');
            }

            if (isTransmittalProjectFillZeros)
            {
                // The pad width here comes from transmittalProjectMaxNumber, which the branch
                // above loads only when project zero fill is on.
                projectNumber = projectNumber.PadLeft(transmittalProjectMaxNumber.Length, '0');
            }

            // Example with padding off: TransmittalNumber 7, SystemNumber 42 and a null note give
            // "[Version 4 Tx] 7-42 " with a trailing space.
            feedItem.Subject = "[Version 4 Tx] " + projectNumber + "-" + systemNumber + " " + (legacyTransmittal.Note ?? String.Empty);
            feedItem.Message = "Migrated from v4 transmittal.";


            //If the user was not found in v5 return null
            if (createdByContactId == 0)
            {
                // The number formatting and parameter reads above still run for rows that end up
                // skipped here.
                TraceLogger.LogError(string.Format("Error: Tx Migration : {0} / Staff with {1} not found", organisationId, legacyTransmittal.CreatedBy));
                return null;
            }

            feedItem.ContactId = createdByContactId;

            feedItem.IsActive = false;

            // A legacy ReasonId with no matching reason leaves an empty description, so the
            // message still reads "Reason: " followed by a space.
            var txReasonMatchingLegacyReasonId = state.TransmittalReasons.Where(eachTxReason => eachTxReason.Id == legacyTransmittal.ReasonId).FirstOrDefault();

            var txReasonDescription = txReasonMatchingLegacyReasonId == null ? string.Empty : txReasonMatchingLegacyReasonId.Description;

            feedItem.Message = "Migrated from v4 transmittal. Reason: " + txReasonDescription + " " + Environment.NewLine;

            // Both a null date and DateTime.MinValue are treated as not sent.
            if (legacyTransmittal.SentDate != null && legacyTransmittal.SentDate != DateTime.MinValue)
            {
                // ToShortDateString formats with the current culture, so the text depends on the
                // process culture.
                feedItem.Message += "@Transmittal sent date: " + legacyTransmittal.SentDate.Value.ToShortDateString() + Environment.NewLine;
            }

            if (!String.IsNullOrEmpty(legacyTransmittal.ExternalId))
            {
                feedItem.Message += "@External ID: " + legacyTransmittal.ExternalId + Environment.NewLine;
            }

            //Include Method
            if (legacyTransmittal.MethodId != null)
            {
                var method = state.TransmittalMethods.Where(eachTxMethod => eachTxMethod.Id == legacyTransmittal.MethodId).FirstOrDefault();

                if (method != null)
                {
                    // Stores the description on the legacy row so
                    // MapLegacyTransmittalToTransmittal can add it as a delivery method.
                    legacyTransmittal.Method = method.Description;

                    feedItem.Message += "@Method: " + method.Description + "(" + method.Code + ")" + Environment.NewLine;
                }
            }

            // A drawing line is added only when both its register and its register version are
            // found; other drawings are left out silently.
            var txDrawings = state.TransmittalDrawings.Where(eachTxDrawing => eachTxDrawing.TransmittalId == legacyTransmittal.Id).ToList();
            //Include Drawings
            txDrawings.ForEach(eachTxDrawing =>
            {
                var drawingRegister = state.DrawingRegisters.Where(eachDrawingRegister => eachDrawingRegister.Id == eachTxDrawing.DrawingRegisterId).FirstOrDefault();
                
                if (drawingRegister != null)
                {
                    var drawingRegisterVersion = state.DrawingRegisterVersions.Where(eachVersion => eachVersion.Id == eachTxDrawing.DrawingRegisterVersionId).FirstOrDefault();

                    if (drawingRegisterVersion != null)
                    {
                        feedItem.Message += "Drawing#: " + drawingRegister.DrawingNumber + ", Drawing title: " + drawingRegister.Title + ", Drawing version: " + drawingRegisterVersion.Version;
                        feedItem.Message += Environment.NewLine;
                    }
                }
            });

            return feedItem;
        }
        /// <summary>
        /// CreateTransmittal reads only TransmittalReasonId and SentDate from this object, and
        /// builds its own delivery methods from the system defaults.
        /// </summary>
        private Transmittal MapLegacyTransmittalToTransmittal(long organisationId, AccountConnection connection, LegacyTransmittal legacyTransmittal, TransmittalMigrationState state)
        {
            var transmittal = new Transmittal();
            transmittal.DeliveryMethods = new List<TransmittalDeliveryMethod>();

            if (!String.IsNullOrEmpty(legacyTransmittal.Method))
            {
                transmittal.DeliveryMethods.Add(new TransmittalDeliveryMethod { Method = legacyTransmittal.Method });
            }

            transmittal.TransmittalReasonId = state.DefaultReason.Id;
            // SentDate comes from the legacy ApprovedDate; the legacy SentDate appears only in the
            // feed message text.
            transmittal.SentDate = legacyTransmittal.ApprovedDate;
            return transmittal;
        }

        /// <summary>
        /// Each legacy employee row is matched to a staff row by EmployeeId, translated through the
        /// employee key map, and given a project contact on the project, which is found or else
        /// created; employees with no mapping are skipped.
        /// </summary>
        private List<ProjectContact> GetProjectContactsForTxEmployees(long organisationId, long projectId, IEnumerable<TransmittalEmployee> txEmployees, TransmittalMigrationState state)
        {
            var projectContactsForTxEmployees = new List<ProjectContact>();
            foreach (var employee in txEmployees)
            {
                long employeeId = 0;
                state.Staff
                .Where(stf => stf.Id == employee.EmployeeId)
                .IfFirstExistsThen(stf => {
                    employeeId = GetLegacyEmployeeId(state, stf);
                });

                if (employeeId != 0)
                {
                    var projectContacts = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { employeeId });
                    // A null or empty result is treated the same way, as no existing project
                    // contact.
                    ProjectContact projectContact = projectContacts == null || projectContacts.Count == 0 ? null : projectContacts.FirstOrDefault();

                    if (projectContact == null)
                    {
                        projectContact = CreateNewProjectContact(organisationId, projectId, employeeId);
                    }

                    // Saves after each employee, so any project contact created here is persisted
                    // before the caller reads its Id.
                    _unitOfWork.SaveChanges();
                    projectContactsForTxEmployees.Add(projectContact);
                }
            }
            return projectContactsForTxEmployees;
        }

        private List<TransmittalEmployee> GetTransmittalEmployees(LegacyTransmittal legacyTransmittal, TransmittalMigrationState state)
        {
            return state.TransmittalEmployees.Where(x => x.TransmittalId == legacyTransmittal.Id).ToList();
        }

        private List<long> GetEmployeesPartofTx(long organisationId, List<TransmittalEmployee> employeesInLegacyTx, TransmittalMigrationState state)
        {
            // Convert.ToInt64 widens the legacy EmployeeId so it compares with LegacyId in the key
            // map.
            var employeeIdsInLegacyTx = employeesInLegacyTx.Select(x => Convert.ToInt64(x.EmployeeId)).ToList();

            return state.StaffKeyMap.Where(x => x.OrganisationId == organisationId && employeeIdsInLegacyTx.Contains(x.LegacyId)).Select(x => x.KeylongValue).ToList();
        }
        private List<long> GetContactsPartOfTx(long organisationId, AccountConnection connection, LegacyTransmittal legacyTransmittal, TransmittalMigrationState state)
        {
            // Legacy contact links hold project contact ids, translated here through the project
            // contact key map; ids with no mapping drop out.
            var projectContactsInLegacyTx = state.TransmittalContacts.Where(eachTxContact => eachTxContact.TransmittalId == legacyTransmittal.Id).Select(eachTxContact => Convert.ToInt64(eachTxContact.ProjectContactId)).ToList();

            return state.ProjectContactKeyMap.Where(eachKeyMap => projectContactsInLegacyTx.Contains(eachKeyMap.LegacyId)).Select(eachMatch => eachMatch.KeylongValue).ToList();
        }

        /// <summary>
        /// Returns the project contact id for the creator, creating the contact if needed; an
        /// existing contact is forced to portal access at Manager level. Returns 0 for a zero
        /// creator id.
        /// </summary>
        private long GetProjectContactForCreator(long organisationId, AccountConnection connection, LegacyTransmittal legacyTransmittal, TransmittalMigrationState state, long projectId, long createdByContactId)
        {
            if (createdByContactId != 0)
            {
                var projectContacts = _unitOfWork.ProjectContacts.GetMultipleByContactId(organisationId, projectId, new List<long> { createdByContactId });

                ProjectContact projectContact = projectContacts == null || projectContacts.Count == 0 ? null : projectContacts.FirstOrDefault();

                if (projectContact == null)
                {
                    //Created new project contact
                    projectContact = CreateNewProjectContact(organisationId, projectId, createdByContactId);
                }
                else
                {
                    projectContact.HasPortalAccess = true;
                    projectContact.PortalAccessLevel = (int)ProjectContact.AccessLevel.Manager;
                }

                _unitOfWork.SaveChanges();
                return projectContact.Id;
            }

            return 0;
        }

        /// <summary>
        /// The same id is written as both ContactId and PersonnelContactId; the new contact is only
        /// persisted when the caller calls SaveChanges.
        /// </summary>
        private ProjectContact CreateNewProjectContact(long organisationId, long projectId, long createdByStaffId)
        {
            var projectContact = new ProjectContact
            {
                OrganisationId = organisationId,
                ProjectId = projectId,
                ContactId = createdByStaffId,
                PersonnelContactId = createdByStaffId,
                HasPortalAccess = true,
                PortalAccessLevel = (int)ProjectContact.AccessLevel.Manager
            };

            _unitOfWork.ProjectContacts.CreateForImport(organisationId, projectId, projectContact);

            return projectContact;
        }
        /// <summary>
        /// Returns the new KeylongValue mapped to the staff row's Id, or 0 when the key map has no
        /// entry.
        /// </summary>
        private long GetLegacyEmployeeId(TransmittalMigrationState state, Employee stf)
        {
            long employeeId = 0;
            var employeeMatch = state.StaffKeyMap.Where(b => b.LegacyId == stf.Id).FirstOrDefault();
            if (employeeMatch != null)
            {
                employeeId = employeeMatch.KeylongValue;
            }

            return employeeId;
        }

        private FeedItem CreateTransmittal(long organisationId, long projectId, FeedItem feedItem, List<long> projectContactIds, Transmittal transmittal)
        {

            // Each project contact id becomes one FeedContact on the feed item, which sets who
            // receives it.
            feedItem.FeedContacts = new List<FeedContact>();
            projectContactIds.ForEach(eachProjectContactId =>
            {
                var feedContact = new FeedContact { OrganisationId = organisationId, ProjectId = projectId, ProjectContactId = eachProjectContactId };
                feedItem.FeedContacts.Add(feedContact);
            });

            // The feed item is created first because the transmittal below keeps a reference to
            // the created result.
            var feedItemResult = _unitOfWork.FeedItems.Create(organisationId, projectId, feedItem);

            feedItemResult.IsActive = false;

            // ProjectId and ContactId are copied from the feed item, not from the projectId
            // argument; Date is the migration time in UTC.
            var transmittalItem = new Transmittal
            {
                OrganisationId = organisationId,
                ProjectId = feedItem.ProjectId,
                ContactId = feedItem.ContactId,
                IsActive = false,
                IsMigrated = true,
                TransmittalReasonId = transmittal.TransmittalReasonId,
                Date = DateTime.UtcNow,
                SentDate = transmittal.SentDate,

                FeedItem = feedItemResult
            };

            //Set delivery methods
            var defaultDeliveryMethods = _unitOfWork.TransmittalDeliveryMethods.GetDefaults();

            // Every migrated transmittal gets the default delivery methods, whatever the legacy
            // method was.
            foreach (var txDeliveryMethod in defaultDeliveryMethods)
            {
                var dm = _unitOfWork.TransmittalDeliveryMethods.Create(organisationId, new TransmittalDeliveryMethod { Method = txDeliveryMethod.Method, Transmittal = transmittalItem });

                transmittalItem.DeliveryMethods.Add(dm);
            }

            _unitOfWork.Transmittals.Create(organisationId, feedItem.ProjectId, transmittalItem);

            // A single save persists the transmittal and its delivery methods together.
            _unitOfWork.SaveChanges();


            //Create PDF for the transmittal
            QueueTranmittalPDFCreation(organisationId, feedItemResult, true);

            return feedItemResult;
        }
    }
}
