// Stand-in for Unity's engine: Object (Unity-style null), Instantiate, Destroy, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.go is not null ? c.go.name : _name;
            set { if (this is Component c && c.go is not null) c.go.name = value; else _name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null || o.destroyed);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // Any other Object, such as a ScriptableObject, is left as it was. Unity's Destroy
            // also destroys those.
            if (obj is GameObject g) Engine.Kill(g);
            else if (obj is Component c) Engine.Kill(c);
        }

        /// <summary>
        /// Marks the root of whatever hierarchy the target is in. Unity applies DontDestroyOnLoad
        /// only to root GameObjects and components on them.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.go ?? (GameObject)target).transform.root.gameObject.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Comps().OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation);

        // Deep clone of the hierarchy: components made with their constructors, serialized fields copied,
        // references into the original's hierarchy pointed at the clone's parts, then Awake/OnEnable.
        static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            // Only GameObjects and Components can be cloned: any other Object, such as a
            // ScriptableObject, fails this cast. Unity's Instantiate also copies
            // ScriptableObjects.
            var src = original as GameObject ?? ((Component)(Object)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Dup(src, map, null);
            copy.name = src.name + "(Clone)";
            foreach (var p in map)
                if (p.Key is Component c && !(c is Transform))
                {
                    foreach (var f in Serial.Fields(c.GetType())) f.SetValue(p.Value, Serial.Copy(f.GetValue(c), map));
                    if (c is Behaviour b) ((Behaviour)p.Value)._enabled = b._enabled;
                }
            copy.prefab = false;
            Engine.roots.Add(copy);
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
            if (!Engine.building && Engine.InScene(copy)) Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Dup(GameObject g, Dictionary<object, object> map, Transform parent)
        {
            var n = new GameObject(g.name, parent is null) { tag = g.tag, layer = g.layer, active = g.active };
            if (parent is not null) { n.transform._parent = parent; parent.children.Add(n.transform); }
            map[g] = n;
            map[g.transform] = n.transform;
            n.transform.localPosition = g.transform.localPosition;
            n.transform.localRotation = g.transform.localRotation;
            n.transform.localScale = g.transform.localScale;
            foreach (var c in g.comps)
                if (!(c is Transform))
                {
                    var k = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = k;
                    Engine.Attach(n, k);
                }
            foreach (var t in g.transform.children) Dup(t.gameObject, map, n.transform);
            return n;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs. Unity's CreateInstance also calls Awake and OnEnable on the
        /// new object.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    // Unity's serialization rules, shared by Instantiate and JsonUtility.
    static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField], non-static, not readonly, not [NonSerialized], of a serializable type; base class first.
        internal static FieldInfo[] Fields(Type t)
        {
            if (cache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
                 && k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
                l.InsertRange(0, k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Ser(f.FieldType)));
            return cache[t] = l.ToArray();
        }

        static bool Ser(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Ser(t.GetElementType())
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Ser(t.GetGenericArguments()[0])
                : t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);

        internal static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(Copy(e, map));
                return n;
            }
            var c = Activator.CreateInstance(v.GetType(), true);
            foreach (var f in Fields(v.GetType())) f.SetValue(c, Copy(f.GetValue(v), map));
            return c;
        }
    }
}
