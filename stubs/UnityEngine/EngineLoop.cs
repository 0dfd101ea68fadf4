// Stand-in for the Unity engine: the frame loop, time, input and scene loading that the engine runs
// around the scripts. EngineLoop is the host's side, used by the example and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Scene name -> the code that builds that scene.</summary>
        public static Dictionary<string, Action> Scenes { get; } = new Dictionary<string, Action>();
        public static HashSet<KeyCode> HeldKeys { get; } = new HashSet<KeyCode>();
        public static Dictionary<string, float> Axes { get; } = new Dictionary<string, float>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> PendingDestroys = new List<(Object, float)>();
        internal static bool Building;
        internal static int Frame;
        internal static AsyncOperation PendingLoad;
        static string pendingScene;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>One frame: time, fixed steps, Update, coroutines, then the destroys that are due.</summary>
        public static void Step(float deltaTime)
        {
            Frame++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            AdvanceLoad();

            fixedTime += Time.deltaTime;
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                RunStarts();
                foreach (var behaviour in Live()) Send(behaviour, "FixedUpdate");
                Physics.Step();
                foreach (var coroutine in Coroutines.ToList())
                {
                    if (coroutine.Waiting is WaitForFixedUpdate && !coroutine.Finished) coroutine.Resume();
                }
                Coroutines.RemoveAll(c => c.Finished);
            }

            RunStarts();
            foreach (var behaviour in Live()) Send(behaviour, "Update");

            foreach (var coroutine in Coroutines.ToList())
            {
                if (coroutine.Finished) continue;
                bool due = coroutine.Waiting is WaitForSeconds
                    ? Time.time >= coroutine.ResumeTime
                    : !(coroutine.Waiting is WaitForFixedUpdate) && coroutine.YieldFrame < Frame;
                if (due) coroutine.Resume();
            }
            Coroutines.RemoveAll(c => c.Finished);

            foreach (var pending in PendingDestroys.Where(p => p.time <= Time.time).ToList())
            {
                PendingDestroys.Remove(pending);
                DestroyNow(pending.obj);
            }
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Behaviours.ToList().Where(b => !b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy);

        static void RunStarts()
        {
            for (int i = 0; i < Behaviours.Count; i++)
            {
                var behaviour = Behaviours[i];
                if (!behaviour.started && behaviour.awoken && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        internal static AsyncOperation LoadScene(string sceneName)
        {
            if (!Scenes.ContainsKey(sceneName)) throw new ArgumentException("Unknown scene: " + sceneName);
            pendingScene = sceneName;
            PendingLoad = new AsyncOperation();
            return PendingLoad;
        }

        static void AdvanceLoad()
        {
            if (PendingLoad is null) return;
            if (PendingLoad.progress < 0.9f - 1e-4f)
            {
                PendingLoad.progress = Math.Min(0.9f, PendingLoad.progress + 0.3f);
                return;
            }
            var done = PendingLoad;
            PendingLoad = null;
            foreach (var obj in Objects.ToList()) DestroyNow(obj);
            PendingDestroys.Clear();
            Physics.Clear();
            Building = true;
            try
            {
                Scenes[pendingScene]();
            }
            finally
            {
                Building = false;
            }
            foreach (var obj in Objects.ToList()) obj.Wake();
            done.progress = 1;
            done.isDone = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList()) DestroyNow(child.gameObject);
                gameObject.transform.SetParent(null, false);
                foreach (var component in gameObject.components) component.destroyed = true;
                gameObject.destroyed = true;
                Objects.Remove(gameObject);
                Behaviours.RemoveAll(b => b.gameObject == (object)gameObject);
                Coroutines.RemoveAll(c => c.Owner.gameObject == (object)gameObject);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour) Behaviours.Remove(behaviour);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message on a component if it has one; an exception is written to the console.</summary>
        internal static void Send(Component target, string name, object value = null)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float time { get; internal set; }
        internal static float unscaledTime;
    }

    public enum KeyCode
    {
        R, Escape, F11, RightArrow, LeftArrow, KeypadEnter, Mouse0, Mouse1
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => EngineLoop.HeldKeys.Contains(key);
        public static float GetAxis(string axisName) => EngineLoop.Axes.TryGetValue(axisName, out var value) ? value : 0;
        public static Vector3 mousePosition { get; set; }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}
