// Stands in for the uGUI layout components UnityEngine.UI.LayoutElement, LayoutGroup and its
// horizontal, vertical and grid forms, and ScrollRect: plain settings, no layout is computed.
// Selectable's navigation reads which layout group a parent has.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout;
		public float minWidth = -1f;
		public float minHeight = -1f;
		public float preferredWidth = -1f;
		public float flexibleWidth = -1f;
		public float flexibleHeight = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true;
		public bool childForceExpandHeight = true;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing;
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType
		{
			Clamped
		}

		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType;
		public float scrollSensitivity = 1f;
	}
}
