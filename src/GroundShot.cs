/*
 * Plays the GroundShots animation once and destroys its object when elapsed time passes the
 * current clip's length.
 */
using UnityEngine;

public class GroundShot : MonoBehaviour {
    SimpleAnimatorController animator;
    float animTime;

    private void Start () {
        animator = GetComponent<SimpleAnimatorController>();
        animator.Play("GroundShots", 0, float.NegativeInfinity);
        animTime = 0;

    }
	
	// Update is called once per frame
	void Update () {
        animTime += Time.deltaTime;

        if (animTime > animator.CurrentAnimationClip.length) {
            Destroy(gameObject);
        }
	}
}
