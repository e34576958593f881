/*
 * Turns strings into Base64 ciphertext and back with a symmetric cipher, Triple DES unless another
 * algorithm is passed, always set to the key and IV held in the fields. Encrypt sends the UTF-8
 * bytes through a CryptoStream into a MemoryStream and Base64-encodes the result; Decrypt takes
 * the reverse path. Both return an empty string for null or empty input and also when any step
 * throws, so a failure can't be told apart from empty data. The byte buffers and stream are
 * instance fields reused by each call, so an instance keeps the data of its last call.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Bralario.Infrastructure.Concrete
{
    public class CryptographerService
    {
        private SymmetricAlgorithm _algorithm;
        private MemoryStream _memoryStream;
        private byte[] _plainBytes;
        private byte[] _encryptedBytes = new byte[] { 100, 30 };
        private byte[] _key = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
        private byte[] _iv = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };

        public CryptographerService()
        {
            _algorithm = new TripleDESCryptoServiceProvider();
            _algorithm.Key = _key;
            _algorithm.IV = _iv;
        }

        /// <summary>
        /// The given algorithm receives the same 24-byte key and 8-byte IV; an algorithm whose
        /// legal key or block sizes don't include these throws CryptographicException when they are
        /// assigned.
        /// </summary>
        public CryptographerService(SymmetricAlgorithm alternateAlgorithm)
        {
            _algorithm = alternateAlgorithm;
            _algorithm.Key = _key;
            _algorithm.IV = _iv;
        }

        public string Encrypt(string data)
        {
            if (string.IsNullOrEmpty(data))
                return "";

            CryptoStream cryptoStream = null;
            try
            { 
                _plainBytes = Encoding.UTF8.GetBytes(data);
            
                //application better not have memory leak with those not disposed memory streams
                _memoryStream = new MemoryStream(data.Length * 2 - 1);
                cryptoStream = new CryptoStream(_memoryStream, _algorithm.CreateEncryptor(), CryptoStreamMode.Write);

                cryptoStream.Write(_plainBytes, 0, _plainBytes.Length); // Write to cryptoStream
                cryptoStream.FlushFinalBlock();  // Encrypt everything left over in the cryptoStream

                //application better not have memory leak with those not disposed byte arrays
                var tempBuffer = new byte[(int)_memoryStream.Length];
                if (_encryptedBytes != null) // done in case the _encryptedBytes is smaller than tempBuffer
                    Array.Copy(_encryptedBytes, tempBuffer, Math.Min(_encryptedBytes.Length, tempBuffer.Length));
                _encryptedBytes = tempBuffer;
                
                _memoryStream.Position = 0; // Position the memory stream index at the beginning; otherwise, I will get 0 bytes in the Read method                        
                _memoryStream.Read(_encryptedBytes, 0, (int)_memoryStream.Length); // Read everything from memory stream
                
                cryptoStream.Close();
                // Ciphertext length is the UTF-8 length padded up to the next full block, and a
                // full block of input still gets a whole block of padding: with Triple DES's
                // 8-byte blocks, 8 bytes become 16, which Base64 writes as 24 characters.
                string retVal = Convert.ToBase64String(_encryptedBytes);
                return retVal; // Convert _encryptedBytes to base64 string then return
            }
            catch (Exception e)
            {
                cryptoStream = null; // just to get rid of warning messages
                //It could be dangerous to show the real error like in the case of trying to encrypt a data that is already encrypted
            }
            return "";
        }

        public string Decrypt(string data)
        {
            if (string.IsNullOrEmpty(data))
                return "";

            CryptoStream cryptoStream = null;
            try
            {
                // Text that isn't valid Base64 throws FormatException here, which the catch turns
                // into an empty string.
                _encryptedBytes = Convert.FromBase64String(data);
                
                _memoryStream = new MemoryStream(data.Length * 2 - 1);
                cryptoStream = new CryptoStream(_memoryStream, _algorithm.CreateDecryptor(), CryptoStreamMode.Write);

                cryptoStream.Write(_encryptedBytes, 0, _encryptedBytes.Length); // Write to cryptoStream
                // Removing the padding happens here, so a wrong key or altered ciphertext usually
                // fails the padding check at this step and also yields an empty string.
                cryptoStream.FlushFinalBlock();

                var tempBuffer = new byte[(int)_memoryStream.Length];
                if (_plainBytes != null) // done in case the _plainBytes is smaller than tempBuffer
                    Array.Copy(_plainBytes, tempBuffer, Math.Min(_plainBytes.Length, tempBuffer.Length));
                _plainBytes = tempBuffer;
                
                _memoryStream.Position = 0;
                _memoryStream.Read(_plainBytes, 0, (int)_memoryStream.Length);
                
                cryptoStream.Close();               
                // The bytes are read back as UTF-8, the encoding Encrypt used.
                string retVal = Encoding.UTF8.GetString(_plainBytes);
                return retVal;
            }
            catch (Exception e)
            {
                cryptoStream = null; // just to get rid of warning messages
            }
            return "";
        }
    }
}
