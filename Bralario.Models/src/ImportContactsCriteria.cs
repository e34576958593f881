using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Paging and filter for the rows of an import job; RecordTypeFilter picks which kind of row to
    /// list.
    /// </summary>
    public class ImportContactsCriteria : FilterCriteria
    {
        public string RecordTypeFilter { get; set; }

        /// <summary>
        /// The kinds of row RecordTypeFilter may name (one or more of them in the text); no name
        /// is part of another.
        /// </summary>
        public static class RecordTypes
        {
            public const string AllContacts = "AllContacts";
            public const string WithError = "WithError";
            public const string WhichWillBeSkipped = "WhichWillBeSkipped";
            public const string WhichHaveNoErrors = "WhichHaveNoErrors";
            public const string WhichWillBeImported = "WhichWillBeImported";
        }
    }
}
