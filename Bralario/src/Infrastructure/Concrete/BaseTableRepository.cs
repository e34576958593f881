/*
 * Gives table-storage repositories typed access to the one table set of their context that matches
 * T, located by reflection over the context's properties.
 */
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Infrastructure.Abstract;


namespace Bralario.Infrastructure.Concrete
{
    public abstract class BaseTableRepository<TContext, T> where TContext : ITableContext where T : ITableEntity, new()
    {
        protected TContext Context;


        public BaseTableRepository(TContext context)
        {
            Context = context;
            // Matches by simple type name only, so a type of the same name in another namespace
            // also matches; with no match, prop is null and GetValue throws
            // NullReferenceException.
            var prop = typeof(TContext).GetProperties().FirstOrDefault(x => x.PropertyType.Name == "ITableSet`1" && x.PropertyType.GenericTypeArguments[0].Name == typeof(T).Name);
            var value = prop.GetValue(context);
        }


        protected ITableSet<T> Set
        {
            get
            {
                var prop = typeof(TContext).GetProperties().FirstOrDefault(x => x.PropertyType.Name == "ITableSet`1" && x.PropertyType.GenericTypeArguments[0].Name == typeof(T).Name);
                return (ITableSet<T>)prop.GetValue(Context);
            }
        }
    }
}
