/*
 * Encrypts and decrypts byte arrays with AES-256 in CBC mode and PKCS7 padding, using the SHA-256
 * hash of a pass phrase as the key. EncryptByteArray puts the random IV in front of the ciphertext
 * and DecryptByteArray splits it off again, so the two work only as a pair and need the same pass
 * phrase.
 */
using System.Security.Cryptography;
using System.Text;

namespace WebSocket.Client.Utils
{
    public class AES
    {
        private const int KEY_SIZE = 256;

        public static byte[] EncryptByteArray(byte[] toEncrypt, string key)
        {
            using (var ms = new MemoryStream())
            {
                using (var aes = new AesCryptoServiceProvider())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.KeySize = KEY_SIZE;
                    aes.BlockSize = 128;

                    // The pass phrase is read as ASCII and hashed to exactly 32 bytes, which
                    // matches the 256-bit key size for a phrase of any length. Non-ASCII
                    // characters become '?' before hashing.
                    var usedKey = ComputeHash(Encoding.ASCII.GetBytes(key), HashAlgorithmName.SHA256);

                    aes.Key = usedKey;

                    // The provider generates a fresh random IV, so encrypting the same data twice
                    // gives different output.
                    var iv = aes.IV;

                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(aes.Key, iv), CryptoStreamMode.Write))
                    {
                        cs.Write(toEncrypt, 0, toEncrypt.Length);
                    }

                    var encryptedContent = ms.ToArray();

                    // Output is the IV followed by the ciphertext: 20 bytes of input pad to 32,
                    // giving 16 + 32 = 48 bytes.
                    var result = new byte[iv.Length + encryptedContent.Length];

                    Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
                    Buffer.BlockCopy(encryptedContent, 0, result, iv.Length, encryptedContent.Length);

                    return result;
                }
            }
        }

        public static byte[] DecryptByteArray(byte[] encrypted, string key)
        {
            // The first 16 bytes are the IV written by EncryptByteArray. Input shorter than 16
            // bytes throws when the cipher array is allocated.
            var iv = new byte[16];

            var cipher = new byte[encrypted.Length - iv.Length];

            Buffer.BlockCopy(encrypted, 0, iv, 0, iv.Length);
            Buffer.BlockCopy(encrypted, iv.Length, cipher, 0, encrypted.Length - iv.Length);

            using (var stream = new MemoryStream())
            {
                using (var aes = new AesCryptoServiceProvider())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.KeySize = KEY_SIZE;
                    aes.BlockSize = 128;

                    var usedKey = ComputeHash(Encoding.ASCII.GetBytes(key), HashAlgorithmName.SHA256);

                    aes.Key = usedKey;

                    // Disposing the write-mode CryptoStream flushes the last block and removes the
                    // padding, so the result is read only after this block ends.
                    using (var cs = new CryptoStream(stream, aes.CreateDecryptor(aes.Key, iv), CryptoStreamMode.Write))
                    {
                        cs.Write(cipher, 0, cipher.Length);
                    }

                    return stream.ToArray();
                }
            }
        }

        public static byte[] ComputeHash(byte[] data, HashAlgorithmName hashAlgorithmName)
        {
            // The algorithm is looked up by name, which both callers here pass as SHA256.
            using (var hash = HashAlgorithm.Create(hashAlgorithmName.Name))
            {
                return hash.ComputeHash(data);
            }
        }
    }
}
