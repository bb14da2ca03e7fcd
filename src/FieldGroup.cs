/*
 * Builds a titled, vertically stacked UI group. Awake stretches the group to fill its parent,
 * makes children take the full width at their own height, and adds a bold header as the first
 * child. AddComponent appends factory-made controls below the header. Subclasses must call
 * base.Awake before AddComponent, since Awake sets the factory reference.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( VerticalLayoutGroup ) )]
[RequireComponent( typeof( RectTransform ) )]
public class FieldGroup : MonoBehaviour {
	public string Header { get { return header.text; } set { header.text = value; } }

	private UIComponentFactory uiComponentFactory;

	private Text header;

	protected virtual void Awake() {
		uiComponentFactory = UIComponentFactory.Instance;

		RectTransform rect_transform = this.transform as RectTransform;
		uiComponentFactory.Stretch( rect_transform, UIComponentStretch.HorizontalAndVertical );

		VerticalLayoutGroup layout_group = GetComponent<VerticalLayoutGroup>();
		layout_group.childForceExpandWidth = true;
		layout_group.childForceExpandHeight = false;

		header = uiComponentFactory.InstantiateText( "Field group", rect_transform, TextAnchor.LowerLeft );
		header.fontSize = 16;
		header.fontStyle = FontStyle.Bold;
	}

	public GameObject AddComponent( UIComponentType component_type ) {
		GameObject obj = uiComponentFactory.Instantiate( component_type );
		// Passing false keeps the child's local layout values instead of preserving its world
		// position, so the layout group and the layout element can place it.
		obj.transform.SetParent( this.transform, false );
		UIHelper.AddVerticalLayoutElement( obj );
		return obj;
	}
}
