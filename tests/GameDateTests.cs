/*
 * Checks the static save data backed by PlayerPrefs. After PlayerPrefs is cleared, DateReset
 * yields five unplayed stage times and AllowStage 0. Setting a property writes PlayerPrefs at
 * once, and DateReset reads those stored values back.
 */
using System.Collections.Generic;
using Game.GameSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameDateTests
    {
        [Fact]
        public void WithoutSavedDataEveryStageIsUnplayedAndOnlyTheFirstAllowed()
        {
            PlayerPrefs.DeleteAll();
            GameDate.DateReset();

            Assert.Equal(0, GameDate.AllowStage);
            Assert.Equal(5, GameDate.StageTime.Count);
            Assert.All(GameDate.StageTime, t => Assert.Equal("--:--:---", t));
            Assert.Equal(0, PlayerPrefs.GetInt("AllowStage"));
        }

        [Fact]
        public void SavedTimesAndStageReadBack()
        {
            PlayerPrefs.DeleteAll();
            GameDate.DateReset();

            GameDate.StageTime = new List<string> { "00:10:000", "--:--:---" };
            GameDate.AllowStage = 2;
            // The times are stored as one string, with a comma after every entry, the last one
            // included.
            Assert.Equal("00:10:000,--:--:---,", PlayerPrefs.GetString("StageTime"));

            GameDate.DateReset();
            // The reload keeps the stored count of two entries and does not pad the list to five.
            Assert.Equal(new List<string> { "00:10:000", "--:--:---" }, GameDate.StageTime);
            Assert.Equal(2, GameDate.AllowStage);
        }
    }
}
