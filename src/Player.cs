using System;
using UnityEngine;

/// <summary>
/// The player character. It walks the tile grid with its player's controls, uses the bomb, special
/// and ability slots of its PlayerData, and reports spawn, hits, death and respawn to the game.
/// </summary>
public class Player : RoomBehaviour
{
	/// <summary>
	/// Ids start at 1, so (int)id - 1 is the player's index.
	/// </summary>
	public enum ID
	{
		P1 = 1,
		P2,
		P3,
		P4
	}

	[Flags]
	public enum InputFlags
	{
		Movement = 1,
		Bomb = 2,
		Special = 4,
		Ability = 8,
		All = Movement | Bomb | Special | Ability
	}

	public Transform playerMuzzle;
	public Transform zoomInTarget;
	/// <summary>
	/// The character sprite. Its x scale is flipped to face left.
	/// </summary>
	public Renderer characterRenderer;

	[HideInInspector]
	public SimpleAnimatorController animator;
	[HideInInspector]
	public bool isInvulnerable;
	[HideInInspector]
	public Point spawnTile;

	/// <summary>
	/// DisableMovement and TogglePlayerAction keep separate masks, so reactivating movement never
	/// gives back an action a prompt is still holding.
	/// </summary>
	private InputFlags disabledInput;
	private InputFlags blockedActions;
	private bool itIsCentring;

	private Point facingDirection;
	private Point previousHorizontalInput;
	private Point previousVerticalInput;
	private string currentAnimation;
	private Point currentAnimationDirection;

	/// <summary>
	/// Set right after the player is instantiated, before Start.
	/// </summary>
	public ID Id { get; set; }

	/// <summary>
	/// The same object AdventureData hands out for this id, so refunds and the HUD see one state.
	/// </summary>
	public PlayerData Data
	{
		get { return AdventureData.Instance.GetPlayerData(this.Id); }
	}

	/// <summary>
	/// Null while no action set is registered for this id. P1 always gets one.
	/// </summary>
	public InControlPlayerActions PlayerActions
	{
		get
		{
			InControlPlayerActions player_actions;
			InControlSingleton.Instance.GetPlayerActions(this.Id, out player_actions);
			return player_actions;
		}
	}

	public CameraShake CameraShake
	{
		get { return LevelManager.Instance.CameraShake; }
	}

	public int controllerId => (int)this.Id;

	public bool IsAlive { get; private set; }
	public bool IsInShop { get; set; }
	public bool UpdateTile => this.ItHasUpdatedTile;

	/// <summary>
	/// The direction held now, Point.Zero with none. With both axes held, the one pressed last.
	/// </summary>
	public Point LatestInputDirection { get; private set; }

	/// <summary>
	/// The facing direction as a Location: LEFT, TOP, BOTTOM or RIGHT.
	/// </summary>
	public Location MovementDirection
	{
		get
		{
			if (this.facingDirection.x != 0)
			{
				return (this.facingDirection.x < 0) ? Location.LEFT : Location.RIGHT;
			}
			return (this.facingDirection.y < 0) ? Location.BOTTOM : Location.TOP;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		this.animator = this.GetComponent<SimpleAnimatorController>();
		this.IsAlive = true;
		this.facingDirection = new Point(0, -1);
	}

	protected override void Start()
	{
		base.Start();

		this.spawnTile = this.Tile;
		this.ChangeAnimationState("Idle", this.facingDirection);
		this.EquipDefaultBomb();

		// A scene without a HUD, such as an editor test, has no IngameUI.
		if (IngameUI.Instance != null)
		{
			IngameUI.Instance.InitializePlayer(this);
		}
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_SPAWN, new PlayerEventMessage(this));
	}

	private void Update()
	{
		InControlPlayerActions player_actions = this.PlayerActions;
		if (player_actions == null)
		{
			return;
		}

		if (player_actions.Command.WasPressed)
		{
			PauseManager.TogglePause();
		}

		if (PauseManager.IsPaused || !this.IsAlive)
		{
			return;
		}

		this.UpdateInputDirection(player_actions);
		this.UpdateMovement();

		// A shop uses the bomb button to buy, so no slot is used inside.
		if (this.IsInShop)
		{
			return;
		}

		if (player_actions.UseBomb.WasPressed && this.IsActionEnabled(InputFlags.Bomb) && !this.Data.Bomb.IsEmpty && this.Data.Bomb.Use(this))
		{
			LevelManager.Instance.OnPlayerEvent(PlayerEventType.DROPPED_BOMB, this);
		}

		if (player_actions.UseSpecial.WasPressed && this.IsActionEnabled(InputFlags.Special))
		{
			this.Data.Special.Use(this);
		}

		if (player_actions.UseAbility.WasPressed && this.IsActionEnabled(InputFlags.Ability))
		{
			this.Data.Ability.Use(this);
		}
	}

	public Point GetDirection()
	{
		return this.facingDirection;
	}

	public Point GetLatestInputDirection()
	{
		return this.LatestInputDirection;
	}

	/// <summary>
	/// Plays state + "Side", "Down" or "Up", like Enemy, with the sprite flipped for leftward
	/// directions. A zero direction selects "Up".
	/// </summary>
	public void ChangeAnimationState(string state, Point direction)
	{
		this.currentAnimation = state;
		this.currentAnimationDirection = direction;

		if (direction.x != 0)
		{
			state += "Side";
		}
		else
		{
			state += (direction.y < 0) ? "Down" : "Up";
		}

		Transform sprite = this.characterRenderer.transform;
		Vector3 scale = sprite.localScale;
		scale.x = Mathf.Abs(scale.x) * ((direction.x < 0) ? -1 : 1);
		sprite.localScale = scale;

		this.animator.Play(state);
	}

	/// <summary>
	/// With it_centres_on_tile the player also glides to the centre of its tile while movement is
	/// off, so what follows starts from the tile.
	/// </summary>
	public void DisableMovement(InputFlags flags, bool it_centres_on_tile = false)
	{
		this.disabledInput |= flags;
		this.itIsCentring = it_centres_on_tile;
	}

	public void ReactivateMovement(InputFlags flags)
	{
		this.disabledInput &= ~flags;
		if ((this.disabledInput & InputFlags.Movement) == 0)
		{
			this.itIsCentring = false;
		}
	}

	public void TogglePlayerAction(InputFlags flags, bool enabled)
	{
		if (enabled)
		{
			this.blockedActions &= ~flags;
		}
		else
		{
			this.blockedActions |= flags;
		}
	}

	public bool IsTraversable(Point tile)
	{
		return this.IsTraversable(tile.x, tile.y);
	}

	/// <summary>
	/// The grid's walkable types, plus bridges and the tiles that only block enemies.
	/// </summary>
	public bool IsTraversable(int x, int y)
	{
		switch (this.Room.GetTileType(x, y))
		{
			case TileType.FLOOR:
			case TileType.PATH:
			case TileType.ROOM_CONNECTION:
			case TileType.SHOP_ENTRY:
			case TileType.HAZARD:
			case TileType.PLAYER_SPAWN:
			case TileType.DOOR_OPEN:
			case TileType.BRIDGE:
			case TileType.FLOOR_BRIDGE:
			case TileType.BLOCKS_ENEMY:
			case TileType.PICKUP_SPAWN:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Hits are ignored while invulnerable and once dead. The hit that empties health kills, and
	/// the inflictor is reported as the murderer.
	/// </summary>
	public override void GetDamage(TileBehaviour inflictor, int damage)
	{
		if (this.isInvulnerable || !this.IsAlive)
		{
			return;
		}

		this.Data.DecreaseValue(PropertyType.HEALTH, damage);
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_HIT, new PlayerEventMessage(this, inflictor));

		if (this.Data.HealthProperties.IsDead)
		{
			this.Die(inflictor);
		}
		else if (this.CameraShake != null)
		{
			this.CameraShake.Shake();
		}
	}

	/// <summary>
	/// Back on the spawn tile with fresh data, so listeners of the old data must register again.
	/// </summary>
	public void Respawn()
	{
		this.Data.Reset();
		this.EquipDefaultBomb();
		this.Initialize(this.Room, this.spawnTile);
		this.IsAlive = true;
		this.ReactivateMovement(InputFlags.All);
		this.ChangeAnimationState("Idle", this.facingDirection);
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_RESPAWN, new PlayerEventMessage(this));
	}

	/// <summary>
	/// The combo text floats over the player and plays the combo sound.
	/// </summary>
	public void HandleCombo(Chain chain)
	{
		FindObjectOfType<FeedbackManager>().SpawnFeedbackText(chain.HitCount + "x COMBO", this.transform.position, this.gameObject, true);
	}

	/// <summary>
	/// Handlers may respawn the player at once, so the state is dead before the events go out.
	/// </summary>
	private void Die(TileBehaviour inflictor)
	{
		this.IsAlive = false;
		this.DisableMovement(InputFlags.All);
		this.ChangeAnimationState("Die", this.facingDirection);

		LevelManager.Instance.OnPlayerEvent(PlayerEventType.DEATH, this);

		PlayerEventMessage message = new PlayerEventMessage(this, inflictor);
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_KILLED, message);
		GameManager.Instance.HandleGameEvent(GameEventType.PLAYER_DEATH, message);
	}

	/// <summary>
	/// The plain bomb is every player's own: an empty bomb slot, as after a data reset, gets it.
	/// </summary>
	private void EquipDefaultBomb()
	{
		if (this.Data.Bomb.IsEmpty)
		{
			this.Data.EquipItem(ItemManager.Instance.GetItem(ItemType.BOMB) as EquipableItem, 1);
		}
	}

	private bool IsActionEnabled(InputFlags flag)
	{
		return ((this.disabledInput | this.blockedActions) & flag) == 0;
	}

	/// <summary>
	/// Read every frame, even with movement off, so abilities can follow the held direction.
	/// </summary>
	private void UpdateInputDirection(InControlPlayerActions player_actions)
	{
		Vector2 input = player_actions.Direction.Value;
		Point horizontal = new Point((Mathf.Abs(input.x) < 0.5f) ? 0 : (int)Mathf.Sign(input.x), 0);
		Point vertical = new Point(0, (Mathf.Abs(input.y) < 0.5f) ? 0 : (int)Mathf.Sign(input.y));

		// A newly pressed axis takes over. A released one hands over to the other, or to none.
		if (horizontal != Point.Zero && horizontal != this.previousHorizontalInput)
		{
			this.LatestInputDirection = horizontal;
		}
		else if (vertical != Point.Zero && vertical != this.previousVerticalInput)
		{
			this.LatestInputDirection = vertical;
		}
		else if (this.LatestInputDirection != horizontal && this.LatestInputDirection != vertical)
		{
			this.LatestInputDirection = (horizontal != Point.Zero) ? horizontal : vertical;
		}

		this.previousHorizontalInput = horizontal;
		this.previousVerticalInput = vertical;
	}

	/// <summary>
	/// Walks along one axis at Data.Speed tiles per second. The other axis is first pulled to the
	/// lane's centre, so corners are turned without catching on walls. The player walks on while
	/// the next tile is traversable and otherwise stops at the centre of its own tile.
	/// </summary>
	private void UpdateMovement()
	{
		Vector3 position = this.transform.position;
		Point tile = new Point(position);
		float step = (float)this.Data.Speed * Time.deltaTime;
		Point direction = this.LatestInputDirection;

		if (!this.IsActionEnabled(InputFlags.Movement))
		{
			if (this.itIsCentring)
			{
				position.x = MoveTowards(position.x, tile.x, step);
				position.z = MoveTowards(position.z, tile.y, step);
				this.transform.position = position;
			}
			return;
		}

		if (direction == Point.Zero)
		{
			if (this.currentAnimation != "Idle" || this.currentAnimationDirection != this.facingDirection)
			{
				this.ChangeAnimationState("Idle", this.facingDirection);
			}
			return;
		}

		this.facingDirection = direction;
		Point target = this.IsTraversable(tile + direction) ? tile + direction : tile;

		if (direction.x != 0)
		{
			float shift = MoveTowards(position.z, tile.y, step) - position.z;
			position.z += shift;
			position.x = MoveTowards(position.x, target.x, step - Mathf.Abs(shift));
		}
		else
		{
			float shift = MoveTowards(position.x, tile.x, step) - position.x;
			position.x += shift;
			position.z = MoveTowards(position.z, target.y, step - Mathf.Abs(shift));
		}
		this.transform.position = position;

		if (this.currentAnimation != "Walk" || this.currentAnimationDirection != direction)
		{
			this.ChangeAnimationState("Walk", direction);
		}
	}

	private static float MoveTowards(float from, float to, float step)
	{
		return from + Mathf.Sign(to - from) * Mathf.Min(step, Mathf.Abs(to - from));
	}
}
