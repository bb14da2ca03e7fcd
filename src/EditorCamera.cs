/*
 * Drives the editor's orthographic camera. Start fits its viewport to the RuntimeEditor scene-view
 * panel, the scroll wheel zooms it within yRange each frame, and a right-button drag pans it.
 * UpdateOrthographicSize keeps pixelsPerUnit in step with the zoom, and MoveCamera divides cursor
 * travel by that value so that panning follows the cursor at any zoom. Awake registers the
 * instance with RuntimeEditorManager before Start runs.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class EditorCamera : MonoBehaviour
{
    /// <summary>
    /// Lower and upper bounds of the orthographic size; Update clamps every zoom step into this
    /// range.
    /// </summary>
    public Vector2 yRange = new Vector2(2, 100);

    public UnityEvent OnCameraUpdate
    {
        get
        {
            if (onCameraUpdate == null)
            {
                onCameraUpdate = new UnityEvent();
            }
            return onCameraUpdate;
        }
    }

    private Camera cameraComponent;
    private Rect cameraPixelRect;
    private RuntimeEditor editor;
    private UnityEvent onCameraUpdate;
    private int pixelsPerUnit;
    
    void Awake()
    {
        RuntimeEditorManager.Instance.Camera = this;
    }
    // Use this for initialization
    void Start()
    {
        cameraComponent = GetComponent<Camera>();
        cameraComponent.orthographic = true;

        editor = FindObjectOfType<RuntimeEditor>();
        UpdateViewportRect(editor.SceneView);
        UpdateOrthographicSize(cameraComponent.orthographicSize);
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolling up shrinks the size, which zooms in. Size 10 with a scroll of 3 gives 7, while
        // size 3 with a scroll of 5 gives -2, which the clamp raises to yRange.x (2 by default).
        UpdateOrthographicSize(Mathf.Max(yRange.x, Mathf.Min(yRange.y, cameraComponent.orthographicSize - EditorMouseInput.mouseScrollDelta.y)));
        if (Input.GetMouseButtonDown(1))
        {
            StartCoroutine(MoveCamera());
        }
    }

    void OnDestroy()
    {
        if (onCameraUpdate != null) { onCameraUpdate.RemoveAllListeners(); }
    }

    // Update camera bounds
    private void UpdateViewportRect(RectTransform scene_view)
    {
        float dx = scene_view.transform.position.x + scene_view.rect.xMin;
        float dy = scene_view.transform.position.y + scene_view.rect.yMin;
        cameraPixelRect = new Rect(dx, dy, scene_view.rect.width, scene_view.rect.height);
        // Camera.rect is normalized, so the pixel values are divided by the screen size; only
        // Start calls this, so the rect is set once.
        cameraComponent.rect = new Rect(dx / Screen.width, dy / Screen.height, scene_view.rect.width / Screen.width, scene_view.rect.height / Screen.height);
    }
    private void UpdateOrthographicSize(float orthographic_size)
    {
        cameraComponent.orthographicSize = orthographic_size;
        // Screen pixels per world unit, truncated to an int: a 600-pixel-tall view at size 7 gives
        // 600 / 14 = 42.
        pixelsPerUnit = (int)(cameraPixelRect.height / (orthographic_size * 2.0f));
    }
    private IEnumerator MoveCamera()
    {
        Vector3 position = transform.position;
        Vector3 cursor_start_position = Input.mousePosition;
        // Runs once per frame until the right button is released; each press starts its own
        // coroutine.
        while (!Input.GetMouseButtonUp(1))
        {
            // Start minus current moves the camera against the drag; screen y is applied to world
            // z.
            Vector3 mouseMovement = cursor_start_position - Input.mousePosition;
            transform.position = position + new Vector3(mouseMovement.x, 0, mouseMovement.y) / pixelsPerUnit;
            yield return null;
        }
    }
}
