/*
 * Builds a flat record of a note's latest activity from a Note: its date, type name, text,
 * creator, assigned contact and linked contacts. The static CopyToJson fills it in one object
 * initializer, copying each contact's name, id and email into the nested contact type.
 */
using Bralario.Infrastructure;
using Bralario.Models.Api.v2.ToDos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2.Notes
{
    public class MostRecentActivityJson
    {
        public DateTime? Date { get; set; }
        public string Type { get; set; }
        public string Summary { get; set; }

        public string Creator { get; set; }
        /// <summary>
        /// Keeps the order of the note's links, and is an empty list, not null, when no link has a
        /// contact.
        /// </summary>
        public List<MostRecentActivityContact> LinkedContacts { get; set; }

        /// <summary>
        /// Null when the note has no Contact.
        /// </summary>
        public MostRecentActivityContact AssignedTo { get; set; }

        /// <summary>
        /// Expects note.NoteLinks to be non-null; links without a Contact are skipped.
        /// </summary>
        public static MostRecentActivityJson CopyToJson(Note note)
        {
            // A NoteTypeId of 0 gives an empty Type. Any other value gives the name of the
            // matching WellKnownConstants.NoteType member, or the number as text if no member
            // matches.
            return new MostRecentActivityJson
            {
                Date = note.ActivityDate,
                Type = note.NoteTypeId == 0 ? "" : ((WellKnownConstants.NoteType)note.NoteTypeId).ToString(),
                Summary = note.Text,
                Creator = note.CreatedBy,
                AssignedTo = note.Contact == null ? null : new MostRecentActivityContact()
                {
                    Name = note.Contact.Name,
                    ContactId = note.Contact.Id,
                    Email = note.Contact.Email,
                },
                LinkedContacts = note.NoteLinks.Where(x => x.Contact != null).Select(x => new MostRecentActivityContact { Name = x.Contact.Name, ContactId = x.Contact.Id, Email = x.Contact.Email }).ToList()
            };
        }

        #region Inner classed

        public class MostRecentActivityContact
        {
            public string Name { get; set; }
            public long ContactId { get; set; }
            public string Email { get; set; }
        }

        #endregion
    }
}
