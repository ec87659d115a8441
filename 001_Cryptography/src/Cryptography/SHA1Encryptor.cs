using System.Text;
using System.Security.Cryptography;

namespace AldeTo.Fx.Security.Cryptography
{
    public sealed class SHA1Encryptor
    {
        private SHA1Encryptor() { }

        /// <summary>
        /// Calcula el hash SHA1 de la entrada y lo retorna como texto
        /// </summary>
        /// <param name="Input">Texto de entrada</param>
        /// <returns>hash como texto</returns>

        public static string Encrypt(string Input)
        {
            SHA1Managed sha1 = new SHA1Managed();
            var inp = UTF8Encoding.UTF8.GetBytes(Input);
            var hash = sha1.ComputeHash(inp);
            // This returns the 20 raw hash bytes decoded as UTF-8 text rather than hex, so compare
            // it only against output of this same method.
            return UTF8Encoding.UTF8.GetString(hash);
        }
    }
}
