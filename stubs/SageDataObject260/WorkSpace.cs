// Stand-in for the accounts package's workspace object (see SDOEngine.cs): connects to one
// company's data file and creates the record objects the connector reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace SageDataObject260
{
    public class WorkSpace
    {
        /// <summary>
        /// The GUID of the workspace interface the package's type library declares.
        /// </summary>
        internal static readonly Guid WorkSpaceInterfaceId = new Guid("7075CC64-F056-11D0-A34B-000000000000");

        /// <summary>
        /// Object names CreateObject knows.
        /// </summary>
        private static readonly string[] ObjectNames =
        {
            "SetupData", "SalesRecord", "PurchaseRecord", "InvoiceRecord", "InvoiceItem", "HeaderData", "SplitData",
            "NominalRecord", "StockRecord", "TaxCodeData", "PaymentMethodData"
        };

        private CompanyData _data;

        public WorkSpace(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Opens the company whose data folder is path; false when there is no company data there
        /// or the user name and password do not match one of its users.
        /// </summary>
        [DispId(4)]
        public bool Connect(string path, string usr, string psw, string unique)
        {
            _data = null;
            var file = CompanyData.FileIn(path);
            if (!File.Exists(file))
            {
                return false;
            }
            var data = CompanyData.Load(file);
            if (!data.Users.Any(user => string.Equals(Text(user, "USER_NAME"), usr, StringComparison.OrdinalIgnoreCase) && Text(user, "PASSWORD") == (psw ?? "")))
            {
                return false;
            }
            _data = data;
            return true;
        }

        [DispId(5)]
        public object CreateObject(string name)
        {
            if (_data == null)
            {
                throw new InvalidOperationException("The workspace is not connected");
            }
            var objectName = ObjectNames.FirstOrDefault(known => string.Equals(known, name, StringComparison.OrdinalIgnoreCase));
            if (objectName == null)
            {
                throw new ArgumentException("Unknown data object " + name);
            }
            return new Record(_data, objectName);
        }

        [DispId(6)]
        public void Disconnect()
        {
            _data = null;
        }

        private static string Text(Dictionary<string, object> row, string field)
        {
            object value;
            return row.TryGetValue(field, out value) && value != null ? value.ToString() : "";
        }
    }

    /// <summary>
    /// The COM side of a workspace: answers a cast to an interface with the workspace GUID (as
    /// QueryInterface does) and dispatches each call to the WorkSpace member with the called
    /// member's DispId (as IDispatch does).
    /// </summary>
    internal class WorkSpaceDispatch : RealProxy, IRemotingTypeInfo
    {
        private readonly WorkSpace _target;

        public WorkSpaceDispatch(WorkSpace target) : base(typeof(MarshalByRefObject))
        {
            _target = target;
        }

        public string TypeName
        {
            get { return typeof(WorkSpace).FullName; }
            set { }
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInterface && fromType.GUID == WorkSpace.WorkSpaceInterfaceId;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            try
            {
                var method = FindTarget(call.MethodBase);
                var args = call.Args;
                var result = method.Invoke(_target, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private static MethodInfo FindTarget(MethodBase called)
        {
            int dispId = DispIdOf(called);
            var match = typeof(WorkSpace).GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(method => DispIdOf(method) == dispId && Kind(method) == Kind(called));
            if (match == null)
            {
                throw new COMException("Unknown name (DispId " + dispId + ")", unchecked((int)0x80020006));
            }
            return match;
        }

        private static string Kind(MethodBase method)
        {
            return method.IsSpecialName && method.Name.StartsWith("set_") ? "set" : method.IsSpecialName && method.Name.StartsWith("get_") ? "get" : "call";
        }

        private static int DispIdOf(MethodBase method)
        {
            var attribute = method.GetCustomAttribute<DispIdAttribute>();
            if (attribute == null && method.IsSpecialName)
            {
                var property = method.DeclaringType.GetProperties().FirstOrDefault(p => p.GetGetMethod() == method || p.GetSetMethod() == method);
                attribute = property?.GetCustomAttribute<DispIdAttribute>();
            }
            return attribute == null ? -1 : attribute.Value;
        }
    }
}
