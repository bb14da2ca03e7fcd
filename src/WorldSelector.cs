/*
 * Turns mouse input over the world into a rectangular tile selection and draws it as a UI image.
 * Each frame, a ray from the main camera is cast against the flat collider built by UpdateGrid.
 * The left-button press fixes the start tile; while the button is held, GetSelectionRect spans the
 * start and current tiles, fills Min, Max, Size and TileCount, and resizes the image to the
 * projected corners. Pointer enter and exit track whether the cursor is over this image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class WorldSelector : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public EventSystem eventSystem;
    public Text bottomLeftCoordinate;
    public Text topRightCoordinate;

    /// <summary>
    /// Set on a left press and cleared by Clear; the other selection properties keep their last
    /// values after Clear.
    /// </summary>
    public bool HasSelection { get; private set; }
    public Rect SelectionRect { get; private set; }
    public Point Min { get; private set; }
    /// <summary>
    /// Exclusive corner, one past the last selected tile on both axes.
    /// </summary>
    public Point Max { get; private set; }
    public Point Size { get; private set; }
    public int TileCount { get; private set; }

    private Point selectionStartPoint;
    private RectTransform selectionTransform;
    private Image selectionImage;
    /// <summary>
    /// True while the pointer is over this selector's own image, which would otherwise count as UI
    /// blocking the world.
    /// </summary>
    private bool hasPointerOver = false;
    private GameObject hitArea;

    protected override void Start()
    {
        base.Start();

        selectionTransform = GetComponent<RectTransform>();
        selectionImage = GetComponent<Image>();
        UIHelper.Align(selectionTransform, TextAnchor.LowerLeft, Vector2.zero);
        selectionImage.enabled = false;
        HasSelection = false;
    }

    void Update()
    {
        // The world stays selectable when no UI is under the pointer, or when the UI under it is
        // this selector.
        bool disableReticle = !hasPointerOver && eventSystem != null && eventSystem.IsPointerOverGameObject();
        if (!disableReticle && Camera.main != null) // Raycast to world coordinates
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 1000))
            {
                Point hitPoint = new Point(hit.point);
                if (Input.GetMouseButtonDown(0))
                {
                    selectionStartPoint = hitPoint;
                    selectionImage.enabled = true;
                    HasSelection = true;
                }
                if (EditorMouseInput.GetMouseButton(0))
                {
                    // Dragging from (2,3) to (4,1) gives xMin 2, xMax 5, yMin 1 and yMax 4, so
                    // Size is 3 by 3 and TileCount is 9.
                    SelectionRect = GetSelectionRect(selectionStartPoint, hitPoint);
                    Min = new Point(SelectionRect.min);
                    Max = new Point(SelectionRect.max);
                    Size = new Point(SelectionRect.size);
                    TileCount = Size.x * Size.y;

                    // Tile centres lie on whole numbers, so subtracting 0.5 turns the rect into
                    // cell edges. min becomes the lower-left edge of the first tile, and max,
                    // being exclusive, becomes the upper-right edge of the last tile.
                    Vector3 min = new Vector3(SelectionRect.min.x - 0.5f, 0, SelectionRect.min.y - 0.5f);
                    Vector3 max = new Vector3(SelectionRect.max.x - 0.5f, 0, SelectionRect.max.y - 0.5f);
                    Vector3 minToScreenPoint = Camera.main.WorldToScreenPoint(min);
                    Vector3 maxToScreenPoint = Camera.main.WorldToScreenPoint(max);
                    // The screen point works as an anchored position because Start aligned the
                    // image to the lower-left.
                    selectionTransform.anchoredPosition = minToScreenPoint;
                    selectionTransform.sizeDelta = new Vector2(maxToScreenPoint.x - minToScreenPoint.x, maxToScreenPoint.y - minToScreenPoint.y);
                    
                    // Both sides are at least one tile, so TileCount is at least 1; a single tile
                    // shows only its own coordinate.
                    if (TileCount == 1)
                    {
                        bottomLeftCoordinate.text = Min.ToString();
                        topRightCoordinate.text = string.Empty;
                    }
                    else if (TileCount > 1)
                    {
                        bottomLeftCoordinate.text = Min.ToString();
                        // Max is exclusive, so for tiles (2,1) through (4,3) it shows (5,4) rather
                        // than the last tile.
                        topRightCoordinate.text = Max.ToString();
                    }
                }
            }
        }
    }
    
    public void UpdateGrid(int width, int height)
    {
        if (hitArea == null)
        {
            // Created once; later calls only rescale and move it.
            hitArea = new GameObject();
            hitArea.name = "Selector Hit Area";
            hitArea.AddComponent<BoxCollider>();
        }
        // The zero y scale flattens the collider onto y = 0.
        hitArea.transform.localScale = new Vector3(width, 0, height);
        // Centres the box so that it spans -0.5 to width - 0.5. Width 10 gives a centre of 4.5 and
        // edges at -0.5 and 9.5, which covers tiles 0..9 centred on whole numbers.
        hitArea.transform.position = new Vector3(width / 2f - 0.5f, 0, height / 2f - 0.5f);
    }

    public void Clear()
    {
        selectionImage.enabled = false;
        HasSelection = false;
    }

    private Rect GetSelectionRect(Point start_point, Point end_point)
    {
        Rect selectionRect = new Rect();
        
        // Compute width and height
        if (end_point.x < start_point.x)
        {
            selectionRect.xMin = end_point.x;
            selectionRect.xMax = start_point.x + 1;
        }
        else if (end_point.x > start_point.x)
        {
            selectionRect.xMin = start_point.x;
            selectionRect.xMax = end_point.x + 1;
        }
        else
        {
            selectionRect.xMin = start_point.x;
            selectionRect.xMax = start_point.x + 1;
        }
        if (end_point.y < selectionStartPoint.y)
        {
            selectionRect.yMin = end_point.y;
            selectionRect.yMax = start_point.y + 1;
        }
        else if (end_point.y > selectionStartPoint.y)
        {
            selectionRect.yMin = start_point.y;
            selectionRect.yMax = end_point.y + 1;
        }
        else
        {
            selectionRect.yMin = start_point.y;
            selectionRect.yMax = start_point.y + 1;
        }

        return selectionRect;
    }

    // Pointer handling
    public void OnPointerEnter(PointerEventData eventData)
    {
        hasPointerOver = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        hasPointerOver = false;
    }
}
