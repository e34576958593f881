// Stand-in for an Entity Framework 6 provider for PostgreSQL (none is served here): the SQL
// generator. It turns the command trees Entity Framework hands a provider (queries, inserts,
// updates, deletes) into PostgreSQL text. A relation is built up as one SELECT (FROM, WHERE,
// GROUP BY, ORDER BY, LIMIT/OFFSET, DISTINCT) while each step of the tree can be added to it, and
// becomes a subquery where it can't; the element of a relation is held as a shape, one SQL
// expression for each primitive member, so that variables and properties resolve to expressions.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace EntityFramework.PostgreSql
{
    /// <summary>
    /// The element of a relation or the value of an expression: a SQL expression for a primitive
    /// value, or a member for each property of a row or entity.
    /// </summary>
    internal abstract class Shape
    {
    }

    internal sealed class ScalarShape : Shape
    {
        public ScalarShape(string sql, bool isColumn)
        {
            Sql = sql;
            IsColumn = isColumn;
        }

        public string Sql { get; private set; }

        /// <summary>
        /// True when the expression is a column of a FROM item, so that it turns NULL with its row
        /// on the outer side of a join.
        /// </summary>
        public bool IsColumn { get; private set; }
    }

    internal sealed class RecordShape : Shape
    {
        public readonly Dictionary<string, Shape> Members = new Dictionary<string, Shape>();
    }

    /// <summary>
    /// One SELECT being built.
    /// </summary>
    internal sealed class SelectStatement
    {
        public string From;
        public bool FromIsJoin;
        public readonly List<string> Where = new List<string>();
        public List<string> GroupBy;
        public List<string> OrderBy;
        public string Limit;
        public string Offset;
        public bool WithTies;
        public bool Distinct;
        public Shape Element;
        public TypeUsage ElementType;

        /// <summary>
        /// Grouped, distinct or paged: a WHERE, ORDER BY or join can no longer be added to it.
        /// </summary>
        public bool IsSealed
        {
            get { return GroupBy != null || Distinct || Limit != null || Offset != null; }
        }
    }

    internal sealed class SqlGenerator
    {
        private readonly List<KeyValuePair<string, Shape>> _scope = new List<KeyValuePair<string, Shape>>();
        private readonly bool _dml;
        private int _aliasCount;

        private SqlGenerator(bool dml)
        {
            _dml = dml;
            Parameters = new List<NpgsqlParameter>();
        }

        /// <summary>
        /// The parameters made for the constants of an insert, update or delete.
        /// </summary>
        public List<NpgsqlParameter> Parameters { get; private set; }

        #region Commands

        public static string GenerateQuery(DbQueryCommandTree tree)
        {
            var generator = new SqlGenerator(false);
            if (!(tree.Query.ResultType.EdmType is CollectionType))
            {
                return "SELECT " + generator.Scalar(tree.Query);
            }
            return generator.Render(generator.Relation(tree.Query));
        }

        public static string GenerateInsert(DbInsertCommandTree tree, out List<NpgsqlParameter> parameters)
        {
            var generator = new SqlGenerator(true);
            var table = generator.BindTarget(tree.Target);
            var columns = new List<string>();
            var values = new List<string>();
            foreach (DbSetClause clause in tree.SetClauses)
            {
                columns.Add(Quote(((DbPropertyExpression)clause.Property).Property.Name));
                values.Add(generator.Scalar(clause.Value));
            }
            var sql = "INSERT INTO " + table + (columns.Count == 0
                ? " DEFAULT VALUES"
                : " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", values) + ")");
            parameters = generator.Parameters;
            return sql + Returning(tree.Returning);
        }

        public static string GenerateUpdate(DbUpdateCommandTree tree, out List<NpgsqlParameter> parameters)
        {
            var generator = new SqlGenerator(true);
            var table = generator.BindTarget(tree.Target);
            var sets = new List<string>();
            foreach (DbSetClause clause in tree.SetClauses)
            {
                sets.Add(Quote(((DbPropertyExpression)clause.Property).Property.Name) + " = " + generator.Scalar(clause.Value));
            }
            if (sets.Count == 0)
            {
                // Nothing to set (a relationship or a concurrency check only): the row is matched
                // and its server-made values read back without changing it.
                var key = Quote(((EntityType)tree.Target.VariableType.EdmType).KeyMembers[0].Name);
                sets.Add(key + " = " + key);
            }
            var sql = "UPDATE " + table + " SET " + string.Join(", ", sets) + " WHERE " + generator.Scalar(tree.Predicate);
            parameters = generator.Parameters;
            return sql + Returning(tree.Returning);
        }

        public static string GenerateDelete(DbDeleteCommandTree tree, out List<NpgsqlParameter> parameters)
        {
            var generator = new SqlGenerator(true);
            var table = generator.BindTarget(tree.Target);
            var sql = "DELETE FROM " + table + " WHERE " + generator.Scalar(tree.Predicate);
            parameters = generator.Parameters;
            return sql;
        }

        /// <summary>
        /// The target of a change: its columns are named without a table, as UPDATE, DELETE and
        /// RETURNING take them.
        /// </summary>
        private string BindTarget(DbExpressionBinding target)
        {
            var set = (EntitySet)((DbScanExpression)target.Expression).Target;
            var record = new RecordShape();
            foreach (var property in Properties(target.VariableType))
            {
                record.Members[property.Name] = new ScalarShape(Quote(property.Name), true);
            }
            Bind(target.VariableName, record);
            return QuoteTable(set);
        }

        /// <summary>
        /// The server-made values read back after a change, under their column names.
        /// </summary>
        private static string Returning(DbExpression returning)
        {
            if (returning == null)
            {
                return string.Empty;
            }
            var columns = ((DbNewInstanceExpression)returning).Arguments
                .Select(a => Quote(((DbPropertyExpression)a).Property.Name));
            return " RETURNING " + string.Join(", ", columns);
        }

        #endregion

        #region Relations

        private SelectStatement Relation(DbExpression expression)
        {
            switch (expression.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return Scan((DbScanExpression)expression);
                case DbExpressionKind.Filter:
                {
                    var filter = (DbFilterExpression)expression;
                    var select = OpenRelation(filter.Input.Expression);
                    Bind(filter.Input.VariableName, select.Element);
                    select.Where.Add(Scalar(filter.Predicate));
                    Unbind();
                    return select;
                }
                case DbExpressionKind.Project:
                {
                    var project = (DbProjectExpression)expression;
                    var select = Relation(project.Input.Expression);
                    if (select.GroupBy != null || select.Distinct)
                    {
                        select = Wrap(select);
                    }
                    Bind(project.Input.VariableName, select.Element);
                    select.Element = Visit(project.Projection);
                    Unbind();
                    select.ElementType = ElementType(expression.ResultType);
                    return select;
                }
                case DbExpressionKind.Sort:
                {
                    var sort = (DbSortExpression)expression;
                    var select = OpenRelation(sort.Input.Expression);
                    Bind(sort.Input.VariableName, select.Element);
                    select.OrderBy = SortKeys(sort.SortOrder);
                    Unbind();
                    return select;
                }
                case DbExpressionKind.Skip:
                {
                    var skip = (DbSkipExpression)expression;
                    var select = OpenRelation(skip.Input.Expression);
                    Bind(skip.Input.VariableName, select.Element);
                    select.OrderBy = SortKeys(skip.SortOrder);
                    Unbind();
                    select.Offset = Scalar(skip.Count);
                    return select;
                }
                case DbExpressionKind.Limit:
                {
                    var limit = (DbLimitExpression)expression;
                    var select = Relation(limit.Argument);
                    if (select.Limit != null)
                    {
                        select = Wrap(select);
                    }
                    select.Limit = Scalar(limit.Limit);
                    select.WithTies = limit.WithTies && select.OrderBy != null && select.OrderBy.Count > 0;
                    return select;
                }
                case DbExpressionKind.Distinct:
                {
                    var select = OpenRelation(((DbDistinctExpression)expression).Argument);
                    // An order below DISTINCT means nothing, and PostgreSQL would want its keys selected.
                    select.OrderBy = null;
                    select.Distinct = true;
                    return select;
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)expression);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    return Join((DbJoinExpression)expression);
                case DbExpressionKind.CrossJoin:
                    return CrossJoin((DbCrossJoinExpression)expression);
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    return Apply((DbApplyExpression)expression);
                case DbExpressionKind.UnionAll:
                    return SetOperation((DbBinaryExpression)expression, "UNION ALL");
                case DbExpressionKind.Intersect:
                    return SetOperation((DbBinaryExpression)expression, "INTERSECT");
                case DbExpressionKind.Except:
                    return SetOperation((DbBinaryExpression)expression, "EXCEPT");
                case DbExpressionKind.NewInstance:
                    return Rows((DbNewInstanceExpression)expression);
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support " + expression.ExpressionKind + " as a relation.");
            }
        }

        private SelectStatement Scan(DbScanExpression scan)
        {
            var set = (EntitySet)scan.Target;
            var alias = NewAlias();
            var select = new SelectStatement
            {
                From = (set.DefiningQuery != null ? "(" + set.DefiningQuery + ")" : QuoteTable(set)) + " AS " + alias,
                ElementType = ElementType(scan.ResultType)
            };
            var record = new RecordShape();
            foreach (var property in Properties(select.ElementType))
            {
                record.Members[property.Name] = new ScalarShape(alias + "." + Quote(property.Name), true);
            }
            select.Element = record;
            return select;
        }

        private SelectStatement GroupBy(DbGroupByExpression groupBy)
        {
            var select = OpenRelation(groupBy.Input.Expression);
            select.OrderBy = null;
            var rowType = ElementType(groupBy.ResultType);
            var properties = Properties(rowType);
            var record = new RecordShape();
            var keys = new List<string>();
            Bind(groupBy.Input.VariableName, select.Element);
            for (var i = 0; i < groupBy.Keys.Count; i++)
            {
                var key = Visit(groupBy.Keys[i]);
                record.Members[properties[i].Name] = key;
                foreach (var leaf in Leaves(key, groupBy.Keys[i].ResultType))
                {
                    // A bare number in GROUP BY would name a select column: a constant key is
                    // grouped as a subquery, which keeps "no rows, no groups".
                    keys.Add(groupBy.Keys[i].ExpressionKind == DbExpressionKind.Constant ? "(SELECT " + leaf + ")" : leaf);
                }
            }
            Unbind();
            Bind(groupBy.Input.GroupVariableName, select.Element);
            for (var i = 0; i < groupBy.Aggregates.Count; i++)
            {
                record.Members[properties[groupBy.Keys.Count + i].Name] = new ScalarShape(Aggregate(groupBy.Aggregates[i]), false);
            }
            Unbind();
            select.GroupBy = keys;
            select.Element = record;
            select.ElementType = rowType;
            return select;
        }

        private SelectStatement Join(DbJoinExpression join)
        {
            var kind = join.ExpressionKind;
            var full = kind == DbExpressionKind.FullOuterJoin;
            var left = JoinInput(Relation(join.Left.Expression), full, full);
            var right = JoinInput(Relation(join.Right.Expression), kind != DbExpressionKind.InnerJoin, full);
            Bind(join.Left.VariableName, left.Element);
            Bind(join.Right.VariableName, right.Element);
            var conditions = new List<string> { Scalar(join.JoinCondition) };
            Unbind();
            Unbind();

            var select = new SelectStatement { ElementType = ElementType(join.ResultType), FromIsJoin = true };
            select.Where.AddRange(left.Where);
            if (kind == DbExpressionKind.InnerJoin)
            {
                select.Where.AddRange(right.Where);
            }
            else
            {
                // A filter on the outer side of a join holds back its rows before the join: as
                // part of the ON condition.
                conditions.AddRange(right.Where);
            }
            var keyword = kind == DbExpressionKind.InnerJoin ? " INNER JOIN " : kind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ";
            select.From = left.From + keyword + RightFrom(right) + " ON " + string.Join(" AND ", conditions.Select(Paren));
            select.Element = Pair(select.ElementType, left.Element, right.Element);
            return select;
        }

        private SelectStatement CrossJoin(DbCrossJoinExpression crossJoin)
        {
            var select = new SelectStatement { ElementType = ElementType(crossJoin.ResultType) };
            var properties = Properties(select.ElementType);
            var record = new RecordShape();
            for (var i = 0; i < crossJoin.Inputs.Count; i++)
            {
                var input = JoinInput(Relation(crossJoin.Inputs[i].Expression), false, false);
                if (i == 0)
                {
                    select.From = input.From;
                    select.FromIsJoin = input.FromIsJoin;
                }
                else
                {
                    select.From += " CROSS JOIN " + RightFrom(input);
                    select.FromIsJoin = true;
                }
                select.Where.AddRange(input.Where);
                record.Members[properties[i].Name] = input.Element;
            }
            select.Element = record;
            return select;
        }

        /// <summary>
        /// A join input keeps its FROM and WHERE to be merged into the join; a grouped, distinct
        /// or paged input becomes a subquery, and so does a filtered input of a full join, and one
        /// on the outer side of an outer join whose element holds computed values (they must turn
        /// NULL when no row matches).
        /// </summary>
        private SelectStatement JoinInput(SelectStatement select, bool nullable, bool keepsWhere)
        {
            if (select.IsSealed || (keepsWhere && select.Where.Count > 0))
            {
                return Wrap(select);
            }
            select.OrderBy = null;
            if (nullable && !IsColumns(select.Element))
            {
                return Wrap(select);
            }
            return select;
        }

        private SelectStatement Apply(DbApplyExpression apply)
        {
            var outer = OpenRelation(apply.Input.Expression);
            outer.OrderBy = null;
            Bind(apply.Input.VariableName, outer.Element);
            var inner = Relation(apply.Apply.Expression);
            Unbind();
            var alias = NewAlias();
            var innerElement = Columns(inner.ElementType, alias);
            outer.From += (apply.ExpressionKind == DbExpressionKind.CrossApply ? " CROSS JOIN LATERAL (" : " LEFT OUTER JOIN LATERAL (")
                + Render(inner) + ") AS " + alias
                + (apply.ExpressionKind == DbExpressionKind.CrossApply ? string.Empty : " ON TRUE");
            outer.FromIsJoin = true;
            outer.ElementType = ElementType(apply.ResultType);
            outer.Element = Pair(outer.ElementType, outer.Element, innerElement);
            return outer;
        }

        private SelectStatement SetOperation(DbBinaryExpression expression, string keyword)
        {
            var left = Relation(expression.Left);
            var right = Relation(expression.Right);
            return FromSubquery("(" + Render(left) + ") " + keyword + " (" + Render(right) + ")", ElementType(expression.ResultType));
        }

        /// <summary>
        /// A collection written out in the tree ({1}, {a, b}): one SELECT per element.
        /// </summary>
        private SelectStatement Rows(DbNewInstanceExpression rows)
        {
            var elementType = ElementType(rows.ResultType);
            var parts = rows.Arguments.Select(a => "SELECT " + SelectList(Visit(a), elementType)).ToList();
            if (parts.Count == 0)
            {
                parts.Add("SELECT " + SelectList(Null(elementType), elementType) + " WHERE FALSE");
            }
            return FromSubquery(string.Join(" UNION ALL ", parts), elementType);
        }

        /// <summary>
        /// The relation of the expression, wrapped in a subquery when a WHERE, ORDER BY or join can
        /// no longer be added to it.
        /// </summary>
        private SelectStatement OpenRelation(DbExpression expression)
        {
            var select = Relation(expression);
            return select.IsSealed ? Wrap(select) : select;
        }

        private SelectStatement Wrap(SelectStatement inner)
        {
            return FromSubquery(Render(inner), inner.ElementType);
        }

        /// <summary>
        /// A relation over a subquery (one SELECT, or SELECTs set together) whose columns are
        /// C1, C2 … in the order of the element type's members.
        /// </summary>
        private SelectStatement FromSubquery(string sql, TypeUsage elementType)
        {
            var alias = NewAlias();
            return new SelectStatement { From = "(" + sql + ") AS " + alias, ElementType = elementType, Element = Columns(elementType, alias) };
        }

        private string Render(SelectStatement select)
        {
            var sql = new StringBuilder("SELECT ");
            if (select.Distinct)
            {
                sql.Append("DISTINCT ");
            }
            sql.Append(SelectList(select.Element, select.ElementType));
            if (select.From != null)
            {
                sql.Append(" FROM ").Append(select.From);
            }
            if (select.Where.Count > 0)
            {
                sql.Append(" WHERE ").Append(string.Join(" AND ", select.Where.Select(Paren)));
            }
            if (select.GroupBy != null && select.GroupBy.Count > 0)
            {
                sql.Append(" GROUP BY ").Append(string.Join(", ", select.GroupBy));
            }
            if (select.OrderBy != null && select.OrderBy.Count > 0)
            {
                sql.Append(" ORDER BY ").Append(string.Join(", ", select.OrderBy));
            }
            if (select.WithTies)
            {
                sql.Append(" OFFSET ").Append(select.Offset ?? "0").Append(" ROWS FETCH FIRST ").Append(select.Limit).Append(" ROWS WITH TIES");
            }
            else
            {
                if (select.Limit != null)
                {
                    sql.Append(" LIMIT ").Append(select.Limit);
                }
                if (select.Offset != null)
                {
                    sql.Append(" OFFSET ").Append(select.Offset);
                }
            }
            return sql.ToString();
        }

        private static string SelectList(Shape element, TypeUsage elementType)
        {
            var leaves = Leaves(element, elementType);
            return string.Join(", ", leaves.Select((leaf, i) => leaf + " AS \"C" + (i + 1) + "\""));
        }

        private List<string> SortKeys(IList<DbSortClause> clauses)
        {
            var keys = new List<string>();
            foreach (var clause in clauses)
            {
                if (clause.Expression.ExpressionKind == DbExpressionKind.Constant || clause.Expression.ExpressionKind == DbExpressionKind.Null)
                {
                    continue;
                }
                // SQL Server sorts NULL before any value.
                keys.Add(Scalar(clause.Expression) + (clause.Ascending ? " ASC NULLS FIRST" : " DESC NULLS LAST"));
            }
            return keys;
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = aggregate as DbFunctionAggregate;
            if (function == null)
            {
                throw new NotSupportedException("The PostgreSQL provider does not support " + aggregate.GetType().Name + ".");
            }
            var argument = (function.Distinct ? "DISTINCT " : string.Empty) + Scalar(function.Arguments[0]);
            string sql;
            switch (function.Function.Name)
            {
                case "Count":
                case "BigCount":
                    sql = "COUNT(" + argument + ")";
                    break;
                case "Sum":
                case "Min":
                case "Max":
                case "Avg":
                    sql = function.Function.Name.ToUpperInvariant() + "(" + argument + ")";
                    break;
                case "StDev":
                    sql = "STDDEV_SAMP(" + argument + ")";
                    break;
                case "StDevP":
                    sql = "STDDEV_POP(" + argument + ")";
                    break;
                case "Var":
                    sql = "VAR_SAMP(" + argument + ")";
                    break;
                case "VarP":
                    sql = "VAR_POP(" + argument + ")";
                    break;
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support the aggregate " + function.Function.Name + ".");
            }
            // PostgreSQL widens counts and sums (bigint, numeric): the value is read as the type EF expects.
            return "CAST(" + sql + " AS " + SqlType(aggregate.ResultType) + ")";
        }

        #endregion

        #region Values

        private string Scalar(DbExpression expression)
        {
            var shape = Visit(expression) as ScalarShape;
            if (shape == null)
            {
                throw new NotSupportedException("The PostgreSQL provider expected a single value for " + expression.ExpressionKind + ".");
            }
            return shape.Sql;
        }

        private Shape Visit(DbExpression expression)
        {
            switch (expression.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Computed(Constant((DbConstantExpression)expression));
                case DbExpressionKind.Null:
                    return Null(expression.ResultType);
                case DbExpressionKind.ParameterReference:
                    return Computed(Parameter(((DbParameterReferenceExpression)expression).ParameterName, expression.ResultType));
                case DbExpressionKind.VariableReference:
                    return Lookup(((DbVariableReferenceExpression)expression).VariableName);
                case DbExpressionKind.Property:
                {
                    var property = (DbPropertyExpression)expression;
                    var instance = Visit(property.Instance) as RecordShape;
                    if (instance == null)
                    {
                        throw new NotSupportedException("The PostgreSQL provider cannot read " + property.Property.Name + " here.");
                    }
                    return instance.Members[property.Property.Name];
                }
                case DbExpressionKind.NewInstance:
                {
                    if (expression.ResultType.EdmType is CollectionType)
                    {
                        throw new NotSupportedException("The PostgreSQL provider does not support a collection as a value.");
                    }
                    var newInstance = (DbNewInstanceExpression)expression;
                    var record = new RecordShape();
                    var properties = Properties(expression.ResultType);
                    for (var i = 0; i < properties.Count; i++)
                    {
                        record.Members[properties[i].Name] = Visit(newInstance.Arguments[i]);
                    }
                    return record;
                }
                case DbExpressionKind.Equals:
                    return Binary(expression, " = ");
                case DbExpressionKind.NotEquals:
                    return Binary(expression, " <> ");
                case DbExpressionKind.LessThan:
                    return Binary(expression, " < ");
                case DbExpressionKind.LessThanOrEquals:
                    return Binary(expression, " <= ");
                case DbExpressionKind.GreaterThan:
                    return Binary(expression, " > ");
                case DbExpressionKind.GreaterThanOrEquals:
                    return Binary(expression, " >= ");
                case DbExpressionKind.And:
                    return Binary(expression, " AND ");
                case DbExpressionKind.Or:
                    return Binary(expression, " OR ");
                case DbExpressionKind.Not:
                    return Computed("(NOT " + Scalar(((DbNotExpression)expression).Argument) + ")");
                case DbExpressionKind.Plus:
                    return Arithmetic(expression, " + ");
                case DbExpressionKind.Minus:
                    return Arithmetic(expression, " - ");
                case DbExpressionKind.Multiply:
                    return Arithmetic(expression, " * ");
                case DbExpressionKind.Divide:
                    return Arithmetic(expression, " / ");
                case DbExpressionKind.Modulo:
                    return Arithmetic(expression, " % ");
                case DbExpressionKind.UnaryMinus:
                    return Computed("(-" + Scalar(((DbArithmeticExpression)expression).Arguments[0]) + ")");
                case DbExpressionKind.IsNull:
                {
                    var argument = ((DbIsNullExpression)expression).Argument;
                    var leaves = Leaves(Visit(argument), argument.ResultType);
                    return Computed("(" + string.Join(" AND ", leaves.Select(l => l + " IS NULL")) + ")");
                }
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)expression;
                    var sql = "(" + Scalar(like.Argument) + " LIKE " + Scalar(like.Pattern);
                    if (like.Escape.ExpressionKind != DbExpressionKind.Null)
                    {
                        sql += " ESCAPE " + Scalar(like.Escape);
                    }
                    return Computed(sql + ")");
                }
                case DbExpressionKind.Case:
                    return Case((DbCaseExpression)expression);
                case DbExpressionKind.Cast:
                    return Computed("CAST(" + Scalar(((DbCastExpression)expression).Argument) + " AS " + SqlType(expression.ResultType) + ")");
                case DbExpressionKind.Function:
                    return Computed(Function((DbFunctionExpression)expression));
                case DbExpressionKind.In:
                {
                    var inExpression = (DbInExpression)expression;
                    if (inExpression.List.Count == 0)
                    {
                        return Computed("FALSE");
                    }
                    return Computed("(" + Scalar(inExpression.Item) + " IN (" + string.Join(", ", inExpression.List.Select(Scalar)) + "))");
                }
                case DbExpressionKind.Element:
                {
                    var argument = ((DbElementExpression)expression).Argument;
                    var select = Relation(argument);
                    if (Leaves(select.Element, select.ElementType).Count != 1)
                    {
                        throw new NotSupportedException("The PostgreSQL provider supports only single values as elements.");
                    }
                    return Computed("(" + Render(select) + ")");
                }
                case DbExpressionKind.IsEmpty:
                    return Computed("(NOT EXISTS (" + Render(Relation(((DbIsEmptyExpression)expression).Argument)) + "))");
                case DbExpressionKind.Any:
                case DbExpressionKind.All:
                {
                    var quantifier = (DbQuantifierExpression)expression;
                    var select = OpenRelation(quantifier.Input.Expression);
                    Bind(quantifier.Input.VariableName, select.Element);
                    var predicate = Scalar(quantifier.Predicate);
                    Unbind();
                    if (expression.ExpressionKind == DbExpressionKind.Any)
                    {
                        select.Where.Add(predicate);
                        return Computed("(EXISTS (" + Render(select) + "))");
                    }
                    select.Where.Add("(" + predicate + ") IS NOT TRUE");
                    return Computed("(NOT EXISTS (" + Render(select) + "))");
                }
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support " + expression.ExpressionKind + ".");
            }
        }

        private Shape Binary(DbExpression expression, string op)
        {
            var binary = (DbBinaryExpression)expression;
            return Computed("(" + Scalar(binary.Left) + op + Scalar(binary.Right) + ")");
        }

        private Shape Arithmetic(DbExpression expression, string op)
        {
            var arguments = ((DbArithmeticExpression)expression).Arguments;
            return Computed("(" + Scalar(arguments[0]) + op + Scalar(arguments[1]) + ")");
        }

        private Shape Case(DbCaseExpression caseExpression)
        {
            var whens = caseExpression.When.Select(Scalar).ToList();
            var thens = caseExpression.Then.Select(t => Leaves(Visit(t), caseExpression.ResultType)).ToList();
            var otherwise = Leaves(Visit(caseExpression.Else), caseExpression.ResultType);
            var leaves = new List<string>();
            for (var leaf = 0; leaf < otherwise.Count; leaf++)
            {
                var sql = new StringBuilder("CASE");
                for (var i = 0; i < whens.Count; i++)
                {
                    sql.Append(" WHEN ").Append(whens[i]).Append(" THEN ").Append(thens[i][leaf]);
                }
                sql.Append(" ELSE ").Append(otherwise[leaf]).Append(" END");
                leaves.Add(sql.ToString());
            }
            var index = 0;
            return FromLeaves(caseExpression.ResultType, leaves, ref index);
        }

        private string Constant(DbConstantExpression constant)
        {
            if (_dml)
            {
                // The values of a change go as parameters, typed for their columns.
                var parameter = PostgreSqlProviderServices.CreateParameter("p" + Parameters.Count, constant.ResultType, constant.Value);
                Parameters.Add(parameter);
                return Parameter(parameter.ParameterName, constant.ResultType);
            }
            return Literal(constant.Value);
        }

        private static string Parameter(string name, TypeUsage type)
        {
            // Strings compare without regard to case, as the citext columns do.
            return Kind(type) == PrimitiveTypeKind.String ? "CAST(@" + name + " AS citext)" : "@" + name;
        }

        private static string Literal(object value)
        {
            var invariant = CultureInfo.InvariantCulture;
            if (value is bool)
            {
                return (bool)value ? "TRUE" : "FALSE";
            }
            if (value is string)
            {
                return "CAST('" + ((string)value).Replace("'", "''") + "' AS citext)";
            }
            if (value is int)
            {
                var number = (int)value;
                return number < 0 ? "(" + number.ToString(invariant) + ")" : number.ToString(invariant);
            }
            if (value is long)
            {
                return "CAST(" + ((long)value).ToString(invariant) + " AS bigint)";
            }
            if (value is short || value is byte || value is sbyte)
            {
                return "CAST(" + Convert.ToInt32(value).ToString(invariant) + " AS smallint)";
            }
            if (value is decimal)
            {
                return "CAST(" + ((decimal)value).ToString(invariant) + " AS numeric)";
            }
            if (value is double)
            {
                return "CAST('" + ((double)value).ToString("R", invariant) + "' AS float8)";
            }
            if (value is float)
            {
                return "CAST('" + ((float)value).ToString("R", invariant) + "' AS float4)";
            }
            if (value is DateTime)
            {
                return "CAST('" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", invariant) + "' AS timestamp)";
            }
            if (value is DateTimeOffset)
            {
                return "CAST('" + ((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", invariant) + "' AS timestamptz)";
            }
            if (value is TimeSpan)
            {
                return "make_interval(secs => " + ((TimeSpan)value).TotalSeconds.ToString("R", invariant) + ")";
            }
            if (value is Guid)
            {
                return "CAST('" + value + "' AS uuid)";
            }
            if (value is byte[])
            {
                return "CAST('\\x" + string.Concat(((byte[])value).Select(b => b.ToString("x2"))) + "' AS bytea)";
            }
            throw new NotSupportedException("The PostgreSQL provider cannot write a constant of type " + value.GetType() + ".");
        }

        #endregion

        #region Functions

        private string Function(DbFunctionExpression function)
        {
            var name = function.Function.Name;
            var namespaceName = function.Function.NamespaceName;
            if (namespaceName == "SqlServer")
            {
                return StoreFunction(function);
            }
            if (namespaceName != "Edm")
            {
                throw new NotSupportedException("The PostgreSQL provider does not support the function " + namespaceName + "." + name + ".");
            }
            var a = function.Arguments.Select(Scalar).ToList();
            switch (name)
            {
                case "Concat":
                    return Text("(" + a[0] + " || " + a[1] + ")");
                case "Contains":
                    return "(strpos(" + a[0] + ", " + a[1] + ") > 0)";
                case "StartsWith":
                    return "(strpos(" + a[0] + ", " + a[1] + ") = 1)";
                case "EndsWith":
                    return "(" + Text("right(" + a[0] + ", length(" + a[1] + "))") + " = " + a[1] + ")";
                case "IndexOf":
                    return "strpos(" + a[1] + ", " + a[0] + ")";
                case "Left":
                    return Text("left(" + a[0] + ", " + a[1] + ")");
                case "Right":
                    return Text("right(" + a[0] + ", " + a[1] + ")");
                case "Length":
                    return "length(" + a[0] + ")";
                case "LTrim":
                    return Text("ltrim(" + a[0] + ")");
                case "RTrim":
                    return Text("rtrim(" + a[0] + ")");
                case "Trim":
                    return Text("btrim(" + a[0] + ")");
                case "Replace":
                    return Text("replace(" + a[0] + ", " + a[1] + ", " + a[2] + ")");
                case "Reverse":
                    return Text("reverse(" + a[0] + ")");
                case "Substring":
                    return Text("substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")");
                case "ToLower":
                    return Text("lower(" + a[0] + ")");
                case "ToUpper":
                    return Text("upper(" + a[0] + ")");
                case "NewGuid":
                    return "gen_random_uuid()";
                case "Year":
                case "Month":
                case "Day":
                case "Hour":
                case "Minute":
                case "Second":
                case "Millisecond":
                case "DayOfYear":
                    return DatePart(name.ToLowerInvariant(), a[0]);
                case "CurrentDateTime":
                    return "LOCALTIMESTAMP";
                case "CurrentUtcDateTime":
                    return "CAST(CURRENT_TIMESTAMP AT TIME ZONE 'UTC' AS timestamp)";
                case "CurrentDateTimeOffset":
                    return "CURRENT_TIMESTAMP";
                case "TruncateTime":
                    return "date_trunc('day', " + a[0] + ")";
                case "CreateDateTime":
                    return "make_timestamp(" + string.Join(", ", a) + ")";
                case "AddYears":
                    return AddInterval(a[0], a[1], "1 year");
                case "AddMonths":
                    return AddInterval(a[0], a[1], "1 month");
                case "AddDays":
                    return AddInterval(a[0], a[1], "1 day");
                case "AddHours":
                    return AddInterval(a[0], a[1], "1 hour");
                case "AddMinutes":
                    return AddInterval(a[0], a[1], "1 minute");
                case "AddSeconds":
                    return AddInterval(a[0], a[1], "1 second");
                case "AddMilliseconds":
                    return AddInterval(a[0], a[1], "1 millisecond");
                case "AddMicroseconds":
                    return AddInterval(a[0], a[1], "1 microsecond");
                case "DiffYears":
                    return DateDiff("year", a[0], a[1]);
                case "DiffMonths":
                    return DateDiff("month", a[0], a[1]);
                case "DiffDays":
                    return DateDiff("day", a[0], a[1]);
                case "DiffHours":
                    return DateDiff("hour", a[0], a[1]);
                case "DiffMinutes":
                    return DateDiff("minute", a[0], a[1]);
                case "DiffSeconds":
                    return DateDiff("second", a[0], a[1]);
                case "DiffMilliseconds":
                    return DateDiff("millisecond", a[0], a[1]);
                case "Abs":
                case "Ceiling":
                case "Floor":
                case "Power":
                    return "CAST(" + name.ToLowerInvariant() + "(" + string.Join(", ", a) + ") AS " + SqlType(function.ResultType) + ")";
                case "Round":
                    // Rounded as numbers are (half away from zero), whatever the argument's type.
                    return "CAST(round(CAST(" + a[0] + " AS numeric)" + (a.Count > 1 ? ", " + a[1] : string.Empty) + ") AS " + SqlType(function.ResultType) + ")";
                case "Truncate":
                    return "CAST(trunc(CAST(" + a[0] + " AS numeric), " + a[1] + ") AS " + SqlType(function.ResultType) + ")";
                case "BitwiseAnd":
                    return "(" + a[0] + " & " + a[1] + ")";
                case "BitwiseOr":
                    return "(" + a[0] + " | " + a[1] + ")";
                case "BitwiseXor":
                    return "(" + a[0] + " # " + a[1] + ")";
                case "BitwiseNot":
                    return "(~" + a[0] + ")";
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support the function Edm." + name + ".");
            }
        }

        /// <summary>
        /// SQL Server's date functions (SqlFunctions), with SQL Server's meaning: weekday counts
        /// from Sunday = 1, week 1 holds 1 January, and a difference counts the boundaries crossed.
        /// </summary>
        private string StoreFunction(DbFunctionExpression function)
        {
            var name = function.Function.Name.ToUpperInvariant();
            if (name == "GETDATE")
            {
                return "LOCALTIMESTAMP";
            }
            if (name == "GETUTCDATE")
            {
                return "CAST(CURRENT_TIMESTAMP AT TIME ZONE 'UTC' AS timestamp)";
            }
            var part = DatePartName(function.Arguments[0]);
            switch (name)
            {
                case "DATEPART":
                {
                    var date = Scalar(function.Arguments[1]);
                    switch (part)
                    {
                        case "week":
                            return "CAST(floor((EXTRACT(DOY FROM " + date + ") - 1 + EXTRACT(DOW FROM date_trunc('year', " + date + "))) / 7) + 1 AS integer)";
                        case "weekday":
                            return "CAST(EXTRACT(DOW FROM " + date + ") + 1 AS integer)";
                        case "iso_week":
                            return "CAST(EXTRACT(WEEK FROM " + date + ") AS integer)";
                        default:
                            return DatePart(part, date);
                    }
                }
                case "DATEADD":
                {
                    var number = "CAST(trunc(" + Scalar(function.Arguments[1]) + ") AS integer)";
                    var date = Scalar(function.Arguments[2]);
                    switch (part)
                    {
                        case "quarter":
                            return AddInterval(date, number, "3 months");
                        case "week":
                            return AddInterval(date, number, "7 days");
                        case "dayofyear":
                        case "weekday":
                            return AddInterval(date, number, "1 day");
                        default:
                            return AddInterval(date, number, "1 " + part);
                    }
                }
                case "DATEDIFF":
                    return DateDiff(part, Scalar(function.Arguments[1]), Scalar(function.Arguments[2]));
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support the function SqlServer." + name + ".");
            }
        }

        /// <summary>
        /// A part of the date (named as DatePartName names it) as a whole number, for DATEPART and
        /// the canonical Year … DayOfYear: whole seconds, and milliseconds within the second.
        /// </summary>
        private static string DatePart(string part, string date)
        {
            switch (part)
            {
                case "second":
                    return "CAST(floor(EXTRACT(SECOND FROM " + date + ")) AS integer)";
                case "millisecond":
                    return "(CAST(floor(EXTRACT(MILLISECONDS FROM " + date + ")) AS integer) % 1000)";
                case "dayofyear":
                    return "CAST(EXTRACT(DOY FROM " + date + ") AS integer)";
                default:
                    return "CAST(EXTRACT(" + part.ToUpperInvariant() + " FROM " + date + ") AS integer)";
            }
        }

        private static string DatePartName(DbExpression argument)
        {
            var constant = argument as DbConstantExpression;
            if (constant == null)
            {
                throw new NotSupportedException("The PostgreSQL provider needs the date part as a constant.");
            }
            switch (((string)constant.Value).ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "dayofyear": case "dy": case "y": return "dayofyear";
                case "day": case "dd": case "d": return "day";
                case "week": case "wk": case "ww": return "week";
                case "weekday": case "dw": case "w": return "weekday";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
                case "iso_week": case "isowk": case "isoww": return "iso_week";
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support the date part " + constant.Value + ".");
            }
        }

        private static string AddInterval(string date, string number, string unit)
        {
            return "(" + date + " + (" + number + ") * INTERVAL '" + unit + "')";
        }

        /// <summary>
        /// The number of part boundaries crossed from start to end, as SQL Server's DATEDIFF counts.
        /// </summary>
        private static string DateDiff(string part, string start, string end)
        {
            string sql;
            switch (part)
            {
                case "year":
                    sql = "EXTRACT(YEAR FROM " + end + ") - EXTRACT(YEAR FROM " + start + ")";
                    break;
                case "quarter":
                    sql = "(EXTRACT(YEAR FROM " + end + ") * 4 + EXTRACT(QUARTER FROM " + end + ")) - (EXTRACT(YEAR FROM " + start + ") * 4 + EXTRACT(QUARTER FROM " + start + "))";
                    break;
                case "month":
                    sql = "(EXTRACT(YEAR FROM " + end + ") * 12 + EXTRACT(MONTH FROM " + end + ")) - (EXTRACT(YEAR FROM " + start + ") * 12 + EXTRACT(MONTH FROM " + start + "))";
                    break;
                case "day":
                case "dayofyear":
                case "weekday":
                    sql = "CAST(" + end + " AS date) - CAST(" + start + " AS date)";
                    break;
                case "week":
                    // Weeks begin on Sunday.
                    sql = "((CAST(" + end + " AS date) - CAST(EXTRACT(DOW FROM " + end + ") AS integer)) - (CAST(" + start + " AS date) - CAST(EXTRACT(DOW FROM " + start + ") AS integer))) / 7";
                    break;
                case "hour":
                    sql = "(EXTRACT(EPOCH FROM date_trunc('hour', " + end + ")) - EXTRACT(EPOCH FROM date_trunc('hour', " + start + "))) / 3600";
                    break;
                case "minute":
                    sql = "(EXTRACT(EPOCH FROM date_trunc('minute', " + end + ")) - EXTRACT(EPOCH FROM date_trunc('minute', " + start + "))) / 60";
                    break;
                case "second":
                    sql = "EXTRACT(EPOCH FROM date_trunc('second', " + end + ")) - EXTRACT(EPOCH FROM date_trunc('second', " + start + "))";
                    break;
                case "millisecond":
                    sql = "(EXTRACT(EPOCH FROM date_trunc('milliseconds', " + end + ")) - EXTRACT(EPOCH FROM date_trunc('milliseconds', " + start + "))) * 1000";
                    break;
                default:
                    throw new NotSupportedException("The PostgreSQL provider does not support differences in " + part + ".");
            }
            return "CAST(round(" + sql + ") AS integer)";
        }

        /// <summary>
        /// PostgreSQL's string functions give text: the result is made citext again, so that it
        /// still compares without regard to case.
        /// </summary>
        private static string Text(string sql)
        {
            return "CAST(" + sql + " AS citext)";
        }

        #endregion

        #region Shapes, types and names

        private void Bind(string name, Shape shape)
        {
            _scope.Add(new KeyValuePair<string, Shape>(name, shape));
        }

        private void Unbind()
        {
            _scope.RemoveAt(_scope.Count - 1);
        }

        private Shape Lookup(string name)
        {
            for (var i = _scope.Count - 1; i >= 0; i--)
            {
                if (_scope[i].Key == name)
                {
                    return _scope[i].Value;
                }
            }
            throw new InvalidOperationException("The variable " + name + " is not in scope.");
        }

        private string NewAlias()
        {
            return "\"t" + (++_aliasCount) + "\"";
        }

        private static Shape Computed(string sql)
        {
            return new ScalarShape(sql, false);
        }

        private static RecordShape Pair(TypeUsage rowType, Shape first, Shape second)
        {
            var properties = Properties(rowType);
            var record = new RecordShape();
            record.Members[properties[0].Name] = first;
            record.Members[properties[1].Name] = second;
            return record;
        }

        private static Shape Null(TypeUsage type)
        {
            if (!IsStructural(type))
            {
                return Computed("CAST(NULL AS " + SqlType(type) + ")");
            }
            var record = new RecordShape();
            foreach (var property in Properties(type))
            {
                record.Members[property.Name] = Null(property.TypeUsage);
            }
            return record;
        }

        /// <summary>
        /// The element of a subquery: its columns C1, C2 … in the order of the type's members.
        /// </summary>
        private static Shape Columns(TypeUsage type, string alias)
        {
            var index = 0;
            return Columns(type, alias, ref index);
        }

        private static Shape Columns(TypeUsage type, string alias, ref int index)
        {
            if (!IsStructural(type))
            {
                return new ScalarShape(alias + ".\"C" + (++index) + "\"", true);
            }
            var record = new RecordShape();
            foreach (var property in Properties(type))
            {
                record.Members[property.Name] = Columns(property.TypeUsage, alias, ref index);
            }
            return record;
        }

        private static Shape FromLeaves(TypeUsage type, List<string> leaves, ref int index)
        {
            if (!IsStructural(type))
            {
                return Computed(leaves[index++]);
            }
            var record = new RecordShape();
            foreach (var property in Properties(type))
            {
                record.Members[property.Name] = FromLeaves(property.TypeUsage, leaves, ref index);
            }
            return record;
        }

        private static List<string> Leaves(Shape shape, TypeUsage type)
        {
            var leaves = new List<string>();
            AddLeaves(shape, type, leaves);
            return leaves;
        }

        private static void AddLeaves(Shape shape, TypeUsage type, List<string> leaves)
        {
            if (!IsStructural(type))
            {
                leaves.Add(((ScalarShape)shape).Sql);
                return;
            }
            var record = (RecordShape)shape;
            foreach (var property in Properties(type))
            {
                AddLeaves(record.Members[property.Name], property.TypeUsage, leaves);
            }
        }

        private static bool IsColumns(Shape shape)
        {
            var scalar = shape as ScalarShape;
            if (scalar != null)
            {
                return scalar.IsColumn;
            }
            return ((RecordShape)shape).Members.Values.All(IsColumns);
        }

        private static bool IsStructural(TypeUsage type)
        {
            return type.EdmType is StructuralType;
        }

        private static IList<EdmProperty> Properties(TypeUsage type)
        {
            return ((StructuralType)type.EdmType).Members.OfType<EdmProperty>().ToList();
        }

        private static TypeUsage ElementType(TypeUsage collectionType)
        {
            return ((CollectionType)collectionType.EdmType).TypeUsage;
        }

        private static PrimitiveTypeKind Kind(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            if (primitive == null)
            {
                throw new NotSupportedException("The PostgreSQL provider expected a primitive type, not " + type.EdmType.Name + ".");
            }
            return primitive.PrimitiveTypeKind;
        }

        /// <summary>
        /// The PostgreSQL type of a primitive type.
        /// </summary>
        internal static string SqlType(TypeUsage type)
        {
            switch (Kind(type))
            {
                case PrimitiveTypeKind.String: return "citext";
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "integer";
                case PrimitiveTypeKind.Int64: return "bigint";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamptz";
                case PrimitiveTypeKind.Time: return "interval";
                case PrimitiveTypeKind.Guid: return "uuid";
                case PrimitiveTypeKind.Binary: return "bytea";
                default: throw new NotSupportedException("No PostgreSQL type for " + Kind(type) + ".");
            }
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The table's schema: dbo, SQL Server's default, when the model names none.</summary>
        internal static string SchemaName(EntitySet set)
        {
            return set.Schema ?? "dbo";
        }

        internal static string QuoteTable(EntitySet set)
        {
            return Quote(SchemaName(set)) + "." + Quote(set.Table ?? set.Name);
        }

        private static string RightFrom(SelectStatement select)
        {
            return select.FromIsJoin ? "(" + select.From + ")" : select.From;
        }

        private static string Paren(string sql)
        {
            return "(" + sql + ")";
        }

        #endregion
    }
}
