/*
 * Round-trips objects through XML text with XmlSerializer. Serialize lets serializer errors reach
 * the caller, while FromXml turns any failure into default(T).
 */
namespace Bralario.Infrastructure.Utilities
{
    using System.IO;
    using System.Xml.Serialization;

    public static class SerializerHelper
    {
        public static string Serialize<T>(T settings)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            // StringWriter reports UTF-16 encoding, so the XML declaration in the result names
            // utf-16.
            var xml = new StringWriter();
            xmlSerializer.Serialize(xml, settings);
            return xml.ToString();
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when the text is not valid XML
        /// for T. The outer catch also swallows other failures, such as the ArgumentNullException
        /// StringReader throws for a null string.
        /// </summary>
        public static T FromXml<T>(string xml)
        {
            T returnedXmlClass = default(T);

            try
            {
                using (TextReader reader = new StringReader(xml))
                {
                    try
                    {
                        returnedXmlClass =
                            (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                    }
                    catch (System.InvalidOperationException)
                    {
                        // String passed is not XML, simply return defaultXmlClass
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return returnedXmlClass;
        }
    }
}
