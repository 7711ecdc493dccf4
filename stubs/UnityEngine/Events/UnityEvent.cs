// Stands in for UnityEngine.Events: UnityAction and UnityEvent. An event calls the listeners
// added at run time, in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        List<Delegate> m_runtime;

        List<Delegate> Runtime { get { return m_runtime ?? (m_runtime = new List<Delegate>()); } }

        protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }

        protected void InvokeAll(object[] args)
        {
            foreach (Delegate d in Runtime.ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        /// <summary>
        /// Calls only listeners added by AddListener; Unity also calls the persistent listeners set
        /// in the Inspector.
        /// </summary>
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
