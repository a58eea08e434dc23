// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with AddListener and
// Invoke. A listener whose target is a component is the editor's wiring:
// Instantiate points it at the copy's component.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                try { call(); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                try { call(arg0); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }
}
