/*
 * Wires a window's close button at Start so that clicking it destroys the whole window object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIWindow : UIBehaviour
{
    public Text title;
    public Button closeButton;
    public RectTransform contentContainer;
    
    protected override void Start()
    {
        base.Start();

        closeButton.onClick.AddListener(Close);
    }

    public void Close()
    {
        // Listeners are cleared first, so the button holds no reference to this window after it is
        // destroyed.
        closeButton.onClick.RemoveAllListeners();
        Destroy(gameObject);
    }
}
