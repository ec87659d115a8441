/*
 * Tests for the encryptors: a Rijndael round trip through the numbers-string form, empty input in
 * both directions, and the exact text SHA1Encryptor returns.
 */
using System.Linq;
using System.Text;
using AldeTo.Fx.Security.Cryptography;
using Xunit;

namespace AldeTo.Fx.Cryptography.Tests
{
    public class EncryptorTests
    {
        [Fact]
        public void MachineBasedRoundTripThroughNumbersString()
        {
            byte[] encrypted = MachineBasedRijndaelEncryptor.Encrypt("Texto secreto 123");
            string numbers = EncryptedDataHelper.ConvertToNumbersString(encrypted);

            // Each byte takes exactly three characters, so 16 encrypted bytes would give 48
            // characters.
            Assert.Equal(encrypted.Length * 3, numbers.Length);
            Assert.Equal(encrypted, EncryptedDataHelper.ConvertFromNumbersString(numbers));
            Assert.Equal("Texto secreto 123", MachineBasedRijndaelEncryptor.Decrypt(EncryptedDataHelper.ConvertFromNumbersString(numbers)));
        }

        [Fact]
        public void EmptyInputs()
        {
            // Empty text encrypts to an empty array, and an empty array decrypts to the empty
            // string rather than null.
            Assert.Empty(MachineBasedRijndaelEncryptor.Encrypt(""));
            Assert.Equal(string.Empty, MachineBasedRijndaelEncryptor.Decrypt(new byte[0]));
        }

        [Fact]
        public void SHA1OfText()
        {
            // The expected value is 20 bytes parsed two hex characters at a time and then decoded
            // as UTF-8, matching how Encrypt returns its digest as text.
            byte[] digest = Enumerable.Range(0, 20)
                .Select(i => System.Convert.ToByte("a9993e364706816aba3e25717850c26c9cd0d89d".Substring(i * 2, 2), 16)).ToArray();

            Assert.Equal(Encoding.UTF8.GetString(digest), SHA1Encryptor.Encrypt("abc"));
        }
    }
}
