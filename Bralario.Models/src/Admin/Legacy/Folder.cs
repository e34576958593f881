using System;
using System.Collections.Generic;

namespace Bralario.Models.Admin.Legacy
{
    /// <summary>
    /// A document folder of a legacy project or contact.
    /// </summary>
    public class Folder : BaseLegacyModel
    {
        public long ParentId { get; set; }
        public string Name { get; set; }
        public bool IsEmailDefaultIn { get; set; }
        public bool IsEmailDefaultOut { get; set; }
        public long AccessLevelId { get; set; }
        public bool IsSubProjectFolder { get; set; }
    }
}
