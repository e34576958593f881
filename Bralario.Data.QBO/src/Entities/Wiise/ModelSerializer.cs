/*
 * Converts models to and from XML with XmlSerializer. Both Serialize overloads write into a
 * StringBuilder and hand the text to CleanXml, which removes the ValidationErrors and Warnings
 * elements that ModelBase adds, and any element carrying a nil attribute, before the XML is saved
 * to the API. Reading goes through DeserializeTo, which refuses DTDs and does not resolve external
 * resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace Bralario.Data.QBO.Entities.Wiise
{

    public class ModelSerializer
    {

        /// <summary>
        /// The true flag turns any call to this method into a compile error.
        /// </summary>
        [Obsolete("This uses an incorrect serializer implemetation", true)]
        internal static IModelList<TModel> Deserialize<TModel>(string xml, Type modelListType) where TModel : ModelBase
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            DataContractSerializer ser = new DataContractSerializer(modelListType);

            using (TextReader tr = new StringReader(xml))
            using (XmlReader reader = new XmlTextReader(tr) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
            {
                return (IModelList<TModel>)ser.ReadObject(reader);
            }
        }

        internal static T DeserializeTo<T>(string xml) where T : class
        {
            // For null or empty input the result is default(T), which is null because T is
            // constrained to a class.
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }

            XmlSerializer ser = new XmlSerializer(typeof(T));

            using (TextReader tr = new StringReader(xml))
            using (XmlReader reader = new XmlTextReader(tr) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
            {
                return (T)ser.Deserialize(reader);
            }
        }

        public static string Serialize<TModel>(ICollection<TModel> itemsToSerialise) where TModel : ModelBase
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", ""); // Add an empty namespace and empty value

            // The serializer is built from the runtime type of the collection, so a Companies
            // instance is serialized as Companies and not as ICollection; a null argument throws
            // here.
            XmlSerializer ser = new XmlSerializer(itemsToSerialise.GetType());
            StringBuilder xml = new StringBuilder();

            using (StringWriter writer = new StringWriter(xml))
            {
                ser.Serialize(writer, itemsToSerialise);
                writer.Flush();
            }

            return CleanXml(xml.ToString());
        }

        public static string Serialize<TModel>(TModel itemToSerialise) where TModel : ModelBase
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", ""); // Add an empty namespace and empty value

            // Unlike the collection overload, this one builds the serializer from the compile-time
            // TModel.
            XmlSerializer ser = new XmlSerializer(typeof(TModel));
            StringBuilder xml = new StringBuilder();

            using (StringWriter writer = new StringWriter(xml))
            {
                // The empty prefix mapping in ns stops XmlSerializer from writing its default xsi
                // and xsd namespace declarations on the root element.
                ser.Serialize(writer, itemToSerialise, ns);

                writer.Flush();
            }

            return CleanXml(xml.ToString());
        }

        /// <summary>
        /// Strips elements from the passed in XML that we don't need or want to save to the API.
        /// </summary>
        /// <param name="xml">The original XML from the serializer.</param>
        /// <returns>Cleaned XML.</returns>
        private static string CleanXml(string xml)
        {
            // Malformed text throws here; parsing also drops the XML declaration that the
            // serializer wrote into the StringWriter.
            XElement xElement = XElement.Parse(xml);

            // Only descendants are searched, so the root element itself is never removed, and the
            // names are matched only where they have no namespace.
            xElement.Descendants()
                .Where(el => el.Name == "ValidationErrors"
                             ||
                             el.Name == "Warnings")
                .Remove();

            // Remove elements that have the nil attribute, otherwise saving them to the API fails.
            xElement.Descendants()
                .Where(el => el.Attributes().Any(attribute => attribute.Name.LocalName == "nil"))
                .Remove();

            // XElement.ToString returns the remaining tree as text with no XML declaration.
            return xElement.ToString();
        }
    }

}
