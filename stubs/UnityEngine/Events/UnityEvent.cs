// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent. An event calls its
// persistent calls (the inspector's wiring: a target object and a method name, which Instantiate
// carries over to the clone's own objects) and then the listeners added at run time, in order.
// AddPersistentListener is a host entry (not Unity API) for a scene builder wiring the inspector.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    /// <summary>One inspector-wired call: a method (by name) on a target object.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        List<Delegate> m_runtime;

        List<PersistentCall> Persistent { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); } }
        List<Delegate> Runtime { get { return m_runtime ?? (m_runtime = new List<Delegate>()); } }

        public int GetPersistentEventCount() { return Persistent.Count; }
        public Object GetPersistentTarget(int index) { return Persistent[index].target; }
        public string GetPersistentMethodName(int index) { return Persistent[index].methodName; }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { Persistent[index].callState = state; }

        /// <summary>Host entry, not Unity API: wires target.methodName as the inspector would.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            Persistent.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>Removes the listeners added at run time (not the persistent calls), as in Unity.</summary>
        public void RemoveAllListeners() { Runtime.Clear(); }

        protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }
        protected void RemoveCall(Delegate call) { Runtime.Remove(call); }

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall call in Persistent.ToArray())
            {
                if (call.callState == UnityEventCallState.Off || !call.target || string.IsNullOrEmpty(call.methodName)) continue;
                InvokePersistent(call, args);
            }
            foreach (Delegate d in Runtime.ToArray()) d.DynamicInvoke(args);
        }

        static void InvokePersistent(PersistentCall call, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo best = null;
            for (Type t = call.target.GetType(); t != null && best == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != call.methodName || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == args.Length) { best = m; break; }
                    if (n == 0 && best == null) best = m;
                }
            }
            if (best == null)
            {
                Debug.LogError("UnityEvent: " + call.target.GetType().Name + " has no method " + call.methodName);
                return;
            }
            object[] callArgs = best.GetParameters().Length == 0 ? new object[0] : args;
            try
            {
                best.Invoke(best.IsStatic ? null : call.target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }
}
