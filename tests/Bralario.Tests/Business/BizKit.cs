using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Test.Data;
using Bralario.Tests.Support;
using Unity;

namespace Bralario.Tests.Business
{
    /// <summary>
    /// Resolves services from the program's container (004) over an in-memory practice database
    /// (as unit of work and context), with the e-mail sender registered outside tests; the user's
    /// accessible organisations are Accessible.
    /// </summary>
    public class BizDb : InMemoryPracticeDb
    {
        public readonly List<long> Accessible = new List<long>();

        public readonly FakeCurrentUser User = new FakeCurrentUser { UserName = "ann@practice.test", TimezoneId = "UTC", BaseUrl = "http://127.0.0.1/" };

        private readonly List<Action<IUnityContainer>> handedIn = new List<Action<IUnityContainer>>();

        /// <summary>Hands in what stands for an outside service in place of the registered one.</summary>
        public BizDb With<TService>(TService instance)
        {
            handedIn.Add(c => c.RegisterInstance(instance));
            return this;
        }

        public T Resolve<T>()
        {
            var child = Scope(User);
            child.RegisterType<IEmailSender, EmailSender>();
            handedIn.ForEach(register => register(child));
            return child.Resolve<T>();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (call.MethodName == "GetAccessableOrganisations")
            {
                return new ReturnMessage(Accessible, null, 0, call.LogicalCallContext, call);
            }
            return base.Invoke(msg);
        }
    }

    /// <summary>
    /// Stands in for an outside service of type T: every call is recorded and answered by the
    /// test's function (null for none; an exception is thrown to the caller).
    /// </summary>
    public class Recorder<T> : RealProxy
    {
        private readonly Func<IMethodCallMessage, object> _answer;
        public readonly List<IMethodCallMessage> Calls = new List<IMethodCallMessage>();

        public Recorder(Func<IMethodCallMessage, object> answer = null) : base(typeof(T))
        {
            _answer = answer ?? (c => null);
        }

        public T Object => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            lock (Calls)
            {
                Calls.Add(call);
            }
            var answer = _answer(call);
            return answer is Exception failure ? new ReturnMessage(failure, call) : new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
        }
    }
}
