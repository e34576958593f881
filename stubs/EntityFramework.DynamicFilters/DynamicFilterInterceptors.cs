// Stand-in for EntityFramework.DynamicFilters (not served here): the two EF6 interceptors. The
// tree interceptor adds each filter to the scans of its entity type; the command interceptor sets
// each filter's parameter from the running context (NULL: filter on; true: filter off).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using System.Linq.Expressions;

namespace EntityFramework.DynamicFilters
{
    internal class DynamicFilterTreeInterceptor : IDbCommandTreeInterceptor
    {
        public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
        {
            var queryCommand = interceptionContext.Result as DbQueryCommandTree;
            if (queryCommand == null || queryCommand.DataSpace != DataSpace.CSpace)
            {
                return;
            }
            var visitor = new DynamicFilterQueryVisitor();
            var newQuery = queryCommand.Query.Accept(visitor);
            if (visitor.Applied)
            {
                interceptionContext.Result = new DbQueryCommandTree(queryCommand.MetadataWorkspace, queryCommand.DataSpace, newQuery,
                    true, queryCommand.UseDatabaseNullSemantics);
            }
        }
    }

    internal class DynamicFilterQueryVisitor : DefaultExpressionVisitor
    {
        private int _bindings;

        public bool Applied { get; private set; }

        public override DbExpression Visit(DbScanExpression expression)
        {
            var result = base.Visit(expression);
            var filters = DynamicFilterExtensions.Filters.Where(f => AppliesTo(f, expression.Target.ElementType)).ToList();
            if (filters.Count == 0)
            {
                return result;
            }
            var binding = result.BindAs("DynamicFilter_" + expression.Target.Name + "_" + (++_bindings));
            DbExpression condition = null;
            foreach (var filter in filters)
            {
                var parameter = DbExpressionBuilder.Parameter(
                    TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Boolean)), filter.ParameterName);
                var predicate = new LambdaToDbExpression(binding.Variable, filter.Predicate).Translate();
                var one = parameter.IsNull().Not().Or(predicate);
                condition = condition == null ? one : condition.And(one);
            }
            Applied = true;
            return binding.Filter(condition);
        }

        /// <summary>
        /// A filter applies to its own entity type and to the types derived from it.
        /// </summary>
        private static bool AppliesTo(DynamicFilterDefinition filter, EntityTypeBase elementType)
        {
            // Only the entity type and its base types are compared, by name. So in this stub a
            // filter declared on an interface matches no scan, while DynamicFilters applies it to
            // every entity type that implements the interface.
            for (var type = elementType; type != null; type = type.BaseType as EntityTypeBase)
            {
                if (type.Name == filter.EntityType.Name)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Turns a filter's predicate into a command tree expression over the scanned row: member
    /// chains (x.Stage.IsTemplate), constants and captured values, comparisons, &&, || and !.
    /// </summary>
    internal class LambdaToDbExpression
    {
        private readonly DbExpression _row;
        private readonly LambdaExpression _lambda;

        public LambdaToDbExpression(DbExpression row, LambdaExpression lambda)
        {
            _row = row;
            _lambda = lambda;
        }

        public DbExpression Translate()
        {
            return Translate(_lambda.Body);
        }

        private DbExpression Translate(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.Quote:
                    return Translate(((UnaryExpression)expression).Operand);
                case ExpressionType.Not:
                    return Translate(((UnaryExpression)expression).Operand).Not();
                case ExpressionType.AndAlso:
                case ExpressionType.And:
                    return Translate(((BinaryExpression)expression).Left).And(Translate(((BinaryExpression)expression).Right));
                case ExpressionType.OrElse:
                case ExpressionType.Or:
                    return Translate(((BinaryExpression)expression).Left).Or(Translate(((BinaryExpression)expression).Right));
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                    return Compare((BinaryExpression)expression);
                case ExpressionType.Parameter:
                    // Only the first lambda parameter, the row, is known here. In this stub a
                    // filter with further parameters reaches the throw below, while DynamicFilters
                    // accepts them and fills in their values when the query runs.
                    if (expression == _lambda.Parameters[0])
                    {
                        return _row;
                    }
                    break;
                case ExpressionType.MemberAccess:
                    var member = (MemberExpression)expression;
                    if (DependsOnRow(member))
                    {
                        return Translate(member.Expression).Property(member.Member.Name);
                    }
                    return Constant(Evaluate(member), member.Type);
                case ExpressionType.Constant:
                    var constant = (ConstantExpression)expression;
                    return Constant(constant.Value, constant.Type);
            }
            throw new NotSupportedException(string.Format("Dynamic filter expression not supported: {0}", expression));
        }

        private DbExpression Compare(BinaryExpression expression)
        {
            // A comparison with null becomes IS NULL / IS NOT NULL, as SQL needs.
            if (IsNullConstant(expression.Right) || IsNullConstant(expression.Left))
            {
                var operand = Translate(IsNullConstant(expression.Right) ? expression.Left : expression.Right);
                if (expression.NodeType == ExpressionType.Equal)
                {
                    return operand.IsNull();
                }
                if (expression.NodeType == ExpressionType.NotEqual)
                {
                    return operand.IsNull().Not();
                }
            }
            var left = Translate(expression.Left);
            var right = Translate(expression.Right);
            switch (expression.NodeType)
            {
                case ExpressionType.Equal:
                    return left.Equal(right);
                case ExpressionType.NotEqual:
                    return left.NotEqual(right);
                case ExpressionType.LessThan:
                    return left.LessThan(right);
                case ExpressionType.LessThanOrEqual:
                    return left.LessThanOrEqual(right);
                case ExpressionType.GreaterThan:
                    return left.GreaterThan(right);
                default:
                    return left.GreaterThanOrEqual(right);
            }
        }

        private bool DependsOnRow(Expression expression)
        {
            while (expression is MemberExpression || expression is UnaryExpression)
            {
                expression = expression is MemberExpression ? ((MemberExpression)expression).Expression : ((UnaryExpression)expression).Operand;
            }
            return expression == _lambda.Parameters[0];
        }

        private static bool IsNullConstant(Expression expression)
        {
            while (expression.NodeType == ExpressionType.Convert)
            {
                expression = ((UnaryExpression)expression).Operand;
            }
            return expression.NodeType == ExpressionType.Constant && ((ConstantExpression)expression).Value == null;
        }

        private static object Evaluate(Expression expression)
        {
            return Expression.Lambda(expression).Compile().DynamicInvoke();
        }

        private static DbExpression Constant(object value, Type type)
        {
            if (value == null)
            {
                var underlying = Nullable.GetUnderlyingType(type) ?? type;
                var kind = PrimitiveType.GetEdmPrimitiveTypes().First(p => p.ClrEquivalentType == underlying);
                return DbExpressionBuilder.Null(TypeUsage.CreateDefaultTypeUsage(kind));
            }
            if (value.GetType().IsEnum)
            {
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            return DbExpressionBuilder.Constant(value);
        }
    }

    internal class DynamicFilterCommandInterceptor : IDbCommandInterceptor
    {
        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            SetParameters(command, interceptionContext);
        }

        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
            SetParameters(command, interceptionContext);
        }

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
            SetParameters(command, interceptionContext);
        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
        }

        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
        }

        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
        }

        private static void SetParameters(DbCommand command, DbCommandInterceptionContext interceptionContext)
        {
            foreach (DbParameter parameter in command.Parameters)
            {
                var name = parameter.ParameterName.TrimStart('@', ':', '?');
                if (!name.StartsWith(DynamicFilterDefinition.ParameterPrefix, StringComparison.Ordinal))
                {
                    continue;
                }
                var filter = DynamicFilterExtensions.FindByParameterName(name);
                var disabled = filter != null && interceptionContext.DbContexts.Any(c => DynamicFilterExtensions.IsDisabled(c, filter.FilterName));
                parameter.DbType = DbType.Boolean;
                parameter.Value = disabled ? (object)true : DBNull.Value;
            }
        }
    }
}
