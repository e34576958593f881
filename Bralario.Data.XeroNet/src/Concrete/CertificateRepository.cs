/*
 * Loads the certificate used for OAuth signing from the local machine's personal store by a fixed
 * thumbprint. It throws ApplicationException when nothing matches, so callers either get a
 * certificate or fail before any request is signed.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Bralario.Data.Xero_Net.Concrete
{
    public static class CertificateRepository
    {      
        public static X509Certificate2 GetOAuthSigningCertificate()
        {
            var store = new X509Store("MY", StoreLocation.LocalMachine);
            store.Open(OpenFlags.OpenExistingOnly);
            // validOnly is false, so a match depends only on the thumbprint, not on whether the
            // certificate's chain or dates check out.
            X509Certificate2Collection certs = store.Certificates.Find(X509FindType.FindByThumbprint, "DFBB38518D3E2EC5DF1A0A57B2D445E8B2B98FCA", false);
            store.Close();

            if (certs.Count==0)
            {
                throw new ApplicationException("An OAuth certificate matching the X509FindType 'FindByThumbprint' and Value 'DFBB38518D3E2EC5DF1A0A57B2D445E8B2B98FCA' cannot be found in the local certificate store.");
            }

            return certs[0];
        }
    }
}
