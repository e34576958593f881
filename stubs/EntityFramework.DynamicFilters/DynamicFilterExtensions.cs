// Stand-in for EntityFramework.DynamicFilters (not served here). A filter registered with
// modelBuilder.Filter is added to every query over its entity type as
// "(@DynamicFilterParam_<name> IS NOT NULL) OR <predicate>"; the parameter is set per command from
// the context that runs it, so DisableFilter/EnableFilter act on that context only, and the
// query plans that EF caches stay valid.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace EntityFramework.DynamicFilters
{
    public static class DynamicFilterExtensions
    {
        private static readonly ConcurrentDictionary<string, DynamicFilterDefinition> _filters =
            new ConcurrentDictionary<string, DynamicFilterDefinition>(StringComparer.Ordinal);

        private static readonly ConditionalWeakTable<DbContext, HashSet<string>> _disabledFilters =
            new ConditionalWeakTable<DbContext, HashSet<string>>();

        private static readonly object _initLock = new object();
        private static bool _initialized;

        /// <summary>
        /// Registers a filter that hides every row of TEntity for which the predicate is false.
        /// It is enabled in every context until that context disables it.
        /// </summary>
        public static void Filter<TEntity>(this DbModelBuilder modelBuilder, string filterName, Expression<Func<TEntity, bool>> predicate) where TEntity : class
        {
            if (string.IsNullOrEmpty(filterName))
            {
                throw new ArgumentNullException("filterName");
            }
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }
            Initialize();
            _filters[filterName] = new DynamicFilterDefinition(filterName, typeof(TEntity), predicate);
        }

        /// <summary>
        /// Turns the filter off for the queries of this context.
        /// </summary>
        public static void DisableFilter(this DbContext context, string filterName)
        {
            CheckFilterName(filterName);
            var disabled = _disabledFilters.GetOrCreateValue(context);
            lock (disabled)
            {
                disabled.Add(filterName);
            }
        }

        /// <summary>
        /// Turns the filter back on for the queries of this context.
        /// </summary>
        public static void EnableFilter(this DbContext context, string filterName)
        {
            CheckFilterName(filterName);
            var disabled = _disabledFilters.GetOrCreateValue(context);
            lock (disabled)
            {
                disabled.Remove(filterName);
            }
        }

        internal static IEnumerable<DynamicFilterDefinition> Filters
        {
            get { return _filters.Values; }
        }

        internal static DynamicFilterDefinition FindByParameterName(string parameterName)
        {
            return _filters.Values.FirstOrDefault(f => f.ParameterName == parameterName);
        }

        internal static bool IsDisabled(DbContext context, string filterName)
        {
            HashSet<string> disabled;
            if (context == null || !_disabledFilters.TryGetValue(context, out disabled))
            {
                return false;
            }
            lock (disabled)
            {
                return disabled.Contains(filterName);
            }
        }

        private static void CheckFilterName(string filterName)
        {
            if (string.IsNullOrEmpty(filterName))
            {
                throw new ArgumentNullException("filterName");
            }
            // The model is built on a context's first use, so a filter may be named before it is
            // registered; an unknown name is kept and takes effect once the filter exists.
        }

        private static void Initialize()
        {
            lock (_initLock)
            {
                if (_initialized)
                {
                    return;
                }
                DbInterception.Add(new DynamicFilterTreeInterceptor());
                DbInterception.Add(new DynamicFilterCommandInterceptor());
                _initialized = true;
            }
        }
    }

    /// <summary>
    /// One registered filter: its name, the entity type it applies to and its predicate.
    /// </summary>
    public class DynamicFilterDefinition
    {
        public const string ParameterPrefix = "DynamicFilterParam_";

        public DynamicFilterDefinition(string filterName, Type entityType, LambdaExpression predicate)
        {
            FilterName = filterName;
            EntityType = entityType;
            Predicate = predicate;
            ParameterName = ParameterPrefix + new string(filterName.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        }

        public string FilterName { get; private set; }

        public Type EntityType { get; private set; }

        public LambdaExpression Predicate { get; private set; }

        public string ParameterName { get; private set; }
    }
}
