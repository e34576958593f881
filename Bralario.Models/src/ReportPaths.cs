/*
 * Holds a path, a list of related paths and a flag for decimal values.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ReportPaths
    {
        public ReportPaths()
        {
            Paths=new List<string>();
        }
        public string Path { get; set; }
        public List<string> Paths { get; set; }

        public bool HasDecimal { get; set; }
    }
}
