// Stand-in for Unity's registration by convention (Microsoft.Practices.Unity.AllClasses; no served
// Unity package has it): only FromLoadedAssemblies, which UnityConfigure filters by namespace and
// interface name. It lists the concrete classes of the assemblies loaded in the current AppDomain;
// an assembly whose types can't all be loaded gives the ones that can.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Unity
{
    public static class AllClasses
    {
        public static IEnumerable<Type> FromLoadedAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(GetLoadableTypes)
                .Where(t => t.IsClass && !t.IsAbstract);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
