// Stand-in for Unity's UnityEngine.UI ScrollRect, LayoutElement, VerticalLayoutGroup, ContentSizeFitter,
// GraphicRaycaster, ICanvasElement and CanvasUpdate (not Unity). The ScrollRect scrolls vertically only:
// it lays its content out before reading it (Unity's forced canvas update), follows a drag (the last
// drag speed becoming its velocity on release), moves it by its velocity with inertia, stops it at its
// ends and reports each move (the x of the position is 0).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
		bool IsDestroyed();
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		const float DecelerationRate = 0.135f;   // Unity's default
		Vector2 m_PrevPosition;
		bool m_Dragging;

		// The content's height beyond the viewport's, and how far the viewport's bottom is above the content's.
		float Hidden(out float above)
		{
			VerticalLayoutGroup group = content.GetComponent<VerticalLayoutGroup>();
			if (group != null) group.Rebuild();
			above = viewport.rect.y - content.localPosition.y - content.rect.y;
			return content.rect.height - viewport.rect.height;
		}

		public float verticalNormalizedPosition
		{
			get
			{
				float hidden = Hidden(out float above);
				return hidden <= 0f ? (above > 0f ? 1f : 0f) : above / hidden;
			}
			set
			{
				float hidden = Hidden(out float above);
				if (Mathf.Abs(above - value * hidden) <= 0.01f) return;
				content.anchoredPosition += Vector2.up * (above - value * hidden);
				velocity = Vector2.zero;
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_Dragging = true;
			velocity = Vector2.zero;
		}

		public void OnDrag(PointerEventData eventData)
		{
			content.anchoredPosition += Vector2.up * eventData.delta.y;
			velocity = Vector2.up * eventData.delta.y / Time.unscaledDeltaTime;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}

		void LateUpdate()
		{
			if (content == null) return;
			float dt = m_Dragging ? 0f : Time.unscaledDeltaTime;   // no glide while the finger holds it
			Vector2 v = velocity * Mathf.Pow(DecelerationRate, dt);
			velocity = Mathf.Abs(v.y) < 1f ? Vector2.zero : v;
			content.anchoredPosition += velocity * dt;
			if (content.anchoredPosition == m_PrevPosition) return;
			float n = verticalNormalizedPosition;
			if (n < 0f || n > 1f) verticalNormalizedPosition = n = Mathf.Clamp01(n);   // it stops at its ends
			m_PrevPosition = content.anchoredPosition;
			onValueChanged.Invoke(new Vector2(0f, n));
		}
	}

	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
	}

	// Stacks the active children from its top down in sibling order, each as tall as its LayoutElement's
	// minHeight; with a ContentSizeFitter beside it, its own height becomes their total.
	public class VerticalLayoutGroup : UIBehaviour
	{
		static float Height(Transform t)
		{
			LayoutElement e = t.GetComponent<LayoutElement>();
			return e != null && e.minHeight > 0f ? e.minHeight : 0f;
		}

		internal void Rebuild()
		{
			RectTransform rt = (RectTransform)transform;
			float y = 0f;
			foreach (Transform c in transform) if (c.gameObject.activeSelf) y += Height(c);
			if (GetComponent<ContentSizeFitter>() != null) rt.sizeDelta = new Vector2(rt.sizeDelta.x, y);
			y = rt.rect.y + rt.rect.height;
			foreach (Transform c in transform)
			{
				if (!c.gameObject.activeSelf) continue;
				RectTransform r = (RectTransform)c;
				float h = Height(c);
				r.sizeDelta = new Vector2(r.sizeDelta.x, h);
				r.localPosition = new Vector3(r.localPosition.x, y - h / 2f, r.localPosition.z);
				y -= h;
			}
		}
	}

	// Fits its object's height to the preferred height of the layout group beside it (which applies it).
	public class ContentSizeFitter : UIBehaviour
	{
	}

	public class GraphicRaycaster : UIBehaviour
	{
	}
}
