/*
 * A list of parent ids with a single archive location string.
 */
using System.Collections.Generic;

namespace Bralario.Infrastructure.Models.Common
{
    public class BulkArchiveParameters
    {
        public List<long> parentIds { get; set; }
        public string archiveLocation { get; set; }
    }
}
