using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bralario.Infrastructure.Test.Data;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// 020's TestDbSet that also answers Entity Framework's async queries (ToListAsync,
    /// FirstOrDefaultAsync …) from memory, for the user manager's async members.
    /// </summary>
    public class AsyncTestSet<T> : TestDbSet<T>, IQueryable, IQueryable<T>, IDbAsyncEnumerable<T> where T : class
    {
        public AsyncTestSet(Expression<Func<T, object>> key) : base(key)
        {
        }

        IQueryProvider IQueryable.Provider => new AsyncProvider(Local.AsQueryable().Provider);

        public IDbAsyncEnumerator<T> GetAsyncEnumerator() => new AsyncEnumerator<T>(Local.ToList().GetEnumerator());

        IDbAsyncEnumerator IDbAsyncEnumerable.GetAsyncEnumerator() => GetAsyncEnumerator();

        private class AsyncProvider : IDbAsyncQueryProvider
        {
            private readonly IQueryProvider inner;

            public AsyncProvider(IQueryProvider inner)
            {
                this.inner = inner;
            }

            public IQueryable CreateQuery(Expression expression) => (IQueryable)Activator.CreateInstance(typeof(AsyncQuery<>).MakeGenericType(expression.Type.GetGenericArguments().Last()), expression);

            public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new AsyncQuery<TElement>(expression);

            public object Execute(Expression expression) => inner.Execute(expression);

            public TResult Execute<TResult>(Expression expression) => inner.Execute<TResult>(expression);

            public Task<object> ExecuteAsync(Expression expression, CancellationToken cancellationToken) => Task.FromResult(Execute(expression));

            public Task<TResult> ExecuteAsync<TResult>(Expression expression, CancellationToken cancellationToken) => Task.FromResult(Execute<TResult>(expression));
        }

        private class AsyncQuery<TElement> : EnumerableQuery<TElement>, IDbAsyncEnumerable<TElement>, IQueryable<TElement>
        {
            public AsyncQuery(Expression expression) : base(expression)
            {
            }

            IQueryProvider IQueryable.Provider => new AsyncProvider(this);

            public IDbAsyncEnumerator<TElement> GetAsyncEnumerator() => new AsyncEnumerator<TElement>(this.AsEnumerable().GetEnumerator());

            IDbAsyncEnumerator IDbAsyncEnumerable.GetAsyncEnumerator() => GetAsyncEnumerator();
        }

        private class AsyncEnumerator<TElement> : IDbAsyncEnumerator<TElement>
        {
            private readonly IEnumerator<TElement> inner;

            public AsyncEnumerator(IEnumerator<TElement> inner)
            {
                this.inner = inner;
            }

            public TElement Current => inner.Current;

            object IDbAsyncEnumerator.Current => Current;

            public Task<bool> MoveNextAsync(CancellationToken cancellationToken) => Task.FromResult(inner.MoveNext());

            public void Dispose() => inner.Dispose();
        }
    }
}
