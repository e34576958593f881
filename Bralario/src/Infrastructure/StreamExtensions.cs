/*
 * Copies everything left in a stream into a new byte array.
 */
using System.IO;

namespace Bralario.Infrastructure {

    public class StreamExtensions {

        public static byte[] ReadFully(Stream input) {

            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream()) {
                int read;
                // Reads 16 KB chunks until Read returns 0 and writes only the bytes actually read.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
