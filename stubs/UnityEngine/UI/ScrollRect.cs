// Stand-in for UnityEngine.UI.ScrollRect: content moved by drags and normalizedPosition (no inertia, no elasticity).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Plain layout assumed: the content is anchored and pivoted at the viewport's top-left, so anchoredPosition
    // (0,0) shows its top-left corner; x goes negative and y positive as it scrolls. Drag deltas are screen pixels.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 startContent, startPointer;

        Vector2 Range()
        {
            Vector2 view = (viewport != null ? viewport : transform as RectTransform).rect.size, size = content.rect.size;
            return new Vector2(Mathf.Max(0f, size.x - view.x), Mathf.Max(0f, size.y - view.y));
        }

        public Vector2 normalizedPosition
        {
            get
            {
                Vector2 r = Range(), p = content.anchoredPosition;
                return new Vector2(r.x > 0f ? -p.x / r.x : 0f, r.y > 0f ? 1f - p.y / r.y : 0f);
            }
            set
            {
                Vector2 r = Range();
                Move(new Vector2(-value.x * r.x, (1f - value.y) * r.y));
            }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            content.anchoredPosition = position;
        }

        void Move(Vector2 position)
        {
            SetContentAnchoredPosition(position);
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            startContent = content.anchoredPosition;
            startPointer = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            Vector2 r = Range(), p = startContent + (eventData.position - startPointer);
            if (!horizontal) p.x = startContent.x;
            if (!vertical) p.y = startContent.y;
            Move(new Vector2(Mathf.Clamp(p.x, -r.x, 0f), Mathf.Clamp(p.y, 0f, r.y)));
        }

        // Nothing to finish: no inertia is simulated.
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
