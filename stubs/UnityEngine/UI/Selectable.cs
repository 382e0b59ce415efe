// Stand-in for UnityEngine.UI.Selectable, Button, Toggle and Slider: values and callbacks; a click, or a slider's pointer down and drag, reaches them
// through ExecuteEvents.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>interactable, and no CanvasGroup above (or on) this object forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { Set(value, true); } }

        public float normalizedValue
        {
            get { return maxValue == minValue ? 0f : (m_Value - minValue) / (maxValue - minValue); }
            set { Set(minValue + Mathf.Clamp01(value) * (maxValue - minValue), true); }
        }

        /// <summary>Clamps (and rounds if wholeNumbers) the input, stores it, and invokes onValueChanged when it changed and sendCallback.</summary>
        public void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) v = Mathf.RoundToInt(v);
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { UpdateDrag(eventData); }
        public virtual void OnDrag(PointerEventData eventData) { UpdateDrag(eventData); }

        // The value from where the pointer lies across the rect, left to right, seen by the camera of the canvas above.
        void UpdateDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            var rt = (RectTransform)transform;
            Canvas canvas = GetComponentInParent<Canvas>();
            Vector3 world;
            if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, canvas != null ? canvas.worldCamera : null, out world)) return;
            Rect r = rt.rect;
            normalizedValue = (rt.InverseTransformPoint(world).x - r.xMin) / r.width;
        }
    }
}
