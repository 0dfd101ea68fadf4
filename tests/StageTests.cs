/*
 * Tests the flow of a stage. The on-screen timer text is parsed into ElapsedTime so it can be
 * compared. Other tests cover pausing with Escape, the goal saving the time and AllowStage, and
 * GameMaster messages that reload, go on, return to the menu and quit.
 */
using System.Collections.Generic;
using System.IO;
using Game.Example;
using Game.GameSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 5 to 8: the stage's flow.</summary>
    public class StageTests
    {
        /// <summary>
        /// Parses the Time text; the constructor order is milliseconds, seconds, minutes.
        /// </summary>
        static ElapsedTime Timer() => new ElapsedTime(Engine.Find<Text>("Time").text);

        static string StageName() => (string)Scenes.Get(Engine.Find<GameMaster>("GameMaster"), "NowStage");

        [Fact]
        public void TheTimerCountsPlayTimeWithoutAnException()
        {
            Engine.Load("Stage1");
            Engine.Run(1f);
            Assert.Matches(@"^\d\d:\d\d:\d\d\d$", Engine.Find<Text>("Time").text);
            // After one second of play the timer lies strictly between 0.9 s and 1 s.
            Assert.True(Timer() > new ElapsedTime(900, 0, 0) && Timer() < new ElapsedTime(0, 1, 0));
            // Engine.Console holds what the game wrote since the last load, so this checks that no
            // exception was printed.
            Assert.DoesNotContain("Exception", Engine.Console.ToString());
        }

        [Fact]
        public void EscapePausesAndEscapeOrContinueResumes()
        {
            Engine.Load("Stage1");
            Engine.Run(0.5f);
            Engine.Hold(KeyCode.Escape);
            Engine.Release(KeyCode.Escape);
            // The text is taken after the pause frame. It is still the same 0.5 s later, with time
            // scale 0.
            var paused = Engine.Find<Text>("Time").text;
            Engine.Run(0.5f);
            Assert.NotNull(GameObject.Find("PauseMenu"));
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(paused, Engine.Find<Text>("Time").text);

            Engine.Hold(KeyCode.Escape);
            // A second Escape resumes play: the menu closes and the timer moves on.
            Engine.Release(KeyCode.Escape, 0.5f);
            Assert.Null(GameObject.Find("PauseMenu"));
            Assert.NotEqual(paused, Engine.Find<Text>("Time").text);

            Engine.Hold(KeyCode.Escape);
            Engine.Release(KeyCode.Escape);
            // The Continue message also resumes play from the pause.
            Engine.Send("GameMaster", "Continue");
            Assert.Null(GameObject.Find("PauseMenu"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void TheGoalSavesTheTimeAndUnlocksTheNextStageForTheMenu()
        {
            Engine.Load("Stage1");
            Engine.Run(0.5f);
            // x 35 reaches the goal. The shown time is saved as stage 1's time, AllowStage becomes
            // 1 and PlayerPrefs.txt is written.
            GameObject.Find("Player").transform.position = new Vector3(35, 1.5f, 0);
            Engine.Run(0.1f);
            Assert.NotNull(GameObject.Find("GoalUI"));
            var time = Engine.Find<Text>("Time").text;
            Assert.Equal(time, GameDate.StageTime[0]);
            Assert.Equal(1, GameDate.AllowStage);
            Assert.Contains("AllowStage\t1", File.ReadAllText("PlayerPrefs.txt"));

            // Reloading the menu without clearing shows the saved time in Time1.
            Engine.Load("MenuScene", false);
            Assert.Equal(time, Engine.Find<Text>("Time1").text);
        }

        [Fact]
        public void TheGoalKeepsAFasterTimeAndUnlocksNothingPastStageThree()
        {
            Engine.Load("Stage3");
            // Set after the load, which cleared saved data. The 1 ms record beats any real run, so
            // it stays, and AllowStage stays 2 after stage 3.
            GameDate.AllowStage = 2;
            GameDate.StageTime = new List<string> { "--:--:---", "--:--:---", "00:00:001", "--:--:---", "--:--:---" };
            Engine.Run(0.5f);
            GameObject.Find("Player").transform.position = new Vector3(35, 1.5f, 0);
            Engine.Run(0.1f);
            Assert.Equal("00:00:001", GameDate.StageTime[2]);
            Assert.Equal(2, GameDate.AllowStage);
        }

        [Fact]
        public void MenuActionsReloadGoOnReturnAndQuit()
        {
            Engine.Load("Stage1");
            Engine.Run(1f);
            // GameReset shows the loading bar and reloads Stage1, and the timer starts again below
            // 0.2 s.
            Engine.Send("GameMaster", "GameReset");
            Assert.NotNull(GameObject.Find("Loading(Clone)"));
            Engine.Run(0.1f);
            Assert.Equal("Stage1", StageName());
            Assert.True(Timer() < new ElapsedTime(200, 0, 0));

            Engine.Send("GameMaster", "NextGame");
            Engine.Run(0.1f);
            Assert.Equal("Stage2", StageName());

            Engine.Send("GameMaster", "ReturnMenu");
            Engine.Run(0.1f);
            Assert.NotNull(GameObject.Find("Menu"));

            Engine.Load("Stage3");
            Engine.Send("GameMaster", "GameEnd");
            // GameEnd leaves isPlaying false, so it is set back for the tests that follow.
            Assert.False(Application.isPlaying);
            Application.isPlaying = true;
        }
    }
}
