using System;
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

        /// <summary>Loads a scene built by the given code and runs until it is in place.</summary>
        public static void Load(string name, Action build)
        {
            EngineLoop.Scenes[name] = build;
            Load(name);
        }

        public static void Load(string name)
        {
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
