/*
 * Checks a linear function y = a·x + b built from (a, b): for (2, 1), x 2 gives 5 and 5 inverts to
 * 2. A variant limited to a domain gives NaN outside it.
 */
using Game.GameMath;
using Xunit;

namespace Game.Tests
{
    public class GameMathTests
    {
        [Fact]
        public void LinearFunctionGivesYForXAndXForY()
        {
            var function = new LinearFunction(2, 1);
            Assert.Equal(5, function.Function(2));
            Assert.Equal(2, function.InverseFunction(5));
        }

        [Fact]
        public void LimitedLinearFunctionIsNaNOutsideItsDomain()
        {
            // The domain includes its endpoint 3, which gives 7. For the inverse, y 9 would need x
            // 4, which lies outside the domain, so the result is NaN.
            var function = new LimitedLinearFunction(2, 1, new Domain(0, 3));
            Assert.Equal(7, function.Function(3));
            Assert.True(float.IsNaN(function.Function(3.5f)));
            Assert.True(float.IsNaN(function.Function(-1)));
            Assert.Equal(3, function.InverseFunction(7));
            Assert.True(float.IsNaN(function.InverseFunction(9)));
        }
    }
}
