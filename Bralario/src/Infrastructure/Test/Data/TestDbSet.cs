namespace Bralario.Infrastructure.Test.Data
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;

    public class TestDbSet<TEntity> : DbSet<TEntity>, IQueryable, IEnumerable<TEntity>
        where TEntity : class
    {
        private ObservableCollection<TEntity> _data;
        private IQueryable _query;
        private Expression<System.Func<TEntity, object>> _keyFinder;

        public TestDbSet(Expression<System.Func<TEntity, object>> keyFinder)
        {
            _data = new ObservableCollection<TEntity>();
            // The query wraps _data itself rather than a snapshot, so later Add and Remove calls
            // show up in queries.
            _query = _data.AsQueryable();
            _keyFinder = keyFinder;
        }

        /// <summary>
        /// Supports only single-column keys, because keyValues.Single() throws
        /// InvalidOperationException when more or fewer than one value is passed. For a key
        /// expression x =&gt; x.Id and Find(5L), the predicate built is x =&gt; x.Id == 5. Returns
        /// null when nothing matches, and throws when several entities match.
        /// </summary>
        public override TEntity Find(params object[] keyValues)
        {
            if (_keyFinder == null)
            {
                throw new System.NotImplementedException("Derive from FakeDbSet<T> or null keyfinder expresson on constructor");
            }

            string pluckKeyName = GetName<TEntity>(_keyFinder);

            var parameter = Expression.Parameter(typeof(TEntity), "x");
            // The constant takes the key value's own runtime type, so Expression.Equal throws when
            // it differs from the property type, for example an int passed for a long key.
            var equalsExpression = Expression.Equal(Expression.PropertyOrField(parameter, pluckKeyName), Expression.Constant(keyValues.Single()));
            var lambdaExpression = Expression.Lambda<System.Func<TEntity, bool>>(equalsExpression, parameter);

            return this.SingleOrDefault(lambdaExpression);
        }

        /// <summary>
        /// A value-type key such as x =&gt; x.Id with a long Id arrives wrapped in a Convert node
        /// because of the object return type, so the member is read from the UnaryExpression's
        /// operand.
        /// </summary>
        private string GetName<TName>(Expression<System.Func<TName, object>> keyFinder) where TName : class
        {
            string name;

            var member = keyFinder.Body as MemberExpression;
            if (member == null)
            {
                var ubody = (UnaryExpression)keyFinder.Body;
                member = ubody.Operand as MemberExpression;
                name = member.Member.Name;
            }
            else
            {
                name = member.Member.Name;
            }

            return name;
        }

        public override TEntity Add(TEntity item)
        {
            _data.Add(item);
            return item;
        }

        public override TEntity Remove(TEntity item)
        {
            _data.Remove(item);
            return item;
        }

        /// <summary>
        /// Attach adds to the same collection as Add, so an attached entity is found by queries and
        /// appears in Local.
        /// </summary>
        public override TEntity Attach(TEntity item)
        {
            _data.Add(item);
            return item;
        }

        /// <summary>
        /// Needs a public parameterless constructor on the entity type. The new entity is not added
        /// to the set.
        /// </summary>
        public override TEntity Create()
        {
            return System.Activator.CreateInstance<TEntity>();
        }

        public override TDerivedEntity Create<TDerivedEntity>()
        {
            return System.Activator.CreateInstance<TDerivedEntity>();
        }

        public override ObservableCollection<TEntity> Local
        {
            get { return _data; }
        }

        System.Type IQueryable.ElementType
        {
            get { return _query.ElementType; }
        }

        Expression IQueryable.Expression
        {
            get { return _query.Expression; }
        }

        IQueryProvider IQueryable.Provider
        {
            get { return _query.Provider; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        IEnumerator<TEntity> IEnumerable<TEntity>.GetEnumerator()
        {
            return _data.GetEnumerator();
        }
    }
}
