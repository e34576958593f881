/*
 * Option-list entries. ListItem has a long Value marked as key plus grouping fields, and
 * ListItemString uses string Value and Code.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Infrastructure.Models
{
    public class ListItem
    {
        /// <summary>
        /// Starts with Value 0 and an empty Text, so Text is non-null until it is set otherwise.
        /// </summary>
        public ListItem()
        {
            Value = 0;
            Text = "";
        }

        [Key]
        public long Value { get; set; }

        public string Text { get; set; }

        public bool Selected { get; set; }

        public bool IsGroup { get; set; }

        public string Group { get; set; }
    }

    public class ListItemString
    {
        public string Value { get; set; }
        public string Code { get; set; }

        public string Text { get; set; }

        public bool Selected { get; set; }
    }
}
