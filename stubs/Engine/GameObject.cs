// Stands in for UnityEngine.GameObject: components, activation, tags, layers, find by tag, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _prefab, _ddol;
        readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            EngineHost._objects.Add(this);
            _transform = (Transform)AddInternal(typeof(Transform));
        }

        public Transform transform => _transform;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
        internal bool InPrefab => _transform.root.gameObject._prefab;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineHost.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = AddInternal(type);
            (c as Behaviour)?.UpdateState();
            return c;
        }

        internal Component AddInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            EngineHost._all.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (c is T t && !c._destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components)
                if (c is T t && !c._destroyed) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go._components)
                if (c is T t && !c._destroyed) list.Add(t);
            foreach (var child in go._transform._children) Collect(child.gameObject, list);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null here, just like a tag no object has, whereas
            // Unity throws for it.
            foreach (var go in EngineHost._objects)
                if (!go._destroyed && go.tag == tag && go.activeInHierarchy && !go.InPrefab) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            // A message that no component handles is skipped silently here, whereas Unity's
            // default RequireReceiver option logs an error for it.
            foreach (var c in _components.ToArray())
                if (c is MonoBehaviour && !c._destroyed) EngineHost.Call(c, methodName, value);
        }

        internal void Kill()
        {
            if (_destroyed) return;
            foreach (var child in _transform._children.ToArray()) child.gameObject.Kill();
            foreach (var c in _components.ToArray()) c.Kill();
            _destroyed = true;
            _transform._parent?._children.Remove(_transform);
        }
    }
}
