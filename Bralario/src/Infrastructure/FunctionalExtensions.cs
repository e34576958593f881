using System;
using System.Collections.Generic;

namespace Bralario
{
    /// <summary>
    /// Tee runs an action on a value in the middle of an expression and passes the value on.
    /// </summary>
    public static class FunctionalExtensions
    {
        /// <summary>
        /// The value passed through apply when the condition holds, else the value as it is, e.g.
        /// query.When(() => id > 0, q => q.Where(x => x.Id == id)).
        /// </summary>
        public static T When<T>(this T value, Func<bool> condition, Func<T, T> apply)
        {
            return condition() ? apply(value) : value;
        }

        public static T Tee<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }

        /// <summary>
        /// Runs the action on every item and returns the same items.
        /// </summary>
        public static IEnumerable<T> TeeEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
            return items;
        }

        public static List<T> TeeEach<T>(this List<T> items, Action<T> action)
        {
            items.ForEach(action);
            return items;
        }

        /// <summary>
        /// Runs the action on the first item, when there is one, and returns the same items.
        /// </summary>
        public static IEnumerable<T> TeeFirst<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
                break;
            }
            return items;
        }
    }
}
