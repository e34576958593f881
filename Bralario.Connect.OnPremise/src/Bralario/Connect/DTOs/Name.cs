using System;
using System.Linq;

namespace Bralario.Connect.DTOs
{
    /// <summary>
    /// A person's name in parts. The accounts package keeps a contact's name as one text, so Parse
    /// splits it (first word, last word, anything between as middle name) and ToString joins it.
    /// </summary>
    public class Name
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// Example: "Ann Mary Smith" gives Ann / Mary / Smith, "Ann" gives only a first name.
        /// </summary>
        public static Name Parse(string fullName)
        {
            var parts = (fullName ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var name = new Name();
            if (parts.Length > 0)
            {
                name.FirstName = parts[0];
            }
            if (parts.Length > 1)
            {
                name.LastName = parts[parts.Length - 1];
            }
            if (parts.Length > 2)
            {
                name.MiddleName = string.Join(" ", parts.Skip(1).Take(parts.Length - 2));
            }
            return name;
        }

        public override string ToString()
        {
            return string.Join(" ", new[] { FirstName, MiddleName, LastName }.Where(part => !string.IsNullOrWhiteSpace(part)).Select(part => part.Trim()));
        }
    }
}
