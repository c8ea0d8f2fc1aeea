// Stands in for UnityEngine.Object: names, Unity's "destroyed is null", Instantiate, Destroy,
// DontDestroyOnLoad and FindObjectOfType(s).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId = 1;

        private string _name = string.Empty;
        internal int instanceId;
        // Set when the destruction has taken effect; from then on the object compares equal to null.
        internal bool destroyed;

        public Object()
        {
            instanceId = _nextInstanceId++;
        }

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => _name;

        internal virtual void SetObjectName(string value)
        {
            _name = value ?? string.Empty;
        }

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x);
            bool yNull = !IsAlive(y);
            if (xNull || yNull)
            {
                // A destroyed object equals null; two destroyed objects are equal only to themselves.
                if (xNull && yNull)
                {
                    return ReferenceEquals(x, null) || ReferenceEquals(y, null) || ReferenceEquals(x, y);
                }
                return false;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        // Shallow copy with a fresh identity; the clone machinery fixes the engine fields.
        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = _nextInstanceId++;
            copy.destroyed = false;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            EngineLoop.RequestDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c)
            {
                go = c.gameObject;
            }
            if (!IsAlive(go))
            {
                return;
            }
            // Unity keeps the whole hierarchy: the root moves to the "DontDestroyOnLoad" scene.
            go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoadName;
        }

        // Copies a GameObject with its children and components.
        public static T Instantiate<T>(T original) where T : Object
        {
            return EngineLoop.Instantiate(original as GameObject) as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        // Objects on active GameObjects only, in creation order; the array has the element type asked for.
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.FindObjects(type, false);
        }
    }
}
