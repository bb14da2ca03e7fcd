/*
 * Tracks a combo that starts from one weapon. It holds a tree of weapons that were linked to it,
 * with node and tile counts. It also lists the players and enemies that were hit and the distinct
 * weapons that hit them. TryDestroy returns false until every weapon in the tree is destroyed. If
 * more than one target was hit and the owner's own owner was not, it then raises enemy gold drops,
 * spawns a tiered reward with feedback text and passes the chain to the attacking player's
 * HandleCombo.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chain {
    /// <summary>
    /// Maps each parent weapon to its children; created on the first AddNode, so a chain with no
    /// links leaves it null.
    /// </summary>
    private Dictionary<IWeapon, List<IWeapon>> chainTree;
    private List<TileBehaviour> hitTargetTable;
    private List<IWeapon> hitWeaponTable;
    /// <summary>
    /// Both counts start at 1 to include the owner.
    /// </summary>
    private int nodeCount;
    private int tileCount;
    private bool hasFailed;

    public Chain(IWeapon owner) {
        this.Owner = owner;
        this.nodeCount = 1;
        this.tileCount = 1;
        this.hasFailed = false;
        this.hitTargetTable = new List<TileBehaviour>();
        this.hitWeaponTable = new List<IWeapon>();
    }

    public IWeapon Owner { get; private set; }
    public int HitCount { get { return this.hitTargetTable == null ? 0 : this.hitTargetTable.Count; } }

    public void AddNode(IWeapon parent, IWeapon child) {
        if (this.chainTree == null) {
            this.chainTree = new Dictionary<IWeapon, List<IWeapon>>();
        } else if (this.ContainsNode(this.Owner, child)) {
            return;
        }
        List<IWeapon> list;
        if (this.chainTree.TryGetValue(parent, out list)) {
            list.Add(child);
        } else {
            list = new List<IWeapon>();
            list.Add(child);
            this.chainTree.Add(parent, list);
        }
        this.nodeCount++;
        // Adds the distance along the axis that differs: parent (2,5) and child (2,8) add 3; if x
        // differs, only the x gap is added.
        if (parent.Tile.x == child.Tile.x) {
            this.tileCount += Mathf.Abs(parent.Tile.y - child.Tile.y);
        } else {
            this.tileCount += Mathf.Abs(parent.Tile.x - child.Tile.x);
        }
    }

    public bool AddHit(TileBehaviour tile_behaviour, IWeapon weapon) {
        // Hitting the weapon's own owner marks the chain failed, which blocks the reward even
        // though a Player hit is still counted.
        if (tile_behaviour == this.Owner.Owner) {
            this.hasFailed = true;
        }
        // Only players and enemies count; the same target hit twice is listed twice, but each
        // weapon is listed once.
        if (tile_behaviour is Player || tile_behaviour is Enemy) {
            this.hitTargetTable.Add(tile_behaviour);
            if (!this.hitWeaponTable.Contains(weapon)) {
                this.hitWeaponTable.Add(weapon);
            }
            return true;
        } else {
            return false;
        }
    }

    public bool TryDestroy() {
        // Returns false while any weapon in the tree is still alive.
        if (!this.AreChildrenDestroyed(Owner)) {
            return false;
        }
        // At least two hits are needed; one weapon hitting a single enemy gets no reward.
        if (!this.hasFailed && 1 < this.HitCount) {
            var attacker = this.Owner.Owner as Player;

            Point spawn_point = this.hitWeaponTable[Random.Range(0, this.hitWeaponTable.Count)].Tile;
            // For example, 4 hits give 1 + 3 × 0.1 = 1.3.
            var g_multiplier = 1 + Mathf.Max(0, this.hitTargetTable.Count - 1) * 0.1f;
            foreach (TileBehaviour tile_behaviour in this.hitTargetTable) {
                var enemy = tile_behaviour as Enemy;
                if (enemy == null) { continue; }
                enemy.goldDropMultiplier = g_multiplier;
            }

            // The first branch wins even if three weapons hit, as long as there were more than 3
            // hits; one weapon with exactly 2 hits matches no branch and gets no item.
            if (this.hitWeaponTable.Count == 2 || this.hitTargetTable.Count > 3) {
                // The integer roll is 0–99: with an empty special it is 85% gold and 15% health;
                // otherwise 25% gold, 60% mana and 15% health.
                var roll = Random.Range(0, 100);
                if (LevelManager.Instance.Player.Data.Special.IsEmpty) {
                    if (roll < 85) {
                        this.SpawnItem(ItemType.GOLD, this.Owner.Owner.Room, spawn_point);
                    } else {
                        this.SpawnItem(ItemType.HEALTH_RESTORE, this.Owner.Owner.Room, spawn_point);
                    }
                } else {
                    if (roll < 25) {
                        this.SpawnItem(ItemType.GOLD, this.Owner.Owner.Room, spawn_point);
                    } else if (roll < 85) {
                        this.SpawnItem(ItemType.MANA, this.Owner.Owner.Room, spawn_point);
                    } else {
                        this.SpawnItem(ItemType.HEALTH_RESTORE, this.Owner.Owner.Room, spawn_point);
                    }
                }
                GameObject.FindObjectOfType<FeedbackManager>().SpawnFeedbackText("WOW!", new Vector3(spawn_point.x, 0, spawn_point.y), null);
            } else if (this.hitWeaponTable.Count == 3) {
                this.SpawnItem(ItemType.HEALTH_RESTORE, this.Owner.Owner.Room, spawn_point);
                GameObject.FindObjectOfType<FeedbackManager>().SpawnFeedbackText("AMAZING!", new Vector3(spawn_point.x, 0, spawn_point.y), null);
            } else if (this.hitWeaponTable.Count >= 4) {
                this.SpawnItem(ItemType.HEALTH_REFILL, this.Owner.Owner.Room, spawn_point);
                GameObject.FindObjectOfType<FeedbackManager>().SpawnFeedbackText("YOU ARE ON FIRE!", new Vector3(spawn_point.x, 0, spawn_point.y), null);
            }
            if (attacker != null) {
                attacker.HandleCombo(this);
            }
        }
        return true;
    }

    private bool ContainsNode(IWeapon parent, IWeapon child_to_add) {
        List<IWeapon> list;
        if (this.chainTree.TryGetValue(parent, out list)) {
            foreach (IWeapon child in list) {
                if (child == child_to_add) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the tree depth-first; the owner counts as finished because it is the one asking to be
    /// destroyed.
    /// </summary>
    private bool AreChildrenDestroyed(IWeapon parent) {
        if (chainTree == null) {
            return true;
        }
        List<IWeapon> list;
        if (chainTree.TryGetValue(parent, out list)) {
            foreach (IWeapon child in list) {
                if (!AreChildrenDestroyed(child)) {
                    return false;
                }
            }
        }
        return parent.ItIsDestroyed || parent == this.Owner;
    }

    private void SpawnItem(ItemType item_type, Room room, Point tile) {
        if (item_type == ItemType.GOLD) {
            // The integer Range excludes its upper bound, so gold is 10–29 and mana below is
            // 16–34.
            var gold_spawner = new GoldSpawner(Random.Range(10, 30), tile);
            gold_spawner.Initialize(room);
            gold_spawner.Spawn(room);
            room.AddSpawner(gold_spawner);
        } else if (item_type == ItemType.MANA) {
            var manaSpawner = new ManaSpawner(Random.Range(16, 35), tile);
            manaSpawner.Initialize(room);
            manaSpawner.Spawn(room);
            room.AddSpawner(manaSpawner);
        } else {
            var pickupSpawner = new PickupSpawner(item_type, tile);
            pickupSpawner.Initialize(room);
            pickupSpawner.Spawn(room);
            room.AddSpawner(pickupSpawner);
        }
    }
}
