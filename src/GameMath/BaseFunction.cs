namespace Game.GameMath
{
    /// <summary>
    /// 関数のクラスの継承して使えるようにする
    /// </summary>
    public abstract class BaseFunction
    {
        /// <summary>
        /// y切片
        /// </summary>
        public float YIntercept { get; private set; }

        /// <summary>
        /// Holds only the y-intercept; derived classes define the curve.
        /// </summary>
        public BaseFunction(float yIntercept)
        {
            this.YIntercept = yIntercept;
        }

        // <summary>
        // そのx座標でのy座標を求める
        // </summary>
        public abstract float Function(float xValue);

        /// <summary>
        /// そのy座標でのx座標を求める
        /// </summary>
        /// <param name="yValue"></param>
        /// <returns></returns>
        public abstract float InverseFunction(float yValue);
    }
}
