// Stands in for UnityEngine's Component, Behaviour, MonoBehaviour, ScriptableObject and coroutine types.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        /// <summary>
        /// A tag that is not defined just compares false here, whereas Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();

        internal virtual void Kill()
        {
            _destroyed = true;
            _gameObject._components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;
        internal bool _awoken, _onEnabled, _started;

        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled != value) { _enabled = value; UpdateState(); } }
        }

        /// <summary>Awake once the object is active, then OnEnable/OnDisable as active-and-enabled changes.</summary>
        internal void UpdateState()
        {
            if (EngineHost._hold > 0 || _destroyed) return;
            var go = gameObject;
            bool live = go.activeInHierarchy && !go.InPrefab;
            if (live && !_awoken)
            {
                _awoken = true;
                EngineHost.Call(this, "Awake");
            }
            bool want = !_destroyed && _enabled && _awoken && go.activeInHierarchy && !go.InPrefab;
            if (want != _onEnabled)
            {
                _onEnabled = want;
                EngineHost.Call(this, want ? "OnEnable" : "OnDisable");
                if (want && this is AudioSource audio && audio.playOnAwake) audio.Play();
            }
            if (!go.activeInHierarchy && this is MonoBehaviour mb) EngineHost.StopCoroutines(mb);
        }

        /// <summary>
        /// Destroying a component here calls OnDisable but never OnDestroy, whereas Unity also
        /// sends OnDestroy to components that have awoken.
        /// </summary>
        internal override void Kill()
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                EngineHost.Call(this, "OnDisable");
            }
            base.Kill();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)New(typeof(T));
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal MonoBehaviour _owner;
        internal object _wait;
        internal int _frame;
        internal bool _done;
    }
}
