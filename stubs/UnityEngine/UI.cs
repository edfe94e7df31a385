// Stand-in for Unity's engine: UnityEvent, the uGUI widgets and the EventSystem (no drawing, no geometry).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// This stub ignores the event system argument; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void Awake() => current = this;

        // What is under the pointer: the object the player clicked last, then its parents.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            for (var t = EngineHost.PointerTarget?.transform; t != null; t = t.parent)
                raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is { interactable: false }) return false;
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new();
        /// <summary>
        /// Unity's Button reacts only to the left button and only when the component is active and
        /// enabled; this stub has no button field and checks only that the object is active and
        /// interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && IsInteractable()) onClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        float _value;
        public ScrollEvent onValueChanged { get; set; } = new();
        public float value { get => _value; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp01(v);
            if (v == _value) return;
            _value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float _min, _max = 1, _value;
        bool _whole;
        public SliderEvent onValueChanged { get; set; } = new();
        public float minValue { get => _min; set { _min = value; Set(_value, true); } }
        public float maxValue { get => _max; set { _max = value; Set(_value, true); } }
        public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value, true); } }
        public float value { get => _value; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, _min, _max);
            if (_whole) v = MathF.Round(v);
            if (v == _value) return;
            _value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) => this.text = text;
            public string text { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        int _value;
        public List<OptionData> options { get; set; } = new();
        public DropdownEvent onValueChanged { get; set; } = new();
        public int value { get => _value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool notify)
        {
            if (options.Count == 0) return;
            v = Mathf.Clamp(v, 0, options.Count - 1);
            if (v == _value) return;
            _value = v;
            if (notify) onValueChanged.Invoke(v);
        }
        public void ClearOptions() { options.Clear(); _value = 0; }
        public void AddOptions(List<string> options) => this.options.AddRange(options.Select(o => new OptionData(o)));
    }
}
