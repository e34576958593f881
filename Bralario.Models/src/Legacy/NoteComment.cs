using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A comment on a legacy note.
    /// </summary>
    public class NoteComment : BaseLegacyModel
    {
        public long NoteId { get; set; }
        public long StaffId { get; set; }
        public string Comment { get; set; }
        public bool IsActive { get; set; }
    }
}
