using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIComponent : UIBehaviour
{
    public RectTransform RectTransform { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // Cached once; RequireComponent ensures the cast finds a RectTransform.
        RectTransform = transform as RectTransform;
    }    
}
