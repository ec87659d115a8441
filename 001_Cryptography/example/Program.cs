/*
 * Command-line demo that needs exactly two arguments and otherwise prints usage and returns 1. It
 * prints four check digits for the first argument and the SHA1Encryptor result for the second. It
 * then round-trips the second argument through MachineBasedRijndaelEncryptor and the
 * numbers-string form.
 */
using System;
using AldeTo.Fx.Cryptography.CheckDigit;
using AldeTo.Fx.Security.Cryptography;

namespace AldeTo.Fx.Cryptography.Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("usage: Cryptography.Example <number> <text>");
				return 1;
			}

			// decimal.Parse follows the current culture and throws on text that is not a number,
			// ending the program uncaught.
			decimal number = decimal.Parse(args[0]);
			Console.WriteLine("Module10: {0}", new Module10CheckDigit().CalculateCheckDigit(number));
			Console.WriteLine("Module11: {0}", new Module11CheckDigit().CalculateCheckDigit(number));
			Console.WriteLine("CUIT:     {0}", new CUITCheckDigit().CalculateCheckDigit(number));
			Console.WriteLine("CBU:      {0}", new CBUCheckDigit().CalculateCheckDigit(number));

			Console.WriteLine("SHA1:     {0}", SHA1Encryptor.Encrypt(args[1]));
			string numbers = EncryptedDataHelper.ConvertToNumbersString(MachineBasedRijndaelEncryptor.Encrypt(args[1]));
			Console.WriteLine("Encrypted: {0}", numbers);
			// Decrypt gets back the bytes that ConvertFromNumbersString rebuilds from the printed
			// string, so a correct output line shows the numbers form loses nothing.
			Console.WriteLine("Decrypted: {0}", MachineBasedRijndaelEncryptor.Decrypt(EncryptedDataHelper.ConvertFromNumbersString(numbers)));
			return 0;
		}
	}
}
