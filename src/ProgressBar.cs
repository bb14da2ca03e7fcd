using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scales a fill rectangle along one axis to show progress, with other axis values treated as
/// horizontal.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public RectTransform fill;

    public Axis axis;

    public void SetProgress(float progress)
    {
        switch (this.axis)
        {
            case Axis.VERTICAL:
                // Progress is clamped to 0 to 1, so 1.4 draws full and -0.2 draws empty.
                this.fill.localScale = new Vector3(1.0f, Mathf.Max(0.0f, Mathf.Min(1.0f, progress)), 1.0f);
                break;
            case Axis.HORIZONTAL:
            default:
                this.fill.localScale = new Vector3(Mathf.Max(0.0f, Mathf.Min(1.0f, progress)), 1.0f, 1.0f);
                break;
        }
    }

    public void SetProgress(int value, int max_value)
    {
        // 3 of 4 becomes a scale of 0.75.
        this.SetProgress((float)value / (float)max_value);
    }
}
