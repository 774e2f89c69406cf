// Stand-in for Unity, not Unity's code. Engine is the stand-in's own frame loop, which the host
// (the example or a test) drives: it is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static int tapCount;
        internal static int frame;
        static Action buildScene;
        internal static string sceneName;
        internal static string pendingScene;

        /// <summary>The objects of the scene, in the order they were created.</summary>
        public static IEnumerable<GameObject> Objects => objects;

        internal static void Add(GameObject g) => objects.Add(g);

        /// <summary>Takes an object and its children out of the scene, to be copied by Instantiate.</summary>
        public static void KeepOutOfScene(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) KeepOutOfScene(child.gameObject);
        }

        /// <summary>Starts afresh at time 0 and builds the scene; SceneManager.LoadScene builds it again.</summary>
        public static void Start(string name, Action builder)
        {
            ClearScene();
            keysDown.Clear();
            mouseDown = false;
            tapCount = 0;
            frame = 0;
            pendingScene = null;
            AudioListener.volume = 1;
            sceneName = name;
            buildScene = builder;
            builder();
        }

        /// <summary>Holds a key down for the next frame only.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>A mouse press, or a touch tapped the given number of times, for the next frame only.</summary>
        public static void Press(int taps = 0)
        {
            mouseDown = taps == 0;
            tapCount = taps;
        }

        /// <summary>
        /// One frame: Start, then the host's input (taps and drags, as Unity's event system hands
        /// them on; an exception there is logged, as Unity's is), Update, coroutines, destroys,
        /// then a pending scene load.
        /// </summary>
        public static void Frame(Action input = null)
        {
            frame++;
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            try
            {
                input?.Invoke();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                if (b.started && IsLive(b)) Call(b, "Update");
            }
            foreach (Coroutine r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.gameObject.isDestroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frame >= r.wakeFrame && Time.time >= r.wakeTime - 1e-4f) Step(r);
            }
            foreach (var d in destroys.ToList())
            {
                if (Time.time >= d.time - 1e-4f)
                {
                    destroys.Remove(d);
                    Remove(d.target);
                }
            }
            keysDown.Clear();
            mouseDown = false;
            tapCount = 0;
            if (pendingScene != null)
            {
                ClearScene();
                sceneName = pendingScene;
                pendingScene = null;
                buildScene();
            }
        }

        /// <summary>Every scene object goes, with its routines and pending destroys.</summary>
        static void ClearScene()
        {
            foreach (GameObject g in objects) g.isDestroyed = true;
            objects.Clear();
            routines.Clear();
            destroys.Clear();
        }

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>());

        static bool IsLive(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>As in Unity, an exception in Start or Update is logged and the frame goes on.</summary>
        static void Call(MonoBehaviour b, string message)
        {
            var method = b.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(b, null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine r = new Coroutine { owner = owner, routine = routine };
            routines.Add(r);
            Step(r);
            return r;
        }

        internal static void StopRoutine(IEnumerator routine) => routines.RemoveAll(r => r.routine == routine);

        /// <summary>As in Unity, a script's exception is logged and ends only that routine.</summary>
        static void Step(Coroutine r)
        {
            bool more;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.wakeFrame = frame + 1;
            r.wakeTime = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void DestroyLater(GameObject g, float time) => destroys.Add((g, time));

        static void Remove(GameObject g)
        {
            g.isDestroyed = true;
            objects.Remove(g);
            g.transform.parent?.children.Remove(g.transform);
            foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
        }
    }

    public static class Time
    {
        public static float time => Engine.frame * Engine.FrameTime;
        public static float deltaTime => Engine.FrameTime;
    }

    public enum KeyCode { Escape, S, D, H, J, P }

    public struct Touch
    {
        public int tapCount;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        public static int touchCount => Engine.tapCount > 0 ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch { tapCount = Engine.tapCount };
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    public static class Screen
    {
        public static int width => 1536;
        public static int height => 2048;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string persistentDataPath { get; set; }
    }

    /// <summary>A perspective camera looking along its forward axis; fieldOfView is vertical, in degrees.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360);
        float Aspect => (float)Screen.width / Screen.height;

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float d = position.z;
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * TanHalf * Aspect * d, (2 * position.y / Screen.height - 1) * TanHalf * d, d);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float d = local.z;
            return new Vector3((local.x / (d * TanHalf * Aspect) + 1) / 2 * Screen.width, (local.y / (d * TanHalf) + 1) / 2 * Screen.height, d);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };

        /// <summary>At the end of the frame every scene object goes and the host's builder makes the scene again.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
