/*
 * Encrypts strings to bytes and back with RijndaelManaged, using a key and IV derived from the
 * current user's domain, user and machine names. The static constructor of
 * MachineBasedRijndaelEncryptor builds a 32-character seed once and stores it in the base's shared
 * static field. Its Encrypt and Decrypt derive key and IV from that seed through GetKeys and then
 * call the base helpers. EncryptedDataHelper turns the ciphertext bytes into a string of
 * three-digit numbers and back.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace AldeTo.Fx.Security.Cryptography
{
    public abstract class RijndaelEncryptorBase
    {
        /// <summary>
        /// Seed text for key derivation; it is static on the base, so it is shared by every
        /// subclass.
        /// </summary>
        protected static string baseInitString;

        protected static byte[] Encrypt(string input, byte[] key, byte[] IV)
        {
            byte[] encrypted;


            // Null or empty input yields an empty array without touching the cipher.
            if (input == null || input.Length <= 0)
                return new byte[0];

            MemoryStream strm = null;
            CryptoStream cs = null;
            StreamWriter sw = null;
            RijndaelManaged alg = null;

            try
            {
                alg = new RijndaelManaged();

                alg.Key = key;
                alg.IV = IV;

                ICryptoTransform encryptor = alg.CreateEncryptor(alg.Key, alg.IV);

                strm = new MemoryStream();
                cs = new CryptoStream(strm, encryptor, CryptoStreamMode.Write);
                sw = new StreamWriter(cs);

                sw.Write(input);
            }
            finally
            {
                // Clean things up.

                // Close the streams.
                if (sw != null)
                    sw.Close();
                if (cs != null)
                    cs.Close();
                if (strm != null)
                    strm.Close();

                // Clear the RijndaelManaged object.
                if (alg != null)
                    alg.Clear();
            }

            // Read after the finally block because closing the CryptoStream flushes the final
            // padded block into strm; MemoryStream.ToArray still works once the stream is closed.
            encrypted = strm.ToArray();

            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }

        /// <summary>
        /// Decrypt
        /// </summary>
        protected static string Decrypt(byte[] input, byte[] key, byte[] IV)
        {
            string decrypted;

            // Null or empty ciphertext yields an empty string.
            if (input == null || input.Length <= 0)
                return string.Empty;

            MemoryStream msDecrypt = null;
            CryptoStream csDecrypt = null;
            StreamReader srDecrypt = null;

            RijndaelManaged alg = null;

            try
            {
                alg = new RijndaelManaged();
                alg.Key = key;
                alg.IV = IV;
                ICryptoTransform decryptor = alg.CreateDecryptor(alg.Key, alg.IV);


                // Create the streams used for decryption.
                msDecrypt = new MemoryStream(input);
                csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
                srDecrypt = new StreamReader(csDecrypt);

                // Read the decrypted bytes from the decrypting stream
                // and place them int the string.
                decrypted = srDecrypt.ReadToEnd();
            }
            finally
            {
                // Clean things up.

                // Close the streams.
                if (srDecrypt != null)
                    srDecrypt.Close();
                if (csDecrypt != null)
                    csDecrypt.Close();
                if (msDecrypt != null)
                    msDecrypt.Close();

                // Clear the RijndaelManaged object.
                if (alg != null)
                    alg.Clear();
            }

            // Return the decrypted string.
            return decrypted;
        }

        /// <summary>
        /// Repeats Input until it reaches Lenght characters, then cuts the result to exactly that
        /// length; "ab" with 5 gives "ababa".
        /// </summary>
        protected static string StringSelfPadding(string Input, int Lenght)
        {
            string data = string.Empty;
            while (data.Length < Lenght)
                data += Input;
            return data.Substring(0, Lenght);
        }
    }

    /// <summary>
    /// Convierte un array de bytes a numeros decimales de tres digitos, y viceversa
    /// </summary>
    public static class EncryptedDataHelper
    {
        /// <summary>
        /// Convierte a una cadena de numeros
        /// </summary>
        public static string ConvertToNumbersString(byte[] Input)
        {
            StringBuilder result = new StringBuilder();

            foreach (var b in Input)
            {
                // Each byte becomes three zero-padded digits, so {7, 255} gives "007255".
                result.AppendFormat("{0:000}", b);
            }

            return result.ToString();
        }

        /// <summary>
        /// Converts the numbers to a byte array
        /// </summary>
        public static byte[] ConvertFromNumbersString(string Input)
        {
            // Reads consecutive three-character groups; one or two trailing characters are
            // ignored.
            byte[] result = new byte[Input.Length / 3];

            for (int i = 0; i < (Input.Length / 3); i++)
                result[i] = byte.Parse(Input.Substring(i * 3, 3));

            return result;
        }
    }

    public sealed class MachineBasedRijndaelEncryptor : RijndaelEncryptorBase
    {
        /// <summary>
        /// Only static members are used, so no instances are created.
        /// </summary>
        private MachineBasedRijndaelEncryptor() { }

        static MachineBasedRijndaelEncryptor()
        {
            string initData = System.Environment.UserDomainName + System.Environment.UserName + System.Environment.MachineName;

            // Longer names are truncated and shorter ones repeated, so the seed is exactly 32
            // characters.
            if (initData.Length != 32)
                initData = StringSelfPadding(initData, 32);

            if (initData.Length < 1)
                throw new CryptographicException("Can not create a base Key for this use. Not enough information.");

            RijndaelEncryptorBase.baseInitString = initData;
        }

        public static byte[] Encrypt(string input)
        {
            byte[] key, IV;

            // Key and IV are recomputed on each call from the same seed, so Decrypt reverses
            // Encrypt on the same user and machine.
            GetKeys(out key, out IV);

            return Encrypt(input, key, IV);
        }

        public static string Decrypt(byte[] input)
        {
            byte[] key, IV;

            GetKeys(out key, out IV);

            return Decrypt(input, key, IV);
        }

        private static void GetKeys(out byte[] key, out byte[] IV)
        {
            // UTF-8 may yield more bytes than characters, so Take trims the key to 32 bytes and
            // the IV to 16, which matches Rijndael's default 128-bit block.
            key = Encoding.UTF8.GetBytes(StringSelfPadding(baseInitString, 32)).Take(32).ToArray();
            IV = Encoding.UTF8.GetBytes(StringSelfPadding(baseInitString, 16)).Take(16).ToArray();
        }
    }
}
