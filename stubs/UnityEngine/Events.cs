// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent).
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

public partial class UnityEvent
{
    /// <summary>
    /// Listeners are stored only; nothing here invokes them, unlike Unity.
    /// </summary>
    readonly List<UnityAction> calls = new List<UnityAction>();
    public void AddListener(UnityAction call) => calls.Add(call);
}
