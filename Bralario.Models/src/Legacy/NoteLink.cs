using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The link of a legacy note to a project, contact or staff member, with the reader's read and
    /// follow flags.
    /// </summary>
    public class NoteLink : BaseLegacyModel
    {
        public long NoteId { get; set; }
        public int ParentTypeId { get; set; }
        public long UserEmployeeCounter { get; set; }
        public long ParentId { get; set; }
        public bool Read { get; set; }
        public bool Follow { get; set; }
        public bool IsContact { get; set; }
        public long ContactId { get; set; }
        public long NewParentId { get; set; }
    }
}
