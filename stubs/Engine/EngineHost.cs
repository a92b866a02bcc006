// Stands in for the Unity player: scene loading, the frame loop, and the host's controls (stand-in only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public bool done;
        }

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Component> _all = new List<Component>();
        internal static readonly List<(double due, Object obj)> _doomed = new List<(double, Object)>();
        internal static readonly Dictionary<string, (int index, Action build)> _scenes = new Dictionary<string, (int, Action)>();
        internal static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int _hold, _frame;
        internal static double _time, _unscaled;
        internal static float _dt = 0.02f;
        internal static bool _inFixed, _online = true;
        internal static Scene _active;

        public static Action<string> LogSink = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }

        public static void Reset(string dataPath)
        {
            foreach (var go in _objects) go._destroyed = true;
            foreach (var c in _all) c._destroyed = true;
            _objects.Clear();
            _all.Clear();
            _doomed.Clear();
            _scenes.Clear();
            _loads.Clear();
            _invokes.Clear();
            _coroutines.Clear();
            Physics.Clear();
            _hold = _frame = 0;
            _time = _unscaled = 0;
            _dt = 0.02f;
            Time.timeScale = 1;
            _active = default;
            Input.Clear();
            _online = true;
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            QuitRequested = false;
            LayerMask.ResetNames();
            RenderSettings.fog = false;
            RenderSettings.skybox = null;
            AudioListener.volume = 1;
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => _scenes[name] = (buildIndex, build);

        internal static string SceneName(int buildIndex) => _scenes.FirstOrDefault(s => s.Value.index == buildIndex).Key;

        public static void LoadScene(string name)
        {
            var scene = _scenes[name];
            foreach (var go in _objects.ToArray())
                if (!go._destroyed && go.transform._parent == null && !go._ddol && !go._prefab) go.Kill();
            _active = new Scene(scene.index);
            _hold++;
            try { scene.build(); }
            finally { _hold--; }
            if (_hold > 0) return;
            for (int i = 0; i < _all.Count; i++)
                (_all[i] as Behaviour)?.UpdateState();
        }

        public static void Frame()
        {
            _frame++;
            // Every frame advances a fixed 0.02 s (scaled by timeScale for game time), so
            // FixedUpdate and physics run exactly once per frame, whereas in Unity frame time
            // varies and FixedUpdate may run zero or several times in one frame.
            _unscaled += 0.02;
            _dt = 0.02f * Time.timeScale;
            _time += _dt;
            Input.NextFrame();
            _all.RemoveAll(c => c._destroyed);
            _objects.RemoveAll(g => g._destroyed);
            foreach (var c in _all.ToArray())
                if (c is MonoBehaviour b && b._onEnabled && !b._started)
                {
                    b._started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            if (Time.timeScale > 0)
            {
                _inFixed = true;
                Broadcast("FixedUpdate");
                Physics.Step();
                _inFixed = false;
            }
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            foreach (var c in _all.ToArray())
            {
                if (c is NavMeshAgent agent && agent._onEnabled) agent.Step();
                if (c is Animator animator && animator._onEnabled) animator.Step();
            }
            Broadcast("LateUpdate");
            var due = _doomed.Where(d => d.due <= _time + 1e-6).ToList();
            _doomed.RemoveAll(d => d.due <= _time + 1e-6);
            foreach (var d in due)
            {
                if (d.obj is GameObject go) go.Kill();
                else if (d.obj is Component comp) comp.Kill();
                else d.obj._destroyed = true;
            }
            foreach (var op in _loads.ToArray())
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                _loads.Remove(op);
                LoadScene(op._scene);
                op.progress = 1;
                op.isDone = true;
                break;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / 0.02);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Shutdown()
        {
            foreach (var c in _all.ToArray())
                if (c is MonoBehaviour b && b._onEnabled) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static GameObject Prefab(string name) => new GameObject(name) { _prefab = true };
        public static void SetAxis(string axis, float value) => Input._axes[axis] = value;
        public static void SetOnline(bool online) => _online = online;
        public static void SetLayerName(int layer, string name) => LayerMask.SetName(layer, name);
        public static IEnumerable<GameObject> AllObjects() => _objects.Where(g => !g._destroyed && !g.InPrefab).ToArray();

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input._held.Add(key);
            else Input._held.Remove(key);
        }

        internal static void Refresh(GameObject go)
        {
            if (_hold > 0) return;
            foreach (var c in go._components.ToArray()) (c as Behaviour)?.UpdateState();
            foreach (var t in go.transform._children.ToArray()) Refresh(t.gameObject);
        }

        static void Broadcast(string message)
        {
            foreach (var c in _all.ToArray())
                if (c is MonoBehaviour b && b._onEnabled && b._started) Call(b, message);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return _methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name (private too); an exception is logged and play goes on.</summary>
        internal static object Call(Component target, string name, object arg = null)
        {
            if (!(target is MonoBehaviour)) return null;
            var m = Method(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogSink("EXCEPTION: " + e.InnerException); }
            return null;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
            => _invokes.Add(new Invocation { owner = owner, method = method, due = _time + time, rate = rate });

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in _invokes)
                if (i.owner == owner && i.method == method) i.done = true;
        }

        static void RunInvokes()
        {
            foreach (var i in _invokes.ToArray())
            {
                if (i.done || i.due > _time + 1e-6) continue;
                if (i.owner._destroyed) { i.done = true; continue; }
                if (i.rate > 0) i.due += i.rate;
                else i.done = true;
                if (Method(i.owner.GetType(), i.method) == null) LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
            _invokes.RemoveAll(i => i.done);
        }

        static void LogError(string message) => Debug.LogError(message);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines)
                if (co._owner == owner) co._done = true;
        }

        static void Step(Coroutine co)
        {
            while (co._stack.Count > 0)
            {
                var e = co._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    LogSink("EXCEPTION: " + ex);
                    break;
                }
                if (!more)
                {
                    co._stack.Pop();
                    continue;
                }
                if (e.Current is IEnumerator inner)
                {
                    co._stack.Push(inner);
                    continue;
                }
                co._wait = e.Current is WaitForSeconds w ? _time + w._seconds : e.Current;
                co._frame = _frame;
                return;
            }
            co._done = true;
        }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) { co._done = true; continue; }
                bool ready = co._frame < _frame && (co._wait is double due ? _time + 1e-6 >= due
                    : co._wait is Coroutine other ? other._done : !(co._wait is AsyncOperation op) || op.isDone);
                if (ready) Step(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }
    }
}
