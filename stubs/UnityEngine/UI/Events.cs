// Stand-in for UnityEngine.Events: persistent-free events that call their listeners in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        /// <summary>
        /// List.Remove drops only the first match, so a listener added twice still runs once.
        /// Unity's RemoveListener removes every matching call.
        /// </summary>
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke()
        {
            foreach (var l in m_Listeners.ToArray()) l();
        }
    }

    /// <summary>
    /// This class has no RemoveListener, unlike Unity's UnityEvent&lt;T0&gt;.
    /// </summary>
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (var l in m_Listeners.ToArray()) l(arg0);
        }
    }

    /// <summary>
    /// This class has neither RemoveListener nor RemoveAllListeners, while Unity's
    /// UnityEvent&lt;T0, T1&gt; has both.
    /// </summary>
    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> m_Listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => m_Listeners.Add(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var l in m_Listeners.ToArray()) l(arg0, arg1);
        }
    }
}
