// Stand-in for the engine's UI and event packages: UnityEngine.UI, .Events, .EventSystems and
// .SceneManagement (which src/ names in a using only). Nothing is drawn; the pointer is over no UI.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent { }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        /// <summary>
        /// Declares no onClick field in this stub, unlike Unity's Button, which exposes one.
        /// </summary>
        public class ButtonClickedEvent : UnityEvent { }

        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1;
        float _value;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Clamped to the slider's range; a change fires onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value)
                    return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : Behaviour
    {
        static EventSystem _current = new EventSystem();

        public static EventSystem current { get { return _current; } }

        /// <summary>
        /// Always false in this stub, unlike Unity, which reports whether the pointer is over a UI
        /// object.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine.SceneManagement
{
    class SceneManager { }
}
