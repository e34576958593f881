using System;
using System.Linq.Expressions;

namespace Bralario.Infrastructure
{
    public static class TypeHelper
    {
        /// <summary>
        /// The name of the member a lambda reads, e.g. i => i.Total gives "Total".
        /// </summary>
        public static string GetNameFromLambda<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }
    }
}
