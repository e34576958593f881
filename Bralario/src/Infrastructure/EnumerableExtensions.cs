using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Helpers over sequences: joining, chunked and conditional iteration, tree search and
    /// conversion to a DataTable.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items joined by commas, e.g. 1, 2, 3 gives "1,2,3".
        /// </summary>
        public static string ToCVSList<T>(this IEnumerable<T> items)
        {
            return items == null ? string.Empty : string.Join(",", items);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Hands the items on in lists of at most chunkSize, in order.
        /// </summary>
        public static void ForEachChunk<T>(this IEnumerable<T> items, int chunkSize, Action<List<T>> action)
        {
            var chunk = new List<T>(chunkSize);
            foreach (var item in items)
            {
                chunk.Add(item);
                if (chunk.Count == chunkSize)
                {
                    action(chunk);
                    chunk = new List<T>(chunkSize);
                }
            }
            if (chunk.Count > 0)
            {
                action(chunk);
            }
        }

        /// <summary>
        /// Runs everySet before the first item and again before each further set of setSize items,
        /// and action on every item.
        /// </summary>
        public static void ForEachWithActionBeforeAfterAndEverySet<T>(this IEnumerable<T> items, int setSize, Action everySet, Action<T> action)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (index % setSize == 0)
                {
                    everySet();
                }
                action(item);
                index++;
            }
        }

        /// <summary>
        /// Runs the action on the first item, when there is one.
        /// </summary>
        public static void IfFirstExistsThen<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
                return;
            }
        }

        public static void IfFirstExistsThenElse<T>(this IEnumerable<T> items, Action<T> action, Action otherwise)
        {
            foreach (var item in items)
            {
                action(item);
                return;
            }
            otherwise();
        }

        /// <summary>
        /// Searches the items and, depth first, their children for the first match.
        /// </summary>
        public static T FirstOrDefaultFromMany<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> children, Func<T, bool> predicate)
        {
            if (items == null)
            {
                return default(T);
            }
            foreach (var item in items)
            {
                if (predicate(item))
                {
                    return item;
                }
                var found = FirstOrDefaultFromMany(children(item), children, predicate);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The items followed, depth first, by their children and their children's children.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> children)
        {
            if (items == null)
            {
                yield break;
            }
            foreach (var item in items)
            {
                yield return item;
                foreach (var child in Flatten(children(item), children))
                {
                    yield return child;
                }
            }
        }

        public static IEnumerable<T> OrderByRandom<T>(this IEnumerable<T> items)
        {
            return items.OrderBy(i => Guid.NewGuid());
        }

        /// <summary>
        /// One column per public property (nullable types as their underlying type) and one row
        /// per item.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> items)
        {
            var properties = TypeDescriptor.GetProperties(typeof(T));
            var table = new DataTable();
            foreach (PropertyDescriptor property in properties)
            {
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            foreach (var item in items)
            {
                var row = table.NewRow();
                foreach (PropertyDescriptor property in properties)
                {
                    row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// One column per property path, in the given order, and one row per item. A dotted path
        /// follows the properties ("PersonnelContact.Name") and names its column with the dots as
        /// spaces ("PersonnelContact Name"); a null on the way, or a name the type does not have,
        /// gives an empty cell.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> items, List<string> propertyPaths)
        {
            var table = new DataTable();
            var chains = new List<List<PropertyInfo>>();
            foreach (var path in propertyPaths)
            {
                var chain = new List<PropertyInfo>();
                Type type = typeof(T);
                foreach (var name in path.Split('.'))
                {
                    var property = type == null ? null : type.GetProperty(name);
                    chain.Add(property);
                    type = property == null ? null : property.PropertyType;
                }
                chains.Add(chain);
                table.Columns.Add(path.Replace('.', ' '), type == null ? typeof(string) : Nullable.GetUnderlyingType(type) ?? type);
            }
            foreach (var item in items)
            {
                var row = table.NewRow();
                for (var i = 0; i < chains.Count; i++)
                {
                    object value = item;
                    foreach (var property in chains[i])
                    {
                        value = value == null || property == null ? null : property.GetValue(value, null);
                    }
                    row[i] = value ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }

    public static class ExceptionExtensions
    {
        /// <summary>
        /// The messages of the exception and all its inner exceptions, one per line.
        /// </summary>
        public static string GetAllExceptionMessages(this Exception exception)
        {
            var messages = new List<string>();
            for (var e = exception; e != null; e = e.InnerException)
            {
                messages.Add(e.Message);
            }
            return string.Join(Environment.NewLine, messages);
        }

        /// <summary>
        /// Type, message and stack trace of the exception and of each inner exception, for logs.
        /// </summary>
        public static string CreateExceptionString(this Exception exception)
        {
            var parts = new List<string>();
            for (var e = exception; e != null; e = e.InnerException)
            {
                parts.Add($"{e.GetType().FullName}: {e.Message}{Environment.NewLine}{e.StackTrace}");
            }
            return string.Join(Environment.NewLine + "--- inner exception ---" + Environment.NewLine, parts);
        }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The enum member's number as an id.
        /// </summary>
        public static long AsId(this Enum value)
        {
            return Convert.ToInt64(value);
        }
    }
}
