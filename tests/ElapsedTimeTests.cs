/*
 * Checks the time value in minutes, seconds and milliseconds. It covers parsing from and
 * formatting to a colon-separated text, carrying between fields when adding, an overflow state
 * shown as dashes, and the comparison operators.
 */
using System;
using Game.GameSystem;
using Xunit;

namespace Game.Tests
{
    public class ElapsedTimeTests
    {
        [Fact]
        public void ParsesAndFormatsWithZeroPadding()
        {
            Assert.Equal("01:05:007", new ElapsedTime("01:05:007").ToString());
            // A field that does not parse becomes zero, and short fields are zero padded. "ab"
            // becomes 00, 5 becomes 05 and 7 becomes 007.
            Assert.Equal("00:05:007", new ElapsedTime("ab:5:7").ToString());
            // Text with fewer than three colon-separated parts throws.
            Assert.Throws<IndexOutOfRangeException>(() => new ElapsedTime("01:05"));
        }

        [Fact]
        public void OverflowFormReadsBackAndStaysFrozen()
        {
            var read = new ElapsedTime("--:--:---");
            Assert.True(read.Overflow);
            Assert.Equal("--:--:---", read.ToString());

            var time = ElapsedTime.MaxTime;
            // MaxTime is 99:59:999, as the checks below show. Adding a minute sets Overflow, and
            // from then on subtracting 30 seconds leaves every field unchanged.
            time.AddMinutesTime(1);
            Assert.True(time.Overflow);
            time.AddSecondTime(-30);
            Assert.Equal(99, time.Minutes);
            Assert.Equal(59, time.Second);
            Assert.Equal(999, time.MilliSecond);
        }

        [Fact]
        public void AddingCarriesIntoTheNextField()
        {
            var time = new ElapsedTime();
            // 1.2345 s becomes 1 s and 234 ms, and the rest is dropped. Adding 800 ms then gives
            // 1034 ms, which carries to 2 s and 34 ms.
            time.AddSecondTime(1.2345f);
            Assert.Equal("00:01:234", time.ToString());

            time.AddMiliSecondTime(800);
            Assert.Equal("00:02:034", time.ToString());

            time.AddSecondTime(58);
            Assert.Equal("01:00:034", time.ToString());
        }

        [Fact]
        public void ComparesFieldByFieldWithOverflowLargest()
        {
            // The constructor takes milliseconds, seconds and minutes in that order. So this value
            // is 0:59.500, which is below 1:00.000.
            var shorter = new ElapsedTime(500, 59, 0);
            var longer = new ElapsedTime(0, 0, 1);
            Assert.True(shorter < longer);
            Assert.True(longer > shorter);
            Assert.False(shorter < new ElapsedTime(500, 59, 0));
            Assert.True(new ElapsedTime(1, 2, 3) == new ElapsedTime(1, 2, 3));
            Assert.True(new ElapsedTime(1, 2, 3) != new ElapsedTime(2, 2, 3));

            var overflow = ElapsedTime.OverflowTime;
            Assert.True(longer < overflow);
            Assert.True(overflow > longer);
            // An overflow value is not equal even to another overflow value. Since != with an
            // ordinary value is also false, both == and != return false once overflow is involved.
            Assert.False(overflow == ElapsedTime.OverflowTime);
            Assert.False(overflow != longer);

            ElapsedTime none = null;
            // Comparing with null does not throw, whichever side is null.
            Assert.True(none == null);
            Assert.False(longer == null);
            Assert.True(longer != null);
        }
    }
}
