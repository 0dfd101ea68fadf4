/*
 * Drives the menu scene with held keys. The selected stage is read from which virtual camera has
 * priority 20. The tests also check the best-time texts, the audio source's one-shots and the
 * stage that GameMaster loads. Unlock seeds GameDate and then reloads without clearing it, so the
 * menu starts from that saved data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using Game.Example;
using Game.GameSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 1 to 4: the menu.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Single throws unless exactly one of Camera1 to Camera3 has priority 20.
        /// </summary>
        static int SelectedStage() =>
            Enumerable.Range(1, 3).Single(i => Engine.Find<CinemachineVirtualCamera>("Camera" + i).Priority == 20);

        /// <summary>
        /// The first load clears saved data. The values set after it survive the second load, which
        /// keeps saved data and so shows them at startup.
        /// </summary>
        static void Unlock(int allowStage, string firstTime)
        {
            Engine.Load("MenuScene");
            GameDate.AllowStage = allowStage;
            GameDate.StageTime = new List<string> { firstTime, "--:--:---", "--:--:---", "--:--:---", "--:--:---" };
            Engine.Load("MenuScene", false);
        }

        [Fact]
        public void ArrowsSelectWithinTheUnlockedStagesAndTheTextsShowBestTimes()
        {
            Engine.Load("MenuScene");
            // With AllowStage 0, holding right still leaves stage 1 selected.
            Engine.Hold(KeyCode.RightArrow, 0.1f);
            Engine.Release(KeyCode.RightArrow);
            Assert.Equal(1, SelectedStage());

            Unlock(2, "00:10:000");
            Assert.Equal("00:10:000", Engine.Find<Text>("Time1").text);
            // With AllowStage 2, holding right selects stage 2 after 0.2 s and stage 3 after 0.4
            // s. It then stays on 3, one past AllowStage.
            Engine.Hold(KeyCode.RightArrow, 0.2f);
            Assert.Equal(2, SelectedStage());
            Engine.Run(0.2f);
            Assert.Equal(3, SelectedStage());
            Engine.Run(0.5f);
            Assert.Equal(3, SelectedStage());

            // After a 0.4 s release, one frame of left steps back to stage 2.
            Engine.Release(KeyCode.RightArrow, 0.4f);
            Engine.Hold(KeyCode.LeftArrow);
            Assert.Equal(2, SelectedStage());
        }

        [Fact]
        public void AClickPlaysTheDecisionSoundShowsTheLoadingBarAndLoadsTheSelectedStage()
        {
            // AllowStage 1 opens stage 2. One frame of right selects it, and a click of Mouse0
            // confirms.
            Unlock(1, "--:--:---");
            Engine.Hold(KeyCode.RightArrow);
            Engine.Release(KeyCode.RightArrow);
            Engine.Hold(KeyCode.Mouse0);
            Engine.Release(KeyCode.Mouse0);
            Assert.Equal("Decision", Engine.Find<AudioSource>("Audio").OneShots.Last().name);
            // LastPlayCorse counts from zero, so stage 2 is stored as 1.
            Assert.Equal(1, GameDate.LastPlayCorse);

            // The loading bar appears 0.7 s after the click. Its slider reads 0.3 to 1 a frame
            // later, and 0.1 s after that Stage2 is loaded.
            Engine.Run(0.7f);
            var loading = GameObject.Find("Loading(Clone)");
            Assert.NotNull(loading);
            Engine.Run(Engine.Frame);
            Assert.InRange(loading.GetComponent<Slider>().value, 0.3f, 1f);

            Engine.Run(0.1f);
            Assert.Equal("Stage2", Scenes.Get(Engine.Find<GameMaster>("GameMaster"), "NowStage"));
        }

        [Fact]
        public void KeypadEnterStartsTheSelectedStageToo()
        {
            Engine.Load("MenuScene");
            Engine.Hold(KeyCode.KeypadEnter);
            // With nothing unlocked, KeypadEnter starts Stage1.
            Engine.Release(KeyCode.KeypadEnter, 1);
            Assert.Equal("Stage1", Scenes.Get(Engine.Find<GameMaster>("GameMaster"), "NowStage"));
        }

        [Fact]
        public void HoldingRForOverFiveSecondsClearsTheSavedData()
        {
            Unlock(2, "00:10:000");
            // After 4.5 s of R the data is still there; by 5.5 s it is cleared.
            Engine.Hold(KeyCode.R, 4.5f);
            Assert.Equal(2, GameDate.AllowStage);

            Engine.Run(1f);
            Assert.Equal(0, GameDate.AllowStage);
            Assert.All(GameDate.StageTime, t => Assert.Equal("--:--:---", t));

            // Closing the game writes the cleared data.
            Application.Quit();
            // Quit leaves isPlaying false, and the next tests need it true.
            Application.isPlaying = true;
            // The file holds one name and value per line, separated by a tab.
            Assert.Contains("AllowStage\t0", File.ReadAllText("PlayerPrefs.txt"));
        }

        [Fact]
        public void F11GoesFullScreenAndEscapeBackToAWindow()
        {
            Engine.Load("MenuScene");
            Engine.Hold(KeyCode.F11);
            // F11 gives a 1920-wide full screen; Escape returns to a 1600 by 900 window.
            Assert.True(Screen.fullScreen);
            Assert.Equal(1920, Screen.width);

            Engine.Hold(KeyCode.Escape);
            Assert.False(Screen.fullScreen);
            Assert.Equal((1600, 900), (Screen.width, Screen.height));
        }
    }
}
