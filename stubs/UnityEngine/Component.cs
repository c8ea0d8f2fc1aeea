// Stands in for UnityEngine.Component and UnityEngine.Behaviour: what every component shares
// (its GameObject, Transform, lookups, messages) and the enabled switch.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        // Lifecycle state kept by the engine loop.
        internal bool awakeCalled;
        internal bool startCalled;
        internal bool enabledState;

        public Component()
        {
            // Components are made by AddComponent, which names the owner before the constructor runs,
            // so constructors of derived components can already reach gameObject and transform.
            owner = EngineLoop.constructingOwner;
        }

        public GameObject gameObject => owner;

        public Transform transform => owner != null ? owner.transform : null;

        internal override string GetObjectName() => owner != null ? owner.name : base.GetObjectName();

        internal override void SetObjectName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetObjectName(value);
            }
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => EngineLoop.SendMessage(owner, methodName, null, false, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => EngineLoop.SendMessage(owner, methodName, null, false, options);

        public void SendMessage(string methodName, object value) => EngineLoop.SendMessage(owner, methodName, value, true, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options) => EngineLoop.SendMessage(owner, methodName, value, true, options);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => !destroyed && _enabled && owner != null && owner.activeInHierarchy;

        // Called once a frame, after LateUpdate, on every enabled Behaviour of an active object.
        internal virtual void EngineUpdate(float deltaTime)
        {
        }
    }
}
