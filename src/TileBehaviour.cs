/*
 * Base component for tiles placed in a room. Initialize stores the room and room-local cell and
 * sets the position. Dispose fires onDispose and destroys the object, while OnDestroy fires
 * onDestroy only for tiles that were not disposed. In a boss room, layer-0 tiles listen to game
 * and tile events, moving to layer 17 or back to layer 0 as tiles unload, and return to layer 0
 * for good once the boss is defeated.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class TileBehaviour : MonoBehaviour
{
	public class TileBehaviourEvent : UnityEvent<TileBehaviour> { }

	public TileBehaviourEvent onDispose;
	public TileBehaviourEvent onDestroy;
	public Vector3 worldPositionOffset;

	private bool itIsLayerSwapping;
	private bool itIsDisposed;

	public bool ItIsDisposed
	{
		get;
		protected set;
	}
	public bool ItIsDestroyed
	{
		get;
		private set;
	}
	public Room Room
	{
		get;
		protected set;
	}

	/* Room local tile */
	public Point Tile
	{
		get;
		protected set;
	}

    public Sprite editorIcon;
    public float editorIconScale = 1.0f;

	protected virtual void Awake()
	{
		// Both events are created here, so any listener added before Awake would be lost with the
		// replaced object.
		this.onDispose = new TileBehaviourEvent();
		this.onDestroy = new TileBehaviourEvent();
		this.ItIsDisposed = false;
		this.ItIsDestroyed = false;
	}

	protected virtual void Start()
	{
		Room room = LevelManager.Instance.CurrentRoom;
		// Only layer-0 tiles in a boss room subscribe; the flag also tells OnDestroy whether to
		// unsubscribe.
		this.itIsLayerSwapping = (room != null && room.ItIsBossRoom && this.gameObject.layer == 0);
		if (this.itIsLayerSwapping)
		{
			GameManager.Instance.GameEvent.AddListener(new UnityAction<GameEventType, GameEventMessage>(OnGameEventInternal));
			LevelManager.Instance.TileEvent.AddListener(new UnityAction<TileEventType, TileBehaviour>(OnTileEvent));
		}
		if (LevelManager.Instance.IsRuntime)
		{
			// ColoredShadow is added only when LevelManager reports runtime.
			this.gameObject.AddComponent<ColoredShadow>();
		}
	}

	protected virtual void OnDestroy()
	{
		if (this.itIsLayerSwapping)
		{
			// A new delegate for the same method and instance compares equal, so this removes the
			// listener added in Start.
			GameManager.Instance.GameEvent.RemoveListener(new UnityAction<GameEventType, GameEventMessage>(OnGameEventInternal));
			LevelManager.Instance.TileEvent.RemoveListener(new UnityAction<TileEventType, TileBehaviour>(OnTileEvent));
		}
		this.onDispose.RemoveAllListeners();
		// Dispose sets ItIsDisposed before calling Destroy, so onDestroy fires only for tiles
		// destroyed by some other path.
		if (!this.ItIsDisposed)
		{
			this.onDestroy.Invoke(this);
		}
		this.onDestroy.RemoveAllListeners();
		this.ItIsDestroyed = true;
	}

	public virtual void Initialize(Room room, Point tile)
	{
		this.Room = room;
		this.Tile = tile;
		// Example: an offset of (0.5, 0, 0.5) at tile (3, 2) gives a local position of (3.5, 0,
		// 2.5); tile y maps to z.
		Vector3 localPosition = this.worldPositionOffset;
		localPosition.x += tile.x;
		localPosition.z += tile.y;
		this.transform.localPosition = localPosition;
	}

	public virtual void Dispose()
	{
		// Listeners run first and Unity destroys the object later in the frame, so listeners can
		// still read the tile.
		this.onDispose.Invoke(this);
		this.ItIsDisposed = true;
		Destroy(this.gameObject);
	}

	public abstract TileType GetTileType();

	/// <summary>
	/// Forwards the weapon's owner and damage to the overload, which does nothing unless a subclass
	/// overrides it.
	/// </summary>
	public virtual void GetDamage (IWeapon weapon) => GetDamage(weapon.Owner, weapon.Damage);

	public virtual void GetDamage(TileBehaviour inflictor, int damage)
	{
	}

	protected virtual void OnTileEvent(TileEventType event_type, TileBehaviour tile_behaviour)
	{
		if (event_type == TileEventType.TILE_UNLOADED)
		{
			// A tile with a smaller y than the unloaded tile moves to layer 17; any other tile
			// goes back to layer 0.
			if (this.Tile.y < tile_behaviour.Tile.y)
			{
				SetLayer(this.gameObject, 17);
				return;
			}
			SetLayer(this.gameObject, 0);
		}
	}

	private void OnGameEventInternal(GameEventType evt, GameEventMessage msg)
	{
		if (evt != GameEventType.BOSS_DEFEATED)
		{
			return;
		}
		SetLayer(this.gameObject, 0);
		GameManager.Instance.GameEvent.RemoveListener(new UnityAction<GameEventType, GameEventMessage>(OnGameEventInternal));
		LevelManager.Instance.TileEvent.RemoveListener(new UnityAction<TileEventType, TileBehaviour>(OnTileEvent));
	}

	private void SetLayer(GameObject go, int layer)
	{
		// A parent whose layer already matches stops the recursion, so its children are left
		// unchanged even if their layers differ.
		if (go.layer == layer)
		{
			return;
		}
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			SetLayer(go.transform.GetChild(i).gameObject, layer);
		}
	}
}
