// Stands in for UnityEngine.GameObject: components, activation, tags, Find, scene membership and
// SendMessage; and for UnityEngine.SendMessageOptions.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelfValue = true;
        // Scene of a root object; children take their root's.
        internal string sceneName;
        // A prefab asset: not part of any scene, never active, gets no callbacks.
        internal bool isAsset;
        private string _tag = "Untagged";

        public GameObject()
            : this("New Game Object", null)
        {
        }

        public GameObject(string name)
            : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != null && typeof(RectTransform).IsAssignableFrom(t))
                    {
                        rect = true;
                    }
                }
            }
            EngineLoop.InitGameObject(this, rect);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != null && !typeof(Transform).IsAssignableFrom(t))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        // Used by Instantiate: the clone machinery sets everything up.
        internal GameObject(bool forClone)
        {
        }

        public Transform transform => transformComponent;

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = transformComponent != null ? transformComponent.parentTransform : null;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public string tag
        {
            get => _tag;
            set => _tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => _tag == tag;

        public Scene scene
        {
            get
            {
                if (isAsset)
                {
                    return default(Scene);
                }
                GameObject root = transformComponent != null ? transformComponent.root.gameObject : this;
                return new Scene(root.sceneName);
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                EngineLoop.ActiveChanged(this, now);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineLoop.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        // Depth first, the object itself first, as Unity searches.
        private static bool CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                if (CollectInChildren(child.gameObject, type, includeInactive, found, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public void SendMessage(string methodName)
        {
            EngineLoop.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            EngineLoop.SendMessage(this, methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value)
        {
            EngineLoop.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            EngineLoop.SendMessage(this, methodName, value, true, options);
        }

        // Active objects only; a name with '/' is a path from a root object.
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string first = name;
            string rest = null;
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                first = name.Substring(0, slash);
                rest = name.Substring(slash + 1);
            }
            foreach (GameObject go in EngineLoop.gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != first)
                {
                    continue;
                }
                if (rest == null)
                {
                    return go;
                }
                if (go.transform.parent != null)
                {
                    continue;
                }
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
