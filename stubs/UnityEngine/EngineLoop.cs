// Stands in for Unity's player loop and object world (internal): the list of live objects, component
// lifecycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), messages by name,
// Invoke, coroutines, 2D triggers, destruction, scene loading, Instantiate and placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Frame advances time and input, then runs Start, Update, due invokes, ready coroutines,
    /// trigger pairs, LateUpdate and EngineUpdate on active, enabled Behaviours, then end-of-frame
    /// coroutines and queued destroys, and finally waiting scene loads. Destroy requests only join
    /// pendingDestroy and are carried out at the end of a Frame. Scene loads stay in pendingLoads
    /// while deferDepth is above zero, which it is during Frame, Click and a scene build, and run
    /// once it is back at zero. Objects made while prefabBuildDepth is above zero are assets kept
    /// out of the live lists, and Instantiate clones them into those lists and wakes the clones.
    /// Reset empties all shared state and the clock.
    /// </summary>
    internal static class EngineLoop
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Coroutine
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;
            public bool repeating;
            public int minFrame;
            public bool cancelled;
            public long seq;
        }

        private const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const double TimeEpsilon = 1e-5;

        // Live GameObjects and components of the scenes, in creation order (prefab assets are not here).
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();

        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();

        // The GameObject whose component is being constructed (read by Component's constructor).
        internal static GameObject constructingOwner;

        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> triggerPairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        private static readonly List<string> pendingLoads = new List<string>();
        private static readonly Dictionary<(Type, string), MethodInfo> parameterlessCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> candidatesCache = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> placeholderFieldsCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> triggerReceiverCache = new Dictionary<Type, bool>();

        private static readonly Type[] VisualParts =
        {
            typeof(UI.Image),
            typeof(SpriteRenderer),
            typeof(TMPro.TextMeshProUGUI),
            typeof(TMPro.TextMeshPro),
            typeof(Animator),
            typeof(Animation),
            typeof(BoxCollider2D)
        };

        private static bool inFrame;
        private static bool endOfFramePassed;
        // Above zero while the frame loop, a click or a scene build runs game code: scene loads wait.
        private static int deferDepth;
        private static int prefabBuildDepth;
        private static long invokeSeq;

        // ---- objects and components ----

        internal static void InitGameObject(GameObject go)
        {
            go.isAsset = prefabBuildDepth > 0;
            go.sceneName = SceneManager.activeSceneName;
            Transform t = new Transform();
            t.owner = go;
            go.transformComponent = t;
            go.components.Add(t);
            if (!go.isAsset)
            {
                gameObjects.Add(go);
                components.Add(t);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!Object.IsAlive(go))
            {
                Debug.LogError("AddComponent on a destroyed GameObject.");
                return null;
            }
            // Only the first type of each RequireComponent (m_Type0) is added here, while Unity
            // also adds its second and third types.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(require.m_Type0) == null)
                {
                    AddComponent(go, require.m_Type0);
                }
            }

            Component c;
            GameObject previous = constructingOwner;
            constructingOwner = go;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            finally
            {
                constructingOwner = previous;
            }
            c.owner = go;
            go.components.Add(c);
            if (!go.isAsset)
            {
                components.Add(c);
            }
            if (go.activeInHierarchy)
            {
                Wake(c);
            }
            return c;
        }

        private static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        // Awake (once) then OnEnable, for a component whose object is active in the hierarchy.
        private static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb))
            {
                return;
            }
            if (!mb.awakeCalled)
            {
                mb.awakeCalled = true;
                CallMessage(mb, "Awake");
            }
            if (mb.destroyed || !mb.owner.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled && !mb.enabledState)
            {
                mb.enabledState = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    StopAllCoroutines(mb);
                    if (mb.enabledState)
                    {
                        mb.enabledState = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateTree(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.destroyed || !mb.awakeCalled || mb.owner == null || !mb.owner.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled && !mb.enabledState)
            {
                mb.enabledState = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enabledState)
            {
                mb.enabledState = false;
                CallMessage(mb, "OnDisable");
            }
        }

        // Live components of the type, in creation order; the array has the element type asked for.
        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            // Only the component list is searched, so asking for GameObject gives an empty array
            // here, while Unity's FindObjectsOfType can return GameObjects.
            List<Object> found = new List<Object>();
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || c.owner.activeInHierarchy))
                {
                    found.Add(c);
                }
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        // ---- messages by name ----

        // The parameterless method of that name on the type or its nearest base class declaring one.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (parameterlessCache.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    found = m;
                    break;
                }
            }
            parameterlessCache[(type, name)] = found;
            return found;
        }

        // Instance methods of that name, any visibility, from the type down to its bases.
        private static MethodInfo[] Candidates(Type type, string name)
        {
            if (candidatesCache.TryGetValue((type, name), out MethodInfo[] cached))
            {
                return cached;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                    {
                        list.Add(m);
                    }
                }
            }
            MethodInfo[] result = list.ToArray();
            candidatesCache[(type, name)] = result;
            return result;
        }

        // With a value: a one-parameter overload that takes it, else a parameterless one.
        private static MethodInfo FindReceiver(Type type, string name, object value, bool hasValue, out object[] args)
        {
            args = null;
            if (hasValue)
            {
                foreach (MethodInfo m in Candidates(type, name))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        args = new[] { value };
                        return m;
                    }
                }
            }
            return FindMethod(type, name);
        }

        // Calls a method of a script, logging what it throws as Unity does; returns its result.
        private static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Awake, Start, Update...: a Start returning IEnumerator runs as a coroutine, as in Unity.
        private static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return;
            }
            object result = Call(m, mb, null);
            if (result is IEnumerator routine && name == "Start" && Object.IsAlive(mb) && mb.owner.activeInHierarchy)
            {
                StartCoroutine(mb, routine);
            }
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Object.IsAlive(go))
            {
                return;
            }
            bool received = false;
            // Unity sends no messages to inactive objects; disabled scripts still get them.
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed)
                    {
                        continue;
                    }
                    MethodInfo m = FindReceiver(c.GetType(), methodName, value, hasValue, out object[] args);
                    if (m != null)
                    {
                        received = true;
                        Call(m, c, args);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static void SendTrigger(Collider2D self, string methodName, Collider2D other)
        {
            if (!Object.IsAlive(self) || !self.owner.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in self.owner.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindReceiver(c.GetType(), methodName, other, true, out object[] args);
                if (m == null)
                {
                    continue;
                }
                object result = Call(m, c, args);
                if (result is IEnumerator routine && Object.IsAlive(mb) && mb.owner.activeInHierarchy)
                {
                    StartCoroutine(mb, routine);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            if (!Object.IsAlive(target))
            {
                return;
            }
            MethodInfo m = methodName != null ? FindMethod(target.GetType(), methodName) : null;
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry
            {
                target = target,
                name = methodName,
                method = m,
                due = Time.timeValue + Math.Max(0f, time),
                rate = repeatRate,
                repeating = repeatRate >= 0f,
                minFrame = Time.frameCountValue + 1,
                seq = invokeSeq++
            });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.target, target) && (methodName == null || e.name == methodName))
                {
                    e.cancelled = true;
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // Due invokes in order of due time; they run on inactive objects too, not on destroyed ones.
        private static void RunInvokes()
        {
            List<InvokeEntry> due = new List<InvokeEntry>();
            foreach (InvokeEntry e in invokes)
            {
                if (!e.cancelled && e.minFrame <= Time.frameCountValue && e.due <= Time.timeValue + TimeEpsilon)
                {
                    due.Add(e);
                }
            }
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (InvokeEntry e in due)
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (!Object.IsAlive(e.target))
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.repeating)
                {
                    e.due = e.rate > 0f ? e.due + e.rate : Time.timeValue;
                    e.minFrame = Time.frameCountValue + 1;
                }
                else
                {
                    e.cancelled = true;
                }
                Call(e.method, e.target, null);
            }
            invokes.RemoveAll(e => e.cancelled || !Object.IsAlive(e.target));
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!Object.IsAlive(owner))
            {
                return null;
            }
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            co.stack.Add(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return;
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && ReferenceEquals(co.owner, owner) && ReferenceEquals(co.routine, routine))
                {
                    Finish(co);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, owner))
            {
                Finish(routine);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    Finish(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            co.wait = WaitKind.None;
            co.stack.Clear();
            coroutines.Remove(co);
        }

        // Runs the coroutine until its next yield and records what it waits for.
        private static void Step(Coroutine co)
        {
            if (co.running)
            {
                return;
            }
            co.running = true;
            try
            {
                while (!co.done)
                {
                    IEnumerator top = co.stack[co.stack.Count - 1];
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish(co);
                        return;
                    }
                    if (co.done)
                    {
                        return;
                    }
                    if (!moved)
                    {
                        co.stack.RemoveAt(co.stack.Count - 1);
                        if (co.stack.Count == 0)
                        {
                            Finish(co);
                            return;
                        }
                        continue;
                    }
                    object yielded = top.Current;
                    co.wakeFrame = Time.frameCountValue + 1;
                    switch (yielded)
                    {
                        case null:
                            co.wait = WaitKind.NextFrame;
                            return;
                        case WaitForSeconds ws:
                            co.wait = WaitKind.Seconds;
                            co.wakeTime = Time.timeValue + ws.seconds;
                            return;
                        case WaitForEndOfFrame _:
                            co.wait = WaitKind.EndOfFrame;
                            co.wakeFrame = inFrame && !endOfFramePassed ? Time.frameCountValue : Time.frameCountValue + 1;
                            return;
                        case Coroutine other:
                            co.wait = other.done ? WaitKind.NextFrame : WaitKind.Coroutine;
                            co.waitFor = other;
                            return;
                        case IEnumerator nested:
                            co.stack.Add(nested);
                            continue;
                        // Any other yielded value resumes the coroutine on the next frame here,
                        // WaitForFixedUpdate and AsyncOperation among them, while Unity waits for
                        // the fixed step or until the operation is done.
                        default:
                            // e.g. a WWW, which is done at once.
                            co.wait = WaitKind.NextFrame;
                            return;
                    }
                }
            }
            finally
            {
                co.running = false;
            }
        }

        private static bool IsReady(Coroutine co, bool endOfFrame)
        {
            if (endOfFrame)
            {
                return co.wait == WaitKind.EndOfFrame && co.wakeFrame <= Time.frameCountValue;
            }
            if (co.wait != WaitKind.Coroutine && co.wakeFrame > Time.frameCountValue)
            {
                return false;
            }
            switch (co.wait)
            {
                case WaitKind.NextFrame:
                    return true;
                case WaitKind.Seconds:
                    return Time.timeValue + TimeEpsilon >= co.wakeTime;
                case WaitKind.Coroutine:
                    return co.waitFor == null || co.waitFor.done;
                default:
                    return false;
            }
        }

        // Coroutines stop when their script is destroyed or its object deactivated.
        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.running)
                {
                    continue;
                }
                if (!Object.IsAlive(co.owner) || !co.owner.owner.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (IsReady(co, endOfFrame))
                {
                    co.wait = WaitKind.None;
                    co.waitFor = null;
                    Step(co);
                }
            }
        }

        // ---- 2D triggers ----

        private static void RunTriggers()
        {
            // A pair here is any two enabled Collider2Ds on different GameObjects whose bounds
            // overlap, with no isTrigger or Rigidbody2D check and no OnTriggerStay2D, while Unity
            // needs a trigger collider and a Rigidbody2D, tests the real shapes and also sends
            // OnTriggerStay2D.
            List<Collider2D> colliders = new List<Collider2D>();
            List<int> listeners = new List<int>();
            foreach (Component c in components)
            {
                if (c is Collider2D col && col.isActiveAndEnabled)
                {
                    if (HasTriggerReceiver(col.owner))
                    {
                        listeners.Add(colliders.Count);
                    }
                    colliders.Add(col);
                }
            }
            // Only pairs where a script can hear it are tracked (keeps many overlapping placeholders cheap).
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> current = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            List<KeyValuePair<Collider2D, Collider2D>> entered = new List<KeyValuePair<Collider2D, Collider2D>>();
            if (listeners.Count > 0)
            {
                bool[] listening = new bool[colliders.Count];
                foreach (int i in listeners)
                {
                    listening[i] = true;
                }
                Bounds[] bounds = new Bounds[colliders.Count];
                for (int i = 0; i < colliders.Count; i++)
                {
                    bounds[i] = colliders[i].bounds;
                }
                foreach (int li in listeners)
                {
                    for (int j = 0; j < colliders.Count; j++)
                    {
                        if (j == li || (listening[j] && j < li))
                        {
                            continue;
                        }
                        Collider2D a = colliders[Math.Min(li, j)];
                        Collider2D b = colliders[Math.Max(li, j)];
                        if (ReferenceEquals(a.owner, b.owner) || !Overlap(bounds[li], bounds[j]))
                        {
                            continue;
                        }
                        long key = ((long)a.instanceId << 32) | (uint)b.instanceId;
                        KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
                        current[key] = pair;
                        if (!triggerPairs.ContainsKey(key))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            List<KeyValuePair<Collider2D, Collider2D>> exited = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> old in triggerPairs)
            {
                if (!current.ContainsKey(old.Key))
                {
                    exited.Add(old.Value);
                }
            }
            triggerPairs.Clear();
            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> p in current)
            {
                triggerPairs[p.Key] = p.Value;
            }
            foreach (KeyValuePair<Collider2D, Collider2D> p in exited)
            {
                SendTrigger(p.Key, "OnTriggerExit2D", p.Value);
                SendTrigger(p.Value, "OnTriggerExit2D", p.Key);
            }
            foreach (KeyValuePair<Collider2D, Collider2D> p in entered)
            {
                SendTrigger(p.Key, "OnTriggerEnter2D", p.Value);
                SendTrigger(p.Value, "OnTriggerEnter2D", p.Key);
            }
        }

        private static bool HasTriggerReceiver(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (!(c is MonoBehaviour))
                {
                    continue;
                }
                Type type = c.GetType();
                if (!triggerReceiverCache.TryGetValue(type, out bool has))
                {
                    has = Candidates(type, "OnTriggerEnter2D").Length > 0 || Candidates(type, "OnTriggerExit2D").Length > 0;
                    triggerReceiverCache[type] = has;
                }
                if (has)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min;
            Vector3 amax = a.max;
            Vector3 bmin = b.min;
            Vector3 bmax = b.max;
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y;
        }

        // ---- the frame ----

        internal static void Frame(float deltaTime)
        {
            if (inFrame)
            {
                Debug.LogError("EngineHost.Frame was called from inside a frame.");
                return;
            }
            inFrame = true;
            endOfFramePassed = false;
            deferDepth++;
            try
            {
                Time.frameCountValue++;
                Time.deltaTimeValue = deltaTime;
                Time.timeValue += deltaTime;
                Input.BeginFrame();
                RunStarts();
                // This frame calls only Update and LateUpdate by name and checks triggers after
                // Update, while Unity also calls FixedUpdate and sends 2D trigger messages from
                // its physics step, before Update.
                RunUpdates("Update");
                RunInvokes();
                RunCoroutines(false);
                RunTriggers();
                RunUpdates("LateUpdate");
                RunEngineUpdates(deltaTime);
                endOfFramePassed = true;
                RunCoroutines(true);
                ProcessDestroys();
            }
            finally
            {
                deferDepth = Math.Max(0, deferDepth - 1);
            }
            try
            {
                ProcessPendingLoads();
                ProcessDestroys();
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
        }

        private static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awakeCalled && !mb.startCalled && mb.isActiveAndEnabled)
                {
                    mb.startCalled = true;
                    CallMessage(mb, "Start");
                }
            }
        }

        private static void RunUpdates(string name)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.startCalled && mb.isActiveAndEnabled)
                {
                    MethodInfo m = FindMethod(mb.GetType(), name);
                    if (m != null)
                    {
                        Call(m, mb, null);
                    }
                }
            }
        }

        private static void RunEngineUpdates(float deltaTime)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && b.isActiveAndEnabled)
                {
                    try
                    {
                        b.EngineUpdate(deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // ---- destruction ----

        internal static void RequestDestroy(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (IndexOfRef(pendingDestroy, obj) < 0)
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int round = 0; round < 100 && pendingDestroy.Count > 0; round++)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        private static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                DestroyGameObjectNow(go);
            }
            else
            {
                DestroyComponentNow((Component)o);
            }
        }

        private static void DestroyGameObjectNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                DeactivateTree(go);
            }
            CallOnDestroy(go);
            if (go.destroyed)
            {
                return;
            }
            Transform parent = go.transformComponent.parentTransform;
            if (parent != null)
            {
                int i = IndexOfRef(parent.children, go.transformComponent);
                if (i >= 0)
                {
                    parent.children.RemoveAt(i);
                }
            }
            MarkDestroyed(go);
            gameObjects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awakeCalled)
                {
                    CallMessage(mb, "OnDestroy");
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                CallOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    CancelInvoke(mb, null);
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void DestroyComponentNow(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledState)
                {
                    mb.enabledState = false;
                    CallMessage(mb, "OnDisable");
                }
                if (mb.awakeCalled && !mb.destroyed)
                {
                    CallMessage(mb, "OnDestroy");
                }
            }
            if (c.destroyed)
            {
                return;
            }
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                StopAllCoroutines(m);
                CancelInvoke(m, null);
            }
            if (c.owner != null)
            {
                int i = IndexOfRef(c.owner.components, c);
                if (i >= 0)
                {
                    c.owner.components.RemoveAt(i);
                }
            }
            int j = IndexOfRef(components, c);
            if (j >= 0)
            {
                components.RemoveAt(j);
            }
        }

        // ---- scenes ----

        internal static void LoadScene(string sceneName)
        {
            if (sceneName == null || !sceneBuilders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
                return;
            }
            pendingLoads.Add(sceneName);
            // Outside a frame, a click or a scene build deferDepth is zero, so the old scene is
            // gone and the new one built before this call returns, while Unity's LoadScene
            // completes only in the next frame.
            ProcessPendingLoads();
        }

        private static void ProcessPendingLoads()
        {
            while (deferDepth == 0 && pendingLoads.Count > 0)
            {
                string sceneName = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (sceneBuilders.TryGetValue(sceneName, out Action build))
                {
                    DoLoad(sceneName, build);
                }
            }
        }

        // Single mode: the root objects of the scenes (not DontDestroyOnLoad ones) go first.
        private static void DoLoad(string sceneName, Action build)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transformComponent.parentTransform == null && go.sceneName != SceneManager.DontDestroyOnLoadName)
                {
                    DestroyGameObjectNow(go);
                }
            }
            SceneManager.activeSceneName = sceneName;
            deferDepth++;
            try
            {
                try
                {
                    build?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                SceneManager.RaiseSceneLoaded(new Scene(sceneName), LoadSceneMode.Single);
            }
            finally
            {
                deferDepth = Math.Max(0, deferDepth - 1);
            }
        }

        // ---- prefabs and Instantiate ----

        internal static GameObject BuildPrefab(string assetName)
        {
            if (assetName == null)
            {
                return null;
            }
            if (prefabCache.TryGetValue(assetName, out GameObject cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            if (!prefabBuilders.TryGetValue(assetName, out Func<GameObject> build))
            {
                return null;
            }
            GameObject prefab = null;
            prefabBuildDepth++;
            try
            {
                prefab = build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                prefabBuildDepth--;
            }
            if (!Object.IsAlive(prefab))
            {
                return null;
            }
            // Objects made while a prefab builds are assets already (see InitGameObject).
            prefabCache[assetName] = prefab;
            return prefab;
        }

        internal static GameObject Instantiate(GameObject source)
        {
            if (!Object.IsAlive(source))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (Object clone in map.Values)
            {
                if (clone is Component c && !(c is Transform))
                {
                    RemapFields(c, map);
                }
            }
            Register(root);
            if (root.activeInHierarchy)
            {
                ActivateTree(root);
            }
            return root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(true);
            go.name = source.name;
            go.tag = source.tag;
            go.activeSelfValue = source.activeSelfValue;
            go.isAsset = false;
            go.sceneName = SceneManager.activeSceneName;
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)c.CloneShallow();
                copy.owner = go;
                copy.awakeCalled = false;
                copy.startCalled = false;
                copy.enabledState = false;
                go.components.Add(copy);
                map[c] = copy;
                if (copy is Transform tc)
                {
                    tc.parentTransform = null;
                    tc.children = new List<Transform>();
                    go.transformComponent = tc;
                }
            }
            foreach (Transform child in source.transformComponent.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transformComponent.parentTransform = go.transformComponent;
                go.transformComponent.children.Add(childCopy.transformComponent);
            }
            return go;
        }

        private static void Register(GameObject go)
        {
            gameObjects.Add(go);
            components.AddRange(go.components);
            foreach (Transform child in go.transformComponent.children)
            {
                Register(child.gameObject);
            }
        }

        // References into the copied hierarchy point to the copies; arrays and lists are copied.
        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                {
                    object value = f.GetValue(c);
                    if (value == null)
                    {
                        continue;
                    }
                    if (value is Object o)
                    {
                        if (map.TryGetValue(o, out Object mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                    else if (value is Array array && array.Rank == 1)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                            {
                                copy.SetValue(m, i);
                            }
                        }
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list)
                        {
                            copy.Add(item is Object e && map.TryGetValue(e, out Object m) ? m : item);
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        // ---- placeholders ----

        internal static void FillPlaceholders(Component component, int depth)
        {
            // Unity leaves an unassigned serialized reference field empty, so it compares equal to
            // null, while this stub fills each such field with a new child GameObject that carries
            // the component asked for.
            if (!Object.IsAlive(component))
            {
                return;
            }
            foreach (FieldInfo f in PlaceholderFields(component.GetType()))
            {
                object current = f.GetValue(component);
                if (current is Object existing && Object.IsAlive(existing))
                {
                    continue;
                }
                Type type = f.FieldType;
                GameObject child = new GameObject(f.Name);
                // Built inactive so that Awake sees the finished placeholder.
                child.SetActive(false);
                child.transform.SetParent(component.transform, false);
                object value;
                if (type == typeof(GameObject))
                {
                    value = child;
                }
                else if (typeof(Transform).IsAssignableFrom(type))
                {
                    value = child.transform;
                }
                else
                {
                    bool gameScript = typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Component).Assembly;
                    if (gameScript)
                    {
                        foreach (Type part in VisualParts)
                        {
                            if (child.GetComponent(part) == null)
                            {
                                AddComponent(child, part);
                            }
                        }
                    }
                    Component added = child.GetComponent(type) ?? AddComponent(child, type);
                    if (gameScript && depth == 0)
                    {
                        FillPlaceholders(added, depth + 1);
                    }
                    value = added;
                }
                f.SetValue(component, value);
                child.SetActive(true);
            }
        }

        // Public or [SerializeField] instance fields of GameObject or concrete component types,
        // from the type down to (not including) MonoBehaviour; [HideInInspector] ones are skipped.
        private static FieldInfo[] PlaceholderFields(Type type)
        {
            if (placeholderFieldsCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (f.IsDefined(typeof(HideInInspector), true))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    bool usable = ft == typeof(GameObject)
                        || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters
                            && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour));
                    if (usable)
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] result = list.ToArray();
            placeholderFieldsCache[type] = result;
            return result;
        }

        // ---- host actions ----

        internal static void Click(GameObject target)
        {
            if (!Object.IsAlive(target))
            {
                return;
            }
            Camera cam = Camera.main;
            Vector3 world = target.transform.position;
            Vector3 screen = cam != null ? cam.WorldToScreenPoint(world) : world;
            Input.SetMousePosition(screen);
            PointerEventData data = new PointerEventData { position = screen };
            deferDepth++;
            try
            {
                // Only pointer down and pointer up are sent, and only to the target itself, while
                // Unity's input module also sends a pointer click and looks up the parent chain
                // for the down and click handlers.
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            }
            finally
            {
                deferDepth = Math.Max(0, deferDepth - 1);
            }
            ProcessPendingLoads();
        }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    MarkDestroyed(go);
                }
            }
            foreach (GameObject prefab in prefabCache.Values)
            {
                if (Object.IsAlive(prefab))
                {
                    MarkDestroyed(prefab);
                }
            }
            foreach (Coroutine co in coroutines)
            {
                co.done = true;
            }
            gameObjects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            triggerPairs.Clear();
            pendingLoads.Clear();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            prefabCache.Clear();
            SceneManager.activeSceneName = string.Empty;
            SceneManager.ClearHandlers();
            Time.timeValue = 0;
            Time.deltaTimeValue = 0f;
            Time.frameCountValue = 0;
            Input.ResetAll();
            inFrame = false;
            endOfFramePassed = false;
            deferDepth = 0;
            prefabBuildDepth = 0;
            constructingOwner = null;
        }
    }
}
