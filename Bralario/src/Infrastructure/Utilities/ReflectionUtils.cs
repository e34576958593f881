/*
 * Reflection helpers that find the concrete classes derived from a given base class, either
 * instantiating them as a sorted list or returning just their types.
 */
namespace Bralario.Infrastructure.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class ReflectionUtils
    {
        /// <summary>
        /// Searches only the assembly that declares T and skips T itself and abstract types. Each
        /// match is built with the same constructor arguments, so a subclass without a matching
        /// constructor makes Activator throw MissingMethodException. The result is then sorted
        /// through T's IComparable implementation.
        /// </summary>
        public static IEnumerable<T> GetEnumerableOfType<T>(params object[] constructorArgs) where T : class, IComparable<T>
        {
            List<T> objects = new List<T>();
            foreach (Type type in
                Assembly.GetAssembly(typeof(T)).GetTypes()
                    .Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T))))
            {
                objects.Add((T)Activator.CreateInstance(type, constructorArgs));
            }
            objects.Sort();
            return objects;
        }

        /// <summary>
        /// Returns the types without creating any instances, searching the given assembly instead
        /// of T's.
        /// </summary>
        public static IEnumerable<Type> GetClassEnumerableOfType<T>(Assembly assemblyDetails) where T : class
        {
            List<Type> objects = new List<Type>();
            foreach (Type type in
                assemblyDetails.GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T))))
            {
                objects.Add(type);
            }
            return objects;
        }
    }
}
