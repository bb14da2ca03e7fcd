/*
 * Edits a two-number range through a pair of input fields and reads it back as either floats or
 * ints. The two readers handle bad text differently: the Vector2 form throws, and the Point form
 * falls back to (0, 0).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIRange : UIComponent
{
    public InputField fromInput, toInput;

    public void SetRange(Vector2 range)
    {
        fromInput.text = range.x.ToString();
        toInput.text = range.y.ToString();
    }

    public Vector2 GetRange()
    {
        float from = 0, to = 0;
        // If either field does not parse as a float, the method throws NotSupportedException
        // instead of returning a partial range.
        if (float.TryParse(fromInput.text, out from) && float.TryParse(toInput.text, out to))
        {
            return new Vector2(from, to);
        }

        throw new System.NotSupportedException("Invalid input");
    }

    public void SetRange(Point range)
    {
        fromInput.text = range.x.ToString();
        toInput.text =  range.y.ToString();
    }

    public Point GetRangeAsPoint()
    {
        int from = 0, to = 0;
        // Text such as "2.5" fails int parsing, so any non-integer entry in either field gives (0,
        // 0).
        if (int.TryParse(fromInput.text, out from) && int.TryParse(toInput.text, out to))
        {
            return new Point(from, to);
        }

        return new Point(0, 0);
    }
}
