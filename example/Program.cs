using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using Game.GameSystem;
using Game.MeshMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Example
{
    /// <summary>
    /// Does the engine's part: loads MenuScene, then runs frames on commands read from standard input
    /// and prints after each one what a screen would show.
    /// </summary>
    public static class Program
    {
        const float Frame = 1f / 60;

        public static void Main()
        {
            Scenes.Register();
            var load = SceneManager.LoadSceneAsync("MenuScene");
            while (!load.isDone) EngineLoop.Step(Frame);
            Console.WriteLine(Status());

            string line;
            while (Application.isPlaying && (line = Console.ReadLine()) != null)
            {
                if (string.IsNullOrWhiteSpace(line)) continue;
                var error = Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
                Console.WriteLine(error ?? Status());
            }
            // The end of input closes the game's window.
            if (Application.isPlaying) Application.Quit();
        }

        /// <summary>Carries out one command; returns a message for a wrong line.</summary>
        static string Run(string[] words)
        {
            var numbers = CultureInfo.InvariantCulture;
            switch (words[0])
            {
                case "hold":
                case "release":
                    if (words.Length != 2 || !Enum.TryParse(words[1], out KeyCode key)) return "usage: " + words[0] + " KEY (a KeyCode name)";
                    if (words[0] == "hold") EngineLoop.HeldKeys.Add(key);
                    else EngineLoop.HeldKeys.Remove(key);
                    return null;
                case "mouse":
                    if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, numbers, out var dx) ||
                        !float.TryParse(words[2], NumberStyles.Float, numbers, out var dy)) return "usage: mouse DX DY";
                    EngineLoop.Axes["MouseX"] = dx;
                    EngineLoop.Axes["MouseY"] = dy;
                    return null;
                case "wait":
                    if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, numbers, out var seconds)) return "usage: wait SECONDS";
                    for (int i = 0; i < Math.Round(seconds / Frame) && Application.isPlaying; i++) EngineLoop.Step(Frame);
                    return null;
                case "send":
                    if (words.Length != 3) return "usage: send OBJECT MESSAGE";
                    var target = GameObject.Find(words[1]);
                    if (target == null) return "no object " + words[1];
                    target.SendMessage(words[2]);
                    return null;
                default:
                    return "unknown command: " + words[0] + " (hold, release, mouse, wait, send)";
            }
        }

        /// <summary>One line: what the screen shows now.</summary>
        public static string Status()
        {
            string status;
            var master = GameObject.Find("GameMaster");
            if (master == null)
            {
                var cameras = Enumerable.Range(1, 3).Select(i => GameObject.Find("Camera" + i)?.GetComponent<CinemachineVirtualCamera>()).ToList();
                int selected = cameras.FindIndex(c => c != null && c.Priority == cameras.Max(m => m?.Priority ?? 0));
                var times = Enumerable.Range(1, 3).Select(i => GameObject.Find("Time" + i)?.GetComponent<Text>().text);
                status = $"MenuScene | stage {selected + 1} | times {string.Join(" ", times)} | " +
                    $"{Screen.width}x{Screen.height} {(Screen.fullScreen ? "fullscreen" : "windowed")}";
            }
            else
            {
                var player = GameObject.Find("Player");
                var rings = GameObject.Find("Rings").transform.Cast<Transform>().Select(r => r.GetComponent<DonutMesh>().Angle.ToString("0", CultureInfo.InvariantCulture));
                bool aiming = GameObject.Find("AimCamera1").GetComponent<CinemachineVirtualCamera>().Priority >
                              GameObject.Find("PlayCamera1").GetComponent<CinemachineVirtualCamera>().Priority;
                status = $"{Scenes.Get(master.GetComponent<GameMaster>(), "NowStage")} | time {GameObject.Find("Time").GetComponent<Text>().text}" +
                    $" | pause {(GameObject.Find("PauseMenu") != null ? "on" : "off")} | goal {(GameObject.Find("GoalUI") != null ? "on" : "off")}" +
                    $" | player {(player == null ? "-" : ((Vector2)player.transform.position).ToString())} | rings {string.Join(" ", rings)}" +
                    $" | life {GameObject.Find("Life").transform.childCount} | camera {(aiming ? "aim" : "play")}" +
                    $" | sights {GameObject.FindGameObjectsWithTag("Sight").Length}" +
                    $" | Enemy {(GameObject.Find("Enemy") != null ? "yes" : "no")} | Block {(GameObject.Find("Block") != null ? "yes" : "no")}" +
                    $" | stones {GameObject.FindGameObjectsWithTag("Stone").Length}" +
                    $" | lift {GameObject.Find("Lift").transform.position.y.ToString("0.00", CultureInfo.InvariantCulture)}";
            }
            var loading = GameObject.Find("Loading(Clone)");
            if (loading != null) status += $" | loading {loading.GetComponent<Slider>().value:0.00}";
            return status;
        }
    }
}
