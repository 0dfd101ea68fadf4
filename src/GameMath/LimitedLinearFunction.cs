/*
 * Restricts a LinearFunction to a Domain of x values. Both directions return NaN when the x
 * involved lies outside Min..Max, and the bounds themselves count as inside.
 */
namespace Game.GameMath
{
    public class LimitedLinearFunction : LinearFunction
    {
        /// <summary>
        /// このオブジェクトが取れるxの値の範囲
        /// </summary>
        public Domain Domain { get; private set; }

        public LimitedLinearFunction(float slope, float yIntercept, Domain domain) : base(slope, yIntercept)
        {
            this.Domain = domain;
        }

        public override float Function(float xValue)
        {
            if (xValue < this.Domain.Min || this.Domain.Max < xValue)
            {
                return float.NaN;
            }
            else
            {
                return base.Function(xValue);
            }
        }

        public override float InverseFunction(float yValue)
        {
            // The inverse is computed first and the resulting x is then checked. For example, with
            // slope 2, intercept 1 and domain 0..3, y 9 gives x 4, which is outside, so the result
            // is NaN.
            float xValue = base.InverseFunction(yValue);
            if (xValue < this.Domain.Min || this.Domain.Max < xValue)
            {
                return float.NaN;
            }
            return xValue;
        }
    }
}
