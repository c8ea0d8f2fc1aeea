// Stands in for UnityEngine.GameObject: components, activation, tags, Find and scene membership;
// and for UnityEngine.SendMessageOptions (SendMessage itself is on Component).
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

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.InitGameObject(this);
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

        /// <summary>
        /// Any string is accepted here, unlike Unity, where setting a tag that is not defined in
        /// the project's tag list throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string tag) => this.tag == tag;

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
            List<Component> found = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, found, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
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

        // The first active object of that name.
        public static GameObject Find(string name)
        {
            // Only the plain name is compared, so a name containing '/' is not walked as a
            // hierarchy path, unlike Unity, which treats such a name as a path.
            foreach (GameObject go in EngineLoop.gameObjects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
