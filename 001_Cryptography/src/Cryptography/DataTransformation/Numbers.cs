using System;
using System.Globalization;

namespace AldeTo.Fx.Utilities.DataTransformation
{
	public static class Numbers
	{
		/// <summary>
		/// Cantidad de digitos de la parte entera del numero
		/// </summary>
		public static ulong CountDigits(double v)
		{
			// Sign and fraction are dropped before counting, so -123.9 gives 3 and 0 gives 1.
			return (ulong)Math.Truncate(Math.Abs(v)).ToString("F0", CultureInfo.InvariantCulture).Length;
		}

		/// <summary>
		/// Digito en la posicion indicada, siendo 0 la posicion de las unidades
		/// </summary>
		public static uint GetDigitAt(decimal v, uint position)
		{
			// Sign and fraction are dropped. For 4075, position 2 gives 0, and positions past the
			// last digit give 0.
			decimal rest = decimal.Truncate(Math.Abs(v));
			for (uint i = 0; i < position; i++)
				rest = decimal.Truncate(rest / 10);
			return (uint)(rest % 10);
		}
	}
}
