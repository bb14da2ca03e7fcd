/*
 * Spreads flames tile by tile once detonated, damaging what they touch, setting off other
 * explosives and marking the floor. Detonate spawns the effects and starts SpawnFlameRoutine
 * coroutines shaped by the propagation type. Each routine waits its delay, steps one tile, lets
 * SpawnFlame judge the tile and the power left, and starts the next routines. EndExplosion runs
 * when a routine finishes with flameTable empty, or when a flame is disposed while
 * spawnFlameRoutineCount is 0; Dispose may then wait on the shared Chain. A static list of
 * undetonated explosives lets flames find others, and Start must run before Dispose or GetDamage,
 * which use its Chain.
 */
using System.Collections.Generic;
using System.Collections;
using Utility.AI.PathFinding;
using UnityEngine;
using UnityEngine.Events;
using Utility.Audio;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public abstract class Explosive : TileGridBehaviour, IWeapon
{
    public Flame flamePrefab;

    public GameObject mushroom;
    public GameObject shockWave;

    [SerializeField] private ExplosionDetailType explosionDetail;
    /// <summary>
    /// Flag bits used by the four arms and the snake trails, while the core flame uses Nothing:
    /// MOLOTOV keeps power from falling per tile, and NITRO lets flames carry on past destructible
    /// tiles instead of stopping there.
    /// </summary>
    [SerializeField, EnumFlags] private ExplosiveType type;
    [SerializeField] private PropagationType propagationType;

    /// <summary>
    /// Default runs four straight arms, Nuclear branches four ways from every new flame, Snake
    /// walks one random path, SnakeSeeker walks toward an enemy and SnakeControlled follows the
    /// owner's input; Random has no case of its own and so spreads as Default.
    /// </summary>
    public enum PropagationType
    {
        Default,
        Nuclear,
        Snake,
        SnakeSeeker,
        SnakeControlled,
        Random
    }

    private enum Direction
    {
        /// <summary>
        /// None leaves the routine on its current tile, which is how the core and snake starting
        /// flames land on the explosive itself.
        /// </summary>
        None,
        Up,
        Right,
        Down,
        Left
    }

    private enum ExplosionDetailType
    {
        Default,
        Molotov
    }

    /// <summary>
    /// Live, undetonated explosives, used by TryDetonateExplosive to find the explosive on a tile.
    /// Start adds to it; detonation and OnDestroy remove from it.
    /// </summary>
    private static List<Explosive> explosiveTable = null;
    public static List<Explosive> ExplosiveTable
    {
        get
        {
            if (explosiveTable == null)
            {
                explosiveTable = new List<Explosive>();
            }
            return explosiveTable;
        }
    }

    public ExplosiveType Type
    {
        get
        {
            return this.type;
        }
        set
        {
            if (!this.HasDetonated)
            {
                this.type = value;
            }
        }
    }
    public PropagationType Propagation
    {
        get
        {
            return this.propagationType;
        }
    }

    /// <summary>
    /// Created on the first DoDamage hit and used so each object is damaged at most once by this
    /// explosive.
    /// </summary>
    protected List<GameObject> DamagedObjects { get; private set; }

    /// <summary>
    /// Cells holding a live flame of this explosion; an entry leaves when its flame is disposed, so
    /// a burnt-out cell can burn again, and an empty table is one of the end conditions.
    /// </summary>
    List<Point> flameTable = null;

    /// <summary>
    /// Set by Detonate; it makes Detonate, both GetDamage overloads and the Type setter act only
    /// before detonation.
    /// </summary>
    protected bool HasDetonated { get; private set; }
    /// <summary>
    /// True from Detonate until EndExplosion; the subclasses that override Dispose hold back their
    /// final disposal while it is set.
    /// </summary>
    protected bool IsExploding { get; private set; }
    protected int Power { get; private set; }

    public int Damage { get { return 1; } }

    /// <summary>
    /// Created in Start with this explosive, then replaced in GetDamage by the hitting weapon's
    /// chain, so a cascade of explosives shares one Chain.
    /// </summary>
    public Chain Chain { get; private set; }
    public TileBehaviour Owner { get; private set; }
    /// <summary>
    /// When it holds an Explosive, DoDamage forwards every hit to it, and TryDetonateExplosive
    /// passes it on as the weapon.
    /// </summary>
    public IWeapon DetonatedBy { get; set; }
    protected bool ItWasSpawnedByPlayer { get; private set; }
    protected Player Player { get; private set; }
    protected Player.ID PlayerId { get; private set; }

    protected override void Start()
    {
        base.Start();

        this.HasDetonated = false;
        this.IsExploding = false;

        Explosive.ExplosiveTable.Add(this);

        this.Chain = new Chain(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Explosive.explosiveTable != null)
        {
            Explosive.explosiveTable.Remove(this);
        }
    }

    /// <summary>
    /// Stores owner and power, records the player id when the owner is a Player, then places itself
    /// at tile on the current room's main grid.
    /// </summary>
    public void Initialize(TileBehaviour owner, Point tile, int power)
    {
        this.Owner = owner;
        this.Power = power;
        Player player = owner as Player;
        if (player != null)
        {
            this.ItWasSpawnedByPlayer = true;
            this.PlayerId = player.Id;
        }

        base.Initialize(LevelManager.Instance.CurrentRoom.MainGrid, tile);
    }

    /// <summary>
    /// A chain owner waits in DisposeRoutine until the chain can be destroyed; any other explosive
    /// is disposed at once, and the ItIsDisposed check makes repeated calls do nothing.
    /// </summary>
    public override void Dispose()
    {
        if (this.ItIsDisposed)
        {
            return;
        }
        if (this.Chain.Owner == this)
        {
            StartCoroutine(this.DisposeRoutine());
        }
        else
        {
            base.Dispose();
        }
    }
    /// <summary>
    /// Joins the hitting weapon's chain before Dispose, so the Chain.Owner test in Dispose sees the
    /// shared chain; ExplosiveBarrel and NitroBomb detonate from Dispose.
    /// </summary>
    public override void GetDamage(IWeapon weapon)
    {
        if (this.HasDetonated)
        {
            return;
        }
        if (weapon.Chain != null)
        {
            weapon.Chain.AddNode(weapon, this);
            this.Chain = weapon.Chain;
        }
        this.Dispose();
        base.GetDamage(weapon);
    }
    /// <summary>
    /// The inflictor becomes Owner, so it is the player, if any, that Detonate refunds and that
    /// SnakeControlled locks, steers by and releases.
    /// </summary>
    public override void GetDamage(TileBehaviour inflictor, int damage)
    {
        if (this.HasDetonated)
        {
            return;
        }
        this.Owner = inflictor;
        this.Dispose();
        base.GetDamage(inflictor, damage);
    }

    static Point DIRECTION_UP = new Point(0, 1);
    static Point DIRECTION_RIGHT = new Point(1, 0);
    static Point DIRECTION_DOWN = new Point(0, -1);
    static Point DIRECTION_LEFT = new Point(-1, 0);

    /// <summary>
    /// Only the first call acts; delay is the wait before each flame step, and
    /// is_water_side_explosion skips the tile event and the floor mark.
    /// </summary>
    public void Detonate(int power, float delay = 0.015f, bool is_water_side_explosion = false)
    {
        if (!HasDetonated)
        {
            this.HasDetonated = true;
            this.IsExploding = true;

            // Spawn shock wave.
            Vector3 shockwave_position = this.transform.position;
            shockwave_position.y += 1;
            GameObject shockwave_object =
                Instantiate(this.shockWave, shockwave_position, Quaternion.identity) as GameObject;
            shockwave_object.transform.parent = this.gameObject.transform;

            Player owner_player = this.Owner as Player;
            Instantiate(this.mushroom, this.transform.position, Quaternion.identity);

            if (flameTable == null)
            {
                flameTable = new List<Point>();
            }
            else
            {
                flameTable.Clear();
            }

            spawnFlameRoutineCount = 0;

            // A target is chosen before spreading; with no reachable enemy the seeker falls back
            // to Default for good.
            if (this.propagationType == PropagationType.SnakeSeeker)
            {
                this.target = this.GetClosestTarget(Tile);
                if (this.target == null)
                {
                    this.propagationType = PropagationType.Default;
                }
            }

            switch (this.propagationType)
            {
                case PropagationType.Snake:
                    // Snake budgets its steps from power: for example power 2 gives 15 + 2 * 5 =
                    // 25 flames along the path.
                    power = 15 + power * 5;
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.None, power, 0.05f, this.type));
                    break;
                case PropagationType.SnakeControlled:
                    // Locks the owner's movement so its direction input steers the flame until
                    // EndExplosion gives it back; steps come every 0.15 seconds instead of 0.05.
                    if (owner_player != null)
                    {
                        owner_player.DisableMovement(Player.InputFlags.All, false);
                    }
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.None, power, 0.15f, this.type));
                    break;
                case PropagationType.SnakeSeeker:
                    // SpawnFlame does not reduce power for SnakeSeeker, so this trail runs until
                    // no direction to a target is found or a tile stops it.
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.None, power, 0.05f, this.type));
                    break;
                // Default, Nuclear and Random start here: the core flame with power 1 and type
                // Nothing burns only the explosive's own tile, and the four arms get the full
                // power; a straight arm with power 3 burns up to three cells unless a tile stops
                // it or the MOLOTOV bit keeps power from falling.
                default:
                    // Core.
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.None, 1, delay, ExplosiveType.Nothing));
                    // Up.
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.Up, power, delay, this.type));
                    // Right.
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.Right, power, delay, this.type));
                    // Down.
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.Down, power, delay, this.type));
                    // Left.
                    StartCoroutine(this.SpawnFlameRoutine(Tile, Direction.Left, power, delay, this.type));
                    break;
            }

            if (!is_water_side_explosion)
            {
                // Busca se tiver inimigos.
                LevelManager.Instance.OnTileEvent(TileEventType.BOMB_DETONATION, this);
                // Adiciona o explosive mark.
                this.AddExplosionMark(this.Tile);
            }

            if (owner_player != null)
            {
                owner_player.Data.IncreaseValue(PropertyType.BOMB_AVAILABLE, 1);
            }

            // Removed now so TryDetonateExplosive no longer finds it while flames spread.
            Explosive.ExplosiveTable.Remove(this);
        }
    }
    /// <summary>
    /// A routine with power 0 or less returns at once without touching spawnFlameRoutineCount;
    /// otherwise it counts itself as working for its whole wait, so flames burning out meanwhile do
    /// not end the explosion.
    /// </summary>
    private IEnumerator SpawnFlameRoutine(Point position, Direction direction, int power, float delay, ExplosiveType explosive_type)
    {
        if (power > 0)
        {
            // Time is added only after a yielded frame, so any positive delay waits at least one
            // frame while 0 waits none.
            float time = 0;
            this.spawnFlameRoutineCount++;
            while (time < delay)
            {
                yield return null;
                time += Time.deltaTime;
            }

            Player controlling_player = this.Owner as Player;
            // Only an exact axis value of 1 or -1 steers, checked Up, Right, Down, Left in that
            // order; otherwise the incoming direction is kept, and None keeps the routine on its
            // tile, which spawns nothing while that tile is still in flameTable.
            if (this.propagationType == PropagationType.SnakeControlled && controlling_player != null)
            {
                Vector2 player_direction = controlling_player.PlayerActions.Direction.Value;
                if (player_direction.y == 1f)
                {
                    direction = Direction.Up;
                }
                else
                if (player_direction.x == 1f)
                {
                    direction = Direction.Right;
                }
                else
                if (player_direction.y == -1f)
                {
                    direction = Direction.Down;
                }
                else
                if (player_direction.x == -1f)
                {
                    direction = Direction.Left;
                }
            }
            
            if (this.propagationType == PropagationType.SnakeSeeker)
            {
                direction = this.GetDirectionToTarget(position, explosive_type);
            }

            switch (direction)
            {
                case Direction.Up:
                    position += Explosive.DIRECTION_UP;
                    break;
                case Direction.Right:
                    position += Explosive.DIRECTION_RIGHT;
                    break;
                case Direction.Down:
                    position += Explosive.DIRECTION_DOWN;
                    break;
                case Direction.Left:
                    position += Explosive.DIRECTION_LEFT;
                    break;
            }
            // Cells already burning for this explosion are skipped; SpawnFlame can still end the
            // branch by zeroing power and returning null.
            if (!this.flameTable.Contains(position))
            {
                Flame flame = SpawnFlame(position.x, position.y, explosive_type, ref power);

                if (flame != null)
                {
                    this.flameTable.Add(position);

                    // parent lets the flame forward its hits to DoDamage and lets SpawnFlame tell
                    // this explosion's flames from others on HAZARD tiles.
                    flame.parent = this;
                    flame.Initialize(TileGrid, position);
                    flame.transform.SetParent(this.transform, true);
                    flame.onDispose.AddListener((TileBehaviour a) => this.OnDestroyFlame(flame));
                    switch (this.propagationType)
                    {
                        // Every new flame starts four routines with the reduced power, so a cell
                        // can burn when it lies within power steps along open tiles; flameTable
                        // keeps branches out of cells still burning.
                        case PropagationType.Nuclear:
                            // Up.
                            StartCoroutine(this.SpawnFlameRoutine(position, Direction.Up, power, delay, explosive_type));
                            // Right.
                            StartCoroutine(this.SpawnFlameRoutine(position, Direction.Right, power, delay, explosive_type));
                            // Down.
                            StartCoroutine(this.SpawnFlameRoutine(position, Direction.Down, power, delay, explosive_type));
                            // Left.
                            StartCoroutine(this.SpawnFlameRoutine(position, Direction.Left, power, delay, explosive_type));
                            break;
                        // Tries the directions in random order and follows the first open one;
                        // with none open the snake ends here.
                        case PropagationType.Snake:
                            List<Direction> directions = new List<Direction>(new Direction[] {
                                Direction.Up,
                                Direction.Right,
                                Direction.Down,
                                Direction.Left });
                            while (directions.Count > 0)
                            {
                                int index = Random.Range(0, directions.Count);
                                if (this.IsAvailableDirection(position, directions[index]))
                                {
                                    StartCoroutine(this.SpawnFlameRoutine(position, directions[index], power, delay, explosive_type));
                                    break;
                                }
                                else
                                {
                                    directions.RemoveAt(index);
                                }
                            }
                            break;
                        case PropagationType.SnakeSeeker:
                            if (direction != Direction.None)
                            {
                                StartCoroutine(this.SpawnFlameRoutine(position, direction, power, delay, explosive_type));
                            }
                            break;
                        default:
                            StartCoroutine(this.SpawnFlameRoutine(position, direction, power, delay, explosive_type));
                            break;
                    }
                }
            }

            this.spawnFlameRoutineCount--;
            if (this.flameTable == null || flameTable.Count == 0)
            {
                this.EndExplosion();
            }
        }
    }
    /// <summary>
    /// Snake's step test: a direction is open when the next cell is not burning and has a tile type
    /// a flame may enter; None is never open.
    /// </summary>
    private bool IsAvailableDirection(Point current_position, Direction direction)
    {
        Point position;
        switch (direction)
        {
            case Direction.Up:
                position = current_position + Explosive.DIRECTION_UP;
                break;
            case Direction.Right:
                position = current_position + Explosive.DIRECTION_RIGHT;
                break;
            case Direction.Down:
                position = current_position + Explosive.DIRECTION_DOWN;
                break;
            case Direction.Left:
                position = current_position + Explosive.DIRECTION_LEFT;
                break;
            default:
                return false;
        }

        if (this.flameTable.Contains(position))
        {
            return false;
        }

        switch(this.TileGrid.GetTileType(position.x, position.y))
        {
            case TileType.FLOOR:
            case TileType.PATH:
            case TileType.CHEST_SPECIAL:
            case TileType.FLOOR_BRIDGE:
            case TileType.DESTRUCTIBLE:
            case TileType.DOOR_OPEN:
            case TileType.BRIDGE:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Enemy the SnakeSeeker heads for; it is replaced on arrival only for the NITRO type.
    /// </summary>
    TileBehaviour target = null;
    /// <summary>
    /// Runs A* from position to each registered enemy except the current target; the one with the
    /// fewest path points wins, unreachable enemies are skipped, and null means none was reachable.
    /// </summary>
    private TileBehaviour GetClosestTarget(Point position)
    {
        if (LevelManager.Instance.RegisteredEnemyTable == null)
        {
            return null;
        }

        AStar<Point> pathfinder = new AStar<Point>();
        int shortest_path = int.MaxValue;
        TileBehaviour shortest_path_target = null;
        foreach(Enemy enemy in LevelManager.Instance.RegisteredEnemyTable)
        {
            if (enemy == this.target)
            {
                continue;
            }
            List<Point> path = pathfinder.FindPath(position, enemy.Tile, AStarGetNodeNeighbours, AStarCalculateCost);
            if (path != null && path.Count < shortest_path)
            {
                shortest_path = path.Count;
                shortest_path_target = enemy;
            }
        }

        return shortest_path_target;
    }
    /// <summary>
    /// With no target, or when already on the target's tile, only a type exactly equal to NITRO
    /// re-targets, and any other type stops the seeker. Otherwise path[1] is taken as the next cell
    /// and mapped to a direction, giving None when there is no path or the step isn't straight.
    /// </summary>
    private Direction GetDirectionToTarget(Point position, ExplosiveType explosive_type)
    {
        if (this.target == null || this.target.Tile == position)
        {
            if (explosive_type == ExplosiveType.NITRO)
            {
                this.target = this.GetClosestTarget(position);
                if (this.target == null)
                {
                    return Direction.None;
                }
            }
            else
            {
                return Direction.None;
            }
        }

        AStar<Point> pathfinder = new AStar<Point>();
        List<Point> path = pathfinder.FindPath(position, this.target.Tile, AStarGetNodeNeighbours, AStarCalculateCost);

        if (path != null)
        {
            Point next_tile = path[1];

            if ((next_tile.x == position.x) || (next_tile.y == position.y)) // Se é no mesmo eixo.
            {
                Point delta = next_tile - position;
                if (delta.y == 1)
                {
                    return Direction.Up;
                }
                else
                if (delta.x == 1)
                {
                    return Direction.Right;
                }
                else
                if (delta.y == -1)
                {
                    return Direction.Down;
                }
                else
                if (delta.x == -1)
                {
                    return Direction.Left;
                }
            }
        }

        return Direction.None;
    }
    
    List<Point> AStarGetNodeNeighbours(Point node)
    {
        List<Point> neighbours = new List<Point>();

        Point n = new Point(node.x, node.y + 1);
        Point e = new Point(node.x + 1, node.y);
        Point s = new Point(node.x, node.y - 1);
        Point w = new Point(node.x - 1, node.y);

        if (this.IsNeighbourTraversable(n))
        {
            neighbours.Add(n);
        }

        if (this.IsNeighbourTraversable(e))
        {
            neighbours.Add(e);
        }

        if (this.IsNeighbourTraversable(s))
        {
            neighbours.Add(s);
        }

        if (this.IsNeighbourTraversable(w))
        {
            neighbours.Add(w);
        }

        return neighbours;
    }
    /// <summary>
    /// Tile types an A* path may cross; BOMB and BLOCKED are left out, so seeker paths route around
    /// them.
    /// </summary>
    bool IsNeighbourTraversable(Point neighbour)
    {
        switch (this.TileGrid.GetTileType(neighbour.x, neighbour.y))
        {
            case TileType.FLOOR:
            case TileType.PATH:
            case TileType.BRIDGE:
            case TileType.BLOCKS_ENEMY:
            case TileType.CHEST_SPECIAL:
            case TileType.FLOOR_BRIDGE:
            case TileType.DESTRUCTIBLE:
            case TileType.DOOR_OPEN:
                return true;
        }

        return false;
    }
    /// <summary>
    /// Manhattan distance heuristic: for example from (2, 3) to (5, 1) it is 3 + 2 = 5.
    /// </summary>
    int AStarCalculateCost(Point node, Point goal)
    {
        return Mathf.Abs(goal.x - node.x) + Mathf.Abs(goal.y - node.y);
    }
    /// <summary>
    /// Decides from the tile type at (x, y) whether a flame may stand there and what happens to the
    /// tile's contents. A null result with power 0 ends the branch; otherwise power drops by one
    /// unless the MOLOTOV bit is set or the propagation is SnakeSeeker.
    /// </summary>
    Flame SpawnFlame(int x, int y, ExplosiveType explosive_type, ref int power)
    {
        bool it_is_molotov = ((explosive_type & ExplosiveType.MOLOTOV) != 0);
        bool explosive_destroy_object = ((explosive_type & ExplosiveType.NITRO) != 0);

        switch (TileGrid.GetTileType(x, y))
        {
            case TileType.DESTRUCTIBLE:
            case TileType.CHEST_SPECIAL:
                // An explosive on the tile is set off; otherwise the tile becomes FLOOR. Without
                // the NITRO bit the flame stops here and leaves that cell unburnt.
                if (!this.TryDetonateExplosive(x, y))
                {
                    TileGrid.SetTileType(x, y, TileType.FLOOR);
                }
                if (!explosive_destroy_object)
                {
                    power = 0;
                    return null;
                }
                break;
            // The explosive's own tile passes so the core and snake starting flames can burn it;
            // any other bomb is set off and the branch stops.
            case TileType.BOMB:
                if (x == Tile.x && y == Tile.y) // O próprio explosivo.
                {
                    break;
                }
                this.TryDetonateExplosive(x, y);
                power = 0;
                return null;
            case TileType.BLOCKED:
                this.DoDamage(Room.GetTileInstance(x, y));
                power = 0;
                return null;
            case TileType.HAZARD:
                GameObject obj = Room.GetTileInstance(x, y);
                Flame flame = (obj == null) ? null : obj.GetComponent<Flame>();
                // A flame of this explosion stops the branch, while a flame from elsewhere is
                // disposed and replaced by a new one.
                if (flame != null && flame.parent == this)
                {
                    power = 0;
                    return null;
                }
                this.DestroyFlame(Room.GetTileInstance(x, y));
                break;
            case TileType.FLOOR:
            case TileType.PATH:
            case TileType.DOOR_OPEN:
            case TileType.BRIDGE:
            case TileType.BLOCKS_ENEMY:
            case TileType.FLOOR_BRIDGE:
                break;
            default:
                power = 0;
                return null;
        }

        if (!(it_is_molotov || (this.propagationType == PropagationType.SnakeSeeker)))
        {
            power--;
        }

        return Instantiate(flamePrefab, new Vector3(x, 0, y), Quaternion.identity) as Flame;
    }
    /// <summary>
    /// Sets off the first other live explosive on (x, y) with DetonatedBy, if set, as the weapon,
    /// and reports whether one was found. It returns right after the hit, so the loop never resumes
    /// over a list that the detonation may change.
    /// </summary>
    bool TryDetonateExplosive(int x, int y)
    {
        foreach (Explosive explosive in Explosive.explosiveTable)
        {
            if (explosive == this)
            {
                continue;
            }
            if (explosive.Tile.x == x && explosive.Tile.y == y)
            {
                explosive.GetDamage(this.DetonatedBy != null ? this.DetonatedBy : this);
                return true;
            }
        }
        return false;
    }
    void DestroyFlame(GameObject obj)
    {
        if (obj != null)
        {
            Flame flame = obj.GetComponent<Flame>();
            if (flame != null)
            {
                flame.Dispose(); // Call dispose, that calls a OnDestroyFlame().
            }
        }
    }

    int spawnFlameRoutineCount = 0;
    /// <summary>
    /// Runs from each flame's onDispose; once no routine is working, any flame going away ends the
    /// explosion, even while others still burn.
    /// </summary>
    void OnDestroyFlame(Flame flame)
    {
        this.flameTable.Remove(flame.Tile);
        if (this.spawnFlameRoutineCount == 0)
        {
            this.EndExplosion();
        }
    }

    /// <summary>
    /// Movement is given back only when SnakeControlled locked it and the owner player is still
    /// enabled; clearing IsExploding lets an overriding Dispose reach the base disposal.
    /// </summary>
    void EndExplosion()
    {
        Player owner_player = this.Owner as Player;
        if (this.propagationType == PropagationType.SnakeControlled &&
            owner_player != null && owner_player.enabled)
        {
            owner_player.ReactivateMovement(Player.InputFlags.All);
        }
        this.IsExploding = false;
        this.Dispose();
    }

    /// <summary>
    /// Adds the floor mark through a detail spawner registered with the current room; nothing is
    /// added when the prefab is missing or lacks a TileBehaviour.
    /// </summary>
    void AddExplosionMark(Point tile)
    {
        GameObject explosive_mark_prefab = null;

        switch (this.explosionDetail)
        {
            case ExplosionDetailType.Default:
                explosive_mark_prefab = LevelManager.Instance.Tileset.GetTilePrefab(TileType.DETAIL_EXPLOSION_DEFAULT);
                break;
            case ExplosionDetailType.Molotov:
                explosive_mark_prefab = LevelManager.Instance.Tileset.GetTilePrefab(TileType.DETAIL_EXPLOSION_MOLOTOV);
                break;
        }
        TileBehaviour explosive_mark = (explosive_mark_prefab == null) ? null : explosive_mark_prefab.GetComponent<TileBehaviour>();

        if (explosive_mark != null)
        {
            Room room = LevelManager.Instance.CurrentRoom;
            SpawnSingle spawner = new SpawnSingle(SpawnableType.DETAIL, tile);
            spawner.Initialize(room, explosive_mark);
            spawner.Spawn(room);
            LevelManager.Instance.CurrentRoom.AddDetailSpawner(spawner);
        }
    }

    /// <summary>
    /// With an Explosive as DetonatedBy, hits go to that explosive, whose DamagedObjects and Chain
    /// then record them. Otherwise each object is hit at most once, and only objects with a
    /// TileBehaviour are damaged, recorded and added to the Chain.
    /// </summary>
    public virtual void DoDamage(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        Explosive explosive = this.DetonatedBy as Explosive;
        if (explosive == null)
        {
            if (this.DamagedObjects == null)
            {
                this.DamagedObjects = new List<GameObject>();
            }
            else
            if (this.DamagedObjects.Contains(obj))
            {
                return;
            }
            TileBehaviour character = obj.GetComponent<TileBehaviour>();

            if (character != null)
            {
                character.GetDamage(this);
                this.DamagedObjects.Add(obj);
                this.Chain.AddHit(character, this);
            }
        }
        else
        {
            explosive.DoDamage(obj); // Que esta bomba foi detonada.
        }
    }

    /// <summary>
    /// Detonates at once with power 0 and delay 0, so the Default arms spawn nothing and only the
    /// core flame burns, while Snake still gets 15 + 0 * 5 = 15.
    /// </summary>
    public void DisposeOnRoomClose()
    {
        LevelManager.Instance.CameraShake.Shake(0.25f);
        AudioManager.Instance.Play(AudioTrigger.BOMB_EXPLOSION);
        this.Detonate(0, 0);
    }

    #region /* IWeapon */

    bool IWeapon.ItIsDestroyed { get { return this.ItIsDestroyed; } }

    Point IWeapon.Tile { get { return Tile; } }

    #endregion

    /// <summary>
    /// ItIsDisposed is set first so Dispose calls during the wait return early; Chain.TryDestroy is
    /// retried once a frame until it succeeds.
    /// </summary>
    IEnumerator DisposeRoutine()
    {
        this.ItIsDisposed = true;

        while (!this.Chain.TryDestroy())
        {
            yield return null;
        }

        base.Dispose();
    }
}
