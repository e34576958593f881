// Stand-in for Microsoft.AspNet.Identity.PasswordHasher (ASP.NET Identity Core is not served here):
// salted PBKDF2 (1000 rounds of HMAC-SHA1), a version byte, 16 salt bytes and 32 key bytes, base64.
using System;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    public class PasswordHasher
    {
        private const int SaltSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 1000;

        public virtual string HashPassword(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            using (var bytes = new Rfc2898DeriveBytes(password, SaltSize, Iterations))
            {
                var output = new byte[1 + SaltSize + KeySize];
                Buffer.BlockCopy(bytes.Salt, 0, output, 1, SaltSize);
                Buffer.BlockCopy(bytes.GetBytes(KeySize), 0, output, 1 + SaltSize, KeySize);
                return Convert.ToBase64String(output);
            }
        }
    }
}
