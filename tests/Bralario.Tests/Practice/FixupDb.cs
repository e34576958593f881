using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using Bralario.Tests.Support;

namespace Bralario.Tests.Practice
{
    /// <summary>
    /// The in-memory practice context with what EF's SaveChanges does to the rows: rows added
    /// through a parent's collection join their table with the parent as reference, new rows
    /// (Id 0) take their table's next Id, and a reference "X" beside its key "XId" is matched
    /// to it (filled from the table of X, or the key from the reference).
    /// </summary>
    public class FixupDb : InMemoryPracticeDb
    {
        public override IMessage Invoke(IMessage msg)
        {
            if (((IMethodCallMessage)msg).MethodName == "SaveChanges")
            {
                Fixup();
            }
            return base.Invoke(msg);
        }

        private List<IEnumerable> Tables()
        {
            return values.Where(v => v.Key.StartsWith("table:")).Select(v => (IEnumerable)v.Value).ToList();
        }

        private static IEnumerable<PropertyInfo> Models(object row, bool collections)
        {
            return row.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0
                && (collections ? p.PropertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType.GetGenericArguments()[0].Namespace == "Bralario.Models" : p.PropertyType.Namespace == "Bralario.Models" && p.PropertyType.IsClass));
        }

        private void Fixup()
        {
            foreach (var row in Tables().SelectMany(t => t.Cast<object>().ToList()).ToList())
            {
                foreach (var children in Models(row, true))
                {
                    var table = TableOf(children.PropertyType.GetGenericArguments()[0]);
                    foreach (var child in ((IEnumerable)children.GetValue(row) ?? new object[0]).Cast<object>().Where(c => !table.Cast<object>().Contains(c)).ToList())
                    {
                        Models(child, false).FirstOrDefault(p => p.PropertyType == row.GetType())?.SetValue(child, row);
                        table.GetType().GetMethod("Add").Invoke(table, new[] { child });
                    }
                }
            }
            foreach (var rows in Tables().Select(t => t.Cast<object>().ToList()).Where(r => r.Count > 0 && r[0].GetType().GetProperty("Id")?.PropertyType == typeof(long)))
            {
                var id = rows[0].GetType().GetProperty("Id");
                var next = rows.Max(r => (long)id.GetValue(r));
                rows.Where(r => (long)id.GetValue(r) == 0).ToList().ForEach(r => id.SetValue(r, ++next));
            }
            foreach (var row in Tables().SelectMany(t => t.Cast<object>()))
            {
                foreach (var reference in Models(row, false))
                {
                    var key = row.GetType().GetProperty(reference.Name + "Id");
                    var value = reference.GetValue(row);
                    if (value != null && Equals(key?.GetValue(row), 0L))
                    {
                        key.SetValue(row, value.GetType().GetProperty("Id")?.GetValue(value));
                    }
                    else if (value == null && key?.GetValue(row) is long)
                    {
                        reference.SetValue(row, TableOf(reference.PropertyType).Cast<object>().FirstOrDefault(r => Equals(r.GetType().GetProperty("Id")?.GetValue(r), key.GetValue(row))));
                    }
                }
            }
        }
    }
}
