// Stand-in for Unity's UnityEngine.Events and UnityEngine.UI and for TextMeshPro (TMPro), which
// can't be had here: only the members that the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
                call();
        }

        /// <summary>
        /// The listeners of a copied object, each pointed at the copy of its target.
        /// </summary>
        internal UnityEvent CopyFor(IDictionary<object, object> map) => new UnityEvent
        {
            listeners = listeners.Select(call => call.Target != null && map.TryGetValue(call.Target, out object target)
                ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method)
                : call).ToList()
        };
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public TMP_FontAsset font;
    }

    public class TMP_InputField : Component
    {
        public string text = "";
    }
}
