// Stand-in for Unity's UI, event system, TextMeshPro and Cinemachine components: they hold the
// values the scripts set; nothing is drawn. Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The most recently enabled event system.</summary>
        public static EventSystem current { get; internal set; }

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>Selects the object and sends OnSelect to its select handlers.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == null) return;
            foreach (ISelectHandler handler in selected.components.OfType<ISelectHandler>().ToArray())
                handler.OnSelect(new BaseEventData());
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Listeners as a scene saves them: a listener on a component of a copied object
        /// is pointed at the copy's component.</summary>
        public class ButtonClickedEvent : IRemappable
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }

            object IRemappable.Remap(Func<Object, Object> map)
            {
                var copy = new ButtonClickedEvent();
                foreach (Action call in listeners)
                    copy.listeners.Add(call.Target is Object target
                        ? (Action)Delegate.CreateDelegate(typeof(Action), map(target), call.Method)
                        : call);
                return copy;
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour { }

    public class CinemachineFollowZoom : MonoBehaviour
    {
        public float m_Width = 2f;
    }
}
