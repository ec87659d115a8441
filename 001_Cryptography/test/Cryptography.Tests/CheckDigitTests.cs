/*
 * xUnit theories that fix the digit each check-digit calculator returns for given inputs,
 * including the cases where a raw result of 10 or 11 must fold into one digit.
 */
using AldeTo.Fx.Cryptography.CheckDigit;
using Xunit;

namespace AldeTo.Fx.Cryptography.Tests
{
	public class CheckDigitTests
	{
		[Theory]
		[InlineData(2012345678, 2)]
		[InlineData(5, 0)] // weighted sum 10: last digit 0 gives 0, not 10
		public void Module10(long number, uint expected)
		{
			Assert.Equal(expected, new Module10CheckDigit().CalculateCheckDigit(number));
		}

		/// <summary>
		/// CBU input is checked one block at a time, with a seven-digit block and a thirteen-digit
		/// block, each with its own expected digit.
		/// </summary>
		[Theory]
		[InlineData(2850590, 9)]
		[InlineData(4009041813520, 1)]
		public void CBUBlocks(long block, uint expected)
		{
			Assert.Equal(expected, new CBUCheckDigit().CalculateCheckDigit(block));
		}

		[Theory]
		[InlineData(2012345676, 9)] // rest 1: 10 becomes 9
		[InlineData(2012345670, 0)] // rest 0: 11 becomes 0
		public void Module11Branches(long number, uint expected)
		{
			Assert.Equal(expected, new Module11CheckDigit().CalculateCheckDigit(number));
		}

		[Theory]
		[InlineData(2012345678, 6)]
		[InlineData(2017254359, 7)]
		[InlineData(3050001091, 2)]
		public void CUIT(long cuit, uint expected)
		{
			Assert.Equal(expected, new CUITCheckDigit().CalculateCheckDigit(cuit));
		}
	}
}
