// Stand-in for Unity's engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, kept, prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] components) : this(name, false)
        {
            Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform { go = this };
            comps.Add(transform);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform._parent is null || transform._parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.Changed(this, was);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        // The object itself is searched even when inactive (src/CharScreen.cs looks up texts on hidden rows).
        public T GetComponentInChildren<T>(bool includeInactive = false) => comps.OfType<T>().Concat(GetComponentsInChildren<T>(includeInactive)).FirstOrDefault();

        // Itself first, then depth-first in child order; inactive objects skipped unless asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            (includeInactive || activeInHierarchy ? Engine.Walk(this, includeInactive) : Enumerable.Empty<GameObject>())
                .SelectMany(g => g.comps.OfType<T>()).ToArray();


        /// <summary>
        /// A message that no component answers is ignored silently here; Unity's default
        /// SendMessage options log an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy) foreach (var c in comps.ToArray()) Engine.Send(c, methodName, value);
        }

        /// <summary>
        /// Matches the whole name among active objects only; Unity also reads a name containing
        /// slashes as a path, which this stub does not.
        /// </summary>
        public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!awoken) return;
                if (value) Engine.Up(this); else Engine.Down(this, false);
            }
        }

        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield at once, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { e = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
    }
}
