// Stand-in for Unity UI Extensions' UILineRenderer (UnityEngine.UI.Extensions) (not UI Extensions): a UI graphic that keeps its line points.
namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MaskableGraphic
	{
		[SerializeField]
		Vector2[] m_points = new Vector2[0];

		public Vector2[] Points
		{
			get { return m_points; }
			set { m_points = value; }
		}
	}
}
