/*
 * Item pairs a numeric id with a name that doubles as a resource key, a fallback display string
 * and a selection flag, and the extensions look an item up in a list by id or by name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bralario.Infrastructure
{
    public class Item
    {
        public long Id { get; set; }
        
        public string Name { get; set; }
        
        public string Display { get; private set; }

        public string Text
        {
            get
            {
                // A missing resource key or a blank entry falls back to Display, which Create sets
                // to Name whenever no display text is given.
                var t = L10n.Strings.ResourceManager.GetString(Name);

                if (string.IsNullOrWhiteSpace(t))
                {
                    return Display;
                }
                else
                {
                    return t;
                }
            }
        }

        public bool Selected { get; set; }

        public static Item Create(long id, string name, string display=null, bool selected = false)
        {
            if (string.IsNullOrWhiteSpace(display))
            {
                display = name;
            }

            return new Item { Id = id, Name = name, Display = display, Selected=selected };
        }
    }

    public static class ItemExtensions
    {
        public static Item Get(this IList<Item> list, long id)
        {
            // Both lookups return the first match, or null when there is none; any later duplicate
            // is never reached.
            return list.FirstOrDefault(x => x.Id == id);
        }

        public static Item GetByName(this IList<Item> list, string name)
        {
            return list.FirstOrDefault(x => x.Name == name);
        }

    }
}
