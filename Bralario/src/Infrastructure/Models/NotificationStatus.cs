/*
 * Maps four notification levels between lower-case names and the codes 1 to 4. Text and Value
 * translate through the two Find overloads, which search the cached Items list.
 */
using Bralario.L10n;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Infrastructure.Models
{
    public static class NotificationStatus
    {
        public const string Success = "success";
        public const string Info = "info";
        public const string Warning = "warning";
        public const string Danger = "danger";

        /// <summary>
        /// Built on the first read of Items and reused afterwards.
        /// </summary>
        private static IList<ListItem> _items;

        public static IList<ListItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<ListItem>
                    {
                        new ListItem { Value = 1, Text = Info },
                        new ListItem { Value = 2, Text = Success },
                        new ListItem { Value = 3, Text = Warning },
                        new ListItem { Value = 4, Text = Danger }
                    };
                }

                return _items;
            }
        }

        /// <summary>
        /// An unknown code gives an empty string: Text(3) is "warning", while Text(5) is empty.
        /// </summary>
        public static string Text(long value)
        {
            var item = Find(value);

            if (item == null)
            {
                return string.Empty;
            }
            else
            {
                return item.Text;
            }
        }

        /// <summary>
        /// Unknown text gives 0. Matching is exact and case-sensitive, so Value("info") is 1 but
        /// Value("Info") is 0.
        /// </summary>
        public static long Value(string text)
        {
            var item = Find(text);

            if (item == null)
            {
                return 0;
            }
            else
            {
                return item.Value;
            }
        }

        /// <summary>
        /// SingleOrDefault would throw if two items shared a value or text; the fixed list keeps
        /// both unique.
        /// </summary>
        public static ListItem Find(long value)
        {
            return Items.SingleOrDefault(x => x.Value == value);
        }

        public static ListItem Find(string text)
        {
            return Items.SingleOrDefault(x => x.Text == text);
        }
    }
}
