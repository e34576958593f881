/*
 * Lets callers switch Entity Framework's SQL Server execution strategy between the retrying
 * SqlAzureExecutionStrategy and DefaultExecutionStrategy. The switch is a flag kept in the logical
 * call context, so it follows the current flow of execution, and DisableAzureExecutionStrategy
 * sets it for the length of a using block.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;
using System.Runtime.Remoting.Messaging;

namespace Bralario.Data.Concrete
{
    public class MyConfiguration : DbConfiguration
    {
        public static bool SuspendExecutionStrategy
        {
            get
            {
                // An unset flag reads as false, so the Azure retry strategy is used by default.
                return (bool?)CallContext.LogicalGetData("SuspendExecutionStrategy") ?? false;
            }
            set
            {
                CallContext.LogicalSetData("SuspendExecutionStrategy", value);
            }
        }

        public MyConfiguration()
        {
            // The factory is called whenever a strategy is needed, so the flag is read per
            // operation; the retrying strategy rejects user-started transactions, which the
            // default one allows.
            SetExecutionStrategy("System.Data.SqlClient",
                () => SuspendExecutionStrategy
                    ? (IDbExecutionStrategy)new DefaultExecutionStrategy()
                    : new SqlAzureExecutionStrategy());
        }
    }


    public class DisableAzureExecutionStrategy : IDisposable
    {
        public DisableAzureExecutionStrategy()
        {
            MyConfiguration.SuspendExecutionStrategy = true;
        }

        public void Dispose()
        {
            // This sets false rather than restoring the earlier value, so when an inner scope
            // ends, retries come back even inside an outer scope.
            MyConfiguration.SuspendExecutionStrategy = false;
        }
    }

}
