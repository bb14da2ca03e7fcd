/*
 * Lets the user choose the side on which room B attaches to room A. Initialize must be called
 * before anything else because it sets sizeDelta, which the panel, button and position helpers all
 * read. Room A's panel sits in the centre with four side buttons one panel-size away. Picking a
 * side records ConnectionLocation, enables Connect and moves room B's panel next to room A on that
 * side. Connect only closes the dialog, so a caller reads ConnectionLocation from it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( UIWindow ) )]
public class RoomConnectionDialog : DialogBase {
	public LevelEditor.RoomProxy RoomA { get; private set; }
	public LevelEditor.RoomProxy RoomB { get; private set; }
	public Location ConnectionLocation { get; private set; }

	private RectTransform roomBTransform;
	private Vector2 sizeDelta;

	private Button connect;

	public void Initialize( LevelEditor.RoomProxy room_a, LevelEditor.RoomProxy room_b ) {
		sizeDelta = new Vector2( 100, 100 );
		RoomA = room_a;
		RoomB = room_b;
		// NONE marks that no side has been picked yet.
		ConnectionLocation = Location.NONE;

		UIWindow window = GetComponent<UIWindow>();
		ColorBlock color_block = ColorBlock.defaultColorBlock;
		// Sides that cannot be used are made non-interactable, so the red disabled colour marks
		// them.
		color_block.disabledColor = Color.red;

		CreatePanel( room_a.Room.Path, new Color32( 225, 225, 225, 225 ) );
		CreateButton( Location.TOP, color_block, window.contentContainer );
		CreateButton( Location.RIGHT, color_block, window.contentContainer );
		CreateButton( Location.BOTTOM, color_block, window.contentContainer );
		CreateButton( Location.LEFT, color_block, window.contentContainer );

		roomBTransform = CreatePanel( room_b.Room.Path, new Color32( 225, 225, 225, 225 ) );
		UIComponentFactory.Instance.SetAnchor( roomBTransform, TextAnchor.UpperLeft, true );

		// Room B's panel starts near the top-left corner, out of the way of the side buttons,
		// until a side is chosen.
		roomBTransform.anchoredPosition = new Vector2( 10, -10 );

		

		connect = UIComponentFactory.Instance.InstantiateButton( "Connect", window.contentContainer );
		connect.onClick.AddListener( OnConnect );
		// Disabling the Button component keeps clicks from reaching OnConnect until OnClick
		// re-enables it.
		connect.enabled = false;
		UIHelper.Align( connect.transform as RectTransform, TextAnchor.LowerRight, new Vector2( -10, 10 ) );
	}

	private void OnClick( Location location ) {
		ConnectionLocation = location;
		connect.enabled = true;
		// Re-anchoring to the centre makes the offset from GetPositionFromLocation relative to
		// room A's panel. RIGHT gives (100, 0), which places B directly beside A.
		UIComponentFactory.Instance.SetAnchor( roomBTransform, TextAnchor.MiddleCenter, true );
		roomBTransform.anchoredPosition = GetPositionFromLocation( location );
	}

	private void OnConnect() {
		Destroy( gameObject );
	}

	private RectTransform CreatePanel( string text, Color32 color ) {
		UIWindow window = GetComponent<UIWindow>();
		UIComponentFactory uiComponentFactory = UIComponentFactory.Instance;
		RectTransform panel_transform = uiComponentFactory.InstantiatePanel( window.contentContainer );
		panel_transform.sizeDelta = sizeDelta;
		panel_transform.GetComponent<Image>().color = color;

		uiComponentFactory.SetAnchor( panel_transform, TextAnchor.MiddleCenter, true );
		RectTransform text_transform = uiComponentFactory.InstantiateText( text, panel_transform, TextAnchor.MiddleCenter ).rectTransform;
		uiComponentFactory.Stretch( text_transform, UIComponentStretch.HorizontalAndVertical );
		return panel_transform;
	}

	private Button CreateButton( Location location, ColorBlock color_block, Transform parent ) {
		Button button = UIComponentFactory.Instance.InstantiateButton( location.ToString(), parent );
		button.colors = color_block;
		button.onClick.AddListener( () => { OnClick( location ); } );
		// A side is usable only if the rooms are not already connected, room A's side is free and
		// room B's opposite side is free.
		button.interactable = !this.RoomA.HasConnection( this.RoomB ) &&
							!this.RoomA.HasConnection( location ) &&
							!this.RoomB.HasConnection( LocationHelper.GetOpposite( location ) );
		RectTransform rect_transform = button.transform as RectTransform;
		rect_transform.sizeDelta = sizeDelta;
		rect_transform.anchoredPosition = GetPositionFromLocation( location );
		
		return button;
	}

	private Vector2 GetPositionFromLocation( Location location ) {
		switch( location ) {
			case Location.TOP:
				return new Vector2( 0, sizeDelta.y );
			case Location.RIGHT:
				return new Vector2( sizeDelta.x, 0 );
			case Location.BOTTOM:
				return new Vector2( 0, -sizeDelta.y );
			case Location.LEFT:
				return new Vector2( -sizeDelta.x, 0 );
		}
		// Any other location, including NONE, maps to the centre.
		return Vector2.zero;
	}
}
