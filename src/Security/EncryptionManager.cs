using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Infor.Security.Cryptography
{
    /// <summary>
    /// An algorithm that encrypts and decrypts text.
    /// </summary>
    public interface IEncryptionAlgorithm
    {
        /// <summary>
        /// Decrypts the given text.
        /// </summary>
        /// <param name="encryptedText">The encrypted text, Base64 encoded.</param>
        /// <returns>The plain text.</returns>
        String Decrypt(String encryptedText);
    }

    /// <summary>
    /// AES-256 in CBC mode with PKCS#7 padding, under the application's own key and IV; the text is UTF-8.
    /// The same as: printf %s TEXT | openssl enc -aes-256-cbc -base64 -A -K (Key) -iv (IV).
    /// </summary>
    public class AesEncryptionAlgorithm : IEncryptionAlgorithm
    {
        private const String Key = "3eac6a150749f7d2fee11241af75173295f53707f989a64d202d1f223479cd6d";
        private const String IV = "b3a4a4894ecb089333c8ab026701c728";

        /// <summary>
        /// Decrypts the given text.
        /// </summary>
        /// <param name="encryptedText">The encrypted text, Base64 encoded.</param>
        /// <returns>The plain text.</returns>
        public String Decrypt(String encryptedText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(FromHex(Key), FromHex(IV)))
            {
                byte[] cipher = Convert.FromBase64String(encryptedText);

                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static byte[] FromHex(String hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }

    /// <summary>
    /// Encrypts and decrypts the application's secrets, such as the passwords in its settings.
    /// </summary>
    /// <typeparam name="T">The kind of algorithm used.</typeparam>
    public class EncryptionManager<T> where T : IEncryptionAlgorithm
    {
        private readonly IEncryptionAlgorithm _algorithm = new AesEncryptionAlgorithm();

        /// <summary>
        /// Decrypts the given text.
        /// </summary>
        /// <param name="encryptedText">The encrypted text, Base64 encoded.</param>
        /// <returns>The plain text.</returns>
        public String Decrypt(String encryptedText)
        {
            return _algorithm.Decrypt(encryptedText);
        }
    }
}
