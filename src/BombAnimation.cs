/*
 * Pulses the scale of the child named "Sprite" between about 0.99 and 1.2, stepping 0.01 per frame
 * whatever the frame time.
 */
using UnityEngine;

public class BombAnimation : MonoBehaviour {
    private Transform bombModel;
    private Vector3 newScale = new Vector3(1f,1f,1f);

    private float minScale = 0.99f;
    private float maxScale = 1.2f;
    private float currentScale = 1f;
    private float increaseScale = 0.01f;
    private int increaseDirection = 1;

	// Use this for initialization
	void Start () {
        foreach (Transform child in transform)
        {
            // If several children share the name, the last one found wins.
            if (child.name == "Sprite")
                bombModel = child;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The direction flips only after the bound is passed; for example, rising reaches about
        // 1.21 before it starts shrinking.
        if (currentScale > maxScale)
            increaseDirection = -1;
        else if(currentScale < minScale)
            increaseDirection = 1;

        currentScale = currentScale + (increaseScale * increaseDirection);
        // newScale moves in step with currentScale on all three axes, so the model stays uniformly
        // scaled.
        newScale.x += (increaseScale * increaseDirection);
        newScale.y += (increaseScale * increaseDirection);
        newScale.z += (increaseScale * increaseDirection);
        bombModel.transform.localScale = newScale;
    }
}
