/*
 * Spawns a dust-smoke effect that plays once, then turns off its box collider and destroys itself
 * after the clip length has elapsed.
 */
using System.Collections;
using UnityEngine;

public class FX : MonoBehaviour {
    private SimpleAnimatorController animator;

    // Use this for initialization
    private void Start () {
        animator = GetComponentInChildren<SimpleAnimatorController>();
        animator.Play("DustSmoke", 0, float.NegativeInfinity);
        StartCoroutine(HandleFX());
    }

    private IEnumerator HandleFX() {
        float time = 0;
        BoxCollider collider = GetComponent<BoxCollider>();
        
        // Time is summed from Time.deltaTime, so the wait follows scaled game time.
        while (time < animator.CurrentAnimationClip.length) {
            time += Time.deltaTime;
            yield return 0;
        }

        collider.enabled = false;
        while (time < animator.CurrentAnimationClip.length) {
            yield return 0;
        }
        Destroy(gameObject);
    }
}
