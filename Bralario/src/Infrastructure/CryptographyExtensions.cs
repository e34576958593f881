using Bralario.Infrastructure.Concrete;

namespace Bralario.Infrastructure {

    public static class CryptographyExtensions {

        /// <summary>
        /// Encrypts with the application's CryptographerService (Triple DES, base64 text). Null and
        /// empty strings, and anything that fails to encrypt, give an empty string.
        /// </summary>
        public static string Encrypt(this string value) {

            return new CryptographerService().Encrypt(value);
        }

        /// <summary>
        /// Reverses Encrypt. Text that is not a value Encrypt wrote gives an empty string.
        /// </summary>
        public static string Decrypt(this string value) {

            return new CryptographerService().Decrypt(value);
        }
    }
}
