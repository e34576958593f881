using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Bralario.ComponentConfigure;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Unity;
using Unity.Lifetime;

namespace Bralario.Examples.ContainerHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Bralario*.dll"))
            {
                Assembly.Load(AssemblyName.GetAssemblyName(file));
            }
            IUnityContainer container = new UnityContainer();
            container.RegisterType<ICurrentUser, JobCurrentUser>();
            UnityConfigure.RegisterTypes(container, () => new HierarchicalLifetimeManager());

            using (var scope = container.CreateChildContainer())
            {
                var db = scope.Resolve<IPracticeDbContext>();
                Console.WriteLine(db.Organisations.Count());
            }
        }
    }
}
