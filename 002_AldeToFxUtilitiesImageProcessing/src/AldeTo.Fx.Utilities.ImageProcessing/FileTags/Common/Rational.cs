/*
 * Fraction of two longs; Value divides as double, so denominator 0 gives infinity or NaN.
 */
namespace AldeTo.Fx.FileTags.Common
{
    public class Rational
    {
        public long Numerator { get; set; }
        public long Denominator { get; set; }

        public double Value
        {
            get { return (double)Numerator / Denominator; }
        }
    }
}
