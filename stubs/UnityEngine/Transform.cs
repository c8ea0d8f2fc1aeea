// Stands in for UnityEngine.Transform and UnityEngine.RectTransform: a parent/child hierarchy with
// local and world position and scale (no rotation); RectTransform adds sizeDelta.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return _localPosition;
                }
                return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, _localPosition);
            }
            set
            {
                if (parentTransform == null)
                {
                    _localPosition = value;
                }
                else
                {
                    _localPosition = Divide(value - parentTransform.position, parentTransform.lossyScale);
                }
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null)
                {
                    return _localScale;
                }
                return Vector3.Scale(parentTransform.lossyScale, _localScale);
            }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where assigning parent reparents the transform as
        /// SetParent does and keeps its world position.
        /// </summary>
        public Transform parent => parentTransform;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, where
        /// Unity throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        private bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, other))
                {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // worldPositionStays keeps the world position and scale; otherwise the local values are kept.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (destroyed)
            {
                return;
            }
            if (!Object.IsAlive(parent))
            {
                parent = null;
            }
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of its own descendant '" + parent.name + "'.");
                return;
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            string oldScene = root.gameObject.sceneName;

            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                // A detached object stays in the scene it was in.
                gameObject.sceneName = oldScene;
            }

            if (worldPositionStays)
            {
                if (parent == null)
                {
                    _localScale = worldScale;
                }
                else
                {
                    _localScale = Divide(worldScale, parent.lossyScale);
                }
                position = worldPosition;
            }

            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                EngineLoop.ActiveChanged(gameObject, nowActive);
            }
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
