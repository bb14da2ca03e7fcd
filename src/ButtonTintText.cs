/*
 * Copies the color set on the sibling Button's target graphic renderer onto the child Text's
 * renderer, once at Start and again each time the component is enabled; if the button, its target
 * graphic or a child Text is missing, the component disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent(typeof(Button))]
public class ButtonTintText : MonoBehaviour
{
  CanvasRenderer targetGraphicCanvasRenderer;
  CanvasRenderer textCanvasRenderer;

  void Start()
  {
    Button button = GetComponent<Button>();
    Text text = GetComponentInChildren<Text>();

    if (button == null || button.targetGraphic == null || text == null)
    {
      enabled = false;
      return;
    }

    targetGraphicCanvasRenderer = button.targetGraphic.GetComponent<CanvasRenderer>();
    textCanvasRenderer = text.GetComponent<CanvasRenderer>();

    textCanvasRenderer.SetColor(targetGraphicCanvasRenderer.GetColor());
  }

  void OnEnable()
  {
    if (targetGraphicCanvasRenderer != null && textCanvasRenderer != null)
      textCanvasRenderer.SetColor(targetGraphicCanvasRenderer.GetColor());
  }

  void Update()
  {
  }
}
