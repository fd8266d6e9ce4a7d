// Engine stand-in: a plain replacement for the parts of the Unity engine that the game's scripts
// call. It is not Unity: nothing is drawn, no physics or sound runs. It holds objects, components
// and transforms, copies prefabs as Instantiate does, and runs frames (Start, Update, coroutines,
// Invoke) when the host (examples/Play or a test) calls Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool _Destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj._Destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>Copies the whole tree of the original under parent, keeping local values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = Engine.CopyObjects(source, parent, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (Component[] pair in pairs)
            {
                Engine.CopyFields(pair[0], pair[1], pair[0].GetType(), map);
            }
            return (T)map[original];
        }

        /// <summary>
        /// Destroy takes effect at once; Unity destroys at the end of the current frame, so the
        /// object still tests true until then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                foreach (GameObject item in Engine._Objects.Where(o => o.IsUnder(go)).ToList())
                {
                    item._Destroyed = true;
                    Engine._Objects.Remove(item);
                }
                Engine._Routines.RemoveAll(r => r.Owner._GameObject._Destroyed);
            }
            else if (obj is Component component)
            {
                // The component's coroutines keep running; Unity stops those of a destroyed
                // behaviour.
                component._GameObject._Components.Remove(component);
            }
            obj._Destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool _ActiveSelf = true;
        internal readonly List<Component> _Components = new List<Component>();
        private readonly Transform _Transform;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            _Transform = new Transform();
            Attach(_Transform);
            Engine._Objects.Add(this);
        }

        public Transform transform { get { return _Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return _ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsUnder(GameObject root)
        {
            return this == root || (transform.parent != null && transform.parent.gameObject.IsUnder(root));
        }

        internal void Attach(Component component)
        {
            component._GameObject = this;
            _Components.Add(component);
        }

        /// <summary>Deactivating stops the coroutines of every behaviour that is no longer active.</summary>
        public void SetActive(bool value)
        {
            _ActiveSelf = value;
            if (!value)
            {
                Engine._Routines.RemoveAll(r => !r.Owner._GameObject.activeInHierarchy);
            }
        }

        public T GetComponent<T>()
        {
            return _Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return _Components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // No Awake or OnEnable is called; Unity calls both here when the object is active.
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            return component;
        }

        /// <summary>Calls the method on every behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                received |= Engine.Call(behaviour, methodName, value == null ? new object[0] : new[] { value });
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // Only a plain name matches; Unity also takes a path such as Parent/Child.
            return Engine._Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject _GameObject;
        public GameObject gameObject { get { return _GameObject; } }
        public Transform transform { get { return _GameObject.transform; } }
        public string tag { get { return _GameObject.tag; } set { _GameObject.tag = value; } }
        public override string name { get { return _GameObject.name; } set { _GameObject.name = value; } }

        public T GetComponent<T>()
        {
            return _GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _GameObject.GetComponents<T>();
        }
    }

    /// <summary>Position is the parent's position plus the local position; no rotation or scale
    /// is applied between levels.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        private Transform _Parent;
        internal readonly List<Transform> _Children = new List<Transform>();

        public Transform parent { get { return _Parent; } set { SetParent(value); } }
        public int childCount { get { return _Children.Count; } }

        public Vector3 position
        {
            get { return _Parent == null ? localPosition : _Parent.position + localPosition; }
            set { localPosition = _Parent == null ? value : value - _Parent.position; }
        }

        public Quaternion rotation
        {
            // Only this transform's own angles; a parent's rotation is not added as Unity would
            // add it.
            get { return Quaternion.Euler(localEulerAngles); }
            set { localEulerAngles = value.eulerAngles; }
        }

        public Transform GetChild(int index)
        {
            return _Children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (_Parent != null)
            {
                _Parent._Children.Remove(this);
            }
            _Parent = parent;
            if (parent != null)
            {
                parent._Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine._Routines.Remove(routine);
        }

        public void Invoke(string methodName, float time)
        {
            // The call stays pending even after Destroy of the behaviour or its object; Unity
            // drops the Invoke calls of a destroyed behaviour.
            Engine.Later(time, () => Engine.Call(this, methodName, new object[0]));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal int AfterFrame;
        internal double Until;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>The host's side of the stand-in: a fresh scene, frames and project settings.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> _Objects = new List<GameObject>();
        internal static readonly List<Coroutine> _Routines = new List<Coroutine>();
        private static readonly List<KeyValuePair<double, Action>> _Calls = new List<KeyValuePair<double, Action>>();
        private static readonly Dictionary<string, MethodInfo> _Methods = new Dictionary<string, MethodInfo>();
        private static double _Time;
        public static int Frame { get; private set; }
        /// <summary>Layer names, as the project's settings would hold them.</summary>
        public static readonly string[] LayerNames = new string[32];

        public static IEnumerable<GameObject> Objects { get { return _Objects; } }

        /// <summary>Empties the scene, the pending calls, time, the layer names and PlayerPrefs.</summary>
        public static void Reset()
        {
            _Objects.Clear();
            _Routines.Clear();
            _Calls.Clear();
            _Time = 0;
            Frame = 0;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Array.Clear(LayerNames, 0, LayerNames.Length);
            PlayerPrefs.DeleteAll();
            LormeTix.Bridge.BridgeController._instance = null;
            LormeTix.CrossPromotion.Controller._instance = null;
        }

        /// <summary>One frame: Start where due, then Update, of every enabled behaviour on an active
        /// object; then the coroutines and Invoke calls that are due.</summary>
        public static void Step(float seconds)
        {
            Frame++;
            Time.deltaTime = seconds * Time.timeScale;
            _Time += Time.deltaTime;
            Time.time = (float)_Time;
            // The frame loop calls only Start and Update; Awake, OnEnable, LateUpdate and
            // FixedUpdate, which Unity also calls, are not called here.
            List<MonoBehaviour> behaviours = _Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o._Components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b._Started))
            {
                behaviour._Started = true;
                Call(behaviour, "Start", new object[0]);
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.enabled && behaviour._GameObject.activeInHierarchy && !behaviour._GameObject._Destroyed)
                {
                    Call(behaviour, "Update", new object[0]);
                }
            }
            foreach (Coroutine routine in _Routines.ToList())
            {
                if (_Routines.Contains(routine) && routine.AfterFrame < Frame && _Time >= routine.Until)
                {
                    if (routine.Routine.MoveNext())
                    {
                        Wait(routine);
                    }
                    else
                    {
                        _Routines.Remove(routine);
                    }
                }
            }
            foreach (KeyValuePair<double, Action> call in _Calls.Where(c => c.Key <= _Time).ToList())
            {
                _Calls.Remove(call);
                call.Value();
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext())
            {
                return null;
            }
            Coroutine coroutine = new Coroutine { Owner = owner, Routine = routine };
            Wait(coroutine);
            _Routines.Add(coroutine);
            return coroutine;
        }

        private static void Wait(Coroutine routine)
        {
            // Any yielded value other than WaitForSeconds, including another coroutine or an
            // IEnumerator, waits only one frame, where Unity waits for a yielded coroutine to
            // finish.
            WaitForSeconds wait = routine.Routine.Current as WaitForSeconds;
            routine.AfterFrame = Frame;
            routine.Until = wait == null ? 0 : _Time + wait.Seconds;
        }

        internal static void Later(float delay, Action call)
        {
            _Calls.Add(new KeyValuePair<double, Action>(_Time + delay, call));
        }

        /// <summary>Calls a method of any access by name; false when the type has none.</summary>
        internal static bool Call(object target, string methodName, object[] args)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + methodName + "/" + args.Length;
            if (!_Methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                }
                _Methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        internal static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, _ActiveSelf = source._ActiveSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.SetParent(parent, false);
            foreach (Component component in source._Components.Where(c => !(c is Transform)))
            {
                Component made = copy.AddComponent(component.GetType());
                map[component] = made;
                pairs.Add(new[] { component, made });
            }
            foreach (Transform child in source.transform._Children.ToList())
            {
                CopyObjects(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields: public or [SerializeField], not static or
        /// [NonSerialized].</summary>
        internal static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object)
            {
                return map.TryGetValue(value, out object copy) ? copy : value;
            }
            if (value == null || value is string)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array made = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    made.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return made;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList made = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    made.Add(CopyValue(item, map));
                }
                return made;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object made = Activator.CreateInstance(type, true);
                CopyFields(value, made, type, map);
                return made;
            }
            // Other values, such as a Dictionary or a class without [Serializable], are shared
            // with the original by reference, where Unity leaves such unserialized fields as the
            // new component's own initializers made them.
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// AddComponent ignores this attribute; Unity adds the required component along with the
        /// one that asks for it.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
