/*
 * A 7 by 7 shop building: InitializeInternal builds its grid from tileTable and requests three
 * items, Generate instantiates the model and shows those items as pickups, and Update opens the
 * buy UI while the player stands in front of an item. OnBuyItem charges gold and either keeps the
 * item in stock or removes it. Door entry and exit come from Building.Update.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.Serialization;

public class Shop : Building
{
    private class ShopItem
    {
        public Item item;
        public Point position;

        public ShopItem()
        { }

        public ShopItem(Item item, Point position)
        {
            this.item = item;
            this.position = position;
        }

        public Pickup Pickup
        {
            get;
            set;
        }

        /// <summary>
        /// Equality compares positions only, which is what List.Remove relies on in OnBuyItem.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return ((ShopItem)obj).position == position;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    private AdventureUI uiManager;

    private ShopItem activeItem;

    private List<ShopItem> shopItemInstanceTable;

    private GameObject building;

    /// <summary>
    /// Row-major, seven per row: row 0 is wall with the open door in column 3, matching DoorTile;
    /// row 1 is blocked apart from floor in column 3; rows 2 and 3 are floor between walls; rows 4
    /// and 5 are blocked apart from side walls; row 6 is wall.
    /// </summary>
    private TileType[] tileTable =
    {
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.DOOR_OPEN,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.FLOOR,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.WALL,
        TileType.WALL,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.WALL,
        TileType.WALL,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.FLOOR,
        TileType.WALL,
        TileType.WALL,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.WALL,
        TileType.WALL,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.BLOCKED,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL,
        TileType.WALL
    };
    private bool hasUI;
    private SimpleAnimatorController shopKeeper;
    
    public Shop()
    { }

    public override int Width
    {
        get
        { 
            return 7;
        }
    }

    public override int Height
    {
        get
        { 
            return 7;
        }
    }

    public override Point DoorTile
    {
        get
        { 
            return new Point(3, 0);
        }
    }

    protected override void InitializeInternal()
    {
        tileGrid = new TileGrid(tileTable, Width, Height, 0);
        shopItemInstanceTable = new List<ShopItem>();

        // Width-4, Width-3 and Width-2 with Height-3 put the items at grid (3,4), (4,4) and (5,4),
        // on blocked row 4.
        shopItemInstanceTable.Add(new ShopItem(ItemManager.Instance.GetItem(ItemCategory.Spell, true, null), Position + new Point(Width - 4, Height - 3)));
        shopItemInstanceTable.Add(new ShopItem(ItemManager.Instance.GetItem(ItemCategory.Potion, true, null), Position + new Point(Width - 3, Height - 3)));
        shopItemInstanceTable.Add(new ShopItem(ItemManager.Instance.GetItem(ItemCategory.EquipableSpecial, true, null), Position + new Point(Width - 2, Height - 3)));
    }

    public override void Generate(Room room, Tileset tileset)
    {
        building = Object.Instantiate<GameObject>(Resources.Load<GameObject>("Tileset/Building/SHOP"));
        // Placed at the door column, x + 3, on the shop's first row.
        building.transform.position = new Vector3(Position.x + 3, 0.0f, Position.y);

        floor = GetChildByName(building.transform, "Shop_Low").gameObject;
        ceiling = GetChildByName(building.transform, "Shop_Up").gameObject;
        Transform shKeeper = GetChildByName(floor.transform, "Shopkeeper");
        shopKeeper = shKeeper.GetComponent<SimpleAnimatorController>();

        // Null only if Generate runs before Initialize.
        if (shopItemInstanceTable != null)
        {
            for (int i = 0; i < shopItemInstanceTable.Count; i++)
            {
                SpawnItem(shopItemInstanceTable[i]);
            }
        }

        uiManager = GameObject.FindObjectOfType<AdventureUI>();

        hasUI = false;
    }

    public override void Update(Player player)
    {
        base.Update(player);

        for (int i = 0; i < shopItemInstanceTable.Count; i++)
        {
            ShopItem shopItem = shopItemInstanceTable[i];
            // The player must stand one row before an item, on floor row 3: item (4,4) is reached
            // from grid (4,3).
            Point itemPosition = shopItem.position - new Point(0, 1);

            // The first match wins, and the early return keeps the UI open while the player stays.
            if (itemPosition == player.Tile)
            {
                activeItem = shopItem;
                uiManager.ActivateShopUI(player, shopItem.Pickup.item, Vector3.zero, OnBuyItem);

                shopKeeper.Play("shop_keeper_talk", 0, float.NegativeInfinity);

                hasUI = true;
                return;
            }
        }

        // DeactivateShopUI runs only on the first call after the player leaves an item's tile.
        if (hasUI)
        {
            hasUI = false;
            uiManager.DeactivateShopUI();
        }
    }

    private void SpawnItem(ShopItem shop_item)
    {
        // Items of type NONE get no pickup, so their Pickup stays null.
        if (shop_item.item.Type != ItemType.NONE)
        {
            Pickup pickup = ItemManager.Instance.GetItemPickup((ItemType)(StringSerializedEnum<ItemType>)shop_item.item.itemType, false);
            pickup.name = shop_item.item.name;
            pickup.Initialize(LevelManager.Instance.CurrentRoom, shop_item.position);
            pickup.transform.position = new Vector3(shop_item.position.x, 0.75f, shop_item.position.y);
            pickup.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            pickup.itIsInShop = true;
            if (pickup.GetComponent<Animator>() != null)
            {
                pickup.GetComponent<Animator>().Stop();
            }
            shop_item.Pickup = pickup;
        }
    }

    private void OnBuyItem(BuyItem buy_item)
    {
        activeItem.Pickup.OnPickup(buy_item.Player);
        AdventureData.Instance.DecreaseValue(PropertyType.GOLD, buy_item.Price);

        // EquipableSpecial stays on sale and the open UI is refreshed; anything else leaves the
        // table and the UI is closed here, so hasUI is cleared to match.
        if ((ItemCategory)(StringSerializedEnum<ItemCategory>)activeItem.Pickup.item.itemCategory == ItemCategory.EquipableSpecial)
        {
            buy_item.Update();
        }
        else
        {
            shopItemInstanceTable.Remove(activeItem);
            buy_item.Deactivate();
            hasUI = false;
        }
    }

    /// <summary>
    /// Searches direct children only and returns null when no name matches.
    /// </summary>
    private Transform GetChildByName(Transform transform, string name)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform result = transform.GetChild(i);

            if (result.name == name)
            {
                return result;
            }
        }

        return null;
    }
}
