/*
 * Bundles a folder, the available security levels, an optional chosen level id and a SharePoint
 * sync flag.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class FolderEditJson
    {
        public List<SecurityLevel> SecurityLevels { get; set; }
        public long? SecurityLevelId { get; set; }
        public Folder Folder { get; set; }
        public bool EnableSharepointSync { get; set; }
    }
}
