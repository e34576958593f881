/*
 * A folder name with a list of security level names.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class DirectoryDetails
    {
        public string FolderName { get; set; }
        public List<string> SecurityLevelName { get; set; }
    }
}
