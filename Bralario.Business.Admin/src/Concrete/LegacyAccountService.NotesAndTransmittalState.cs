/*
 * Copies a legacy account's notes, note links and note comments into the current data store for
 * one organisation, and defines a holder that bundles the inputs a transmittal migration works
 * from. migrateNotes first turns every legacy link parent into a new id through the key
 * translation tables. It drops links and notes it cannot place, then runs three migrateMissingRows
 * passes in a fixed order: notes, then links, then comments. The link and comment passes look up
 * the note ids written by the notes pass, so the notes pass must run first.
 */
using Newtonsoft.Json;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Business.Admin.Concrete.Legacy;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.WindowsAzure.Storage.Blob;
using Bralario.Data.Abstract;
using Item = Bralario.Models.Admin.Legacy.Item;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService
    {
        private static int MAX_RETRIES = 5;

        /// <summary>
        /// Reads all three legacy note sets for the connection, then loads one legacy-id-to-new-id
        /// dictionary per legacy table. Each dictionary is built with ToDictionary, so a duplicate
        /// LegacyId in one table's translations throws here, before any rows are written.
        /// </summary>
        private void migrateNotes(AccountConnection connection, long organisationId)
        {
            var notes = _legacyUnitOfWork.Notes.FindAll(connection);
            var noteLinks = _legacyUnitOfWork.Notes.FindAllNoteLinks(connection);
            var noteComments = _legacyUnitOfWork.Notes.FindAllNoteComments(connection);

            var personnelKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("personnel", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            var projectKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            var stageKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            var contactKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            var invoiceKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            var transactionKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("transactions", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            var staffKeys =
                _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId)
                    .ToDictionary(x => x.LegacyId, x => x);

            // Fallback owner for notes whose legacy employee has no translation. Staff are ordered
            // by BaseSecurityLevel descending, and the first one's Id is taken, so the highest
            // level wins. The value stays 0 unless that callback runs.
            var defaultStaffId = 0L;
            _unitOfWork.Staff.All(organisationId).ToList().OrderByDescending(s => s.BaseSecurityLevel)
                .IfFirstExistsThen(staff => { defaultStaffId = staff.Id; });

            // Only links whose ParentTypeId is in this list survive the filter below. Every other
            // parent type is discarded before any translation is attempted.
            var supportedLinks = new List<int>
            {
                (int) ParentType.Contacts,
                (int) ParentType.Personnel_supplier,
                (int) ParentType.Projects,
                (int) ParentType.Invoices,
                (int) ParentType.Stage,
                (int) ParentType.Transactions,
                (int) ParentType.Staff,
                (int) ParentType.Personnel,
            };

            noteLinks = noteLinks.Where(n => supportedLinks.Contains(n.ParentTypeId)).ToList();
            // Resolves each link's legacy parent to a new id and stores it in NewParentId. A link
            // whose parent has no translation keeps whatever NewParentId it already had, which the
            // filters below treat as unresolved when it is 0.
            noteLinks.ForEach(l =>
            {
                KeyTranslation parent = null;
                switch (l.ParentTypeId)
                {
                    case (int) ParentType.Contacts:
                        // For contact-like parents the IsContact flag picks the source. When it is
                        // set, the legacy ContactId is looked up in the contacts table. Otherwise
                        // ParentId is looked up in the personnel table.
                        if (l.IsContact)
                        {
                            parent = GetKeyTranslationFromDictionary(contactKeys, l.ContactId);
                        }
                        else
                        {
                            parent = GetKeyTranslationFromDictionary(personnelKeys, l.ParentId);
                        }

                        break;
                    case (int) ParentType.Personnel_supplier:
                        if (l.IsContact)
                        {
                            parent = GetKeyTranslationFromDictionary(contactKeys, l.ContactId);
                        }
                        else
                        {
                            parent = GetKeyTranslationFromDictionary(personnelKeys, l.ParentId);
                        }

                        break;
                    case (int) ParentType.Projects:
                        parent = GetKeyTranslationFromDictionary(projectKeys, l.ParentId);
                        break;
                    case (int) ParentType.Invoices:
                        parent = GetKeyTranslationFromDictionary(invoiceKeys, l.ParentId);
                        break;
                    case (int) ParentType.Staff:
                        parent = GetKeyTranslationFromDictionary(staffKeys, l.ParentId);
                        break;
                    case (int) ParentType.Stage:
                        parent = GetKeyTranslationFromDictionary(stageKeys, l.ParentId);
                        break;
                    case (int) ParentType.Transactions:
                        parent = GetKeyTranslationFromDictionary(transactionKeys, l.ParentId);
                        break;
                    case (int) ParentType.Taxes:
                        break;
                    // Personnel links resolve through the employees translations using
                    // UserEmployeeCounter rather than ParentId. Staff links also use the employees
                    // translations, but keyed by ParentId.
                    case (int) ParentType.Personnel:
                        parent = GetKeyTranslationFromDictionary(staffKeys, l.UserEmployeeCounter);
                        break;
                }

                if (parent != null)
                {
                    l.NewParentId = parent.KeylongValue;
                }
            });

            // A note with even one project link that failed to translate is excluded completely,
            // together with all its other links. For example, if note 7 links to untranslated
            // project 12 and to translated contact 3, note 7 lands in this set and neither link is
            // kept.
            var emptyprojectnotes = noteLinks.Where(l => l.NewParentId == 0 && l.ParentTypeId == (int) ParentType.Projects).Select(l => l.NoteId).Distinct()
                .ToDictionary(x => x, x => x);

            // Keeps only links that resolved to a non-zero parent and whose note is not excluded
            // by an unresolved project link.
            noteLinks = noteLinks.Where(l => l.NewParentId != 0 && !emptyprojectnotes.ContainsKey(l.NoteId)).ToList();

            // Distinct ids of notes that still have at least one usable link. Notes and comments
            // are filtered against this set, so a note with no surviving link is never migrated,
            // and neither are its comments.
            var noteIds = noteLinks.Select(n => n.NoteId).Distinct().ToDictionary(x => x, x => x);

            notes = notes.Where(n => noteIds.ContainsKey(n.Id)).ToList();
            noteComments = noteComments.Where(n => noteIds.ContainsKey(n.NoteId)).ToList();

            // The callback receives one legacy note and a key translation. It creates the new note
            // and returns the key with KeylongValue set to the new row's id.
            migrateMissingRows(notes, connection, "notes", (item, key) =>
            {
                long staffId = 0;
                var staffKey = GetKeyTranslationFromDictionary(staffKeys, item.EmployeeId);
                // A note whose employee has no translation is given to the default staff member.
                // If no default was found (id 0), the whole note pass fails with an exception
                // rather than writing an ownerless note.
                if (staffKey == null)
                {
                    if (defaultStaffId == 0)
                    {
                        throw new Exception("Note cannot be imported, a default staff member cannot be assigned");
                    }

                    staffId = defaultStaffId;
                }
                else
                {
                    staffId = staffKey.KeylongValue;
                }

                // The flag is set only around the Create and SaveChanges for this row, and it is
                // cleared again straight after the save.
                _unitOfWork.SuppressTimestampUpdate = true;
                var newRow = _unitOfWork.Notes.Create(organisationId, newNote =>
                {
                    newNote.OrganisationId = organisationId;
                    newNote.Subject = "Migrated from V4";

                    var NoteText = new StringBuilder();

                    // The optional phone, purpose and agenda fields are each written as a heading
                    // line, then the trimmed value, then a blank line, skipping any that are
                    // blank. For example, a phone number of " x1 " and note text "Hi" give "Phone
                    // number:", "x1", an empty line, then "Hi".
                    if (!string.IsNullOrWhiteSpace(item.PhoneNumber))
                    {
                        NoteText.Append("Phone number:");
                        NoteText.Append(Environment.NewLine);
                        NoteText.Append(item.PhoneNumber.Trim());
                        NoteText.Append(Environment.NewLine);
                        NoteText.Append(Environment.NewLine);
                    }


                    if (!string.IsNullOrWhiteSpace(item.MeetingPurpose))
                    {
                        NoteText.Append("Meeting purpose:");
                        NoteText.Append(Environment.NewLine);
                        NoteText.Append(item.MeetingPurpose.Trim());
                        NoteText.Append(Environment.NewLine);
                        NoteText.Append(Environment.NewLine);
                    }

                    if (!string.IsNullOrWhiteSpace(item.MeetingAgenda))
                    {
                        NoteText.Append("Meeting agenda:");
                        NoteText.Append(Environment.NewLine);
                        NoteText.Append(item.MeetingAgenda.Trim());
                        NoteText.Append(Environment.NewLine);
                        NoteText.Append(Environment.NewLine);
                    }

                    // Unlike the optional fields, NoteText is always appended, even when blank.
                    NoteText.Append(item.NoteText?.Trim());
                    newNote.Text = NoteText.ToString();
                    // The resolved staff id goes into ContactId, not into a staff field.
                    newNote.ContactId = staffId;
                    newNote.IsActive = item.IsActive;
                    newNote.MeetingPurpose = item.MeetingPurpose;
                    newNote.MeetingAgenda = item.MeetingAgenda;
                    newNote.PhoneNumber = item.PhoneNumber;
                    newNote.CreatedDate = item.CreatedUTC;
                    newNote.CreatedBy = item.CreatedBy;
                    newNote.UpdatedDate = item.UpdatedUTC;
                    // An empty legacy UpdatedBy falls back to the creator. The link and comment
                    // passes below copy UpdatedBy as-is, with no such fallback.
                    newNote.UpdatedBy = string.IsNullOrEmpty(item.UpdatedBy) ? newNote.CreatedBy : item.UpdatedBy;
                });
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;
                key.KeylongValue = newRow.Id;
                return key;
            }, () => { }, false, true);

            // The notes translations are read only after the notes pass above has run. This lets
            // the link and comment passes find the new ids that pass produced.
            var theseNoteKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("notes", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);

            // New note ids that already have a link created in this run. It is used to mark
            // exactly one link per note as primary.
            var noteLinksAddedNoteIds = new System.Collections.Generic.HashSet<long>();

            migrateMissingRows(noteLinks, connection, "notelinks", (item, key) =>
            {
                // Links whose note has no translation return null instead of a key, and no row is
                // created for them.
                var noteKey = GetKeyTranslationFromDictionary(theseNoteKeys, item.NoteId);
                if (noteKey == null)
                {
                    return null;
                }

                _unitOfWork.SuppressTimestampUpdate = true;
                var newRow = _unitOfWork.NoteLinks.Create(organisationId, newNoteLink =>
                {
                    newNoteLink.OrganisationId = organisationId;
                    newNoteLink.NoteId = noteKey.KeylongValue;
                    newNoteLink.Follow = item.Follow;
                    newNoteLink.IsRead = item.Read;

                    // The first link created for a given new note becomes primary, and later links
                    // for the same note leave IsPrimary untouched. Which link comes first follows
                    // the order of noteLinks. If note 40 has links to a project and to a contact
                    // in that order, only the project link is primary.
                    if (!noteLinksAddedNoteIds.Contains(newNoteLink.NoteId))
                    {
                        newNoteLink.IsPrimary = true;
                        noteLinksAddedNoteIds.Add(newNoteLink.NoteId);
                    }

                    // Each supported parent type writes the resolved id into a different foreign
                    // key. Contacts, Personnel_supplier and Staff all fill ContactId, while
                    // Personnel fills StaffId.
                    switch (item.ParentTypeId)
                    {
                        case (int) ParentType.Contacts:
                            newNoteLink.ContactId = item.NewParentId;
                            break;
                        case (int) ParentType.Personnel_supplier:
                            newNoteLink.ContactId = item.NewParentId;
                            break;
                        case (int) ParentType.Projects:
                            newNoteLink.ProjectId = item.NewParentId;
                            break;
                        case (int) ParentType.Invoices:
                            newNoteLink.InvoiceId = item.NewParentId;
                            break;
                        case (int) ParentType.Stage:
                            newNoteLink.StageId = item.NewParentId;
                            break;
                        case (int) ParentType.Transactions:
                            newNoteLink.TransactionId = item.NewParentId;
                            break;
                        case (int) ParentType.Staff:
                            newNoteLink.ContactId = item.NewParentId;
                            break;
                        case (int) ParentType.Personnel:
                            newNoteLink.StaffId = item.NewParentId;
                            break;
                        // This branch can only be reached by a parent type that passed the
                        // supportedLinks filter but has no case here. It throws and stops the link
                        // pass.
                        default:
                            throw new Exception($"Note link parent type {item.ParentTypeId} not supported");
                    }

                    newNoteLink.CreatedDate = item.CreatedUTC;
                    newNoteLink.CreatedBy = item.CreatedBy;
                    newNoteLink.UpdatedDate = item.UpdatedUTC;
                    newNoteLink.UpdatedBy = item.UpdatedBy;
                });
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;
                key.KeylongValue = newRow.Id;
                return key;
            }, () => { }, false, true);

            migrateMissingRows(noteComments, connection, "notecomments", (item, key) =>
            {
                // A comment is skipped, with null returned, when either its note or its legacy
                // staff member has no translation. Unlike notes, comments do not fall back to the
                // default staff member.
                var noteKey = GetKeyTranslationFromDictionary(theseNoteKeys, item.NoteId);
                if (noteKey == null)
                {
                    return null;
                }

                var staffKey = GetKeyTranslationFromDictionary(staffKeys, item.StaffId);
                if (staffKey == null)
                {
                    return null;
                }

                _unitOfWork.SuppressTimestampUpdate = true;
                var newRow = _unitOfWork.NoteComments.Create(organisationId, newNoteComment =>
                {
                    newNoteComment.OrganisationId = organisationId;
                    newNoteComment.NoteId = noteKey.KeylongValue;
                    // The translated staff id is stored as the comment's ContactId, matching how
                    // notes record their owner.
                    newNoteComment.ContactId = staffKey.KeylongValue;
                    newNoteComment.Text = item.Comment;
                    newNoteComment.IsActive = item.IsActive;
                    newNoteComment.CreatedDate = item.CreatedUTC;
                    newNoteComment.CreatedBy = item.CreatedBy;
                    newNoteComment.UpdatedDate = item.UpdatedUTC;
                    newNoteComment.UpdatedBy = item.UpdatedBy;
                });
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;
                key.KeylongValue = newRow.Id;
                return key;
            }, () => { }, false, true);
        }

        /// <summary>
        /// Immutable bundle of the legacy transmittal rows, drawing registers, key maps, staff and
        /// default reason, so they can be passed around as one object. Each collection is stored by
        /// reference exactly as given, so a lazy query passed in is re-run every time a property is
        /// enumerated.
        /// </summary>
        private class TransmittalMigrationState
        {
            public IEnumerable<Bralario.Models.Legacy.Transmittal> Transmittals { get; }
            public IEnumerable<Bralario.Models.Legacy.TransmittalDrawing> TransmittalDrawings { get; }
            public IEnumerable<Bralario.Models.Legacy.DrawingRegister> DrawingRegisters { get; }
            public IEnumerable<Bralario.Models.Legacy.DrawingRegisterVersion> DrawingRegisterVersions { get; }
            public IEnumerable<Bralario.Models.Legacy.TransmittalContact> TransmittalContacts { get; }
            public IEnumerable<Bralario.Models.Legacy.TransmittalEmployee> TransmittalEmployees { get; }
            public IEnumerable<Bralario.Models.Legacy.TransmittalMethod> TransmittalMethods { get; }
            public IEnumerable<KeyTranslation> ProjectContactKeyMap { get; }
            public IEnumerable<Item> TransmittalReasons { get; }
            public IEnumerable<KeyTranslation> ContactsKeyMap { get; }
            public IEnumerable<Bralario.Models.Legacy.Employee> Staff { get; }
            public IEnumerable<KeyTranslation> StaffKeyMap { get; }
            public Bralario.Models.TransmittalReason DefaultReason { get; }

            /// <summary>
            /// The parameter order differs from the property order: transmittalReasons comes before
            /// projectContactIdMap. Callers passing arguments by position must follow the
            /// constructor, not the property list.
            /// </summary>
            public TransmittalMigrationState(
                IEnumerable<Bralario.Models.Legacy.Transmittal> transmittals,
                IEnumerable<Bralario.Models.Legacy.TransmittalDrawing> transmittalDrawings,
                IEnumerable<Bralario.Models.Legacy.DrawingRegister> drawingRegisters,
                IEnumerable<Bralario.Models.Legacy.DrawingRegisterVersion> drawingRegisterVersions,
                IEnumerable<Bralario.Models.Legacy.TransmittalContact> transmittalContacts,
                IEnumerable<Bralario.Models.Legacy.TransmittalEmployee> transmittalEmployees,
                IEnumerable<Bralario.Models.Legacy.TransmittalMethod> transmittalMethods,
                IEnumerable<Item> transmittalReasons,
                IEnumerable<KeyTranslation> projectContactIdMap,
                IEnumerable<KeyTranslation> contactsIdMap,
                IEnumerable<Bralario.Models.Legacy.Employee> staff,
                IEnumerable<KeyTranslation> staffKeyMap,
                Bralario.Models.TransmittalReason transmittalReason)
            {
                Transmittals = transmittals;
                TransmittalDrawings = transmittalDrawings;
                DrawingRegisters = drawingRegisters;
                DrawingRegisterVersions = drawingRegisterVersions;
                TransmittalContacts = transmittalContacts;
                TransmittalEmployees = transmittalEmployees;
                TransmittalMethods = transmittalMethods;
                ProjectContactKeyMap = projectContactIdMap;
                // Legacy reason items, kept apart from DefaultReason, which is a single
                // current-model TransmittalReason supplied by the caller.
                TransmittalReasons = transmittalReasons;
                ContactsKeyMap = contactsIdMap;
                Staff = staff;
                StaffKeyMap = staffKeyMap;
                DefaultReason = transmittalReason;
            }
        }
    }
}
