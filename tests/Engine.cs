using System;
using System.IO;
using Game.Example;
using Game.GameSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Loads scenes and runs frames as the engine would.</summary>
    static class Engine
    {
        public const float Frame = 1f / 60;

        /// <summary>What the game wrote to the console since the last load.</summary>
        public static StringWriter Console { get; private set; } = new StringWriter();

        /// <summary>Loads a scene built by the given code and runs until it is in place.</summary>
        public static void Load(string name, Action build)
        {
            EngineLoop.Scenes[name] = build;
            Load(name, false);
        }

        /// <summary>Loads one of the game's scenes, from cleared saved data unless told to keep it.</summary>
        public static void Load(string name, bool clearSaved = true)
        {
            if (clearSaved)
            {
                PlayerPrefs.DeleteAll();
                GameDate.DateReset();
                GameDate.LastPlayCorse = 0;
            }
            Scenes.Register();
            Console = new StringWriter();
            System.Console.SetOut(Console);
            EngineLoop.HeldKeys.Clear();
            EngineLoop.Axes.Clear();
            Time.timeScale = 1;
            var load = SceneManager.LoadSceneAsync(name);
            while (!load.isDone) EngineLoop.Step(Frame);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Frame); i++) EngineLoop.Step(Frame);
        }

        public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        public static void Send(string name, string message) => GameObject.Find(name).SendMessage(message);

        public static void Hold(KeyCode key, float seconds = Frame)
        {
            EngineLoop.HeldKeys.Add(key);
            Run(seconds);
        }

        public static void Release(KeyCode key, float seconds = Frame)
        {
            EngineLoop.HeldKeys.Remove(key);
            Run(seconds);
        }
    }
}
