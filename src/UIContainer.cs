/*
 * Sizes a scroll view's RectTransform to the screen and fits its scrollbars to the new size. Awake
 * sorts the child scrollbars by direction into one vertical and one horizontal slot. Start then
 * reads the flags, writes the new sizeDelta, and passes that same size to InitializeScrollbar for
 * each slot. Awake must run before Start, so the scrollbars are already found when they are sized.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIContainer : MonoBehaviour 
{
    /// <summary>
    /// Each flag replaces one axis of sizeDelta with the screen's size in pixels. An axis whose
    /// flag is false keeps the size it had in the editor.
    /// </summary>
    public bool stretchHorizontal, stretchVertical;

    private Scrollbar scrollbarVertical, scrollbarHorizontal;

    private void Awake()
    {
        // GetComponentsInChildren searches this object too, and nested scroll views below it. If
        // several scrollbars share an orientation, the last one in the array fills that slot.
        var scrollbars = GetComponentsInChildren<Scrollbar>();

        for (int i = 0; i < scrollbars.Length; i++)
        {
            var d = scrollbars[i].direction;

            if (d == Scrollbar.Direction.TopToBottom || d == Scrollbar.Direction.BottomToTop)
            {
                scrollbarVertical = scrollbars[i];
            }
            else if (d == Scrollbar.Direction.LeftToRight || d == Scrollbar.Direction.RightToLeft)
            {
                scrollbarHorizontal = scrollbars[i];
            }
        }
    }

    private void Start()
    {
        var rect = GetComponent<RectTransform>();
        var size_delta = rect.sizeDelta;

        if (stretchHorizontal)
        {
            // sizeDelta is the size relative to the anchors, so the width matches the screen only
            // when the left and right anchors coincide. For example, with Screen.width 1920 and
            // point anchors, the container becomes 1920 wide.
            size_delta.x = Screen.width;
        }

        if (stretchVertical)
        {
            size_delta.y = Screen.height;
        }

        rect.sizeDelta = size_delta;

        // Either call does nothing when no scrollbar of that orientation was found.
        InitializeScrollbar(scrollbarVertical, size_delta);
        InitializeScrollbar(scrollbarHorizontal, size_delta);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Stretches a scrollbar along its scrolling axis to the container's size on that axis and
    /// leaves its thickness unchanged. For example, a vertical bar with sizeDelta (20, 300) in a
    /// 1080-high container becomes (20, 1080).
    /// </summary>
    private void InitializeScrollbar(Scrollbar scrollbar, Vector2 size_delta)
    {
        if (scrollbar != null)
        {
            var sb_rect = scrollbar.GetComponent<RectTransform>();
            var sb_size = sb_rect.sizeDelta;
            var sb_pivot = new Vector2(0, 0);

            switch (scrollbar.direction)
            {
                case Scrollbar.Direction.BottomToTop:
                    {
                        sb_size.y = size_delta.y;
                        sb_pivot.y = 1;
                        break;
                    }
                case Scrollbar.Direction.TopToBottom:
                    {
                        sb_size.y = size_delta.y;
                        sb_pivot.y = 1;
                        break;
                    }
                case Scrollbar.Direction.LeftToRight:
                    {
                        sb_size.x = size_delta.x;
                        break;
                    }
                case Scrollbar.Direction.RightToLeft:
                    {
                        sb_size.x = size_delta.x;
                        break;
                    }
            }

            sb_rect.sizeDelta = sb_size;
            // The pivot is always set to the top-left corner, whatever the scrollbar's direction.
            sb_rect.pivot = new Vector2(0, 1);
        }
    }
}
