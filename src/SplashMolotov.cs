/*
 * Plays the SplashMolotov animation once, adding elapsed time each frame and destroying the object
 * as soon as that time reaches the clip's length.
 */
using UnityEngine;

public class SplashMolotov : MonoBehaviour {

    private SimpleAnimatorController animator;
    private float duration;

    // Use this for initialization
    private void Start () {
        animator = GetComponent<SimpleAnimatorController>();
        animator.Play("SplashMolotov", 0, float.NegativeInfinity);
        duration = 0;

    }
	
	// Update is called once per frame
	private void Update () {
        duration += Time.deltaTime;
        if (duration >= animator.CurrentAnimationClip.length) {
            Destroy(gameObject);
        }
    }
}
