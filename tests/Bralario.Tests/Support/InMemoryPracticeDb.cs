using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Test.Data;
using Unity;

namespace Bralario.Tests.Support
{
    /// <summary>
    /// An IPracticeDbContext in memory: every table (a DbSet property or Set&lt;T&gt;()) is a 020
    /// TestDbSet keyed by Id (or by the row itself), made on first use; what is set on the context is kept; every other
    /// member answers its type's default (SaveChanges saves nothing and returns 0).
    /// </summary>
    public class InMemoryPracticeDb : RealProxy
    {
        protected readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public InMemoryPracticeDb() : base(typeof(IPracticeDbContext))
        {
        }

        public IPracticeDbContext Context => (IPracticeDbContext)GetTransparentProxy();

        /// <summary>006's DatabaseUnitOfWork over this context, as the container builds it.</summary>
        public IDatabaseUnitOfWork UnitOfWork(ICurrentUser currentUser = null)
        {
            return new DatabaseUnitOfWork(currentUser, Context, null, null, null, null);
        }

        /// <summary>
        /// A scope of the program's container (004) holding this database as the practice context,
        /// the user, and the unit of work (006's over this context unless one is given).
        /// </summary>
        public IUnityContainer Scope(ICurrentUser currentUser, IDatabaseUnitOfWork unitOfWork = null)
        {
            var scope = ContainerHost.Program.Value.CreateChildContainer();
            scope.RegisterInstance(Context);
            scope.RegisterInstance(currentUser);
            scope.RegisterInstance(unitOfWork ?? UnitOfWork(currentUser));
            return scope;
        }

        /// <summary>The table of T, made on first use.</summary>
        public TestDbSet<T> Table<T>() where T : class
        {
            return (TestDbSet<T>)TableOf(typeof(T));
        }

        /// <summary>The table of the entity type, made on first use.</summary>
        protected IEnumerable TableOf(Type entity)
        {
            if (!values.TryGetValue("table:" + entity.FullName, out var table))
            {
                var item = Expression.Parameter(entity);
                Expression id = entity.GetProperty("Id") != null ? Expression.Property(item, "Id") : (Expression)item;
                var key = Expression.Lambda(typeof(Func<,>).MakeGenericType(entity, typeof(object)),
                    Expression.Convert(id, typeof(object)), item);
                table = Activator.CreateInstance(typeof(TestDbSet<>).MakeGenericType(entity), key);
                values["table:" + entity.FullName] = table;
            }
            return (IEnumerable)table;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var returns = method.ReturnType;
            object value = null;
            if (method.Name.StartsWith("set_"))
            {
                values[method.Name.Substring(4)] = call.Args[0];
            }
            else if (returns.IsGenericType && (returns.GetGenericTypeDefinition() == typeof(DbSet<>) || returns.GetGenericTypeDefinition() == typeof(IDbSet<>)))
            {
                value = TableOf(returns.GetGenericArguments()[0]);
            }
            else if (!values.TryGetValue(method.Name.Replace("get_", ""), out value) && returns.IsValueType && returns != typeof(void))
            {
                value = Activator.CreateInstance(returns);
            }
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}
