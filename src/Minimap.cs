/*
 * Draws two minimaps: a tile map of the current room that scrolls under the player, and an
 * overview of the level's rooms built from UI images. GenerateRoomMap turns a tile grid into a
 * power-of-two texture sprite on roomMap. Update then shifts that image opposite to the player's
 * x/z position, using the same scale. GenerateLevelMap destroys its previous images and lays the
 * rooms out on a grid from RoomHelper. It adds icons and connection pieces for each room the
 * current visibility rules allow, and keeps every image it creates in imageInstanceTable so the
 * next call can remove it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect)), RequireComponent(typeof(Mask))]
public class Minimap : MonoBehaviour {
    /// <summary>
    /// Pixels per tile on the room map. Awake snaps this to the closest power of two, so 5 becomes
    /// 4 and 7 becomes 8.
    /// </summary>
    public int scale = 4;
    public Transform Player { get; set; }
    public Image roomMap;
    public Image levelMap;
    public Transform roomContainer;
    public Transform connectionContainer;
    public Transform iconContainer;
    public Vector2 levelMapRoomSize = new Vector2(32, 32);
    public Vector2 iconSize = new Vector2(16, 16);
    /// <summary>
    /// The border and exit sizes are read only by GenerateRoomTexture. Padding is the gap between
    /// rooms on the level map.
    /// </summary>
    public int levelMapRoomBorder = 2;
    public int levelMapRoomEXit = 4;
    public int levelMapRoomPadding = 2;
    public Sprite[] roomSprites;
    public Sprite[] connectionHorizontalSprites;
    public Sprite[] connectionVerticalSprites;
    public Sprite iconCross;
    public Sprite iconQuestionMark;
    public Sprite iconBoss;
    public Sprite iconBuilding;
    public Sprite iconGoldenChest;

    private Vector2 mapSizeDelta;
    private List<Image> imageInstanceTable;

    void Awake() {
        scale = Mathf.ClosestPowerOfTwo(scale);
        roomMap.enabled = false;
    }

    void Update() {
        if (Player != null) {
            // The player's z becomes the map's y. Both are negated so the map moves opposite to
            // the player. Example: with scale 4, a player at x 10, z 3 gives (-40, -12), and
            // subtracting half a tile gives (-42, -14).
            Vector3 position = new Vector3(-Player.position.x, -Player.position.z, 0);
            int half = scale / 2;
            position *= scale;
            position.x -= half;
            position.y -= half;

            roomMap.transform.localPosition = position;
        }
    }

    public void GenerateLevelMap(Room current_room) {
        // The first call creates the list. Later calls destroy every image the previous call made,
        // so maps never pile up.
        if (imageInstanceTable == null) {
            imageInstanceTable = new List<Image>();
        }
        else {
            foreach (Image element in imageInstanceTable) {
                Destroy(element.gameObject);
            }
            imageInstanceTable.Clear();
        }

        Dictionary<Room, Point> positioned_room_table = RoomHelper.GetPositionedRoomTable(current_room);
        List<Room> connected_room_table = new List<Room>();

        // Holding the MAP item reveals undiscovered rooms and all their connections. Secret rooms
        // are skipped either way.
        bool it_holds_map = AdventureData.Instance.ItHoldsItem(ItemType.MAP);

        foreach (KeyValuePair<Room, Point> room_data in positioned_room_table) {
            Room room = room_data.Key;

            if (!it_holds_map) {
                if (room.State == RoomState.Undiscovered || room.ItIsSecretRoom) {
                    continue;
                }
            }
            else if (room.ItIsSecretRoom) {
                continue;
            }

            Vector3 position = GetRoomMapPosition(room_data.Value);

            float width_half = levelMapRoomSize.x / 2f;
            float height_half = levelMapRoomSize.y / 2f;
            // levelMapRoomPadding / 2 is integer division, so the default padding of 2 gives 1.
            float padding_half = levelMapRoomPadding / 2;

            // Room
            Image room_image = GetRoomImage(room);
            room_image.rectTransform.anchoredPosition = position;
            imageInstanceTable.Add(room_image);

            // Icon
            if (room != LevelManager.Instance.CurrentRoom) {
                Image icon = null;

                // The current room gets no icon. Otherwise one icon at most is chosen, in this
                // order: boss, question mark for a discovered room seen without the map, building,
                // golden chest.
                if (room.ItIsBossRoom) {
                    icon = UIComponentFactory.Instance.InstantiateImage(iconBoss, iconContainer);
                }
                else if (room.State == RoomState.Discovered && !it_holds_map) {
                    icon = UIComponentFactory.Instance.InstantiateImage(iconQuestionMark, iconContainer);
                }
                else if (room.ItHasBuilding) {
                    icon = UIComponentFactory.Instance.InstantiateImage(iconBuilding, iconContainer);
                }
                else if (room.ItHasGoldenChest) {
                    icon = UIComponentFactory.Instance.InstantiateImage(iconGoldenChest, iconContainer);
                }

                if (icon != null) {
                    icon.rectTransform.anchoredPosition = position;
                    icon.rectTransform.sizeDelta = iconSize;
                    imageInstanceTable.Add(icon);
                }
            }

            // Connection
            if (!it_holds_map) {
                // Without the map, connections are drawn only from explored rooms and the current
                // room.
                if (room.State != RoomState.Explored && room != LevelManager.Instance.CurrentRoom) {
                    continue;
                }
            }

            if (room.ConnectedRoomTable != null) {
                foreach (KeyValuePair<Location, Room> element in room.ConnectedRoomTable) {
                    if (element.Value == null) {
                        continue;
                    }

                    if (element.Value.ItIsSecretRoom) {
                        continue;
                    }

                    if (connected_room_table.Contains(element.Value)) {
                        continue;
                    }

                    // Each connection piece sits half a room plus half the padding away from the
                    // room's position. With the default 32-unit room and padding 2, a TOP exit is
                    // 16 + 1 = 17 units up.
                    Vector2 exit_position_offset = position;
                    Sprite sprite;

                    switch (element.Key) {
                    // TOP_RIGHT and any Location not listed fall through to the upward vertical
                    // piece.
                    case Location.TOP:
                    case Location.TOP_RIGHT:
                    default:
                        exit_position_offset.y += height_half + padding_half;
                        sprite = connectionVerticalSprites[Random.Range(0, connectionVerticalSprites.Length)];
                        break;
                    case Location.RIGHT:
                        exit_position_offset.x += width_half + padding_half;
                        sprite = connectionHorizontalSprites[Random.Range(0, connectionHorizontalSprites.Length)];
                        break;
                    case Location.BOTTOM:
                        exit_position_offset.y -= height_half + padding_half;
                        sprite = connectionVerticalSprites[Random.Range(0, connectionVerticalSprites.Length)];
                        break;
                    case Location.LEFT:
                        exit_position_offset.x -= width_half + padding_half;
                        sprite = connectionHorizontalSprites[Random.Range(0, connectionHorizontalSprites.Length)];
                        break;
                    }

                    Image exit_image = UIComponentFactory.Instance.InstantiateImage(sprite, connectionContainer);
                    // Each piece takes the room image's colour and is sized to its sprite's pixel
                    // rect.
                    exit_image.color = room_image.color;
                    exit_image.rectTransform.anchoredPosition = exit_position_offset;
                    exit_image.rectTransform.sizeDelta = sprite.rect.size;
                    imageInstanceTable.Add(exit_image);
                }
            }
        }
    }

    Image GetRoomImage(Room room) {
        // Picks a random room sprite on every call, so the look can change each time the map is
        // regenerated. The image is sized to that sprite's pixel rect.
        Image image = UIComponentFactory.Instance.InstantiateImage(roomSprites[Random.Range(0, roomSprites.Length)],
            roomContainer);
        image.rectTransform.sizeDelta = image.sprite.rect.size;

        return image;
    }

    /// <summary>
    /// Builds a framed room square. The whole texture is filled black, then the inner area is
    /// filled with the given colour, inset by levelMapRoomBorder on each side. Explored rooms get
    /// gaps in that colour cut through the border toward each non-secret neighbour. Example with
    /// size 32, border 2 and exit 4: the inner area is 28x28 at (2,2), and the top gap is 4 wide
    /// and 2 tall at (14, 30).
    /// </summary>
    Texture2D GenerateRoomTexture(Room room, Color color) {
        int actual_width = (int)levelMapRoomSize.x - levelMapRoomBorder * 2;
        int actual_height = (int)levelMapRoomSize.y - levelMapRoomBorder * 2;

        Texture2D texture = new Texture2D((int)levelMapRoomSize.x, (int)levelMapRoomSize.y);

        Color[] color_table = new Color[texture.width * texture.height];
        for (int i = 0; i < color_table.Length; i++)
            color_table[i] = Color.black;

        texture.SetPixels(0, 0, texture.width, texture.height, color_table);

        color_table = new Color[actual_width * actual_height];
        for (int i = 0; i < color_table.Length; i++)
            color_table[i] = color;

        texture.SetPixels(levelMapRoomBorder, levelMapRoomBorder, actual_width, actual_height, color_table);

        if (room.State == RoomState.Explored && room.ConnectedRoomTable != null) {
            // One buffer of border by exit pixels serves all four sides; the left and right cases
            // pass width and height the other way round.
            color_table = new Color[levelMapRoomBorder * levelMapRoomEXit];
            for (int i = 0; i < color_table.Length; i++)
                color_table[i] = color;

            foreach (KeyValuePair<Location, Room> element in room.ConnectedRoomTable) {
                if (!element.Value.ItIsSecretRoom) {
                    switch (element.Key) {
                    case Location.TOP:
                        texture.SetPixels(((int)levelMapRoomSize.x - levelMapRoomEXit) / 2,
                            (int)levelMapRoomSize.y - levelMapRoomBorder, levelMapRoomEXit, levelMapRoomBorder,
                            color_table);
                        break;
                    case Location.RIGHT:
                        texture.SetPixels((int)levelMapRoomSize.x - levelMapRoomBorder,
                            ((int)levelMapRoomSize.y - levelMapRoomEXit) / 2, levelMapRoomBorder, levelMapRoomEXit,
                            color_table);
                        break;
                    case Location.BOTTOM:
                        texture.SetPixels(((int)levelMapRoomSize.x - levelMapRoomEXit) / 2, 0, levelMapRoomEXit,
                            levelMapRoomBorder, color_table);
                        break;
                    case Location.LEFT:
                        texture.SetPixels(0, ((int)levelMapRoomSize.y - levelMapRoomEXit) / 2, levelMapRoomBorder,
                            levelMapRoomEXit, color_table);
                        break;
                    }
                }
            }
        }

        // Apply(false, true) uploads the texture without mipmaps and frees the CPU copy, so its
        // pixels can't be read back afterward.
        texture.Apply(false, true);

        return texture;
    }

    public void GenerateRoomMap(TileType[] tile_table, int width, int height) {
        // The texture dimensions come from MathHelper.CeilToPowerOfTwo. Cells beyond width or
        // height are treated as NONE and so become transparent.
        int pot_width = MathHelper.CeilToPowerOfTwo(width);
        int pot_height = MathHelper.CeilToPowerOfTwo(height);

        Texture2D map_texture = new Texture2D(pot_width, pot_height);
        // Starting from GetPixels lets the NONE and WALL cases change only the alpha of the new
        // texture's existing colours.
        Color[] color_table = map_texture.GetPixels();

        for (int i = 0; i < pot_height; i++) {
            // Tile rows are width long but texture rows are pot_width long, so separate strides
            // are used. Example with width 20 and pot_width 32: row 3, column 5 reads tile 65 and
            // writes pixel 101.
            int offset = i * width;
            int pot_offset = i * pot_width;

            for (int j = 0; j < pot_width; j++) {
                int index = pot_offset + j;

                // The bounds check keeps padded rows and columns from reading tile_table at all.
                TileType type = (j < width && i < height) ? tile_table[offset + j] : TileType.NONE;

                switch (type) {
                case TileType.NONE:
                case TileType.WALL:
                    color_table[index].a = 0f;
                    break;
                case TileType.FLOOR:
                case TileType.PATH:
                case TileType.INDESTRUCTIBLE:
                case TileType.DESTRUCTIBLE:
                    color_table[index] = Color.blue;
                    break;
                case TileType.ROOM_CONNECTION:
                    color_table[index] = Color.green;
                    break;
                case TileType.SHOP:
                    color_table[index] = Color.white;
                    break;
                case TileType.SHOP_ENTRY:
                    color_table[index] = Color.red;
                    break;
                default:
                    color_table[index].a = 0f;
                    break;
                }
            }
        }

        map_texture.SetPixels(color_table);
        map_texture.Apply();

        RectTransform rectTransform = roomMap.GetComponent<RectTransform>();
        Rect rect = new Rect(0, 0, pot_width, pot_height);
        // Multiplying sizeDelta by scale makes one tile span scale UI units, the same factor
        // Update applies to the player's position.
        mapSizeDelta = new Vector2(pot_width, pot_height);

        roomMap.sprite = Sprite.Create(map_texture, rect, rectTransform.pivot);
        rectTransform.sizeDelta = mapSizeDelta * scale;
    }

    Vector3 GetRoomMapPosition(Point room_position) {
        // Each grid step is one room size plus the padding. Example: point (2, -1) with size 32
        // and padding 2 gives (68, -34). The Vector2 converts to a Vector3 with z 0.
        Vector2 position = new Vector2 {
            x = room_position.x * levelMapRoomSize.x + room_position.x * levelMapRoomPadding,
            y = room_position.y * levelMapRoomSize.y + room_position.y * levelMapRoomPadding
        };

        return position;
    }
}
