/*
 * Base for enemies on a room's tile grid. It tracks health through a change event that drives hit
 * feedback and death, and it deals contact damage to the player on a cooldown. It moves the enemy
 * either straight along one axis or along an A* path. Awake sets up health, sprite references and
 * LevelManager registration. Start fetches the player and adds the enemy to a static table read by
 * FindEnemy, FindEnemies and Count; OnDestroy removes it. Die stops the AI and starts DieRoutine,
 * which spawns corpse, gold and pickups and disposes the enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.AI.PathFinding;
using Utility.Audio;

public abstract class Enemy : RoomBehaviour
{
	[Header("Base Settings")]
	public string enemyName;
	public int maxHealth;
	public int viewRange;
	public TileBehaviour corpsePrefab;
	public GameObject heartContainer;
	public GameObject heartFilled;
	public int minGoldDrop;
	public int maxGoldDrop;
	/// <summary>
	/// Scales both gold bounds in DieRoutine before the roll.
	/// </summary>
	public float goldDropMultiplier = 1f;

	/// <summary>
	/// Percent chance, 0 to 100, that RoamRandomly keeps the current direction rather than turning.
	/// </summary>
	[Range(0, 100)]
	[Header("Movement Settings")]
	public int chanceOfWalkingStraight;
	public float speed;
	public int minTilesToWalk;
	public int maxTilesToWalk;
	/// <summary>
	/// Update decrements this once per tile change, and ResetTilesToWalk refills it.
	/// </summary>
	[HideInInspector]
	public int tilesToWalk;

	/// <summary>
	/// playerCollisionDistance is the world-space distance under which Update triggers contact
	/// damage. DieRoutine sets it to 0 so the strict comparison can no longer pass.
	/// </summary>
	[Header("Damage Settings")]
	public float playerCollisionDistance;
	public float timeBetweenHits;
	public int damageOnCollision;

	[Header("States Settings")]
	public float spotDuration;
	public float minIdleDuration;
	public float maxIdleDuration;
	[HideInInspector]
	public GameObject spotMarkInstance;
	public AudioTrigger spotAudioTrigger;

	[Header("Animation Settings")]
	public bool shouldFlipWhenWalking = true;
	public bool shadowShouldFlip = true;

	/// <summary>
	/// Counts down from timeBetweenHits while hasDamagedPlayer is set. Reaching zero reloads it and
	/// clears the flag.
	/// </summary>
	protected float currentTimeToNextHit;
	protected GameObject[] healthContainers;
	protected Canvas healthPanel;

	/// <summary>
	/// Shared by every Enemy: created by the first Start, filled in Start and emptied in OnDestroy.
	/// An enemy that has run Awake but not yet Start is not listed.
	/// </summary>
	private static List<Enemy> enemyTable;

	[HideInInspector]
	public bool hasDamagedPlayer;

	/// <summary>
	/// Handlers receive the old value first, then the new one.
	/// </summary>
	public delegate void OnIntValueChangedHandler (int original_value, int current_value);
	public event OnIntValueChangedHandler ChangedHealth;

	protected string currentAnimationState;
	private int currentHealth;

	[HideInInspector]
	public Transform sprite;
	[HideInInspector]
	public Transform shadowSprite;

	[HideInInspector]
	public Player Player { get; protected set; }

	protected bool isAlive = true;
	/// <summary>
	/// Last tile seen by Update. A difference from Tile means a tile was crossed.
	/// </summary>
	private Point previousTile;

	[HideInInspector]
	public SimpleAnimatorController animator;
	[HideInInspector]
	public CameraShake cameraShake;

	[HideInInspector]
	public bool HasChangedTile = false;
	[HideInInspector]
	public float playerDistance;

	protected bool itIsBoss = false;
	/// <summary>
	/// Read in Awake after base.Awake, so a subclass must clear it before calling base.Awake to
	/// skip LevelManager registration.
	/// </summary>
	protected bool itRegisters = true;

	/// <summary>
	/// Returns 0 until some enemy has run Start.
	/// </summary>
	public static int Count { get {
			return enemyTable == null ? 0 : enemyTable.Count;
		} }

	/// <summary>
	/// Linear scan returning the first listed enemy on the tile. Returns null when none stands
	/// there or the table does not exist yet.
	/// </summary>
	public static Enemy FindEnemy(Point tile)
	{
		if (enemyTable != null)
			foreach (Enemy enemy in enemyTable)
				if (enemy.Tile == tile)
					return enemy;

		return null;
	}

	/// <summary>
	/// Collects every match, and returns an empty list rather than null.
	/// </summary>
	public static List<Enemy> FindEnemies(Point tile)
	{
		List<Enemy> enemy_list = new List<Enemy>();

		if (enemyTable != null)
			foreach (Enemy enemy in enemyTable)
				if (enemy.Tile == tile)
					enemy_list.Add(enemy);

		return enemy_list;
	}

	public int CurrentHealth
	{
		get { return this.currentHealth; }
		// Raises ChangedHealth before storing, so handlers get (old, new) while CurrentHealth
		// still returns the old value. Setting the same value raises nothing. Example: health 3
		// hit for 1 raises ChangedHealth(3, 2).
		set
		{
			if (this.currentHealth != value)
			{
				if (this.ChangedHealth != null)
					this.ChangedHealth(this.currentHealth, value);

				this.currentHealth = value;
			}
		}
	}

	// Movement related members
	public enum MovementType
	{
		None,
		Directional,
		Target
	}

	/// <summary>
	/// None leaves the position alone. Directional moves until the tile half a tile ahead is
	/// blocked. Target follows movementPathToTarget.
	/// </summary>
	public MovementType Movement { get; private set; }
	public Point MovementDirection { get; private set; }
	public float MovementSpeed { get; private set; }
	/// <summary>
	/// Axis the enemy is committed to while between tiles. NONE means it is aligned and may turn;
	/// requests on the other axis are refused or redirected until then.
	/// </summary>
	public Axis MovementAxis { get; private set; }


	// Movement Members
	private Vector3 movementDirection;
	/// <summary>
	/// Half a tile ahead of the motion, used to test the next tile in directional movement.
	/// </summary>
	private Vector3 movementTileOffset;
	/// <summary>
	/// Half a tile behind the motion, used to detect arrival on a path tile.
	/// </summary>
	private Vector3 movementTargetOffset;
	private string movementAnimation;
	private AStar<Point> movementAStar;
	private List<Point> movementPathToTarget;

	protected abstract void OnBulletHit(List<GameObject> message_data);

	// Callbacks
	protected override void Awake()
	{
		base.Awake();

		this.currentTimeToNextHit = this.timeBetweenHits;

		if (GetComponentInChildren<SpriteRenderer>() != null) // Check if there is any sprite on the enemy to animate
		{
			this.sprite = this.GetChildByName(this.transform, "Sprite");
			this.shadowSprite = this.GetChildByName(this.transform, "Shadow");

			this.animator = this.GetComponentInChildren<SimpleAnimatorController>();

			this.currentAnimationState = "Idle";
		}

		this.healthPanel = GetComponentInChildren<Canvas>();
		this.healthPanel.enabled = false;

		this.healthContainers = new GameObject[this.maxHealth];

		// Set on the field directly so ChangedHealth, subscribed below, is not raised during
		// setup.
		this.currentHealth = this.maxHealth;
		this.UpdateHealthBar(this.currentHealth);

		this.ResetTilesToWalk();

		this.cameraShake = LevelManager.Instance.CameraShake;

		this.ChangedHealth += this.OnHealthChanged;

		// Registration runs only when itRegisters is still true at this point.
		if (itRegisters == true)
		{
			LevelManager.Instance.RegisterEnemy(this);
		}
	}

	/// <summary>
	/// Writes the fields directly, bypassing ChangedHealth, so no feedback or death check runs.
	/// </summary>
	public void OverrideMaxHealth(int value)
	{
		maxHealth = value;
		currentHealth = value;
	}

	protected override void Start()
	{
		base.Start();

		this.Player = LevelManager.Instance.Player;

		if (enemyTable == null)
			enemyTable = new List<Enemy>();

		enemyTable.Add(this);
	}

	protected virtual void Update()
	{
		if (Player != null)
		{
			this.playerDistance = Vector3.Distance(this.transform.position, this.Player.transform.position);
			// Strict comparison; each hit then waits for the cooldown below before another can
			// land.
			if (this.playerDistance < playerCollisionDistance && !hasDamagedPlayer)
			{
				damagePlayer();
			}
		}

		// Example: with timeBetweenHits 1, a second contact hit comes about one second after the
		// first.
		if (this.hasDamagedPlayer)
		{
			this.currentTimeToNextHit -= Time.deltaTime;

			if (this.currentTimeToNextHit <= 0)
			{
				this.currentTimeToNextHit = this.timeBetweenHits;
				this.hasDamagedPlayer = false;
			}
		}

		if (Movement != MovementType.None)
		{
			// The tile under a moving enemy has become blocked.
			if (!IsTraversable(Tile, false))
			{
				// Steps back one tile against MovementDirection if that tile is open, then stops.
				// Example: moving (1,0) onto a blocked (4,2) puts it at (3,2).
				Point direction = Tile - MovementDirection;
				if (IsTraversable(direction, false))
				{
					transform.position = new Vector3(direction.x, 0, direction.y);
				}

				Movement = MovementType.None;
			}
		}

		switch (this.Movement)
		{
			case MovementType.Directional:
				UpdateDirectionalMovement();
				break;

			case MovementType.Target:
				UpdateAStarMovement();
				break;
		}

		// Counts crossings rather than frames: a move from (3,2) to (4,2) lowers tilesToWalk by
		// one, however many frames it took.
		if (previousTile != Tile)
		{
			previousTile = Tile;
			tilesToWalk--;
		}
	}

	protected override void OnDestroy()
	{
		// An enemy that died but is destroyed before DieRoutine reached Dispose is disposed here.
		if (!isAlive && !ItIsDisposed)
		{
			Dispose();
		}

		base.OnDestroy();

		enemyTable.Remove(this);
	}

	public override void GetDamage(TileBehaviour inflictor, int damage)
	{
		// Goes through the CurrentHealth setter, so the change event drives feedback or death. The
		// inflictor is not used, and health may go below zero.
		CurrentHealth -= damage;
	}

	public void ResetTilesToWalk()
	{
		// Unity's integer Random.Range excludes the upper bound: min 2 and max 5 give 2, 3 or 4.
		this.tilesToWalk = UnityEngine.Random.Range(minTilesToWalk, maxTilesToWalk);
	}

	public void ChangeAnimationState(string animation)
	{
		// Looks the animator up lazily and throws NotSupportedException when none exists.
		if (animator == null)
		{
			animator = GetComponentInChildren<SimpleAnimatorController>();

			if (animator == null)
			{
				throw new NotSupportedException("No animator component attached");
			}
		}

		// Clip names are enemyName followed by the state name, e.g. enemyName A with state Walk
		// plays AWalk.
		animator.Play(enemyName + animation);
	}

	/// <summary>
	/// Appends Side for any horizontal component; otherwise it appends Down for negative y and Up
	/// for positive or zero y. With flipping on, the sprite's x scale takes the sign of
	/// direction.x, and Mathf.Sign(0) is 1, so vertical moves face the default way. Example: Walk
	/// with (-1,0) plays WalkSide mirrored.
	/// </summary>
	public virtual void ChangeAnimationState(string animation, Point direction)
	{
		Vector3 s = new Vector3(1, 0, 0),
				h = new Vector3(1, 0, 0);

		if (direction.x != 0)
		{
			animation += "Side";
		}
		else
		{
			animation += (direction.y < 0) ? "Down" : "Up";
		}

		s = sprite.localScale;
		if (shadowSprite != null)
			h = shadowSprite.localScale;

		if (this.shouldFlipWhenWalking)
		{
			//Flip Horizontaly
			s.x = (Mathf.Abs(s.x) * (Mathf.Sign(direction.x)));
			sprite.localScale = s;

			if (shadowSprite != null && this.shadowShouldFlip)
			{
				h.x = (Mathf.Abs(s.x) * (Mathf.Sign(direction.x)));
				shadowSprite.localScale = h;
			}
		}

		ChangeAnimationState(animation);
	}

	/// <summary>
	/// Looks only along its own row or column, with an inclusive range, and every tile after Tile
	/// up to the target must be open. A target on Tile itself returns false, because
	/// IsPathTraversable rejects identical points.
	/// </summary>
	public bool IsVisible(Point target, int view_range)
	{
		// Check up & down
		if (Tile.x == target.x)
		{
			if (Mathf.Abs(target.y - Tile.y) <= view_range)
			{
				return IsPathTraversable(Tile, target, false);
			}
		}
		else if (Tile.y == target.y)
		{
			if (Mathf.Abs(target.x - Tile.x) <= view_range)
			{
				return IsPathTraversable(Tile, target, false);
			}
		}

		return false;
	}

	/// <summary>
	/// The range here is strict and the target must lie on the facing side. Example: facing (1,0)
	/// from (2,2) with range 4 sees (5,2) but not (6,2) or (0,2).
	/// </summary>
	public bool IsVisible(Point target, Point direction, int view_range)
	{
		// Check when looking sideways
		if (direction.x != 0 && Tile.y == target.y)
		{
			int distance_x = target.x - Tile.x;
			if (Mathf.Abs(distance_x) < view_range)
			{
				return Mathf.Sign(distance_x) == Mathf.Sign(direction.x) &&
					   IsPathTraversable(Tile, target, false);
			}
		}
		// Check when looking up or down
		else if (direction.y != 0 && Tile.x == target.x)
		{
			int distance_y = target.y - Tile.y;
			if (Mathf.Abs(distance_y) < view_range)
			{
				return Mathf.Sign(distance_y) == Mathf.Sign(direction.y) &&
					   IsPathTraversable(Tile, target, false);
			}
		}

		return false;
	}

	/// <summary>
	/// Checks only row or column and strict distance, ignoring walls. The enemy's own tile counts
	/// when view_range is positive.
	/// </summary>
	public bool IsOnSameLane(Point target, int view_range)
	{
		// Check sideways lane
		if (Tile.y == target.y)
		{
			int distance_x = target.x - Tile.x;
			if (Mathf.Abs(distance_x) < view_range)
			{
				return true;
			}
		}
		// Check upper and lower lanes
		else if (Tile.x == target.x)
		{
			int distance_y = target.y - Tile.y;
			if (Mathf.Abs(distance_y) < view_range)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same lane test, but the target must also lie on the side given by direction.
	/// </summary>
	public bool IsOnSameLane(Point target, Point direction, int view_range)
	{
		// Check when looking sideways
		if (direction.x != 0 && Tile.y == target.y)
		{
			int distance_x = target.x - Tile.x;
			if (Mathf.Abs(distance_x) < view_range)
			{
				return Mathf.Sign(distance_x) == Mathf.Sign(direction.x);
			}
		}
		// Check when looking up or down
		else if (direction.y != 0 && Tile.x == target.x)
		{
			int distance_y = target.y - Tile.y;
			if (Mathf.Abs(distance_y) < view_range)
			{
				return Mathf.Sign(distance_y) == Mathf.Sign(direction.y);
			}
		}

		return false;
	}

	/// <summary>
	/// Runs three pulses of 0.5 s each. The tint follows sin(pi * t / 0.5), so it is fully red at
	/// 0.25 s and white again at each pulse end. Renderers destroyed meanwhile fail the Unity null
	/// check and are skipped.
	/// </summary>
	public IEnumerator Blink()
	{
		float blink_duration = 0.5f;

		Renderer[] renderer_table = this.GetComponentsInChildren<Renderer>();

		for (int blink = 0; blink < 3; blink++)
		{
			float blink_time = 0;
			while (blink_time < blink_duration)
			{
				yield return 0;

				blink_time = Mathf.Min(blink_duration, blink_time + Time.deltaTime);
				Color color = Color.Lerp(Color.white, Color.red, Mathf.Sin(Mathf.PI * (blink_time / blink_duration)));

				for (int i = 0; i < renderer_table.Length; i++)
				{
					if (renderer_table[i])
					{
						renderer_table[i].material.color = color;
					}
				}
			}
		}
	}

	/// <summary>
	/// Health at or below zero starts the death sequence once, guarded by isAlive. Any other
	/// change, including healing, shakes the camera, refreshes the bar, sends HealthChangedFeedback
	/// to optional receivers and blinks.
	/// </summary>
	private void OnHealthChanged(int old_value, int current_value)
	{
		if (current_value <= 0)
		{
			if (this.isAlive)
				this.DeathSequence();
		}

		else
		{
			this.cameraShake.Shake(0.15f);
			this.UpdateHealthBar(current_value);

			// Called to let the child classes to implement the feedback functionality
			this.SendMessage("HealthChangedFeedback", SendMessageOptions.DontRequireReceiver);

			this.StartCoroutine(this.Blink());
		}
	}

	/// <summary>
	/// Shows healthPanel for three seconds of accumulated frame time, then hides it.
	/// </summary>
	private IEnumerator ShowHealth()
	{
		this.healthPanel.enabled = true;

		float time_to_disable = 3;
		float current_time_to_disable = 0;

		while (current_time_to_disable < time_to_disable)
		{
			current_time_to_disable += Time.deltaTime;
			yield return 0;
		}

		this.healthPanel.enabled = false;
	}

	/// <summary>
	/// Destroys every stored heart object and skips empty slots.
	/// </summary>
	private void ClearHealthBar()
	{
		for (int i = 0; i < this.healthContainers.Length; i++)
		{
			if (this.healthContainers[i] != null)
			{
				Destroy(this.healthContainers[i]);
			}
		}
	}

	private void UpdateHealthBar(int enemy_health)
	{
	}

	/// <summary>
	/// Starts death when health is already at or below zero.
	/// </summary>
	private void CheckForOwnDeath()
	{
		if (this.currentHealth <= 0)
		{
			this.DeathSequence();
		}
	}

	// AI & Death Sequence
	public virtual void DeathSequence()
	{
		// Overridable step between the health event and Die.
		Die();
	}

	public virtual void Die()
	{
		// Disposes the object's IStateContext, if it has one, before movement is cleared.
		IStateContext state_context = this.GetComponent<IStateContext>();
		if (state_context != null)
		{
			state_context.Dispose();
		}

		isAlive = false;
		Movement = MovementType.None;
		MovementAxis = Axis.NONE;
		if (spotMarkInstance)
		{
			Destroy(spotMarkInstance);
		}
		// Ends every coroutine run through this enemy, such as Blink or shooting and spotting
		// routines, before the death routine begins.
		StopAllCoroutines();
		StartCoroutine(DieRoutine());
	}

	protected virtual IEnumerator DieRoutine()
	{
		playerCollisionDistance = 0; // Avoid function damagePlayer()

		SendMessage("DyingSpecificBehavior", SendMessageOptions.DontRequireReceiver);
		// enemyName upper-cased plus _DEATH must name an AudioTrigger member. Otherwise Enum.Parse
		// throws and the routine stops here.
		AudioManager.Instance.Play((AudioTrigger)Enum.Parse(typeof(AudioTrigger), this.enemyName.ToUpper() + "_DEATH"));

		// The corpse spawner is registered with the room before the wait but spawns only after the
		// Die clip's full length. Without a Die clip, no corpse is made.
		if (animator.TryPlay(enemyName + "Die", 0, float.NegativeInfinity))
		{
			SpawnSingle corpse_spawner = null;
			if (corpsePrefab != null)
			{
				corpse_spawner = new SpawnSingle(SpawnableType.DETAIL, Tile);
				corpse_spawner.Initialize(Room, corpsePrefab);
				Room.AddDetailSpawner(corpse_spawner);
			}

			yield return new WaitForSeconds(animator.CurrentAnimationClip.length);

			if (corpse_spawner != null)
			{
				corpse_spawner.Spawn(Room, null);
			}
		}

		if (itIsBoss)
		{
			GameManager.Instance.HandleGameEvent(GameEventType.BOSS_DEFEATED, new GameEventMessage(this.gameObject));
		}

		//apply drop bonuses
		this.minGoldDrop = Mathf.RoundToInt(this.minGoldDrop * goldDropMultiplier);
		// Together with the line above: bounds 2 and 4 with multiplier 1.5 become 3 and 6, and the
		// fields keep the scaled values.
		this.maxGoldDrop = Mathf.RoundToInt(this.maxGoldDrop * goldDropMultiplier);

		// Gold
		if (minGoldDrop != 0 && maxGoldDrop != 0)
		{
			// The integer upper bound is exclusive, hence the +1: bounds 3 and 6 with GoldOffset 0
			// give 3 to 6. Gold drops only when neither scaled bound is zero.
			int gold_amount = UnityEngine.Random.Range(minGoldDrop + (int)AdventureData.Instance.GoldOffset, maxGoldDrop + (int)AdventureData.Instance.GoldOffset + 1);
			GoldSpawner gold_spawner = new GoldSpawner(gold_amount, Tile);
			gold_spawner.Initialize(Room);
			gold_spawner.Spawn(Room, null);
			Room.AddSpawner(gold_spawner);
		}

		// Unbind this function
		ChangedHealth -= OnHealthChanged;

		// Spawn more pickups
		SpawnPickups(Tile);

		Dispose();
	}

	/// <summary>
	/// Bosses drop one health-restore pickup on their death tile. Other enemies drop nothing unless
	/// a subclass overrides this.
	/// </summary>
	protected virtual void SpawnPickups(Point tile)
	{
		if (itIsBoss)
		{
			PickupSpawner spawner = new PickupSpawner(ItemType.HEALTH_RESTORE, tile);
			spawner.Initialize(Room);
			spawner.Spawn(Room, null);
			Room.AddSpawner(spawner);
		}
	}

	// Movement
	public bool MoveInDirection(Point direction, float speed, string animation = null)
	{
		// Refused with no changes while the enemy is mid-move on the other axis. The animation is
		// stored before SetMovementDirection so the clip starts at once.
		Axis direction_axis = GetAxisFromDirection(direction);
		if (MovementAxis == Axis.NONE || MovementAxis == direction_axis)
		{
			Movement = MovementType.Directional;
			MovementDirection = direction;
			MovementSpeed = speed;
			movementAnimation = animation;

			SetMovementDirection(MovementDirection);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false when no path exists; otherwise it hands the path to MoveOnPath.
	/// </summary>
	public bool MoveToTile(Point target, float speed, string animation = null)
	{
		List<Point> path;

		if (TryGetPath(target, out path))
		{
			return MoveOnPath(path, speed, animation);
		}

		return false;
	}

	/// <summary>
	/// Expects the path to start at the current tile and to hold at least one more tile.
	/// </summary>
	public bool MoveOnPath(List<Point> path, float speed, string animation = null)
	{
		if (path[0] == Tile && IsTraversable(Tile, false))
		{
			Point direction = path[1] - Tile;
			if (MovementAxis == Axis.NONE || MovementAxis == GetAxisFromDirection(direction))
			{
				path.RemoveAt(0);
				if (!MoveToNextTileOnPath(path))
				{
					return false;
				}
			}
			else
			{
				// Already following a path whose next tile is this one: it keeps that path and
				// ignores the new one.
				if (movementPathToTarget != null && 0 < movementPathToTarget.Count && movementPathToTarget[0] == Tile)
				{
					return true;
				}

				// Otherwise it points back toward the centre of Tile, rounding each component away
				// from zero. The enemy first finishes aligning on its current tile, which stays as
				// path[0], before it can turn.
				Vector3 offset = new Vector3(Tile.x, 0, Tile.y) - transform.position;

				if (offset.x < 0)
					offset.x = Mathf.FloorToInt(offset.x);
				else
					offset.x = Mathf.CeilToInt(offset.x);

				if (offset.y < 0)
					offset.y = Mathf.FloorToInt(offset.y);
				else
					offset.y = Mathf.CeilToInt(offset.y);

				SetMovementDirection(new Point(offset));
			}

			Movement = MovementType.Target;
			MovementSpeed = speed;
			movementPathToTarget = path;
			movementAnimation = animation;

			ChangeAnimationState(animation, MovementDirection);
			return true;
		}

		Movement = MovementType.None;
		return false;
	}

	public void StopMovement()
	{
		Movement = MovementType.None;
	}

	/// <summary>
	/// Returns open neighbour steps in the order left, right, down, up, limited to the committed
	/// axis while MovementAxis is not NONE.
	/// </summary>
	public Point[] GetPossibleDirections(Point position)
	{
		List<Point> possible_directions = new List<Point>();

		if (MovementAxis == Axis.HORIZONTAL || MovementAxis == Axis.NONE)
		{
			if (IsTraversable(position.x - 1, position.y, false))
			{
				possible_directions.Add(new Point(-1, 0));
			}
			if (IsTraversable(position.x + 1, position.y, false))
			{
				possible_directions.Add(new Point(1, 0));
			}
		}

		if (MovementAxis == Axis.VERTICAL || MovementAxis == Axis.NONE)
		{
			if (IsTraversable(position.x, position.y - 1, false))
			{
				possible_directions.Add(new Point(0, -1));
			}
			if (IsTraversable(position.x, position.y + 1, false))
			{
				possible_directions.Add(new Point(0, 1));
			}
		}

		return possible_directions.ToArray();
	}

	/// <summary>
	/// Runs a full A* search and discards the path.
	/// </summary>
	public bool CanMoveToTile(Point target)
	{
		List<Point> path;
		return TryGetPath(target, out path);
	}

	/// <summary>
	/// Aims at path[0] if it lies on an allowed axis and is open. A blocked tile stops movement,
	/// while an axis mismatch leaves movement as it is. Returns whether a direction was set.
	/// </summary>
	private bool MoveToNextTileOnPath(List<Point> path)
	{
		Point target = path[0];
		Point direction = target - Tile;

		Axis target_axis = GetAxisFromDirection(direction);
		if (MovementAxis == Axis.NONE || MovementAxis == target_axis)
		{
			if (IsTraversable(target, false))
			{
				SetMovementDirection(direction);
				return true;
			}

			Movement = MovementType.None;
		}

		return false;
	}

	/// <summary>
	/// For (1,0), both offsets are zero on z; the tile offset is +0.5 on x and the target offset is
	/// -0.5.
	/// </summary>
	private void SetMovementDirection(Point direction)
	{
		MovementDirection = direction;
		MovementAxis = GetAxisFromDirection(direction);

		movementDirection = new Vector3(direction.x, 0, direction.y);

		movementTileOffset.x = movementDirection.x * 0.5f;
		movementTileOffset.z = movementDirection.z * 0.5f;

		movementTargetOffset.x = movementDirection.x * -0.5f;
		movementTargetOffset.z = movementDirection.z * -0.5f;

		if (movementAnimation != null)
		{
			ChangeAnimationState(movementAnimation, MovementDirection);
		}
	}

	private void UpdateDirectionalMovement()
	{
		Vector3 new_position = transform.position;
		new_position += movementDirection * (Time.deltaTime * MovementSpeed);

		// Tests the tile under the leading edge so the enemy halts before entering a blocked tile.
		// On failure it stops and frees the axis.
		if (IsTraversable(new Point(new_position + movementTileOffset), false))
		{
			transform.position = new_position;
		}
		else
		{
			new_position = new Vector3(Tile.x, 0, Tile.y);
			Movement = MovementType.None;
			MovementAxis = Axis.NONE;
		}
	}

	private void UpdateAStarMovement()
	{
		Vector3 new_position = transform.position;
		new_position += movementDirection * (Time.deltaTime * MovementSpeed);

		// Arrival is when the point half a tile behind the new position maps to the next path
		// tile. The position then snaps to that tile and the axis is freed. The next tile is then
		// aimed at, or movement ends on the last one.
		Point new_target = new Point(new_position + movementTargetOffset);
		if (new_target == movementPathToTarget[0])
		{
			// Align position to tile point
			new_position = new Vector3(new_target.x, 0, new_target.y);
			MovementAxis = Axis.NONE;

			// Check if last target
			if (movementPathToTarget.Count == 1)
			{
				Movement = MovementType.None;
			}
			else
			{
				movementPathToTarget.RemoveAt(0);
				MoveToNextTileOnPath(movementPathToTarget);
			}
		}

		transform.position = new_position;
	}

	/// <summary>
	/// A fresh AStar runs on each call over four-way neighbours with the Manhattan heuristic.
	/// Starting on a blocked tile or finding no path returns false with path null.
	/// </summary>
	private bool TryGetPath(Point target, out List<Point> path)
	{
		if (IsTraversable(Tile, false))
		{
			AStar<Point> astar = new AStar<Point>();
			path = astar.FindPath(Tile, target, AStarGetNeighbours, AStarGetManhattanDistance);
			if (path != null && path.Count > 0)
			{
				return true;
			}
		}

		path = null;
		return false;
	}

	/// <summary>
	/// Offers the open tiles among the four orthogonal neighbours only, so paths never cut corners.
	/// </summary>
	private List<Point> AStarGetNeighbours(Point node)
	{
		Point top 	= new Point(node.x, node.y + 1),
			  right = new Point(node.x + 1, node.y),
			  bottom = new Point(node.x, node.y - 1),
			  left 	= new Point(node.x - 1, node.y);

		List<Point> valid_directions = new List<Point>();

		if (IsTraversable(top, false))
		{
			valid_directions.Add(top);
		}

		if (IsTraversable(right, false))
		{
			valid_directions.Add(right);
		}

		if (IsTraversable(bottom, false))
		{
			valid_directions.Add(bottom);
		}

		if (IsTraversable(left, false))
		{
			valid_directions.Add(left);
		}

		return valid_directions;
	}

	/// <summary>
	/// Example: from (1,1) to (4,3) gives 3 + 2 = 5.
	/// </summary>
	private int AStarGetManhattanDistance(Point node, Point target)
	{
		return (Mathf.Abs(target.x - node.x) + Mathf.Abs(target.y - node.y));
	}

	/// <summary>
	/// Diagonal or zero directions map to NONE.
	/// </summary>
	private Axis GetAxisFromDirection(Point direction)
	{
		if (direction.x != 0 && direction.y == 0)
			return Axis.HORIZONTAL;

		if (direction.x == 0 && direction.y != 0)
			return Axis.VERTICAL;

		return Axis.NONE;
	}

	public bool IsTraversable(Point point, bool traverse_water)
	{
		return IsTraversable(point.x, point.y, traverse_water);
	}

	/// <summary>
	/// BLOCKED is passable only when traverse_water is set, and every unlisted type is impassable.
	/// </summary>
	public bool IsTraversable(int x, int y, bool traverse_water)
	{
		TileType tileType = Room.GetTileType(x, y);

		switch (tileType)
		{
			case TileType.FLOOR:
			case TileType.ROOM_CONNECTION:
			case TileType.HAZARD:
			case TileType.PLAYER_SPAWN:
			case TileType.FLOOR_BRIDGE:
				return true;

			case TileType.BLOCKED:
				if (traverse_water)
					return true;
				else
					return false;

			default:
				return false;
		}
	}

	/// <summary>
	/// A positive damageOnCollision damages the player directly; otherwise GetDamageAlternative
	/// goes to any receiver on this object. Either way, hasDamagedPlayer starts the cooldown that
	/// Update runs.
	/// </summary>
	protected virtual void damagePlayer()
	{
		if (!hasDamagedPlayer)
		{
			// Access to true damage dealt from the child classes

			if (damageOnCollision > 0)
			{
				this.Player.GetComponent<Player>().GetDamage(this, damageOnCollision);
			}
			else
			{
				SendMessage("GetDamageAlternative", SendMessageOptions.DontRequireReceiver);
			}

			this.hasDamagedPlayer = true;
		}
	}

	/// <summary>
	/// Searches direct children only and returns the first match, or null.
	/// </summary>
	public Transform GetChildByName(Transform transform, string name)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
		}

		return null;
	}

	/// <summary>
	/// Reduces the offset to a unit step, with horizontal taking priority: from (2,2) to (5,2)
	/// gives (1,0). Since Mathf.Sign(0) is 1, a target equal to Tile gives (0,1).
	/// </summary>
	public Point GetTileDirectionOnSameLane(Point target_tile)
	{
		Point direction = target_tile - Tile;

		if (direction.x != 0)
		{
			float normalized_x = Mathf.Sign(direction.x);
			direction = new Point((int)normalized_x, 0);
		}
		else
		{
			float normalized_y = Mathf.Sign(direction.y);
			direction = new Point(0, (int)normalized_y);
		}

		return direction;
	}

	/// <summary>
	/// Exactly one shared coordinate is required (XOR), so identical or diagonal points return
	/// false. From (2,2) to (2,5) it tests (2,3), (2,4) and (2,5); the start tile is not tested.
	/// </summary>
	public bool IsPathTraversable(Point from, Point to, bool traverse_water)
	{
		if (from.x == to.x ^ from.y == to.y)
		{
			Point tile = from, direction = to - from;
			direction.Normalize();

			while (tile != to)
			{
				tile += direction;

				if (!IsTraversable(tile, traverse_water))
				{
					return false;
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Makes the sprite's x scale positive and gives the shadow the sprite's whole scale.
	/// </summary>
	public void ResetAnimationOrientation()
	{
		Vector3 scale = sprite.transform.localScale;

		scale.x = Mathf.Abs(scale.x);

		if (shadowSprite != null)
			shadowSprite.localScale = scale;

		sprite.transform.localScale = scale;
	}

	public bool RoamRandomly(string animation_name)
	{
		List<Point> possible_directions = new List<Point>(GetPossibleDirections(new Point(this.transform.position)));
		Point randomized_direction = new Point(0, 0);

		if (possible_directions.Count == 0)
		{
			return false;
		}

		if (possible_directions.Count == 1)
		{
			randomized_direction = possible_directions[0];
		}
		else
		{
			// Example with chanceOfWalkingStraight 30: a roll of 0 to 69 picks a random open
			// direction other than straight back. A roll of 70 to 99 keeps the current direction
			// when it is open. With two or more options, removing the reverse still leaves one.
			int chance_to_walk_straight = UnityEngine.Random.Range(0, 100);
			if (chance_to_walk_straight < (100 - this.chanceOfWalkingStraight))
			{
				possible_directions.Remove(this.GetOppositeDirection(this.MovementDirection));
				randomized_direction = possible_directions[UnityEngine.Random.Range(0, possible_directions.Count)];

				if (randomized_direction == new Point(0, 0))
				{
					randomized_direction = this.MovementDirection;
				}
			}
			else
			{
				randomized_direction = possible_directions.Contains(this.MovementDirection) ? this.MovementDirection : possible_directions[UnityEngine.Random.Range(0, possible_directions.Count)];
			}
		}

		this.Roam(randomized_direction, animation_name);

		return true;
	}

	/// <summary>
	/// Flips x when it is nonzero, otherwise y: (1,0) gives (-1,0), and (0,0) stays (0,0).
	/// </summary>
	public Point GetOppositeDirection(Point current_direction)
	{
		if (current_direction.x != 0)
		{
			current_direction.x *= -1;
		}
		else if (current_direction.y != 0)
		{
			current_direction.y *= -1;
		}

		return current_direction;
	}

	/// <summary>
	/// Moves one tile by pathfinding at the speed field.
	/// </summary>
	private void Roam(Point direction, string animation_name)
	{
		MoveToTile(Tile + direction, speed, animation_name);
	}

	/// <summary>
	/// A bomb counts only when the normalized offset to it equals MovementDirection and the tile
	/// just before it is visible within viewRange. The bomb's own tile is not tested for
	/// passability.
	/// </summary>
	public bool SeesBomb()
	{
		// Check for Bombs
		foreach (Bomb bomb in Bomb.BombTable)
		{
			Point temp_tile = bomb.Tile - Tile;
			temp_tile.Normalize();

			if (MovementDirection == temp_tile && IsVisible(bomb.Tile - MovementDirection, MovementDirection, viewRange))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True when the requested direction is perpendicular to the committed axis.
	/// </summary>
	public bool CheckIfShouldAlign(Point direction)
	{
		if (MovementAxis == Axis.VERTICAL && direction.x != 0)
		{
			return true;
		}
		else if (MovementAxis == Axis.HORIZONTAL && direction.y != 0)
		{
			return true;
		}

		return false;
	}
}
