/*
 * Models y = Slope·x + YIntercept together with its inverse, which solves for x.
 */
namespace Game.GameMath
{
    public class LinearFunction : BaseFunction
    {
        /// <summary>
        /// 傾き
        /// </summary>
        public float Slope { get; private set; }

        public LinearFunction(float slope, float yIntercept) : base(yIntercept)
        {
            this.Slope = slope;
        }

        /// <summary>
        /// xのときのyを返す
        /// </summary>
        /// <param name="xValue"></param>
        /// <returns></returns>
        public override float Function(float xValue)
        {
            return (this.Slope * xValue) + this.YIntercept;
        }

        /// <summary>
        /// yに着地するときのxを返す
        /// </summary>
        /// <param name="yValue"></param>
        /// <returns></returns>
        public override float InverseFunction(float yValue)
        {
            // For example, slope 2, intercept 1 and y 5 give x 2. Slope 0 divides by zero in float
            // arithmetic, which gives infinity, or NaN when y equals the intercept, and throws no
            // exception.
            return (yValue - this.YIntercept) / this.Slope;
        }
    }
}
