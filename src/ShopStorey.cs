/*
 * A storey that works as a shop, with three items for sale in a row near the back-right corner, an
 * interior model and a shopkeeper. Instantiate picks the items, Generate adds the interior and
 * blocks the counter area, and Initialize spawns a pickup for each item still listed. Update opens
 * the shop UI while the player stands one row in front of an item, and it records that item in
 * activeItem. OnBuyItem, which the UI calls after a purchase, reads activeItem to know what was
 * bought.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class ShopStorey : Storey
{
  private AdventureUI uiManager;
  private ShopItem activeItem;

  private List<ShopItem> shopItemInstanceTable;
  private GameObject interior;

  private bool hasUI;

  public SimpleAnimatorController shopKeeper;

  public ShopStorey()
  {
    
  }

  public ShopStorey(TileType[] tile_table, int width, int height)
  : base(tile_table, width, height)
  {
    
  }

  public override void Instantiate()
  {
    base.Instantiate();

    shopItemInstanceTable = new List<ShopItem>();

    // The slots sit at x = Width-4 to Width-2 on row Height-3. In a 10x8 shop that is (6,5), (7,5)
    // and (8,5).
    shopItemInstanceTable.Add(new ShopItem(ItemManager.Instance.GetItem(ItemCategory.EquipableBomb, true, null), new Point(Width - 4, Height - 3)));
    shopItemInstanceTable.Add(new ShopItem(ItemManager.Instance.GetItem(ItemCategory.EquipableArmor, true, null), new Point(Width - 3, Height - 3)));
    shopItemInstanceTable.Add(new ShopItem(ItemManager.Instance.GetItem(ItemCategory.EquipableSpecial, true, null), new Point(Width - 2, Height - 3)));
  }

  public override void Initialize()
  {
    base.Initialize();

    // The list is null until Instantiate has run. Each item still in it gets a fresh pickup every
    // time this runs, including through Regenerate.
    if(shopItemInstanceTable != null)
    {
      for(int i = 0; i < shopItemInstanceTable.Count; i++)
      {
        SpawnItem(shopItemInstanceTable[i]);
      }
    }

    uiManager = GameObject.FindObjectOfType<AdventureUI>();
  }

  public override void Generate(Vector3 world_position, int number, bool generate_ceiling = true)
  {
    base.Generate(world_position, number, generate_ceiling);

    // The interior is a child of the floor part, so it moves with the floor and is destroyed along
    // with it when the floor is regenerated.
    interior = (GameObject)GameObject.Instantiate(BuildingFactory.Instance.Tileset.shopInterior);
    interior.transform.parent = floor.transform;
    interior.transform.localPosition = new Vector3(Width - 1, 0.0f, Height - 1);

    // Blocks a 7x3 area in the back-right corner and leaves wall tiles as they are. For example,
    // width 10 and height 8 cover x 3 to 9 and y 5 to 7.
    for(int y = Height - 3; y < Height; y++)
    {
      for(int x = Width - 7; x < Width; x++)
      {
        if(GetTileType(x, y) != TileType.WALL)
        {
          SetTileType(x, y, TileType.BLOCKED);
        }
      }
    }
  }

  public override void Update(Player player)
  {
    base.Update(player);

    for(int i = 0; i < shopItemInstanceTable.Count; i++)
    {
      ShopItem shop_item = shopItemInstanceTable[i];

      // The interaction tile is the item's local position, moved into room space and then one row
      // lower.
      Point shop_item_tile = shop_item.position + offset - new Point(0, 1);

      if (shop_item_tile == player.Tile)
      {
        activeItem = shop_item;
        uiManager.ActivateShopUI(player, shop_item.Pickup.item, GetChildByName(interior.transform, "ui_pivot").position, OnBuyItem);

        Transform shop_keeper = GetChildByName(interior.transform, "Shopkeeper");
        shopKeeper = shop_keeper.gameObject.GetComponentInChildren<SimpleAnimatorController>();
        shopKeeper.Play("shop_keeper_talk", 0, float.NegativeInfinity);

        hasUI = true;
        // Returning here keeps the UI open. Only a frame with the player on no item tile reaches
        // the close below.
        return;
      }
    }

    if(hasUI)
    {
      hasUI = false;
      uiManager.DeactivateShopUI();
    }
  }

  public void AddItemPosition(ItemType item_type, Point position)
  {
  }

  private void SpawnItem(ShopItem shop_item)
  {
    if(shop_item.item.Type != ItemType.NONE)
    {
      Pickup pickup = ItemManager.Instance.GetItemPickup(shop_item.item.itemType);

      pickup.name = shop_item.item.name;
      pickup.transform.SetParent(floor.transform, false);
      pickup.worldPositionOffset = new Vector3(0.0f, 0.6f, 0.0f);
      pickup.Initialize(LevelManager.Instance.CurrentRoom, shop_item.position);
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

    // Special items stay on sale: the UI refreshes instead of closing, and the item stays in the
    // list.
    if (activeItem.Pickup.item.itemCategory == ItemCategory.EquipableSpecial)
    {
      buy_item.Update();
    }
    else
    {
      // List removal uses ShopItem.Equals, so the entry is matched by its position.
      shopItemInstanceTable.Remove(activeItem);
      buy_item.Deactivate();
      hasUI = false;
    }
  }

  private Transform GetChildByName(Transform transform, string name)
  {
    for(int i = 0; i < transform.childCount; i++)
    {
      Transform child = transform.GetChild(i);

      if(child.name == name)
      {
        return child;
      }
    }

    return null;
  }

  [Serializable]
  private class ShopItem
  {
    public Item item;
    public Point position;

    public ShopItem()
    {

    }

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
    /// Two entries count as equal when their positions match, so entries for the same slot are
    /// treated as the same item.
    /// </summary>
    public override bool Equals(object obj)
    {
      if(obj == null)
      {
        return false;
      }

      ShopItem other = (ShopItem)obj;
      return other.position == position;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }
}
