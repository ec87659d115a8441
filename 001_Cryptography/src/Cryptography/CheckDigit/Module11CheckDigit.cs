/*
 * Computes a modulus-11 check digit from the digits of v weighted by cycling Ponderer values;
 * CUITCheckDigit reuses it unchanged, and CBUCheckDigit runs the modulus-10 calculation with
 * weights 3, 1, 7, 9.
 */
using System;
using AldeTo.Fx.Utilities.DataTransformation;
using System.Diagnostics.Contracts;

namespace AldeTo.Fx.Cryptography.CheckDigit
{
	public class Module11CheckDigit : CheckDigitCalculator
	{
		#region constr

		public Module11CheckDigit()
		{
			Ponderer = new byte[] { 2, 3, 4, 5, 6, 7, 2, 3, 4, 5 };
		}

		#endregion

		#region implem

		public override uint CalculateCheckDigit(decimal v)
		{
			uint result = 0;

			uint toMod = 0;

			ulong digitCount = Numbers.CountDigits(Convert.ToDouble(v));
			int ctrlCounter = 0;
			for (uint i = 0; i <= digitCount; i++)
			{
				toMod += Numbers.GetDigitAt(v, i) * this.Ponderer[ctrlCounter];
				ctrlCounter = (ctrlCounter == this.Ponderer.Length - 1 ? 0 : ctrlCounter + 1);
			}


			uint rest = toMod % 11;

			result = 11 - rest;

			// Rest 0 gives 11, mapped to 0; rest 1 gives 10, mapped to 9; toMod 25 leaves rest 3
			// and result 8.
			if (result == 11)
				result = 0;
			else if (result == 10)
				result = 9;

			return result;
		}
		#endregion
	}

	public class CUITCheckDigit : Module11CheckDigit
	{
		public CUITCheckDigit()
		{
		}
	}

	public class CBUCheckDigit : Module10CheckDigit
	{
		public CBUCheckDigit()
		{

			Ponderer = new byte[] { 3, 1, 7, 9 };
		}

	}
}
