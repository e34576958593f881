/*
 * Builds LINQ expression trees at runtime so a queryable can be sorted or summed by a property
 * named in a string. Both methods reflect over the element type's properties. They hand the built
 * call to the query's provider, so a provider such as a database one can translate it rather than
 * running it in memory.
 */
using System.Linq;

namespace Bralario.Infrastructure {
    using System;
    using System.Linq.Expressions;
    using System.Reflection;

    //https://stackoverflow.com/questions/41244/dynamic-linq-orderby-on-ienumerablet

    /// <summary>
    /// Extension methods for Queryable collections
    /// </summary>
    public static class LinqExtensions {

        /// <summary>
        /// Dynamically sort a Queryable collection by property name
        /// </summary>
        /// <typeparam name="T">Collection Type</typeparam>
        /// <param name="q">Queryable collection</param>
        /// <param name="SortField">Sort property name</param>
        /// <param name="Ascending">Ascending or Descending</param>
        /// <returns>A sorted Queryable collection</returns>
        public static IQueryable<T> OrderByField<T>(this IQueryable<T> q, string SortField, bool Ascending) {

            // Stands for each element in the built lambda p => p.Property.
            var param = Expression.Parameter(typeof(T), "p");
            MemberExpression prop = null;
            LambdaExpression lambda = null;

            // A dotted path such as "Customer.Name" walks each segment through the previous
            // property's type, building p.Customer.Name. An unknown segment yields a null
            // PropertyInfo and the member access throws.
            if (SortField.Contains('.')) {

                string[] childProperties = SortField.Split('.');
                PropertyInfo propertyInfo = typeof(T).GetProperty(childProperties[0]);
                MemberExpression property = Expression.MakeMemberAccess(param, propertyInfo);

                for (int i = 1; i < childProperties.Length; i++) {

                    propertyInfo = propertyInfo.PropertyType.GetProperty(childProperties[i]);
                    property = Expression.MakeMemberAccess(property, propertyInfo);

                }

                lambda = Expression.Lambda(property, new ParameterExpression[] { param });
            } else {
                prop = Expression.Property(param, SortField);
                lambda = Expression.Lambda(prop, new ParameterExpression[] { param });

            }

            string method = Ascending ? "OrderBy" : "OrderByDescending";
            // Generic arguments are the element type and the key type, for example Order and
            // string for OrderBy<Order, string>.
            Type[] types = new Type[] { q.ElementType, lambda.Body.Type };
            // Using q.Expression as the source appends the sort to whatever query is already
            // composed.
            MethodCallExpression exp = Expression.Call(typeof(Queryable), method, types, new Expression[] { q.Expression, lambda });

            // Only composes the query. Nothing runs until it is enumerated.
            return q.Provider.CreateQuery<T>(exp);

        }

        /// <summary>
        /// Unlike OrderByField, this runs the query at once through Execute and returns the sum
        /// boxed as object.
        /// </summary>
        public static object Sum(this IQueryable source, string member) {
            if (source == null)
                throw new ArgumentNullException("source");

            if (member == null)
                throw new ArgumentNullException("member");

            // Extract property
            var property = source.ElementType.GetProperty(member);

            // s
            var parameter = Expression.Parameter(source.ElementType, "s");

            // s => s.Value
            var selector = Expression.Lambda(Expression.MakeMemberAccess(parameter, property), parameter);

            // Picks the first generic Queryable.Sum whose return type equals the property type. An
            // int property selects the overload taking Expression<Func<TSource, int>>. If no
            // overload matches, such as for a string property, First throws.
            var sumMethod = typeof(Queryable).GetMethods()
              .First(m => m.Name == "Sum"
                && m.ReturnType == property.PropertyType
                && m.IsGenericMethod);

            // source.Sum(s => s.Value);
            return source.Provider.Execute(
              Expression.Call(null, sumMethod.MakeGenericMethod(source.ElementType),
              new Expression[] { source.Expression, Expression.Quote(selector) }));
        }
    }
}
