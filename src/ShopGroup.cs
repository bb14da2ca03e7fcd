/// <summary>
/// Editor group of three item-type combo boxes, one each for the left, middle and right slots. Each
/// is filled from ItemType, preset to RANDOM, and wired to its own change handler during Awake,
/// after base.Awake has prepared the factory. SetTarget shows the group only when a shop storey is
/// given and hides it for null.
/// </summary>
public class ShopGroup : FieldGroup {
	private UIComboBox cbxItemTypeLeft;
	private UIComboBox cbxItemTypeMiddle;
	private UIComboBox cbxItemTypeRight;

	protected override void Awake() {
		base.Awake();

		cbxItemTypeLeft = this.AddComponent( UIComponentType.ComboBox ).GetComponent<UIComboBox>();
		cbxItemTypeLeft.Populate( typeof( ItemType ) );
		cbxItemTypeLeft.Select( ItemType.RANDOM.ToString() );
		cbxItemTypeLeft.SelectionChanged += ItemTypeLeftChanged;

		cbxItemTypeMiddle = this.AddComponent( UIComponentType.ComboBox ).GetComponent<UIComboBox>();
		cbxItemTypeMiddle.Populate( typeof( ItemType ) );
		cbxItemTypeMiddle.Select( ItemType.RANDOM.ToString() );
		cbxItemTypeMiddle.SelectionChanged += ItemTypeMiddleChanged;

		cbxItemTypeRight = this.AddComponent( UIComponentType.ComboBox ).GetComponent<UIComboBox>();
		cbxItemTypeRight.Populate( typeof( ItemType ) );
		cbxItemTypeRight.Select( ItemType.RANDOM.ToString() );
		cbxItemTypeRight.SelectionChanged += ItemTypeRightChanged;
	}

	private void ItemTypeLeftChanged( string item_name ) {
	}

	private void ItemTypeMiddleChanged( string item_name ) {
	}

	private void ItemTypeRightChanged( string item_name ) {
	}

	public void SetTarget( ShopStorey target ) {
		// A null target deactivates the whole group, including its combo boxes.
		this.gameObject.SetActive( target != null );
	}
}
