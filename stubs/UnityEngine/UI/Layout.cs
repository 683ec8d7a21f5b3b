// Stand-in for Unity's UnityEngine.UI ScrollRect, LayoutElement, GraphicRaycaster, ICanvasElement and
// CanvasUpdate (not Unity). Data holders: no layout is computed and nothing scrolls by itself.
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

	public class ScrollRect : UIBehaviour
	{
		public RectTransform viewport { get; set; }
		public Vector2 velocity { get; set; }
		public float verticalNormalizedPosition { get; set; }
	}

	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
	}

	public class GraphicRaycaster : UIBehaviour
	{
	}
}
