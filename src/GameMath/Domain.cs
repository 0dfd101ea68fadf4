/*
 * Holds an inclusive range of x values, Min to Max, that LimitedLinearFunction uses to reject
 * inputs. Nothing checks that Min does not exceed Max.
 */
namespace Game.GameMath
{
    public struct Domain
    {
        /// <summary>
        /// 取れる値の最小
        /// </summary>
        public float Min { get; set; }
        /// <summary>
        /// 取れる値の最大
        /// </summary>
        public float Max { get; set; }

        public Domain(float min, float max)
        {
            this.Min = min;
            this.Max = max;
        }
    }
}
