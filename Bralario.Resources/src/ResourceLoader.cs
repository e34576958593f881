/*
 * Reads resources embedded in the assembly that contains this class, addressing each one by a name
 * that joins the assembly's name, a folder segment, a file name and, for most methods, an
 * extension with dots. Thin wrappers fix the folder and extension for email templates, template
 * tables and document templates, while the image methods expect the extension inside the name. A
 * missing resource raises no error; each method returns its own fallback, described below.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Bralario.Resources
{
    public static class ResourceLoader
    {
        public static string ReadForEmail(string templateName)
        {
            // Example: templateName "Welcome" resolves to the assembly's name followed by
            // ".EmailTemplates.Welcome.cshtml".
            return Read("EmailTemplates", templateName, "cshtml");
        }
        public static string ReadForTemplateTable(string tableName)
        {
            return Read("DocumentTemplateTables", tableName, "json");
        }
        public static string Read(string filePath, string fileName, string fileExtension)
        {
            // GetExecutingAssembly is the assembly holding this code, not the caller's, so
            // resources embedded in other assemblies cannot be reached this way.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string result = string.Empty;
            string resourceName = $"{assembly.GetName().Name}.{filePath}.{fileName}.{fileExtension}";
            var stream = assembly.GetManifestResourceStream(resourceName);

            // A missing resource yields a null stream, so the method returns string.Empty, which
            // callers cannot tell apart from an empty file.
            if (stream != null)
            {
                // Disposing the reader also disposes the resource stream; text is decoded as UTF-8
                // unless a byte order mark indicates another encoding.
                using (var sr = new StreamReader(stream))
                {
                    result = sr.ReadToEnd();
                }
            }

            return result;
        }
        public static byte[] ReadAsByteArray(string filePath, string fileName, string fileExtension)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Missing resources return this zero-length array rather than null, unlike
            // BytesFromResourceImage.
            byte[] result = new byte[0];
            string resourceName = $"{assembly.GetName().Name}.{filePath}.{fileName}.{fileExtension}";
            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream != null)
            {
                result = new byte[stream.Length];
                stream.Read(result, 0, (int)stream.Length);
            }

            return result;
        }

        /// <summary>
        /// The resource is copied into a new MemoryStream that the caller owns, and an unknown name
        /// returns it empty. After the copy its position sits at the end, so a caller reading it
        /// must set Position to 0 first.
        /// </summary>
        public static MemoryStream FromResourceImage(string imageName)
        {
            var imageStream = new MemoryStream();
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string result = string.Empty;
            // No extension is appended, so imageName must include it; for example "logo.png"
            // becomes the assembly's name followed by ".Images.logo.png".
            string resourceName = $"{assembly.GetName().Name}.{"Images"}.{ imageName}";
            var stream = assembly.GetManifestResourceStream(resourceName);

            if (stream != null)
            {
                using (stream)
                {
                    stream.CopyTo(imageStream);
                }
            }

            return imageStream;

        }
        public static byte[] BytesFromResourceImage(string imageName)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            byte[] result = null;
            string resourceName = $"{assembly.GetName().Name}.{"Images"}.{ imageName}";
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                // Unlike ReadAsByteArray, a missing image returns null instead of an empty array.
                if (stream == null)
                {
                    return null;
                }
                result = new byte[stream.Length];
                stream.Read(result, 0, result.Length);
            }
            return result;
        }
        public static byte[] GetDocumentTemplate(string templateName)
        {
            // Returns an empty array when no .docx of that name is embedded under
            // DocumentTemplates.
            var bytes = ReadAsByteArray("DocumentTemplates", templateName, "docx");
            return bytes;
        }
    }
}
