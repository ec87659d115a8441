/*
 * Computes a modulus-10 check digit by weighting the digits of v with cycling Ponderer values,
 * summing them, and subtracting the sum's position-0 digit from 10.
 */
using System;
using AldeTo.Fx.Utilities.DataTransformation;

namespace AldeTo.Fx.Cryptography.CheckDigit
{
	public class Module10CheckDigit : CheckDigitCalculator
	{
		#region constr

		public Module10CheckDigit()
		{
			Ponderer = new byte[] { 2, 1 };
		}

		#endregion

		#region implem

		public override uint CalculateCheckDigit(decimal v)
		{
			uint result = 0;
			uint tmpSum = 0;

			ulong nro_digitos = Numbers.CountDigits(Convert.ToDouble(v));
			int contadorPonderador = 0;

			for (uint i = 0; i < nro_digitos; i++)
			{
				tmpSum += Numbers.GetDigitAt(v, i) * Ponderer[contadorPonderador];
				// Wraps to index 0 after the last weight, so {2,1} applies 2,1,2,1 in turn.
				contadorPonderador = (contadorPonderador == Ponderer.Length - 1) ? 0 : contadorPonderador + 1;
			}

			uint finalDigitValue = Numbers.GetDigitAt(tmpSum, 0);
			result = 10 - finalDigitValue;
			// A position-0 digit of 0 gives 10, which maps to 0; a digit of 7 gives 3.
			if (result == 10)
				result = 0;
			return result;
		}
		#endregion	
	}

}
