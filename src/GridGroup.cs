/*
 * Editor group that offers a TileType combo box for repainting the tiles selected in the world.
 * The combo box is created in Awake so Start can populate it and subscribe. Each selection change
 * paints the WorldSelector's rect on Target with forced, regenerating writes, then clears and
 * rebuilds the whole grid. Target must be assigned before a selection change occurs.
 */
using UnityEngine;

using System;

public class GridGroup : FieldGroup {
	public TileGrid Target { get; set; }
	public WorldSelector Selection { get; private set; }

	private UIComboBox comboBoxTileType;

	protected override void Awake() {
		base.Awake();
		this.comboBoxTileType = UIComponentFactory.Instance.InstantiateComboBox( this.transform );
		UIHelper.AddVerticalLayoutElement( this.comboBoxTileType.gameObject );
	}

	void Start() {
		Selection = GameObject.FindObjectOfType<WorldSelector>();
		comboBoxTileType.Populate( typeof( TileType ) );
		comboBoxTileType.SelectionChanged += OnChangeTileType;
	}

	void OnChangeTileType( string tile_type_name ) {
		if( Selection.HasSelection ) {
			TileType tile_type = (TileType) Enum.Parse( typeof( TileType ), tile_type_name );
			Rect selection = Selection.SelectionRect;
			// The casts truncate, and TileGrid.SetTileType excludes max, so a rect from x 2 to x 5
			// repaints columns 2 to 4.
			Point min = new Point( (int) selection.xMin, (int) selection.yMin );
			Point max = new Point( (int) selection.xMax, (int) selection.yMax );
			Target.SetTileType( min, max, tile_type, true, true );
			// After the per-tile spawns, the whole grid is cleared and spawned again.
			Target.ClearGeneration( true );
			Target.Generate();
		}
	}
}
