/// <summary>
/// 経過した時間を保存する。
/// 　1分99秒、1秒60以上の時間は表記がバグってしまう
/// </summary>
namespace Game.GameSystem
{
    public class ElapsedTime
    {

        /// <summary>
        /// Minutes, seconds and milliseconds are kept in separate fields. Each setter below clamps
        /// a negative value to zero and carries an excess of one unit into the next larger field.
        /// </summary>
        private int _milliSecond = 0;
        private int _second = 0;
        private int _minutes = 0;

        public int MilliSecond
        {
            get => _milliSecond;

            // Writes are ignored once Overflow is set. A value over 999 is reduced by 1000 and
            // carries one second, so 1250 stores 250 and adds 1 to Second. A negative value
            // becomes 0 without borrowing from Second.
            private set
            {
                if (Overflow)
                {
                    return;
                }

                if (value < 0)
                {
                    _milliSecond = 0;
                    return;
                }

                if (value > 999)
                {
                    _milliSecond = value - 1000;
                    Second++;
                    return;
                }

                _milliSecond = value;
            }
        }

        public int Second
        {
            get => _second;

            // Follows the same rules as MilliSecond, one unit up. For example, 75 stores 15 and
            // adds 1 to Minutes, which may itself overflow.
            private set
            {
                if (Overflow)
                {
                    return;
                }

                if (value < 0)
                {
                    _second = 0;
                    return;
                }

                if (value > 59)
                {
                    _second = value - 60;
                    Minutes++;
                    return;
                }

                _second = value;
            }
        }

        public int Minutes
        {
            get => _minutes;

            // Minutes is the top field, so instead of carrying it saturates. Above 99, all three
            // fields are pinned to 99:59:999 and Overflow is set. Overflow is assigned last
            // because the Second and MilliSecond setters ignore writes once it is true.
            private set
            {
                if (Overflow)
                {
                    return;
                }

                if (value < 0)
                {
                    _minutes = 0;
                    return;
                }

                if (value > 99)
                {
                    _minutes = 99;
                    Second = 59;
                    MilliSecond = 999;
                    Overflow = true;
                    return;
                }

                _minutes = value;
            }
        }

        /// <summary>
        /// Once this is true every setter ignores writes, so the value is frozen. ToString prints
        /// it as dashes, and &lt; and &gt; rank it above any time that has not overflowed.
        /// </summary>
        public bool Overflow { get; private set; }

        /// <summary>
        /// 時間が0を返す
        /// </summary>
        public static ElapsedTime ZeroTime => new ElapsedTime();

        /// <summary>
        /// 一番大きい時間を返す
        /// </summary>
        public static ElapsedTime MaxTime => new ElapsedTime(999, 59, 99);

        /// <summary>
        /// 99:59:999以上の時間を返す
        /// </summary>
        public static ElapsedTime OverflowTime
        {
            get
            {
                // Starts from MaxTime so that one added minute takes the Minutes overflow path: 99
                // + 1 = 100, which pins the fields and sets Overflow.
                ElapsedTime time = MaxTime;
                time.AddMinutesTime(1);
                return time;
            }
        }

        public ElapsedTime()
        {
            MilliSecond = 0;
            Second = 0;
            Minutes = 0;
            Overflow = false;
        }

        /// <summary>
        /// The arguments run milliseconds, seconds, minutes, the reverse of the display order. For
        /// example, (1500, 59, 2) stores 500 ms and carries to 1 s; adding 59 reaches 60 s, which
        /// carries again, ending at 03:00:500.
        /// </summary>
        public ElapsedTime(int milliSecond, int second, int minutes)
        {
            // Added, not set, so a carry from the smaller field is kept.
            this.MilliSecond = milliSecond;
            this.Second += second;
            this.Minutes += minutes;
            this.Overflow = false;
        }

        /// <summary>
        /// Reads the format that ToString writes. The all-dash text for an overflowed time gives an
        /// overflowed instance whose fields stay zero.
        /// </summary>
        public ElapsedTime(string strTime)
        {
            if (strTime == "--:--:---")
            {
                this.Overflow = true;
                return;
            }

            // Needs at least three colon-separated parts, and any part that is not an integer
            // counts as 0. Minutes are set first, so a seconds carry lands on the stored minutes:
            // "01:75:000" gives 02:15:000.
            string[] splitTime = strTime.Split(':');

            if (int.TryParse(splitTime[0], out int parseItem))
            {
                this.Minutes = parseItem;
            }
            else
            {
                this.Minutes = 0;
            }

            if (int.TryParse(splitTime[1], out parseItem))
            {
                this.Second = parseItem;
            }
            else
            {
                this.Second = 0;
            }

            if (int.TryParse(splitTime[2], out parseItem))
            {
                this.MilliSecond = parseItem;
            }
            else
            {
                this.MilliSecond = 0;
            }
        }

        public void AddMiliSecondTime(int milliSecond)
        {
            // Goes through the setter, so the carry and clamping rules apply to the new total.
            this.MilliSecond += milliSecond;
        }

        public void AddSecondTime(int second)
        {
            this.Second += second;
        }

        public void AddSecondTime(float second)
        {
            // Splits the float into a millisecond fraction, truncated below 1 ms, and whole
            // seconds. 2.75 adds 750 ms, then 2 s. Milliseconds go first, so any carry they cause
            // reaches Second before the whole seconds are added.
            this.MilliSecond += (int)((second - (int)second) * 1000);
            this.Second += (int)second;
        }

        public void AddMinutesTime(int minutes)
        {
            this.Minutes += minutes;
        }

        /// <summary>
        /// Any overflowed operand makes both == and != false, so they are not opposites for such
        /// times. Null equals only null.
        /// </summary>
        public static bool operator ==(ElapsedTime left, ElapsedTime right)
        {
            if (left is null || right is null)
            {
                return left is null && right is null;
            }

            if (left.Overflow || right.Overflow)
            {
                return false;
            }

            if (left.Minutes == right.Minutes && left.Second == right.Second &&
                                left.MilliSecond == right.MilliSecond)
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(ElapsedTime left, ElapsedTime right)
        {
            if (left is null || right is null)
            {
                return !(left is null && right is null);
            }

            if (left.Overflow || right.Overflow)
            {
                return false;
            }

            if (left.Minutes != right.Minutes || left.Second != right.Second ||
                                 left.MilliSecond != right.MilliSecond)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 左辺の経過時間が右辺の経過時間よりも小さいならtrueを返す
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <(ElapsedTime left, ElapsedTime right)
        {
            // Neither operand may be null. An overflowed time sorts above every time that has not
            // overflowed. When both or neither have overflowed, the fields decide.
            if (left.Overflow && !right.Overflow)
            {
                return false;
            }

            if (!left.Overflow && right.Overflow)
            {
                return true;
            }

            // The comparison is ordered minutes, then seconds, then milliseconds. 01:59:999 <
            // 02:00:000 is settled by minutes alone, while 02:10:000 < 02:10:005 reaches the
            // millisecond test only after both higher fields tie.
            if (left.Minutes < right.Minutes)
            {
                return true;
            }

            if (left.Minutes == right.Minutes)
            {
                if (left.Second < right.Second)
                {
                    return true;
                }
                else if (left.Second == right.Second)
                {
                    if (left.MilliSecond < right.MilliSecond)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 左辺の経過時間が右辺の経過時間よりも大きいならtrueを返す
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator >(ElapsedTime left, ElapsedTime right)
        {
            // Mirrors < with the same null precondition and overflow ordering. Equal times make
            // both < and > false.
            if (left.Overflow && !right.Overflow)
            {
                return true;
            }

            if (!left.Overflow && right.Overflow)
            {
                return false;
            }

            if (left.Minutes > right.Minutes)
            {
                return true;
            }

            if (left.Minutes == right.Minutes)
            {
                if (left.Second > right.Second)
                {
                    return true;
                }
                else if (left.Second == right.Second)
                {
                    if (left.MilliSecond > right.MilliSecond)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This is the inverse of the string constructor. For example, 3 min 5 s 30 ms prints
        /// "03:05:030", with minutes padded to two digits and milliseconds to three.
        /// </summary>
        public override string ToString()
        {
            if (Overflow)
            {
                return "--:--:---";
            }
            else
            {
                return string.Format("{0:D2}:{1:D2}:{2:D3}", Minutes, Second, MilliSecond);
            }
        }
    }
}
