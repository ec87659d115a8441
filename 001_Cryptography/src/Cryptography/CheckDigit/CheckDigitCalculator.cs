/*
 * Base for check-digit calculators weighting a number's digits by Ponderer.
 */
namespace AldeTo.Fx.Cryptography.CheckDigit
{
	public abstract class CheckDigitCalculator
    {
		public byte[] Ponderer { get; set; }

		public abstract uint CalculateCheckDigit(decimal v);
    }
}
