/*
 * Outcome of looking up one bookmark: whether it was found, a text value, and a table marked by
 * IsTable.
 */
namespace Bralario.Models
{
    public class WordTemplateBookmarkResult
    {
        public bool WasFound { get; set; }
        public string Value { get; set; }
        public bool IsTable { get; set; }
        public WordTable Table { get; set; }
    }
}
