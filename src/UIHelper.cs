/*
 * Static helpers for positioning and measuring UI elements. GetPivot maps a text anchor to
 * normalized coordinates, and Align uses it to pin a RectTransform's anchors and pivot to that
 * point. Other helpers set layout heights, estimate text width from glyph advances and measure the
 * box that a transform's children cover, recursing when asked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class UIHelper
{

    public static Vector2 GetPivot( TextAnchor pivot ) 
    {
        switch (pivot) 
        {
            case TextAnchor.UpperLeft: return new Vector2( 0f, 1f );
            case TextAnchor.UpperCenter: return new Vector2( 0.5f, 1f );
            case TextAnchor.UpperRight: return new Vector2( 1f, 1f );
            case TextAnchor.MiddleLeft: return new Vector2( 0f, 0.5f );
            case TextAnchor.MiddleCenter: return new Vector2( 0.5f, 0.5f );
            case TextAnchor.MiddleRight: return new Vector2( 1f, 0.5f );
            case TextAnchor.LowerLeft: return new Vector2( 0f, 0f );
            case TextAnchor.LowerCenter: return new Vector2( 0.5f, 0f );
            case TextAnchor.LowerRight: return new Vector2( 1f, 0f );
        }
        // Any value outside the nine anchors lands here.
        throw new NotImplementedException();
    }


    public static void Align( RectTransform transform, TextAnchor alignment, Vector2 offset = new Vector2() )
    {

        // Anchors and pivot share one point, so with LowerRight (1,0) the offset runs from the
        // parent's corner to the same corner of this rect.
        Vector2 pivot = UIHelper.GetPivot( alignment );

        transform.anchorMin = pivot;
        transform.anchorMax = pivot;
        transform.pivot = pivot;
        transform.anchoredPosition = offset;

    }

    public static void AddVerticalLayoutElement ( this GameObject game_object )
    {
        LayoutElement layout = game_object.AddComponent<LayoutElement>();
        // The cast throws if the transform is not a RectTransform.
        layout.minHeight = ( (RectTransform)game_object.transform ).sizeDelta.y;
    }

    public static float CalculateTextWidth( Text text ) 
    {
        // The width starts at 10 and adds each glyph's advance at the text's size and style. For
        // example, advances of 8 and 6 give 24.
        float width = 10;

        CharacterInfo info;

        foreach( char c in text.text ) 
        {
            text.font.GetCharacterInfo( c, out info, text.fontSize, text.fontStyle );
            width += info.advance;
        }

        return width;
    }

    public static Rect CalculateBounds ( RectTransform transform, bool recursive = false ) 
    {
        if( transform.childCount == 0 ) 
        {
            return transform.rect;
        }

        Rect bounds = new Rect();

        // These inverted extremes let the first child set every edge.
        bounds.xMin = float.MaxValue;
        bounds.xMax = float.MinValue;
        bounds.yMin = float.MaxValue;
        bounds.yMax = float.MinValue;

        for( int i = 0;i < transform.childCount;i++) 
        {
            RectTransform child = transform.GetChild( i ) as RectTransform;

            if( child == null ) 
            {
                continue;
            }

            Rect child_bounds;

            if( recursive ) 
            {
                child_bounds = CalculateBounds( child, true );
            }
            else 
            {
                child_bounds = child.rect;
            }

            // The box is rebuilt at the child's anchoredPosition with its size scaled. For
            // example, a 100x50 child at (20,10) scaled 0.5 spans x 20..70 and y 10..35.
            child_bounds = new Rect(
                child.anchoredPosition.x,
                child.anchoredPosition.y,
                child_bounds.size.x * child.localScale.x,
                child_bounds.size.y * child.localScale.y
            );

            if( child_bounds.xMin < bounds.xMin ) 
            {
                bounds.xMin = child_bounds.xMin;
            }

            if( child_bounds.xMax > bounds.xMax ) 
            {
                bounds.xMax = child_bounds.xMax;
            }

            if( child_bounds.yMin < bounds.yMin ) 
            {
                bounds.yMin = child_bounds.yMin;
            }

            if( child_bounds.yMax > bounds.yMax ) 
            {
                bounds.yMax = child_bounds.yMax;
            }
        }

        return bounds;
    }

}
