// The engine stand-in's host side: NOT part of Unity's API. The start program and the tests use it
// to run frames, press keys, set the data folder, send the app to the background and reset the
// world. It also does the engine's bookkeeping: which objects exist, the lifecycle calls (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, and Destroy at
// the end of the frame. A script's exception is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Seconds of game time one frame lasts at time scale 1.</summary>
        public const float FrameStep = 1f / 30f;

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> s_nextFrame = new List<Action>();
        private static readonly Dictionary<string, Func<MonoBehaviour, object>> s_calls = new Dictionary<string, Func<MonoBehaviour, object>>();

        internal static float s_time;
        internal static float s_realtime;
        internal static float s_deltaTime;
        internal static float s_timeScale = 1f;
        internal static int s_frameCount;
        internal static int s_suppressLifecycle;

        internal static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingUp = new HashSet<KeyCode>();

        /// <summary>Everything Debug logged since the last reset (the newest 20000 lines).</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Exceptions thrown by scripts since the last reset.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The folder behind Application.persistentDataPath; PlayerPrefs.Save writes there.</summary>
        public static string DataPath;

        /// <summary>The Android billing stand-in answers purchases paid only while this is set, and
        /// only tests set it.</summary>
        public static bool BillingPaid;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>URLs passed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        private class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due;
            public float repeatRate;
        }

        // ---- Host controls -------------------------------------------------------------------

        /// <summary>Runs one frame: physics triggers, Start, Update, Invoke, coroutines,
        /// LateUpdate, end-of-frame coroutines, then the Destroy calls made during the frame.</summary>
        public static void RunFrame()
        {
            s_frameCount++;
            // Unlike Unity, which measures how long the last frame took, deltaTime here is the
            // fixed step times the time scale; at a time scale of 0.5 each frame adds 1/30 × 0.5 =
            // 1/60 s to Time.time.
            s_deltaTime = FrameStep * s_timeScale;
            s_time += s_deltaTime;
            // Real time advances by exactly one step per frame, whatever the time scale, rather
            // than following a wall clock as in Unity; so 30 frames always add one second of
            // unscaled time.
            s_realtime += FrameStep;

            s_keysDown.Clear();
            s_keysDown.UnionWith(s_pendingDown);
            s_keysHeld.UnionWith(s_pendingDown);
            s_keysHeld.ExceptWith(s_pendingUp);
            s_pendingDown.Clear();
            s_pendingUp.Clear();

            Action[] queued = s_nextFrame.ToArray();
            s_nextFrame.Clear();
            foreach (Action action in queued)
                Guard(action);

            // Unlike Unity, this loop never calls FixedUpdate, and its only physics work is this
            // trigger check, run once per frame before Start and Update.
            Physics.DispatchTriggers();

            MonoBehaviour[] scripts = s_behaviours.ToArray();
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.m_started && script.isActiveAndEnabled)
                {
                    script.m_started = true;
                    object result = Call(script, "Start");
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && !script.m_destroyed)
                        StartCoroutine(script, routine, null);
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.m_started && script.isActiveAndEnabled)
                    Call(script, "Update");
            }

            RunInvokes();
            RunCoroutines(false);

            foreach (MonoBehaviour script in scripts)
            {
                if (script.m_started && script.isActiveAndEnabled)
                    Call(script, "LateUpdate");
            }

            RunCoroutines(true);
            RunDestroyQueue();

            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_gameObjects.RemoveAll(g => g.m_destroyed);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; ++i)
                RunFrame();
        }

        /// <summary>Runs as many frames as the given seconds of unscaled time take.</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001f)));
        }

        /// <summary>Presses or releases a key; the press is seen from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_pendingDown.Add(key);
                s_pendingUp.Remove(key);
            }
            else
            {
                s_pendingUp.Add(key);
            }
        }

        /// <summary>Sends the application to the background (true) or back (false).</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour script in s_behaviours.ToArray())
            {
                if (script.isActiveAndEnabled)
                    CallByName(script, "OnApplicationPause", paused, true);
            }
        }

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void RunNextFrame(Action action)
        {
            s_nextFrame.Add(action);
        }

        /// <summary>Destroys every object and returns the engine, PlayerPrefs and the scripts'
        /// static fields to how they were when the program started.</summary>
        public static void Reset()
        {
            StaticState.Capture();
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.m_destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_nextFrame.Clear();
            s_time = s_realtime = s_deltaTime = 0f;
            s_timeScale = 1f;
            s_frameCount = 0;
            s_suppressLifecycle = 0;
            s_keysHeld.Clear();
            s_keysDown.Clear();
            s_pendingDown.Clear();
            s_pendingUp.Clear();
            Log.Clear();
            Errors.Clear();
            OpenedUrls.Clear();
            BillingPaid = false;
            QuitRequested = false;
            PlayerPrefs.DeleteAll();
            Resources.ClearCache();
            Random.seed = 0;
            AudioListener.volume = 1f;
            StaticState.Restore();
        }

        // ---- Logging --------------------------------------------------------------------------

        internal static void Write(string line)
        {
            if (Log.Count >= 20000)
                Log.RemoveRange(0, 1000);
            Log.Add(line);
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Errors.Add(e);
            Write("Exception: " + e);
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // ---- Objects and lifecycle -------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_gameObjects.Where(g => !g.m_destroyed).ToArray();
        }

        internal static void OnComponentAdded(Component component)
        {
            MonoBehaviour script = component as MonoBehaviour;
            if (script == null)
                return;
            s_behaviours.Add(script);
            if (s_suppressLifecycle == 0 && component.gameObject.activeInHierarchy)
                AwakeAndEnable(script);
        }

        private static void AwakeAndEnable(MonoBehaviour script)
        {
            if (!script.m_awoken)
            {
                script.m_awoken = true;
                Call(script, "Awake");
            }
            if (script.m_enabled && !script.m_destroyed && script.gameObject.activeInHierarchy)
                CallOnEnable(script);
        }

        /// <summary>Called when a GameObject has just become active in the hierarchy.</summary>
        internal static void Activate(GameObject go)
        {
            if (s_suppressLifecycle > 0)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null && !script.m_destroyed && go.activeInHierarchy)
                    AwakeAndEnable(script);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf && child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
            }
        }

        /// <summary>Called when a GameObject has just become inactive in the hierarchy.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null)
                {
                    CallOnDisable(script);
                    StopCoroutines(script, co => true);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                    Deactivate(child.gameObject);
            }
        }

        internal static void CallOnEnable(MonoBehaviour script)
        {
            if (script.m_onEnableCalled || s_suppressLifecycle > 0)
                return;
            if (!script.m_awoken)
            {
                script.m_awoken = true;
                Call(script, "Awake");
            }
            script.m_onEnableCalled = true;
            Call(script, "OnEnable");
        }

        internal static void CallOnDisable(MonoBehaviour script)
        {
            if (!script.m_onEnableCalled)
                return;
            script.m_onEnableCalled = false;
            Call(script, "OnDisable");
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? s_time + delay : float.MinValue));
        }

        private static void RunDestroyQueue()
        {
            KeyValuePair<Object, float>[] due = s_destroyQueue.Where(e => e.Value <= s_time).ToArray();
            s_destroyQueue.RemoveAll(e => e.Value <= s_time);
            foreach (KeyValuePair<Object, float> entry in due)
            {
                if (entry.Key)
                    DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                CallOnDestroy(go);
                if (go.transform.m_parent != null)
                    go.transform.m_parent.m_children.Remove(go.transform);
                MarkDestroyed(go);
                return;
            }
            Component component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy its GameObject instead.");
                return;
            }
            if (component != null)
            {
                MonoBehaviour script = component as MonoBehaviour;
                if (script != null)
                {
                    CallOnDisable(script);
                    StopCoroutines(script, co => true);
                    if (script.m_awoken)
                        Call(script, "OnDestroy");
                }
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
                return;
            }
            obj.m_destroyed = true;
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
                CallOnDestroy(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null && script.m_awoken && !script.m_destroyed)
                    Call(script, "OnDestroy");
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
                MarkDestroyed(child.gameObject);
            foreach (Component c in go.m_components)
                c.m_destroyed = true;
            go.m_destroyed = true;
        }

        // ---- Calling scripts by name --------------------------------------------------------------

        private static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> match)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && match(m))
                        return m;
                }
            }
            return null;
        }

        /// <summary>Calls a parameterless method by name (private ones too); returns what it
        /// returns, or null when there is none or it threw.</summary>
        private static object Call(MonoBehaviour script, string name)
        {
            Func<MonoBehaviour, object> call = GetCall(script.GetType(), name);
            if (call == null)
                return null;
            try
            {
                return call(script);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        private static Func<MonoBehaviour, object> GetCall(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            Func<MonoBehaviour, object> call;
            if (!s_calls.TryGetValue(key, out call))
            {
                MethodInfo method = FindMethod(type, name, m => m.GetParameters().Length == 0);
                if (method != null)
                {
                    ParameterExpression p = Expression.Parameter(typeof(MonoBehaviour), "script");
                    Expression body = Expression.Call(Expression.Convert(p, method.DeclaringType), method);
                    body = method.ReturnType == typeof(void)
                        ? Expression.Block(body, Expression.Constant(null, typeof(object)))
                        : Expression.Convert(body, typeof(object));
                    call = Expression.Lambda<Func<MonoBehaviour, object>>(body, p).Compile();
                }
                s_calls[key] = call;
            }
            return call;
        }

        /// <summary>Calls the method of that name taking the value (or, failing that, no
        /// argument). Returns its result; sets found when the script has such a method.</summary>
        internal static object CallByName(MonoBehaviour script, string name, object value, bool withValue, out bool found)
        {
            MethodInfo method = null;
            if (withValue)
            {
                method = FindMethod(script.GetType(), name, m =>
                {
                    ParameterInfo[] ps = m.GetParameters();
                    return ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value));
                });
            }
            if (method == null)
                method = FindMethod(script.GetType(), name, m => m.GetParameters().Length == 0);
            if (method == null && !withValue)
                method = FindMethod(script.GetType(), name, m => m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsValueType);
            found = method != null;
            if (method == null)
                return null;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                return method.Invoke(script, args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static object CallByName(MonoBehaviour script, string name, object value, bool withValue = true)
        {
            bool found;
            return CallByName(script, name, value, withValue, out found);
        }

        internal static object CallByName(MonoBehaviour script, string name, object value)
        {
            bool found;
            return CallByName(script, name, value, value != null, out found);
        }

        /// <summary>SendMessage: calls the method on every script of the object; a method that
        /// returns IEnumerator is started as a coroutine, as Unity does.</summary>
        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy)
                return false;
            bool any = false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script == null || script.m_destroyed)
                    continue;
                bool found;
                object result = CallByName(script, name, value, value != null, out found);
                any |= found;
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                    StartCoroutine(script, routine, name);
            }
            return any;
        }

        // ---- Invoke ---------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = s_time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_invokes.RemoveAll(e => e.owner == owner && (methodName == null || e.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_invokes.Any(e => e.owner == owner && e.methodName == methodName);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(entry))
                    continue;
                if (entry.owner.m_destroyed)
                {
                    s_invokes.Remove(entry);
                    continue;
                }
                if (entry.due > s_time)
                    continue;
                if (entry.repeatRate >= 0f)
                    entry.due += Math.Max(entry.repeatRate, FrameStep);
                else
                    s_invokes.Remove(entry);
                bool found;
                CallByName(entry.owner, entry.methodName, null, false, out found);
                if (!found)
                    Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.methodName + " couldn't be called.");
            }
        }

        // ---- Coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.m_done = true;
                return co;
            }
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == owner && match(co))
                    co.m_done = true;
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0)
                {
                    co.m_done = true;
                    return;
                }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.m_done = true;
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_waitingFor = yielded;
                WaitForSeconds wait = yielded as WaitForSeconds;
                if (wait != null)
                    co.m_resumeTime = s_time + wait.m_seconds;
                co.m_resumeFrame = s_frameCount + 1;
                return;
            }
        }

        private static bool IsReady(Coroutine co)
        {
            object waitingFor = co.m_waitingFor;
            WaitForSeconds wait = waitingFor as WaitForSeconds;
            if (wait != null)
                return s_time >= co.m_resumeTime;
            Coroutine other = waitingFor as Coroutine;
            if (other != null)
                return other.m_done;
            WWW www = waitingFor as WWW;
            if (www != null)
                return www.isDone;
            return s_frameCount >= co.m_resumeFrame;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                    continue;
                if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if ((co.m_waitingFor is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (endOfFrame || IsReady(co))
                    Step(co);
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        // ---- Static state of the scripts --------------------------------------------------------

        /// <summary>Keeps the starting values of the scripts' static fields (singletons, events,
        /// counters, tables) so that Reset can put them back, as a fresh start of the program would.
        /// The engine's own statics are reset by Reset itself.</summary>
        private static class StaticState
        {
            private static List<KeyValuePair<FieldInfo, object>> s_values;

            public static void Capture()
            {
                if (s_values != null)
                    return;
                s_values = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type type in typeof(PlayerLoop).Assembly.GetTypes())
                {
                    if (type.Namespace == "UnityEngine" || type.ContainsGenericParameters || type.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                        continue;
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsLiteral)
                            continue;
                        object value;
                        try
                        {
                            value = field.GetValue(null);
                        }
                        catch (Exception)
                        {
                            // A script whose static initialiser fails is left as it is.
                            break;
                        }
                        if (value is IList)
                            value = new ArrayList((IList)value);
                        else if (value is IDictionary)
                            value = new Hashtable((IDictionary)value);
                        s_values.Add(new KeyValuePair<FieldInfo, object>(field, value));
                    }
                }
            }

            public static void Restore()
            {
                foreach (KeyValuePair<FieldInfo, object> entry in s_values)
                {
                    FieldInfo field = entry.Key;
                    object current = field.GetValue(null);
                    if (current is IList && !(current is Array) && entry.Value is ArrayList)
                    {
                        IList list = (IList)current;
                        list.Clear();
                        foreach (object item in (ArrayList)entry.Value)
                            list.Add(item);
                    }
                    else if (current is IDictionary && entry.Value is Hashtable)
                    {
                        IDictionary dictionary = (IDictionary)current;
                        dictionary.Clear();
                        foreach (DictionaryEntry item in (Hashtable)entry.Value)
                            dictionary.Add(item.Key, item.Value);
                    }
                    else if (!field.IsInitOnly)
                    {
                        field.SetValue(null, entry.Value is ArrayList ? current : entry.Value);
                    }
                }
            }
        }
    }
}
