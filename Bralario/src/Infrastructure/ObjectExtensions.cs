/*
 * Reflection helpers that copy public property values between objects by name, find an attribute
 * on a named property, flatten an object into one line of text, and compare two objects through
 * the CompareNetObjects library. Each copy overload pairs a source property with the first
 * same-named destination property whose type accepts it, or where CanCopyList pairs the two list
 * types, and assigns the value as is, so reference-typed values end up shared rather than cloned.
 * The overloads differ in which properties they skip and in how they treat failures.
 */
using KellermanSoftware.CompareNetObjects;
using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Bralario.Infrastructure
{
    public static class ObjectExtensions
    {
        public static T CopyToNew<T>(this object value) where T : new()
        {
            // Shallow copy into a fresh T through the two-argument CopyPropertiesTo; T has to be
            // named explicitly because value is typed as object.
            T dest = new T();
            value.CopyPropertiesTo(dest);
            return dest;
        }

        /// <summary>
        /// A copy of the value as a new object of its own type.
        /// </summary>
        public static T CopyToNew<T>(this T value) where T : new()
        {
            // T is inferred from the static type of value, so a value held through a base-class
            // variable is copied into a new instance of that base class.
            T dest = new T();
            value.CopyPropertiesTo(dest);
            return dest;
        }

        /// <summary>
        /// The attribute of type T on the named property, with the property; null when the
        /// property or the attribute is missing.
        /// </summary>
        public static Tuple<T, System.Reflection.PropertyInfo> GetAttributeFrom<T>(this object instance, string propertyName) where T : Attribute
        {
            var property = instance.GetType().GetProperty(propertyName);
            // Inherited attributes count as well, and when several of type T are present the first
            // is taken.
            var attribute = property?.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
            return attribute == null ? null : Tuple.Create(attribute, property);
        }

        public static void CopyPropertiesTo(this object value, object destination)
        {

            System.Reflection.PropertyInfo[] destinationProperties = destination.GetType().GetProperties();
            // Any exception, such as a failing getter or a list object that does not fit the
            // destination's type, ends the copy silently, and properties set before it keep their
            // new values.
            try
            {
                foreach (System.Reflection.PropertyInfo sourcePropertyInfo in value.GetType().GetProperties())
                {
                    foreach (System.Reflection.PropertyInfo destinationPropertyInfo in destinationProperties)
                    {
                        if (destinationPropertyInfo.Name == sourcePropertyInfo.Name && destinationPropertyInfo.CanWrite && (destinationPropertyInfo.PropertyType.IsAssignableFrom(sourcePropertyInfo.PropertyType) || CanCopyList(sourcePropertyInfo.PropertyType, destinationPropertyInfo.PropertyType)))
                        {
                            destinationPropertyInfo.SetValue(destination, sourcePropertyInfo.GetValue(value, null), null);

                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// True when both types are List&lt;&gt; or IList&lt;&gt; over the same element type, such
        /// as IList&lt;int&gt; to List&lt;int&gt;, which IsAssignableFrom rejects; the value is not
        /// converted, so SetValue still needs a source object of the destination's runtime type.
        /// </summary>
        private static bool CanCopyList(Type sourcePropertyType, Type destPropertyType)
        {
            if (sourcePropertyType.IsGenericType && (sourcePropertyType.GetGenericTypeDefinition() == typeof(List<>) || sourcePropertyType.GetGenericTypeDefinition() == typeof(IList<>)) &&
                destPropertyType.IsGenericType && (destPropertyType.GetGenericTypeDefinition() == typeof(List<>) || destPropertyType.GetGenericTypeDefinition() == typeof(IList<>)))
            {
                // check whether source and dest are of the same generic type e.g. lists of the same type

                if (sourcePropertyType.GetGenericArguments()[0] == destPropertyType.GetGenericArguments()[0])
                {
                    return true;
                }
            }

            return false;

        }


        /// <summary>
        /// Same matching as the two-argument overload, but properties named rowkey, partitionkey,
        /// timestamp, counter or id in any letter case are never copied, and exceptions are not
        /// caught.
        /// </summary>
        public static void CopyPropertiesTo(this object value, object destination, bool excludeTableStorageFields)
        {

            System.Reflection.PropertyInfo[] destinationProperties = destination.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo sourcePropertyInfo in value.GetType().GetProperties())
            {
                // exclude the table storge fields
                if (sourcePropertyInfo.Name.ToLower() != "rowkey" && sourcePropertyInfo.Name.ToLower() != "partitionkey" && sourcePropertyInfo.Name.ToLower() != "timestamp" && sourcePropertyInfo.Name.ToLower() != "counter" && sourcePropertyInfo.Name.ToLower() != "id")
                {

                    foreach (System.Reflection.PropertyInfo destinationPropertyInfo in destinationProperties)
                    {
                        if (destinationPropertyInfo.Name == sourcePropertyInfo.Name && destinationPropertyInfo.CanWrite && (destinationPropertyInfo.PropertyType.IsAssignableFrom(sourcePropertyInfo.PropertyType) || CanCopyList(sourcePropertyInfo.PropertyType, destinationPropertyInfo.PropertyType)))
                        {
                            destinationPropertyInfo.SetValue(destination, sourcePropertyInfo.GetValue(value, null), null);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies only source properties whose exact, case-sensitive names appear in properties;
        /// writability is not checked here, so a listed name matching a read-only destination
        /// property makes SetValue throw.
        /// </summary>
        public static void CopyPropertiesTo(this object value, object destination, List<string> properties)
        {

            System.Reflection.PropertyInfo[] typedDestProps = destination.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo typedSourceProp in value.GetType().GetProperties())
            {
                if (properties.Contains(typedSourceProp.Name))
                {
                    foreach (System.Reflection.PropertyInfo typedDestProp in typedDestProps)
                    {
                        if (typedDestProp.Name == typedSourceProp.Name && (typedDestProp.PropertyType.IsAssignableFrom(typedSourceProp.PropertyType) || CanCopyList(typedSourceProp.PropertyType, typedDestProp.PropertyType)))
                        {
                            typedDestProp.SetValue(destination, typedSourceProp.GetValue(value, null), null);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each readable source property whose name is not in except, compared
        /// case-sensitively, to a writable destination property of the same name; an empty except
        /// copies every match.
        /// </summary>
        public static void CopyPropertiesToExcept(this object value, object destination, params string[] except)
        {

            System.Reflection.PropertyInfo[] destinationProperties = destination.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo sourcePropertyInfo in value.GetType().GetProperties())
            {
                if (sourcePropertyInfo.CanRead)
                {

                    foreach (System.Reflection.PropertyInfo destinationPropertyInfo in destinationProperties)
                    {
                        if (destinationPropertyInfo.Name == sourcePropertyInfo.Name && (destinationPropertyInfo.PropertyType.IsAssignableFrom(sourcePropertyInfo.PropertyType) || CanCopyList(sourcePropertyInfo.PropertyType, destinationPropertyInfo.PropertyType)))
                        {
                            if (!except.Contains(sourcePropertyInfo.Name))
                            {
                                if (destinationPropertyInfo.CanWrite)
                                {
                                    destinationPropertyInfo.SetValue(destination, sourcePropertyInfo.GetValue(value, null), null);

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces "Type: " and the full type name, then name=value for each non-null property
        /// from TypeDescriptor, each pair ending in a comma, so A=1 and B=null give "Type: N.T
        /// A=1,"; getters that throw are skipped.
        /// </summary>
        public static string ReflectionObjectToString(this object reflectedObject)
        {
            string description = "";

            description = "Type: " + reflectedObject.GetType().ToString() + " ";

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(reflectedObject))
            {
                string name = property.Name;

                try
                {
                    object value = property.GetValue(reflectedObject);

                    if (value != null)
                    {
                        description += string.Format("{0}={1},", name, value);
                    }
                }
                catch
                {

                }
            }

            return description;
        }


        /// <summary>
        /// A default ComparisonConfig is used when none is passed; the outcome is copied into
        /// CompareObjectResult and the difference text is logged as an error when the objects
        /// differ, and the result is returned either way.
        /// </summary>
        public static CompareObjectResult CompareEx(this object obj, object another, ComparisonConfig config=null)
        {
            if(config==null)
            {
                config = new ComparisonConfig();
            }
            CompareLogic compareLogic = new CompareLogic(config);
            
            ComparisonResult result = compareLogic.Compare(obj, another);
            CompareObjectResult compareResult = new CompareObjectResult { AreEqual = result.AreEqual, DifferencesString = result.DifferencesString, Differences = result.Differences };
            if (!result.AreEqual)
            {
                TraceLogger.LogError("CompareEX failed for " + result.DifferencesString, null);
                return compareResult;
            }
            return compareResult;
        }
    }
}
